/*
 * Holds the issuer's identity and display data (tax identifiers, names, address, phone and logo)
 * as plain settable strings with no checks.
 */
namespace CentralSAT.Suporte
{
    public class ConfiguracaoEmitente
    {
        public string CNPJ_CLI { get; set; }
        public string Cidade { get; set; }
        public string Endereco { get; set; }
        public string IE { get; set; }
        public string IM { get; set; }
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string Telefone { get; set; }
        public string Logo { get; set; }
    }
}
