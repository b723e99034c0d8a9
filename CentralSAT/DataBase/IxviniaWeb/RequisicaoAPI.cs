/*
 * Requisition checks for the web API mode, built on RequisicaoFactory. Each method sends its SQL
 * through gestor.ExecuteQuery1, and the SQL is mostly SQL Server syntax such as dbo.SYSOBJECTS and
 * ISNULL. Every query on SatTransacoes filters by Parametros.IdEmpresa, and also by
 * Parametros.NumEquipamento when that is set. The methods find the printer for the current receipt
 * and read the payment terms and customer for a receipt number. They also detect whether a
 * transaction's control code has an invoice or an earlier issued or cancelled receipt. Failures
 * are logged under the method's name and rethrown.
 */
using System;
using System.Data;
using CentralSAT.Interface;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System.Web;
using System.Windows.Forms;
using System.Text;

namespace CentralSAT.DataBase.IxviniaWeb
{
    public class RequisicaoAPI : RequisicaoFactory
    {
        public RequisicaoAPI(ObGestor gestor) : base(gestor) { }

        /// <summary>
        /// Takes the Id attribute and the nCFe number from gestor.obRequisicao.XmlResposta. It
        /// checks that the SatImpressao table exists, then returns the printer set for the user who
        /// issued the matching invoice. Returns null when the table is missing or no row matches.
        /// When several rows match, the first one returned is used.
        /// </summary>
        public override String VerificaImpressoraUsuario()
        {
            try
            {
                Cortes cortes = new Cortes(gestor.obRequisicao.XmlResposta);
                String oId = cortes.ExtraiDado2("Id=\"", "\"", false);
                string numCupom = cortes.ExtraiDado2("<nCFe>", "</nCFe>", false);

                // The table is checked first so the join on SatImpressao below runs only when that
                // table exists. A count of 1 means one user table with that name.
                string sqlVerificaTabela = "SELECT count(*) QTDE FROM dbo.SYSOBJECTS WHERE XTYPE = 'U' AND NAME = 'SatImpressao'";
                DataTable dtVerificaTabela = gestor.ExecuteQuery1(sqlVerificaTabela);
                if (dtVerificaTabela != null && dtVerificaTabela.Rows.Count > 0)
                {
                    int existe = Convert.ToInt32(dtVerificaTabela.Rows[0]["QTDE"]);
                    if (existe == 1)
                    {
                        StringBuilder sql = new StringBuilder();
                        sql.AppendLine("SELECT Impressora");
                        sql.AppendLine("  FROM SatTransacoes st ");
                        sql.AppendLine("  JOIN fiNotaFiscal nf ON st.CodControle = nf.IdNotaFiscal");
                        sql.AppendLine("                       AND st.IdEmpresa = nf.IdEmpresa ");
                        // The printer comes from the SatImpressao row for the invoice's user and
                        // company, reached through the control code stored on the transaction.
                        sql.AppendLine("  JOIN SatImpressao si ON si.CodUsuario = nf.IdUsuario AND si.Empresa = nf.IdEmpresa ");
                        // Quotes in the receipt number and Id are doubled so they stay inside the
                        // SQL string literals. A null value becomes an empty string; an empty Id
                        // adds no LIKE, which would match every row.
                        sql.AppendLine("WHERE (st.NumeroCupom = '" + (numCupom ?? "").Replace("'", "''") + "'" + (String.IsNullOrEmpty(oId) ? "" : " OR st.XmlResposta LIKE '%" + oId.Replace("'", "''") + "%'") + ")");
                        sql.AppendLine("  AND st.IdEmpresa = " + Parametros.IdEmpresa);
                        if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                        {
                            sql.AppendLine(" AND st.NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                        }
                        // dtVerificaTabela is reused to hold the printer result.
                        dtVerificaTabela = gestor.ExecuteQuery1(sql.ToString());
                        if (dtVerificaTabela.Rows.Count > 0)
                        {
                            // Convert.ToString turns a database null into "", so a row without a
                            // printer returns "" rather than null.
                            return Convert.ToString(dtVerificaTabela.Rows[0]["Impressora"]);
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaImpressoraUsuario", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Fills ocpr with the payment term and customer of the latest matching transaction for
        /// ocpr.NumCupom. Returns true when the term has instalments (QuantParcela above zero); a
        /// null QuantParcela counts as cash. Returns false and leaves ocpr unchanged when nothing
        /// matches.
        /// </summary>
        public override bool VerificaCondPagamento(ObCondPagamentoRelatorio ocpr)
        {
            bool aprazo = false;
            try
            {
                // Limiting to one row differs by database: top 1 on MSSQL and first 1 otherwise.
                // Together with ORDER BY DataHoraResposta DESC it keeps the latest reply.
                string top = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("SELECT " + top + " 1 cp.Descricao Nome, case when QuantParcela>0 THEN 0 ELSE 1 END FlagAVista, ");
                sql.AppendLine("       NF.IdEntidade, et.RazaoSocial, et.NumCNPJ, et.Endereco, et.Bairro, cd.Nome NomeCidade, ");
                sql.AppendLine("       cd.IdEstado CodEstado");
                
                sql.AppendLine("FROM SatTransacoes ST ");
                sql.AppendLine("LEFT JOIN  fiNotaFiscal NF ON NF.IdNotaFiscal = ST.CodControle");
                sql.AppendLine("                          AND NF.IdEmpresa = ST.IdEmpresa ");
                sql.AppendLine("LEFT JOIN ftCondPagto as cp ON cp.IdCondPagto = NF.IdCondPagto ");
                sql.AppendLine("LEFT JOIN tbEntidade as et ON et.IdEntidade = NF.IdEntidade ");
                sql.AppendLine("LEFT JOIN tbCidade as cd ON cd.IdCidade = et.IdCidade ");
                sql.AppendLine("LEFT JOIN fiCupomFiscal cf ON cf.IdNotaFiscal = NF.IdNotaFiscal ");
                
                // NumCupom goes through Convert.ToInt64 before it is placed in the SQL, so a
                // non-numeric value throws and is logged. Leading zeros are dropped, so the text
                // 000123 becomes 123.
                sql.AppendLine("WHERE ST.NumeroCupom = " + Convert.ToInt64(ocpr.NumCupom));
                sql.AppendLine("  AND ST.IdEmpresa = " + Parametros.IdEmpresa);
                sql.AppendLine("  AND ST.Status = 2");
                // Because this condition is on a column of fiCupomFiscal, rows without a fiscal
                // receipt are excluded, and that LEFT JOIN behaves like an inner join.
                sql.AppendLine("  AND cf.StatusImpCupom = 1");
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sql.AppendLine(" AND st.NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }
                sql.AppendLine("ORDER BY ST.DataHoraResposta DESC");

                DataTable dtRetorno = gestor.ExecuteQuery1(sql.ToString());
                if (dtRetorno.Rows.Count > 0)
                {
                    // Convert.ToString turns nulls from the LEFT JOINs into "", so missing
                    // customer or city fields arrive as empty strings.
                    ocpr.NomeCondPagamento = Convert.ToString(dtRetorno.Rows[0]["Nome"]);
                    ocpr.isAVista = Convert.ToInt32(dtRetorno.Rows[0]["FlagAVista"]);

                    ocpr.CodEntidade = Convert.ToString(dtRetorno.Rows[0]["IdEntidade"]);
                    ocpr.NomeEntidade = Convert.ToString(dtRetorno.Rows[0]["RazaoSocial"]);
                    ocpr.NumCNPJ = Convert.ToString(dtRetorno.Rows[0]["NumCNPJ"]);
                    ocpr.Endereco = Convert.ToString(dtRetorno.Rows[0]["Endereco"]);
                    ocpr.Bairro = Convert.ToString(dtRetorno.Rows[0]["Bairro"]);
                    ocpr.NomeCidade = Convert.ToString(dtRetorno.Rows[0]["NomeCidade"]);
                    ocpr.CodEstado = Convert.ToString(dtRetorno.Rows[0]["CodEstado"]);

                    if (ocpr.isAVista == 0)
                        aprazo = true;
                }
                else
                {
                   gestor.log.Write("CONDICAO DE PAGAMENTO NAO ENCONTRADA");
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaCondPagamento", ex);
                throw ex;
            }

            return aprazo;
        }

        /// <summary>
        /// Returns true when the transaction for obreq.Identificador points to an existing invoice.
        /// When no invoice joins, isNULL gives -1, which is compared as text. When there is no
        /// transaction row the result is also false.
        /// </summary>
        public override bool VerificaControleExistente(ObRequisicao obreq)
        {
            bool retorno = false;
            try
            {
                StringBuilder sqlControleNF = new StringBuilder();
                sqlControleNF.AppendLine("SELECT isNULL(nf.IdNotaFiscal, '-1') as cc");
                sqlControleNF.AppendLine("  FROM SatTransacoes st ");
                sqlControleNF.AppendLine("  LEFT JOIN fiNotaFiscal nf ON nf.IdNotaFiscal = st.CodControle ");
                sqlControleNF.AppendLine("                         AND nf.IdEmpresa = st.IdEmpresa ");
                sqlControleNF.AppendLine(" WHERE st.IdEmpresa = " + Parametros.IdEmpresa);

                // Identificador goes through Convert.ToInt64, so only a number is put into the
                // SQL; a non-numeric value throws, and the error is logged and rethrown.
                sqlControleNF.AppendLine("   AND st.Identificador = " + Convert.ToInt64(obreq.Identificador));
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sqlControleNF.AppendLine(" AND st.NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }


                DataTable dtControleNFE = gestor.ExecuteQuery1(sqlControleNF.ToString());
                if (dtControleNFE.Rows.Count > 0)
                {
                    string codControle = Convert.ToString(dtControleNFE.Rows[0]["cc"]);

                    if (codControle != "-1")
                        retorno = true;
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaControleExistente", ex);
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Checks whether obreq's control code was already processed. The self-join looks for
        /// another transaction with the same CodControle, company and Operacao, a different
        /// Identificador and Status 2; its Identificador, or 0 when there is none, comes back as
        /// s2I. For operation 1, that transaction or an invoice key counts as a duplicate. For
        /// operation 2, that transaction or an invoice with NFEStatusNota 6 counts. In either case
        /// the user is warned and the method returns true.
        /// </summary>
        public override bool VerificaControleJaEnviado(ObRequisicao obreq)
        {
            bool controleDuplicado = false;
            try
            {
                StringBuilder sqlControleNF = new StringBuilder();
                sqlControleNF.AppendLine(" SELECT sat1.Identificador as s1I, ISNULL(sat2.Identificador, 0) as s2I,");
                sqlControleNF.AppendLine(" nf.NFeCampoChave as nfChaveSAT, sat1.Operacao as s1Operacao,");
                sqlControleNF.AppendLine(" CASE WHEN nf.NFEStatusNota=6 THEN 1 ELSE 0 END as nfFlagCancelada");
                sqlControleNF.AppendLine(" FROM SatTransacoes as sat1 ");
                sqlControleNF.AppendLine(" LEFT JOIN SatTransacoes as sat2 ON sat2.CodControle = sat1.CodControle ");
                sqlControleNF.AppendLine(" AND sat2.IdEmpresa = sat1.IdEmpresa AND sat2.Identificador != sat1.Identificador ");
                sqlControleNF.AppendLine(" AND sat2.Operacao = sat1.Operacao AND sat2.Status = 2 ");
                sqlControleNF.AppendLine(" LEFT JOIN fiNotaFiscal nf ON nf.IdNotaFiscal = sat1.CodControle AND nf.IdEmpresa = sat1.IdEmpresa ");
                sqlControleNF.AppendLine(" WHERE sat1.Identificador = " + Convert.ToInt64(obreq.Identificador) + " AND sat1.IdEmpresa = " + Parametros.IdEmpresa);
                
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sqlControleNF.AppendLine(" AND sat1.NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }
                
                DataTable dtControleNFSAT = gestor.ExecuteQuery1(sqlControleNF.ToString());
                // If several other transactions match, the join returns several rows and only the
                // first is read. Any one of them is enough to flag a duplicate.
                if (dtControleNFSAT.Rows.Count > 0)
                {
                    int idControleSAT = dtControleNFSAT.Rows[0]["s1I"] == null ? 0 : Convert.ToInt32(dtControleNFSAT.Rows[0]["s1I"]);
                    int idControleSATRetorno = dtControleNFSAT.Rows[0]["s2I"] == null ? 0 : Convert.ToInt32(dtControleNFSAT.Rows[0]["s2I"]);
                    // When no invoice joins, the key column is a database null, which
                    // Convert.ToString turns into "", so chaveSAT.Length is 0.
                    string chaveSAT = dtControleNFSAT.Rows[0]["nfChaveSAT"] == null ? "" : Convert.ToString(dtControleNFSAT.Rows[0]["nfChaveSAT"]);
                    int operacao = dtControleNFSAT.Rows[0]["s1Operacao"] == null ? 0 : Convert.ToInt32(dtControleNFSAT.Rows[0]["s1Operacao"]);
                    int flagCancelada = dtControleNFSAT.Rows[0]["nfFlagCancelada"] == null ? 0 : Convert.ToInt32(dtControleNFSAT.Rows[0]["nfFlagCancelada"]);

                    // For example, operation 1 with s2I 0 and an empty key is not a duplicate, but
                    // the same row with a non-empty key is.
                    if (operacao == 1 && (idControleSATRetorno > 0 || chaveSAT.Length > 0) )
                    {
                        JanelaPrincipal.Executa(() => MessageBox.Show("Foi encontrado um cupom já emitido anteriormente para o controle [" + obreq.CodControle + "] O Cupom em duplicidade não será processado, verifique se os dados estão corretos para este controle", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        controleDuplicado = true;
                    }
                    else if (operacao == 2 && (idControleSATRetorno > 0 || flagCancelada == 1))
                    {
                        JanelaPrincipal.Executa(() => MessageBox.Show("Foi encontrado um cupom já cancelado anteriormente para o controle [" + obreq.CodControle + "] O Cupom em duplicidade não será processado, verifique se os dados estão corretos para este controle", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        controleDuplicado = true;
                    }
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaControleJaEnviado", ex);
                throw ex;
            }

            return controleDuplicado;
        }

        /// <summary>
        /// Returns the product's NumFabricante, or "" when the product is missing or the field is
        /// null. Quotes in the code are doubled, and a null code searches for "".
        /// </summary>
        public override string GetNumFabricanteProduto(string codigoProduto)
        {
            string retorno = "";

            try
            {
                string sql = "SELECT ISNULL(NumFabricante, '') as NFab FROM prProduto WHERE IdProduto = '" + (codigoProduto ?? "").Replace("'", "''") + "'";
                DataTable dtFabricanteProduto = gestor.ExecuteQuery1(sql);
                if (dtFabricanteProduto.Rows.Count > 0)
                {
                    retorno = Convert.ToString(dtFabricanteProduto.Rows[0]["NFab"]);
                }

            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA GetNumFabricanteProduto", ex);
                throw ex;
            }

            return retorno;
        }

    }
}
