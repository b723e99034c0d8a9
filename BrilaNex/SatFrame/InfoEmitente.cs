/*
 * Issuer data of the sale. SatXML writes the CNPJ, IE, IM and indRatISSQN into emit, and IM is
 * left out when blank. CodigoRegimeTributario decides, for every item, whether the Simples ICMS
 * groups or the CST-based ones are written.
 */
namespace BrilaNex.SatFrame
{
    public class InfoEmitente
    {
        public string NumCpfCnpj { get; set; }

        public string RazaoSocial { get; set; }

        public string NumInscricaoEstadual { get; set; }

        public string NomeFantasia { get; set; }

        public string NumInscricaoMunicipal { get; set; }

        public string NomeMunicipio { get; set; }

        public string Logradouro { get; set; }

        public string Numero { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public int Cep { get; set; }

        public string UF { get; set; }

        public string RateioDescontoIssqn { get; set; }

        /// <summary>
        /// "1" for Simples Nacional (CSOSN), "3" for the normal regime (CST).
        /// </summary>
        public string CodigoRegimeTributario { get; set; }
    }
}
