/*
 * Fills the ide group of the CF-e (CNPJ, signAC and numeroCaixa), which SatXML writes without
 * trimming.
 */
namespace BrilaNex.SatFrame
{
    public class IdentificacaoValoresSat
    {
        public string CnpjEmpresaDesenvolvedora { get; set; }

        public string AssinaturaAplicativoComercial { get; set; }

        public string NumeroCaixa { get; set; }
    }
}
