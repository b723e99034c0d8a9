/*
 * Checks SAT coupon XML against a schema embedded in the assembly: VerificarXMLEnvio uses the
 * issue schema and VerificarXMLCancelamento the cancellation schema. Each call resets the shared
 * flag and message, reads the whole document through a validating reader, and lets
 * ReaderValidationEventHandler collect errors. A parse or setup exception is folded into the same
 * flag and message.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Web;

namespace CentralSAT.Objetos
{
    public class VerificadorXML
    {
        /// <summary>
        /// Set by the event handler or a caught exception; read back only through the return value
        /// of the Verificar methods.
        /// </summary>
        bool isFalhaValidacao;
        public String MsgFalhaValidacao;

        public bool VerificarXMLEnvio(String xml)
        {
            Stream xsd = null;
            XmlReader reader = null;
            XmlReaderSettings settings = null;
            MemoryStream src = null;
            isFalhaValidacao = false;
            MsgFalhaValidacao = null;

            try
            {
                // Only this exact declaration, with double quotes and upper-case UTF-8, is
                // removed; another spelling stays in the text that is then re-encoded as UTF-8.
                xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                String arquivo = "CentralSAT.Objetos.XSD.V0008.CfeRecepcao_0008Copy.xsd";
                // If the resource name does not match an embedded file this returns null, and
                // creating the schema reader below throws into the catch.
                xsd = Assembly.GetExecutingAssembly().GetManifestResourceStream(arquivo);

                settings = new XmlReaderSettings();
                settings.Schemas.Add(null, XmlReader.Create(xsd));
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(ReaderValidationEventHandler);

                src = new MemoryStream(Encoding.UTF8.GetBytes(xml));

                reader = XmlReader.Create(src, settings);

                // Validation happens only as nodes are read, so the loop reads to the end;
                // malformed XML throws XmlException here.
                while (reader.Read()) { }

                if (this.isFalhaValidacao)
                {
                    MsgFalhaValidacao = "Falha nos dados do cupom: " + MsgFalhaValidacao;
                }
            }
            catch (Exception ex)
            {
                MsgFalhaValidacao = "Falha na verificação interna do cupom: " + ex.Message;
                this.isFalhaValidacao = true;
            }
            finally
            {
                reader?.Close();
                src?.Dispose();
                xsd?.Dispose();
            }

            // True means validation failed. The flag and message are reset on each call, so a
            // reused instance reports only this document.
            return isFalhaValidacao;
        }

        /// <summary>
        /// Same steps as VerificarXMLEnvio with the cancellation schema; true likewise means
        /// failure.
        /// </summary>
        public bool VerificarXMLCancelamento(String xml)
        {
            Stream xsd = null;
            XmlReader reader = null;
            XmlReaderSettings settings = null;
            MemoryStream src = null;
            isFalhaValidacao = false;
            MsgFalhaValidacao = null;

            try
            {
                xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                String arquivo = "CentralSAT.Objetos.XSD.V0007.CfeCancelamento_0007.xsd";
                xsd = Assembly.GetExecutingAssembly().GetManifestResourceStream(arquivo);

                settings = new XmlReaderSettings();
                settings.Schemas.Add(null, XmlReader.Create(xsd));
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(ReaderValidationEventHandler);

                src = new MemoryStream(Encoding.UTF8.GetBytes(xml));

                reader = XmlReader.Create(src, settings);

                while (reader.Read()) { }

                if (this.isFalhaValidacao)
                {
                    MsgFalhaValidacao = "Falha nos dados do cupom: " + MsgFalhaValidacao;
                }
            }
            catch (Exception ex)
            {
                MsgFalhaValidacao = "Falha na verificação interna do cupom: " + ex.Message;
                this.isFalhaValidacao = true;
            }
            finally
            {
                reader?.Close();
                src?.Dispose();
                xsd?.Dispose();
            }

            return isFalhaValidacao;
        }

        void ReaderValidationEventHandler(object sender, ValidationEventArgs args)
        {
            // Warnings are ignored; each error appends its message and a newline, so several
            // errors accumulate in one message before the prefix is added.
            if (args.Severity == XmlSeverityType.Error)
            {
                this.isFalhaValidacao = true;
                this.MsgFalhaValidacao += String.Format("{0}{1}", args.Message, Environment.NewLine);
            }
        }
    }
}
