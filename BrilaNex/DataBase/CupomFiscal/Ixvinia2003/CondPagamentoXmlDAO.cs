/*
 * Builds a fiscal note's SAT payment list by querying the local database directly.
 * GetTipoRecebimento reads the equipment's receipt mode. GetDetalhesRecebimento sums the note's
 * duplicatas per SAT payment code. The base class GetDados calls both methods, after storing obnf
 * and satModel and creating the empty PagamentosSat list that they read and fill. Both methods log
 * a failure and rethrow it, so a database error aborts the whole payment step.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.SatFrame;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public class CondPagamentoXmlDAO : CondPagamentoXmlFactory
    {
        public CondPagamentoXmlDAO(ObGestor gestor) : base(gestor)
        {
        }

        /// <summary>
        /// Returns FlagTipoRecebimento from the EquipamentoECF row that matches the note's company
        /// and equipment number, using the first row if several match. Returns -1 when no row
        /// exists. GetDados treats -1, like any value other than 1, as a single cash-type payment.
        /// </summary>
        public override Int32 GetTipoRecebimento()
        {

            Int32 TipoRecebto = -1;
            try
            {
                Dictionary<String, object> Parametros = new Dictionary<string, object>();

                StringBuilder querytiporecebimento = new StringBuilder();
                querytiporecebimento.Clear();
                querytiporecebimento.AppendLine("SELECT FlagTipoRecebimento");
                querytiporecebimento.AppendLine("FROM EquipamentoECF");
                querytiporecebimento.AppendLine("WHERE Empresa = @IdEmpresa");
                querytiporecebimento.AppendLine("AND NumEquipamento = @NumEquipamento");

                Parametros.Add("IdEmpresa", obnf.IdEmpresa);
                Parametros.Add("NumEquipamento", obnf.NumEquipamentoCF);

                DataTable dtTipoRecebimento = gestor.gerDB.ExecuteQuery(querytiporecebimento.ToString(), Parametros);
                // An empty result keeps TipoRecebto at -1 and raises no error.
                if (dtTipoRecebimento.Rows.Count > 0)
                {
                    DataRow dr = dtTipoRecebimento.Rows[0];
                    TipoRecebto = Funcoes.GetValueInt(dr["FlagTipoRecebimento"]);

                }

            }
            catch (Exception ex)
            {
                gestor.log.Write("Falha getTipoRecebimento", ex);
                throw ex;
            }
            return TipoRecebto;

        }

        /// <summary>
        /// Selects the note's duplicatas by company, TipoControle and CodControle and groups them
        /// by the SAT code of their condition's payment form. Adds one PagamentosSat per group,
        /// holding that group's summed value. Returns false when no duplicata is found, and
        /// GetDados then falls back to a single code 99 entry.
        /// </summary>
        public override Boolean GetDetalhesRecebimento()
        {
            Boolean retorno = false;
            try
            {
                Dictionary<String, object> Parametros = new Dictionary<string, object>();

                StringBuilder querydetalhes1 = new StringBuilder();
                querydetalhes1.Clear();
                // Because of the LEFT JOINs and COALESCE, a duplicata with no condition, no
                // payment form or no SAT code comes back with code '0'.
                querydetalhes1.AppendLine(" SELECT COALESCE(F.FormaPagamentoSAT, '0') as CodPagamentoCF ");
                querydetalhes1.AppendLine(" , Sum(D.ValorDuplicata) as ValorRecebido from Duplicatas D ");
                querydetalhes1.AppendLine(" LEFT JOIN CondPagto c ON c.Codigo = D.CodCondPagto ");
                querydetalhes1.AppendLine(" LEFT JOIN FormaPagamento F ON F.Codigo = C.CodFormaPagamento ");
                querydetalhes1.AppendLine(" where empresa = @empresa ");
                querydetalhes1.AppendLine(" and D.TipoControle = @TipoControle ");
                querydetalhes1.AppendLine(" and D.CodControle = @CodControle ");
                querydetalhes1.AppendLine(" Group By F.FormaPagamentoSAT ");
                querydetalhes1.AppendLine(" Order By F.FormaPagamentoSAT ");

                Parametros.Add("Empresa", obnf.IdEmpresa);
                Parametros.Add("TipoControle", obnf.TipoControle);
                Parametros.Add("codControle", obnf.CodControle);

                DataTable dtPagamentos = gestor.gerDB.ExecuteQuery(querydetalhes1.ToString(), Parametros);
                if (dtPagamentos.Rows.Count > 0)
                {
                    Decimal TotalPagtos = 0;
                    TotalPagtos = 0;
                    /// Percorro todas as condições de pagamento da nota fiscal
                    foreach (DataRow dr in dtPagamentos.Rows)
                    {
                        /// Pagamento Detalhado
                        PagamentosSat pagamento = new PagamentosSat();
                        String cod = Funcoes.GetValueString(dr["CodPagamentoCF"]);
                        // formata o número do meio de pagamento em 2 digitos e zero padding
                        pagamento.CodMeioPagto = string.Format("{0:00}", long.Parse(cod));
                        pagamento.Valor = Funcoes.GetValueDecimal(dr["ValorRecebido"]);
                        TotalPagtos += pagamento.Valor;
                        // The COALESCE default of 0 becomes "00" after formatting and is sent as
                        // "01".
                        if (pagamento.CodMeioPagto == "00")
                            pagamento.CodMeioPagto = "01";

                        gestor.log.Write("COD PAGAMENTO: " + pagamento.CodMeioPagto + " - " + pagamento.Valor);

                        // PagamentosSat must already be a list, which GetDados ensures before it
                        // calls this method.
                        this.satModel.PagamentosSat.Add(pagamento);
                    }
                    retorno = true;
                }
                else
                {

                    gestor.log.Write("NAO OBTEVE RESPOSTA NA CONSULTA DE CONDICAO DE PAGAMENTO");
                }

            }
            catch (Exception ex)
            {
                gestor.log.Write("Falha getTipoRecebimento", ex);
                throw ex;
            }
            return retorno;

        }

    }
}
