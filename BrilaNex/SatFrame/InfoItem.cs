/*
 * One line item of the sale as SatXML reads it: product data, quantity, prices and tax fields.
 * Which ICMS fields count depends on the issuer's regime: Csosn (with AliqICMS only for 900) under
 * Simples, CstICMS and AliqICMS otherwise. Amounts are written with two decimals, while
 * QuantAtendida, AliqPIS and AliqCOFINS take four.
 */
using System.Collections.Generic;

namespace BrilaNex.SatFrame
{
    public class InfoItem
    {
        public string CodProduto { get; set; }

        public string Descricao { get; set; }

        public string Ncm { get; set; }

        public string Cfop { get; set; }

        public string UnidadeVenda { get; set; }

        public decimal QuantAtendida { get; set; }

        /// <summary>
        /// Unit price.
        /// </summary>
        public decimal ValorLiquido { get; set; }

        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Written as vDesc only when above zero; ValorDespesas likewise becomes vOutro only when
        /// above zero.
        /// </summary>
        public decimal ValorDesconto { get; set; }

        public decimal ValorDespesas { get; set; }

        public string RegraCalculo { get; set; }

        public decimal ValorAproximadoTributos { get; set; }

        public int TipoOrigemFiscal { get; set; }

        public string Csosn { get; set; }

        public string CstICMS { get; set; }

        public decimal AliqICMS { get; set; }

        public decimal ValorICMS { get; set; }

        public string CstPIS { get; set; }

        public decimal ValorBasePis { get; set; }

        public decimal AliqPIS { get; set; }

        public decimal ValorPIS { get; set; }

        public string CstCOFINS { get; set; }

        public decimal ValorBaseCOFINS { get; set; }

        public decimal AliqCOFINS { get; set; }

        public decimal ValorCOFINS { get; set; }

        public List<InfoFisco> ObservacoesFisco { get; set; }
    }
}
