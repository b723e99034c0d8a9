/*
 * Network settings for a SAT device, serialized to XML under a root element named config, with
 * each public field becoming a child element of the same name.
 */
using System.Xml.Serialization;

namespace BrilaNex.Objetos
{
    [XmlRootAttribute("config")]
    public class ObConfiguracaoRedeSAT
    {
        public string tipoInter;
        public string tipoLan;        
        public string lanIP;
        public string lanMask;
        public string lanGW;
        public string lanDNS1;
        public string lanDNS2;
        public string proxy;
        public string proxy_ip;
        public string proxy_porta;
        public string proxy_user;
        public string proxy_senha;
        
        /// <summary>
        /// Defaults to Ethernet with DHCP and proxy "0"; the other fields stay null, and
        /// XmlSerializer omits them from the output.
        /// </summary>
        public ObConfiguracaoRedeSAT() {
            this.tipoInter = "ETHERNET";
            this.tipoLan = "DHCP";
            this.lanIP = null;
            this.lanMask = null;
            this.lanGW = null;
            this.lanDNS1 = null;
            this.lanDNS2 = null;
            this.proxy = "0";
            this.proxy_ip = null;
            this.proxy_porta = null;
            this.proxy_user = null;
            this.proxy_senha = null;
        }
    }
}
