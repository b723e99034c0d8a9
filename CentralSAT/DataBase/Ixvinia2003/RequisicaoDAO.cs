/*
 * Runs the SAT-related database lookups for the SAT transaction workflow. These are the printer of
 * the user who billed a cupom, the payment condition and customer of an issued invoice, whether a
 * request has an active control, whether it would duplicate an emission or cancellation, and a
 * product's manufacturer number. Every SAT query filters on Parametros.IdEmpresa, and also on
 * Parametros.NumEquipamento when that is set. Texto quotes text values. Parametros.TipoBanco
 * chooses between MSSQL syntax and Firebird-style syntax (RDB$ system tables, FIRST instead of
 * TOP). Each public method logs a failure through gestor.log and then rethrows it.
 */
using CentralSAT.Interface;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace CentralSAT.DataBase.Ixvinia2003
{
    /// <summary>
    /// Database access for requests; the gestor given to the constructor goes to the base class and
    /// supplies the database (gerDB), the log and the current request.
    /// </summary>
    public class RequisicaoDAO : RequisicaoFactory
    {
        public RequisicaoDAO(ObGestor gestor)
            : base(gestor)
        { }

        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Verifica o setor de impressão associado a um controle
        /// </summary>
        /// <returns>Nome da impressora na rede</returns>
        public override string VerificaImpressoraUsuario()
        {
            try
            {
                // The cupom number comes from the nCFe element of the response XML of the request
                // held by gestor.
                Cortes cortes = new Cortes(gestor.obRequisicao.XmlResposta);
                string strBookMarkCupom = cortes.ExtraiDado2("Id=\"", "\"", false);
                string strNumCupom = cortes.ExtraiDado2("<nCFe>", "</nCFe>", false);

                #region VERIFICAÇÃO SE EXISTE A TABELA SatImpressao
                // On MSSQL the check counts user tables (XTYPE 'U') named SatImpressao; otherwise
                // it reads RDB$RELATIONS, where the name is compared in upper case.
                string tabelaSatImpressaoExiste = "SELECT count(*) QTDE FROM dbo.SYSOBJECTS " +
                                                  "WHERE XTYPE = 'U' AND NAME = 'SatImpressao'";

                if(Parametros.TipoBanco != (int)Parametros.EnumTipoBanco.MSSQL)
                {
                    tabelaSatImpressaoExiste = "SELECT COUNT(*) QTDE FROM RDB$RELATIONS " +
                                               "WHERE RDB$FLAGS=1 and RDB$RELATION_NAME='SATIMPRESSAO'";
                }

                DataTable dt = gestor.gerDB.ExecuteQuery1(tabelaSatImpressaoExiste);
                #endregion

                // When the SatImpressao table is not found, the printer query is never run and the
                // method returns null.
                if (dt != null && dt.Rows.Count > 0)
                {
                    int qtd = Convert.ToInt32(dt.Rows[0]["QTDE"]);

                    if(qtd == 1)
                    {
                        StringBuilder sbSQL = new StringBuilder();

                        // Links the transaction to its invoice (TipoControle 2, same company),
                        // then maps the invoice's billing user to that user's printer in
                        // SatImpressao for the same company.
                        sbSQL.AppendLine(" SELECT Impressora FROM SatTransacoes st ");
                        sbSQL.AppendLine(" JOIN NotasFiscais nf ON st.CodControle = nf.CodControle AND st.IdEmpresa = nf.Empresa AND nf.TipoControle = 2 ");
                        sbSQL.AppendLine(" JOIN SatImpressao si ON si.CodUsuario = nf.CodUsuarioFat AND si.Empresa = nf.Empresa ");
                        sbSQL.AppendLine(" WHERE st.NumeroCupom = " + Texto(strNumCupom));
                        sbSQL.AppendLine("   AND st.IdEmpresa = " + Parametros.IdEmpresa);
                        if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                        {
                            sbSQL.AppendLine(" AND NumEquipamento = " + Texto(Parametros.NumEquipamento));
                        }
                        // Newest transaction first, so when one cupom number has several rows the
                        // most recent Identificador decides the printer.
                        sbSQL.AppendLine(" ORDER BY Identificador DESC ");

                        dt = gestor.gerDB.ExecuteQuery1(sbSQL.ToString());

                        // With no matching row the method falls through and returns null.
                        if (dt.Rows.Count > 0)
                        {
                            return Convert.ToString(dt.Rows[0]["Impressora"]);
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
        /// Verifica os dados da condição de pagamento de uma NotaFiscal emitida
        /// </summary>
        /// <param name="ocpr">Objeto que contém as informações da condição de pagamento da NotaFiscal</param>
        /// <returns>true se for a prazo e false se for a vista</returns>
        public override bool VerificaCondPagamento(ObCondPagamentoRelatorio ocpr)
        {
            // Stays false when no row is found, so a missing condition is reported as a cash sale.
            bool aprazo = false;
            try
            {
                ///Acerta o TOP
                string topOrFirst = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "top" : "first";

                StringBuilder sbSQL = new StringBuilder();
                // A null FlagAVista becomes 0, which is later read as a term sale.
                sbSQL.AppendLine("SELECT " + topOrFirst + " 1 cp.Nome, COALESCE(FlagAVista, 0) ");
                sbSQL.AppendLine("FlagAVista, NF.CodEntidade, et.RazaoSocial, et.NumCNPJ, ");
                sbSQL.AppendLine("et.Endereco, et.Bairro, cd.Nome NomeCidade, cd.CodEstado ");
                sbSQL.AppendLine("FROM SatTransacoes ST ");
                sbSQL.AppendLine("LEFT JOIN NotasFiscais NF ON NF.CodControle = ST.CodControle ");
                sbSQL.AppendLine("                           AND NF.Empresa = ST.IdEmpresa");
                sbSQL.AppendLine("LEFT JOIN CondPagto as cp ON cp.Codigo = NF.CodCondPagto ");
                sbSQL.AppendLine("LEFT JOIN Entidades as et ON et.Codigo = NF.CodEntidade ");
                sbSQL.AppendLine("LEFT JOIN Cidades as cd ON cd.Codigo=et.CodCidade ");
                sbSQL.AppendLine("WHERE ST.NumeroCupom = " + ocpr.NumCupom);
				sbSQL.AppendLine(String.Format("  AND ST.IdEmpresa = {0}", Parametros.IdEmpresa));
                // Only transactions with Status 2 and invoices with StatusImpCupom 1 count. The
                // DataHoraResposta DESC order makes the single kept row the latest response.
                sbSQL.AppendLine("  AND ST.Status = 2");
                sbSQL.AppendLine("  AND NF.StatusImpCupom = 1");
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sbSQL.AppendLine(" AND ST.NumEquipamento = " + Texto(Parametros.NumEquipamento));
                }
                sbSQL.AppendLine("ORDER BY ST.DataHoraResposta DESC");
                DataTable dt = gestor.gerDB.ExecuteQuery1(sbSQL.ToString());
                // Fills ocpr in place with the condition name, flag and customer address; when no
                // row is found ocpr is left as it came and only a log line is written.
                if (dt.Rows.Count > 0)
                {
                    //Condição de pagamento
                    ocpr.NomeCondPagamento =  Convert.ToString(dt.Rows[0]["Nome"]);

                    ocpr.isAVista = Convert.ToInt32(dt.Rows[0]["FlagAVista"]);
                    ocpr.CodEntidade = Convert.ToString(dt.Rows[0]["CodEntidade"]);
                    ocpr.NomeEntidade = Convert.ToString(dt.Rows[0]["RazaoSocial"]);
                    ocpr.NumCNPJ = Convert.ToString(dt.Rows[0]["NumCNPJ"]);
                    ocpr.Endereco = Convert.ToString(dt.Rows[0]["Endereco"]);
                    ocpr.Bairro = Convert.ToString(dt.Rows[0]["Bairro"]);
                    ocpr.NomeCidade = Convert.ToString(dt.Rows[0]["NomeCidade"]);
                    ocpr.CodEstado = Convert.ToString(dt.Rows[0]["CodEstado"]);

                    // Only flag 0 means a term sale. For example, FlagAVista 1 leaves aprazo
                    // false, and a null flag (coalesced to 0) sets it true.
                    if (ocpr.isAVista == 0)
                        aprazo = true;
                }
                else
                    gestor.log.Write("CONDICAO DE PAGAMENTO NAO ENCONTRADA");

            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaCondPagamento", ex);
                throw ex;
            }
            return aprazo;
        }

        /// <summary>
        /// Verifica se existe algum controle associado a uma requisição.
        /// </summary>
        /// <param name="obreq">Objeto contendo os dados da requisição.</param>
        /// <returns>true se existir um controle, false se não existir.</returns>
        public override bool VerificaControleExistente(ObRequisicao obreq)
        {
            bool exists = false;
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                // The LEFT JOIN still returns the transaction row when no invoice matches, and
                // then cc is '-1'. Only an invoice with TipoControle 2 that is not cancelled gives
                // a real code.
                sbSQL.AppendLine("SELECT COALESCE(nf.CodControle, '-1') as cc ");
                sbSQL.AppendLine("FROM SatTransacoes st ");
                sbSQL.AppendLine("LEFT JOIN NotasFiscais nf ON nf.CodControle = st.CodControle ");
                sbSQL.AppendLine("                         AND nf.Empresa = st.IdEmpresa");
                sbSQL.AppendLine("                         AND nf.TipoControle = 2");
                sbSQL.AppendLine("                         AND nf.FlagCancelada = 0 ");
                sbSQL.AppendLine(String.Format("WHERE st.IdEmpresa = {0}", Parametros.IdEmpresa));
                sbSQL.AppendLine("  AND st.Identificador = " + obreq.Identificador);
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sbSQL.AppendLine(" AND ST.NumEquipamento = " + Texto(Parametros.NumEquipamento));
                }
                DataTable dt = gestor.gerDB.ExecuteQuery1(sbSQL.ToString());

                // An unknown Identificador yields no row and the result stays false; only the
                // first row is examined.
                if (dt.Rows.Count > 0)
                {
                    string codControle = Convert.ToString(dt.Rows[0]["cc"]);
                    if (codControle != "-1")
                        exists = true;
                }
            } 
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaControleExistente", ex);
                throw ex;
            }
            return exists;
        }

        /// <summary>
        /// Verificar se é um controle já enviado (duplicidade)
        /// </summary>
        /// <returns>true - duplicado, false - vai em frente</returns>
        public override bool VerificaControleJaEnviado(ObRequisicao obreq)
        {
            bool retorno = false;
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                // sat1 is the request's own transaction. sat2 looks for another transaction with
                // the same control, company and operation that already has Status 2. nf brings the
                // invoice's SAT access key and cancel flag, and COALESCE turns missing joins into
                // 0, '' or operation 1.
                sbSQL.AppendLine("SELECT COALESCE(sat1.Identificador,0) as s1I, COALESCE(sat2.Identificador,0) as s2I, ");
                sbSQL.AppendLine("COALESCE(nf.ChaveAcessoSat, '') as nfChaveSAT, COALESCE(sat1.Operacao, 1) as s1Operacao, ");
                sbSQL.AppendLine("COALESCE(nf.FlagCancelada, 0) as nfFlagCancelada ");
                sbSQL.AppendLine("FROM SatTransacoes as sat1 ");
                sbSQL.AppendLine("LEFT JOIN SatTransacoes as sat2 ON sat2.CodControle = sat1.CodControle ");
                sbSQL.AppendLine("                               AND sat2.IdEmpresa = sat1.IdEmpresa");
                sbSQL.AppendLine("                               AND sat2.Identificador != sat1.Identificador ");
                sbSQL.AppendLine("                               AND sat2.Operacao = sat1.Operacao");
                sbSQL.AppendLine("                               AND sat2.Status = 2 ");
                sbSQL.AppendLine("LEFT JOIN NotasFiscais nf ON nf.CodControle = sat1.CodControle");
                sbSQL.AppendLine("                         AND nf.Empresa = sat1.IdEmpresa ");
                sbSQL.AppendLine("                         AND nf.TipoControle = 2 ");
                sbSQL.AppendLine("WHERE sat1.Identificador = " + obreq.Identificador + " ");
                sbSQL.AppendLine(String.Format("  AND sat1.IdEmpresa = {0}", Parametros.IdEmpresa));
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sbSQL.AppendLine(" AND sat1.NumEquipamento = " + Texto(Parametros.NumEquipamento));
                }

                DataTable dt = gestor.gerDB.ExecuteQuery1(sbSQL.ToString());

                if (dt.Rows.Count > 0)
                {
                    int ident1 = dt.Rows[0]["s1I"] == null ? 0 : Convert.ToInt32(dt.Rows[0]["s1I"]);
                    int ident2 = dt.Rows[0]["s2I"] == null ? 0 : Convert.ToInt32(dt.Rows[0]["s2I"]);
                    string chaveSAT = dt.Rows[0]["nfChaveSAT"] == null ? "" : Convert.ToString(dt.Rows[0]["nfChaveSAT"]);
                    int sat1operacao = dt.Rows[0]["s1Operacao"] == null ? 0 : Convert.ToInt32(dt.Rows[0]["s1Operacao"]);
                    int nfFlagCancelada = dt.Rows[0]["nfFlagCancelada"] == null ? 0 : Convert.ToInt32(dt.Rows[0]["nfFlagCancelada"]);
                    string strMessage = string.Empty;

                    // For operation 1 the request is a duplicate if a completed twin exists or the
                    // invoice already has a SAT access key. Example: s1Operacao 1, s2I 0,
                    // nfChaveSAT non-empty gives true.
                    if (sat1operacao == 1 &&
                        (ident2 > 0 || chaveSAT.Length > 0))
                    {
                        strMessage = "Foi encontrado um cupom já emitido anteriormente para o controle [" + obreq.CodControle +
                                     "]O Cupom em duplicidade não será processado, verifique se os dados estão corretos para este controle";
                        // The warning is shown through JanelaPrincipal.Executa and then logged
                        // before the method reports the duplicate.
                        JanelaPrincipal.Executa(() => MessageBox.Show(strMessage, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        gestor.log.Write(strMessage);
                        retorno = true;
                    }
                    else if (sat1operacao == 2 &&
                             (ident2 > 0 || nfFlagCancelada == 1))
                    {
                        strMessage = "Foi encontrado um cupom já cancelado anteriormente para o controle [" + obreq.CodControle +
                                     "] O Cupom em duplicidade não será processado, verifique se os dados estão corretos para este controle";
                        JanelaPrincipal.Executa(() => MessageBox.Show(strMessage, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        gestor.log.Write(strMessage);
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA VerificaControleJaEnviado", ex);
                throw ex;
            }
            // False also covers a request whose Identificador is not found.
            return retorno;
        }

        /// <summary>
        /// Verifica o número do fabricante de um produto
        /// </summary>
        /// <param name="codigoProduto">Código do produto</param>
        /// <returns>Número do fabricante</returns>
        public override string GetNumFabricanteProduto(string codigoProduto)
        {
			string retorno = "";
			try
			{
                // A null NumFabricante is returned as an empty string, and an unknown product code
                // leaves the result empty as well.
                string sql = "SELECT COALESCE(NumFabricante, '') as NFab FROM Produtos WHERE Codigo = " + Texto(codigoProduto);
                DataTable dt = gestor.gerDB.ExecuteQuery1(sql);
                if(dt.Rows.Count > 0)
                {
                    retorno = Convert.ToString(dt.Rows[0]["NFab"]);
                }
            }
			catch (Exception ex)
			{
                gestor.log.Write("FALHA GetNumFabricanteProduto", ex);
				throw ex;
			}
            return retorno;
        }
        #endregion

        /// <summary>
        /// Monta um literal SQL com as aspas simples escapadas
        /// </summary>
        private static string Texto(string valor)
        {
            // Wraps the value in single quotes and doubles any quote inside, so d'agua becomes
            // 'd''agua'; null is written as the empty literal ''.
            return "'" + (valor ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
