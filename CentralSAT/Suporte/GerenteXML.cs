using System;
using System.IO;
using System.Xml.Serialization;

namespace CentralSAT.Suporte
{
    public static class GerenteXML
    {
        /// <summary>
        /// Serializes the object with XmlSerializer, without XML namespaces, and returns the text;
        /// a failure is logged and gives "".
        /// </summary>
        public static string GeraXML(object objeto, Type tipo, LogFile log)
        {
            try
            {
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                using (StringWriter sw = new StringWriter())
                {
                    new XmlSerializer(tipo).Serialize(sw, objeto, namespaces);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                log.Write("FALHA GERANDO XML " + tipo.Name, ex);
                return "";
            }
        }
    }
}
