/*
 * Reads the payment methods recorded for the current invoice from a database function and adds
 * them to the SAT model's payment list. Each row becomes a PagamentosSat with a two-digit method
 * code and its value, and each is logged. The invoice, model, gestor and log are reached through
 * fields inherited from the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.SatFrame;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;

namespace BrilaNex.DataBase.CupomFiscal.IxviniaWeb
{
    public class CondPagamentoXmlAPI : CondPagamentoXmlFactory
    {
        public CondPagamentoXmlAPI(ObGestor gestor): base(gestor) 
        {

        }
        /// <summary>
        /// Returns the fixed value 1 without any lookup.
        /// </summary>
        public override int GetTipoRecebimento()
        {
            return 1;
        }

        public override bool GetDetalhesRecebimento()
        {
            bool retorno = false;
            try
            {
                Dictionary<string, Object> campos = new Dictionary<string, object>();

                StringBuilder query = new StringBuilder();
                query.Clear();
                query.Clear();
                // The control code passes through Convert.ToInt64 before being joined into the
                // query text, so only a number is placed there.
                query.AppendLine(@"Select CodigoFormaPagto, Valor from dbo.GetFormasPagamentoNotaFiscal(" + Convert.ToInt64(obnf.CodControle) + ")");

                DataTable dt = gestor.ExecuteQuery(query.ToString(), null);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        PagamentosSat pagamentosSat = new PagamentosSat();
                        string codPagamento = CentralSAT.Suporte.Funcoes.GetValueString(dr["CodigoFormaPagto"]);
                        // A code such as "3" becomes "03", and "12" stays "12". A non-numeric code
                        // throws, which leads to the catch block.
                        pagamentosSat.CodMeioPagto = string.Format("{0:00}", Int64.Parse(codPagamento));
                        pagamentosSat.Valor = CentralSAT.Suporte.Funcoes.GetValueDecimal(dr["Valor"]);
                        gestor.log.Write("COD PAGAMENTO: " + pagamentosSat.CodMeioPagto + " - " + pagamentosSat.Valor);
                        satModel.PagamentosSat.Add(pagamentosSat);
                    }

                    // This is true only when at least one row was added. An empty result leaves
                    // the list unchanged and returns false.
                    retorno = true;
                }
                else
                {
                    gestor.log.Write("NAO OBTEVE RESPOSTA NA CONSULTA DE CONDICAO DE PAGAMENTO");
                }
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown, so callers get the exception rather than
                // false.
                gestor.log.Write("Falha getTipoRecebimento", e);
                throw e;
            }
            return retorno;
        }

    }
}
