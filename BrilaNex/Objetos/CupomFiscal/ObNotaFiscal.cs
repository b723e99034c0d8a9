/*
 * Holds the header data of a fiscal document in public fields and can render most of them as a
 * labelled text block for display or logging.
 */
namespace BrilaNex.Objetos.CupomFiscal
{
    public class ObNotaFiscal
    {
        public string IdEmpresa;
        public string EmpresaMestre;
        public string CodControle;
        public string TipoControle;
        public string NumDocumento;
        public string NumEquipamentoCF;
        public string CodEntidade;
        public string Observacao;
        public string ObservacaoEntidade;
        public int TipoEquipamento;
        public int TipoProcessamento;
        public long NumCnpjNota;
        public decimal ValorSeguroDespesas;
        public decimal ValorTotalFrete;
        public bool Expirado;

        /// <summary>
        /// Each field becomes a CRLF-prefixed "Name: value" line, so the result starts with a line
        /// break and null strings print as empty values. Decimals follow the current culture, so
        /// 12.5 may show as "12,5". ObservacaoEntidade, TipoEquipamento and Expirado are left out.
        /// </summary>
        public string GetDados() {

            string dados = "\r\nIdEmpresa: " + this.IdEmpresa;
            dados += "\r\nEmpresaMestre: " + this.EmpresaMestre;
            dados += "\r\nCodControle: " + this.CodControle;
            dados += "\r\nTipoControle: " + this.TipoControle;
            dados += "\r\nNumDocumento: " + this.NumDocumento;
            dados += "\r\nNumEquipamentoCF: " + this.NumEquipamentoCF;
            dados += "\r\nCodEntidade: " + this.CodEntidade;
            dados += "\r\nValorSeguroDespesas: " + this.ValorSeguroDespesas;
            dados += "\r\nValorTotalFrete: " + this.ValorTotalFrete;
            dados += "\r\nObservacao: " + this.Observacao;
            dados += "\r\nTipoProcessamento: " + this.TipoProcessamento;
            dados += "\r\nNumCnpjNota: " + this.NumCnpjNota;
            return dados;
        }
        
    }
}
