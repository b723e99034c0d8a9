/*
 * Reads and updates rows of SatTransacoes for the current company (Parametros.IdEmpresa) and, when
 * Parametros.NumEquipamento is set, for that equipment only. GetInstancia chooses the API-backed
 * or database-backed subclass from gestor.IsWebApi, and that subclass supplies the abstract
 * checks. GetRequisicoesAbertas loads pending rows (Status 0) into listaRequisicoes. The Define…
 * methods then set status codes, and RegistraResultados writes back the response held in
 * gestor.obRequisicao. The end-to-end test methods read those rows and update the static
 * TesteFimAFim state. The SQL text is switched between MSSQL and another dialect by
 * Parametros.TipoBanco.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System.Data;
using System.Text;

namespace CentralSAT.DataBase
{
    public abstract class RequisicaoFactory
    {
        /// <summary>
        /// GetRequisicoesAbertas only appends to this list and does not clear it, so every call
        /// adds the pending rows it finds to whatever the list already holds.
        /// </summary>
        public ArrayList listaRequisicoes = new ArrayList();
        /// <summary>
        /// Set by the constructor and used by the end-to-end test methods; the other public methods
        /// use the gestor passed to them as a parameter.
        /// </summary>
        public ObGestor  gestor;

        public RequisicaoFactory(ObGestor gestor)
        {
            this.gestor = gestor;
        }

        public static RequisicaoFactory GetInstancia(ObGestor gestor)
        {
            if(gestor.IsWebApi)
                return new IxviniaWeb.RequisicaoAPI(gestor);
            else
                return new Ixvinia2003.RequisicaoDAO(gestor);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal; for example d'agua
        /// becomes d''agua. A null value stays null, which string concatenation renders as nothing,
        /// so the literal becomes ''.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Essa rotina obtem uma lista de requisições que estão com Status = 0, ou seja, que estão aguardando ser processado no SAT
        /// </summary>
        /// <param name="gestor">Objeto Gestor onde é fornecido as config's do sistema</param>
        /// <returns>True se o processo foi realizado com sucesso, False caso tenha alguma falha</returns>
        public bool GetRequisicoesAbertas(ObGestor gestor)
        {
            bool blnRetorno = false;
            try
            {
                // DataHoraCadastro is cast to text in the database; the MSSQL branch uses plain
                // varchar, and the other branch gives an explicit length of 50.
                string tipoConv = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "varchar" : "varchar(50)";

                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Identificador, XmlRequisicao, Operacao, Status,");
                query.AppendLine(" CAST(DataHoraCadastro as " + tipoConv + ") as dtc,");
                // COALESCE turns a missing session number into 0, so Convert.ToInt32 on the ns
                // column gets a number instead of DBNull, which it cannot convert.
                query.AppendLine("       COALESCE(NumeroSessao, 0) as ns, CodControle");
                query.AppendLine("  FROM SatTransacoes ");
                query.AppendLine(" WHERE Status = 0");
                query.AppendLine("   AND IdEmpresa = " + Parametros.IdEmpresa);
                // An empty NumEquipamento means no equipment filter, so pending rows of every
                // equipment of the company are taken.
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" AND NumEquipamento = '" + EscapaSql(Parametros.NumEquipamento) + "'");
                }
                DataTable dtAberto = gestor.ExecuteQuery1(query.ToString());

                // Returns true only when at least one row was added. It returns false when there
                // are no rows or on an exception; rows added before an exception stay in the list.
                if (dtAberto.Rows.Count > 0)
                {
                    for (int i = 0; i < dtAberto.Rows.Count; i++)
                    {
                        ObRequisicao objRequisicao = new ObRequisicao();
                        objRequisicao.Identificador  = Convert.ToString(dtAberto.Rows[i]["Identificador"]);
                        objRequisicao.XmlRequisicao  = Convert.ToString(dtAberto.Rows[i]["XmlRequisicao"]);
                        objRequisicao.Operacao       = Convert.ToString(dtAberto.Rows[i]["Operacao"]);
                        objRequisicao.Status         = Convert.ToString(dtAberto.Rows[i]["Status"]);
                        objRequisicao.DataHoraCadastro = Convert.ToString(dtAberto.Rows[i]["dtc"]);
                        objRequisicao.NumeroSessao   = Convert.ToInt32(dtAberto.Rows[i]["ns"]);
                        objRequisicao.CodControle    = Convert.ToString(dtAberto.Rows[i]["CodControle"]);

                        listaRequisicoes.Add(objRequisicao);
                        blnRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA getRequisicoesAbertas", ex);
            }

            return blnRetorno;
        }

        public abstract string VerificaImpressoraUsuario();

        /// <summary>
        /// Método usado para trocar o Status da requisição atual a ser realizadas
        /// </summary>
        /// <param name="gestor">Objeto Gestor onde são fornecidos dados requisitados pelo sistema</param>
        /// <param name="obr">Objeto requisição onde são fornecidos dados sobre a requisição atual</param>
        /// <returns>True se o processo foi realizado com sucesso, False caso tenha alguma falha</returns>
        public bool DefineStatusExecucao(ObGestor gestor, ObRequisicao obr)
        {
            // Status 1 marks the request as being executed, so it no longer matches the Status = 0
            // filter of GetRequisicoesAbertas.
            return AlteraStatusCupom(1, gestor, obr);
        }

        /// <summary>
        ///     Define uma requisição com status 5 (Excluído na Gestão).
        /// </summary>
        /// <param name="gestor">O objeto gestor para controle</param>
        /// <param name="obr">Objeto requisição para ser atualizado</param>
        public bool DefineStatusExcluidoGestao(ObGestor gestor, ObRequisicao obr)
        {
            return AlteraStatusCupom(5, gestor, obr);
        }

        /// <summary>
        ///     Define um Cupom como Erro Gestao (status 3).
        /// </summary>
        /// <param name="gestor">O objeto gestor para controle</param>
        /// <param name="obr">Objeto requisição para ser atualizado</param>
        public bool DefineStatusErroGestao(ObGestor gestor, ObRequisicao obr)
        {
            return AlteraStatusCupom(3, gestor, obr);
        }

        /// <summary>
        /// Shared by the three status setters. It returns true when ExecuteQuery1 returns a table
        /// and false when an exception was caught and logged.
        /// </summary>
        private bool AlteraStatusCupom(int Status, ObGestor gestor, ObRequisicao obr)
        {
            bool blnRet = false;
            try
            {
                StringBuilder query = new StringBuilder();
                query.AppendLine("UPDATE SatTransacoes");
                query.AppendLine("   SET Status = " + Status);
                // Identificador is written without quotes, so it is expected to be numeric text.
                query.AppendLine(" WHERE Identificador = " + obr.Identificador);
                query.AppendLine("   AND IdEmpresa = " + Parametros.IdEmpresa);
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" AND NumEquipamento = '" + EscapaSql(Parametros.NumEquipamento) + "'");
                }
                DataTable dtRetorno = gestor.ExecuteQuery1(query.ToString());

                // Success only means the call returned a table; the number of rows actually
                // updated is not checked.
                if (dtRetorno != null)
                    blnRet = true;
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA defineStatusExecucao", ex);
            }

            return blnRet;
        }

        public bool RegistraResultados(ObGestor gestor)
        {
            bool blnRetorno = false;
            try
            {
                // The response XML is stored as it came; EscapaSql doubles its single quotes.
                // Both branches give the database's current time, in MSSQL and Firebird syntax.
                string getDate = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";

                StringBuilder query = new StringBuilder();
                query.AppendLine("UPDATE SatTransacoes ");
                query.AppendLine("   SET XmlResposta = '" + EscapaSql(gestor.obRequisicao.XmlResposta) + "' ");
                query.AppendLine("    , Status = '" + EscapaSql(gestor.obRequisicao.Status) + "' ");
                query.AppendLine("    , CodigoRetornoSEFAZ = '" + EscapaSql(gestor.obRequisicao.CodigoRetornoSEFAZ) + "' ");
                query.AppendLine("    , MensagemRetornoSEFAZ = '" + EscapaSql(gestor.obRequisicao.MensagemRetornoSEFAZ) + "' ");
                query.AppendLine("    , CodigoRetorno = '" + EscapaSql(gestor.obRequisicao.CodigoRetorno) + "' ");
                query.AppendLine("    , MensagemRetorno = '" + EscapaSql(gestor.obRequisicao.MensagemRetorno) + "' ");
                query.AppendLine("    , CodigoProximaEtapa = '" + EscapaSql(gestor.obRequisicao.CodigoProximaEtapa) + "' ");
                query.AppendLine("    , MensagemProximaEtapa = '" + EscapaSql(gestor.obRequisicao.MensagemProximaEtapa) + "' ");
                query.AppendLine("    , NumeroSessao = '" + gestor.obRequisicao.NumeroSessao + "' ");
                query.AppendLine("    , NumeroCupom = '" + gestor.obRequisicao.NumeroCupom + "' ");
                query.AppendLine("    , DataHoraResposta = " + getDate + " ");
                // Uses the same row key as AlteraStatusCupom: request id, company and, when set,
                // equipment.
                query.AppendLine("WHERE Identificador = " + gestor.obRequisicao.Identificador);
                query.AppendLine("  AND IdEmpresa = " + Parametros.IdEmpresa);
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" AND NumEquipamento = '" + EscapaSql(Parametros.NumEquipamento) + "'");
                }

                DataTable dtRetorno = gestor.ExecuteQuery1(query.ToString());

                if (dtRetorno != null)
                    blnRetorno = true;
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA defineStatusExecucao", ex);
                gestor.log.Write("TAMANHO XML: " + gestor.obRequisicao.XmlRequisicao.Length);
            }

        
            return blnRetorno;
        }

        public abstract bool VerificaCondPagamento(ObCondPagamentoRelatorio ocpr);
        public abstract bool VerificaControleExistente(ObRequisicao obreq);

        public ObRequisicao ObterRequisicaoTesteFimAFim(int idReq)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                Dictionary<string, object> param = new Dictionary<string, object>();
                // Selects the row-limit keyword: Top for MSSQL, First for the other dialect.
                string campoTop = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Top" : "First";
                string campoDataH = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "DataHoraCadastro " : "CAST(DataHoraCadastro as TIMESTAMP)";
                // In the MSSQL branch the upper limit is the current moment. In the other branch
                // it is the start of today, because CURRENT_DATE cast to a timestamp has a
                // midnight time.
                string campoCurrentDate = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast(CURRENT_DATE as TIMESTAMP)";

                // The limit of one row combined with order by Identificador desc returns the
                // newest matching row.
                query.AppendLine("Select " + campoTop + " 1 Identificador, XmlRequisicao, Operacao,");
                query.AppendLine(" Status, DataHoraCadastro, NumeroSessao, NumEquipamento");
                query.AppendLine(" from SatTransacoes ");
                // With a known test id the row is looked up by that id. With zero or less, the
                // newest operation '13' row registered up to the date limit is taken.
                if (idReq > 0)
                    query.AppendLine("where Identificador = @Id ");
                else
                {
                    query.AppendLine("where " + campoDataH + " <= " + campoCurrentDate + " ");
                    query.AppendLine("  and Operacao = '13' ");
                }
                query.AppendLine("  and IdEmpresa = @Empresa");
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine("  and NumEquipamento = @Equipamento");
                    param.Add("@Equipamento", Parametros.NumEquipamento.Trim());
                }
                query.AppendLine("order by Identificador desc");
                // The id is bound as a string and the company id keeps its own type.
                if (idReq > 0) param.Add("@Id", idReq.ToString());
                param.Add("@Empresa", Parametros.IdEmpresa);

                DataTable dt = gestor.ExecuteQuery(query.ToString(), param);
                // Returns null when nothing matches; ChecarTesteFimAFim treats that as "no test
                // yet".
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    return new ObRequisicao()
                    {
                        Identificador = Funcoes.GetValueString(dr["Identificador"]),
                        XmlRequisicao = Funcoes.GetValueString(dr["XmlRequisicao"]),
                        Operacao = Funcoes.GetValueString(dr["Operacao"]),
                        Status = Funcoes.GetValueString(dr["Status"]),
                        DataHoraCadastro = Funcoes.GetValueString(dr["DataHoraCadastro"]),
                        NumeroSessao = Funcoes.GetValueInt(dr["NumeroSessao"]),
                        nserieSAT = Funcoes.GetValueString(dr["NumEquipamento"])
                    };
                }
                else
                    return null;
            }
            catch(Exception ex)
            {
                // The error is logged and rethrown as a new Exception carrying only the message
                // text, so the original exception object is not passed on.
                string men = "Erro ao obter requisição Fim a Fim: " + ex.Message;
                gestor.log.Write(men);
                throw new Exception(men);
            }
        }

        /// <summary>
        /// Uses the instance gestor. With no test row it asks gestor to insert one. Otherwise it
        /// copies the row's id and status into the static TesteFimAFim state.
        /// </summary>
        public void ChecarTesteFimAFim()
        {
            ObRequisicao objReq = null;
            // Any exception from the lookup propagates out of this method, because there is no
            // catch here.
            objReq = ObterRequisicaoTesteFimAFim(TesteFimAFim.IdTeste);
            if(objReq == null)
            {
                gestor.InserirTesteFimAFim();
            }
            else
            {
                // Storing the id means the next call finds this row by id through the idReq > 0
                // branch. A non-numeric Identificador would make Convert.ToInt32 throw.
                TesteFimAFim.IdTeste = Convert.ToInt32(objReq.Identificador);
                // The SAT is unblocked whenever a test row is found, whatever that row's status.
                TesteFimAFim.SatBloqueado = false;
                // Only "0", "2" and "3" are mapped explicitly; any other status, such as "1" for a
                // request in execution, falls to the default and counts as Pendente.
                switch(objReq.Status)
                {
                    case "0": TesteFimAFim.Status = EnumStatusTeste.Pendente; break;
                    case "2": TesteFimAFim.Status = EnumStatusTeste.Sucesso; break;
                    case "3": TesteFimAFim.Status = EnumStatusTeste.Erro; break;
                    default: TesteFimAFim.Status = EnumStatusTeste.Pendente; break;
                }
            }
        }

        /// <summary>
        /// Verifica se nos últimos 2 dias houve algum Teste Fim a Fim sem erro; caso contrário bloqueia o SAT.
        /// </summary>
        public bool ChecarTestesAnteriores()
        {
            try
            {
                // The lower date bound is two days back. MSSQL subtracts two days from the current
                // moment, while the other dialect counts back from the current date.
                string campodata = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "(getDate() - 2)" : "DATEADD (- 2 DAY TO CURRENT_DATE)";                
                Dictionary<string, object> param = new Dictionary<string, object>();
                StringBuilder query = new StringBuilder();

                query.AppendLine("Select DataHoraCadastro, count(*) as Total, ");
                query.AppendLine("   Sum(case when Status = 3 then 1 else 0 end) as ComErro ");
                query.AppendLine("from SatTransacoes ");
                query.AppendLine("Where DataHoraCadastro > " + campodata);
                query.AppendLine("  and Operacao = '13' ");
                query.AppendLine("  and IdEmpresa = @Empresa ");
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine("  and NumEquipamento = @Equipamento ");
                    param.Add("@Equipamento", Parametros.NumEquipamento);
                }
                // Grouping by DataHoraCadastro gives one row per distinct timestamp. ComErro
                // counts the status-3 rows within each group.
                query.AppendLine("group by DataHoraCadastro");
                param.Add("@Empresa", Parametros.IdEmpresa);

                DataTable dt = gestor.ExecuteQuery(query.ToString(), param);
                if (dt.Rows.Count > 0)
                {
                    DataView view = new DataView(dt);
                    view.RowFilter = "ComErro > 0";
                    // Blocks only when every group has at least one error. For example, with three
                    // groups where one has ComErro = 0, the SAT stays unblocked. When there are no
                    // test rows in the window at all, the SAT is not blocked either.
                    if (view.Count == dt.Rows.Count)
                    {
                        TesteFimAFim.Status = EnumStatusTeste.Erro;
                        TesteFimAFim.SatBloqueado = true;
                        return false;
                    }
                }
                TesteFimAFim.SatBloqueado = false;
                // Set only on the path that leaves the SAT unblocked.
                Parametros.ExibirMensagemTesteFimAFim = true;
                return true;
            }
            catch (Exception ex)
            {
                string msg = "Erro o checar Testes Fim a Fim dos últimos 2 dias: " + ex.Message;
                gestor.log.Write(msg);
                gestor.DisparaWarning(msg);
                // A failed check returns true, so the SAT is not blocked by it; the error is
                // logged and raised as a warning instead.
                return true;
            }
        }

        public abstract string GetNumFabricanteProduto(string codigoProduto);
        public abstract bool VerificaControleJaEnviado(ObRequisicao obreq);
    }
}
