/*
 * Holds a public list of DataTable objects and exposes a Serializa method that takes XML text and
 * a log.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using System.Net.Http;
using CentralSAT.Suporte;

namespace CentralSAT.Relatorio
{
    public class SerializeXML
    {
        public List<DataTable> listaProdutos;

        public SerializeXML()
        {
        }

        public void Serializa(string xml, LogFile log)
        {
            
        }
    }
}
