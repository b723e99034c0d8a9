/*
 * Drives SAT requests through the SatTransacoes table, which acts as a queue. A request row is
 * inserted with Status 0 and its new id is read from LastInsertedId. The calling thread then polls
 * until the row's Status is above 1 and copies the response columns into the ObRequisicao. On an
 * emission whose next-step code contains S000, fields are cut from the response XML and the
 * subclass runs ExecutaProcedureSucesso, then AtualizaDadosNotaFiscalSucesso.
 * AtualizaStatusTransacao runs last. GetInstancia chooses the subclass, and the other methods list
 * pending rows, find an earlier emission to cancel, and record results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.Interface;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;

namespace BrilaNex.DataBase.CupomFiscal
{
    public abstract class RequisicaoFactory
    {
        /// <summary>
        /// Set by InsereRequisicao and InsereRequisicaoFalha from gestor.InsertReturnId, where -1
        /// means the insert failed. Callers copy it into Identificador right after the insert, so
        /// two requests running at once on one instance would overwrite each other's id.
        /// </summary>
        public int LastInsertedId;

        protected CentralSAT.Objetos.ObGestor gestor;

        /// <summary>
        /// In the Web API subclass this fills obnf.TipoProcessamento, and
        /// AtualizaDadosNotaFiscalSucesso branches on that value. Every caller here therefore runs
        /// it first.
        /// </summary>
        public abstract bool ExecutaProcedureSucesso(ObNotaFiscal obnf, ObRequisicao obr, ObGestor gestor);
        public abstract bool AtualizaDadosNotaFiscalSucesso(ObRequisicao obr, ObNotaFiscal obnf, ObGestor gestor);

        /// <summary>
        /// Chosen per gestor: IsWebApi gives the subclass that writes through parameterized
        /// queries. Any other value gives RequisicaoDAO.
        /// </summary>
        public static RequisicaoFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi) return new RequisicaoAPI(gestor);
            return new RequisicaoDAO(gestor);
        }

        /// <summary>
        /// Holds ObRequisicao items added by GetRequisicoesAbertas. Nothing here clears it, so
        /// repeated calls append to the same list.
        /// </summary>
        public ArrayList listaRequisicoes = new ArrayList();

        public RequisicaoFactory(ObGestor gestor)
        {
            this.gestor = gestor;
        }

        /// <summary>
        /// Emission flow, with Operacao "1". The calling thread is blocked, sleeping two seconds
        /// between checks, until VerificaRetornoRequisicao finds the row handled or throws. It
        /// returns true only when the SAT code contains S000 and all three follow-up steps return
        /// true. Any exception is logged, warned and rethrown.
        /// </summary>
        public bool ProcessaCupomFiscal(ObNotaFiscal obnf, String xml, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                ObRequisicao obr = new ObRequisicao { XmlRequisicao = xml, Operacao = "1" };

                gestor.log.Write("INSERINDO REQUISICAO SAT: " + xml);

                if (this.InsereRequisicao(obr, obnf, gestor))// INSERE NA TABELA DE TRANSAÇÕES
                {
                    // The id must be on obr before polling, because VerificaRetornoRequisicao
                    // selects the row by Identificador.
                    obr.Identificador = Convert.ToString(this.LastInsertedId);

                    gestor.log.Write("AGUARDANDO REQUISICAO SAT: " + obr.Identificador);

                    do
                    { // AGUARDA O RETORNO DO SAT
                        System.Threading.Thread.Sleep(2000);
                    }
                    while (VerificaRetornoRequisicao(obr, gestor) == false);

                    UCPrincipal.CuponsCarregados = false;

                    // CodigoProximaEtapa comes from Convert.ToString, so a NULL column arrives as
                    // an empty string and takes the failure branch.
                    if (obr.CodigoProximaEtapa.Contains("S000")) // retorno = true quando resposta do SAT retornar śucesso
                    {
                        Cortes pedacoXmlResposta = new Cortes(obr.XmlResposta);
                        // Takes the first Id attribute anywhere in the response. The API subclass
                        // stores it with the "CFe" prefix removed.
                        obr.ChaveAcessoNFe = pedacoXmlResposta.ExtraiDado2("Id=\"", "\"", false);
                        obr.CampoChaveNFe = pedacoXmlResposta.ExtraiDado2("<cNF>", "</cNF>", false);
                        obr.nserieSAT = pedacoXmlResposta.ExtraiDado2("<nserieSAT>", "</nserieSAT>", false);
                        obr.nCFe = pedacoXmlResposta.ExtraiDado2("<nCFe>", "</nCFe>", false);

                        // The steps short-circuit: a false from one skips the ones after it and
                        // leaves retorno false.
                        if (ExecutaProcedureSucesso(obnf, obr, gestor) == true)
                        {
                            if (AtualizaDadosNotaFiscalSucesso(obr, obnf, gestor) == true)
                            {
                                if (AtualizaStatusTransacao(obnf, obr, gestor) == true)
                                    retorno = true;
                            }
                        }
                    }

                    gestor.log.Write("RETORNOU SAT: " + obr.Impressao());
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[ProcessaCupomFiscal] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[ProcessaCupomFiscal] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Cancellation flow, with Operacao "2". obre must already carry ChaveAcessoNFe, which
        /// becomes chCanc, and XmlResposta from the original emission, and obnf.NumDocumento must
        /// be numeric. It waits like the emission flow and returns true only on S000, without
        /// updating any invoice table.
        /// </summary>
        public bool ProcessaCupomFiscalCancelamento(ObNotaFiscal obnf, ObRequisicao obre, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                Cortes xmlCortes = new Cortes(obre.XmlResposta);

                String dest = xmlCortes.ExtraiDado2("<dest>", "</dest>", false);
                if (dest.Contains("<xNome>"))
                {
                    Cortes _dest = new Cortes(dest);
                    String _xNome = _dest.ExtraiDado2("<xNome>", "</xNome>", false);
                    dest = dest.Replace("<xNome>" + _xNome + "</xNome>", "");
                }

                dest = "";
                //Retira a informação de destino
                String CNPJ_SH = null;
                // When the configuration read throws, CNPJ_SH stays null, and string concatenation
                // turns null into an empty string. The request then holds an empty CNPJ element.
                try
                {
                    CNPJ_SH = Parametros.ConfiguracaoSAT.CNPJ_SH;
                } catch (Exception) { 

                }

                String signAC = null;
                try
                {
                    signAC = Parametros.ConfiguracaoSAT.NomeAplicativo;
                } catch (Exception) { 

                }

                String f_canc = "<CFeCanc><infCFe chCanc=\"" + obre.ChaveAcessoNFe + "\"><ide><CNPJ>" + CNPJ_SH + "</CNPJ>" + "<signAC>" + signAC + "</signAC>"
                                        + "<numeroCaixa>001</numeroCaixa></ide><emit></emit><dest>" + dest + "</dest><total></total></infCFe></CFeCanc>";

                gestor.log.Write("TAMANHO SIGNAC: " + signAC.Length);

                gestor.log.Write("XML CANCEL: " + f_canc);

                obre.XmlRequisicao = f_canc;
                obre.Operacao = "2";
                // Convert.ToInt32 throws FormatException for a non-numeric document number. The
                // outer catch logs that and rethrows it.
                obre.NumeroCupom = Convert.ToInt32(obnf.NumDocumento);

                if (this.InsereRequisicao(obre, obnf, gestor))
                {
                    obre.Identificador = Convert.ToString(this.LastInsertedId);

                    gestor.log.Write("AGUARDANDO REQUISICAO SAT: " + obre.Identificador);

                    do
                    {
                        System.Threading.Thread.Sleep(2000);
                    }
                    while (VerificaRetornoRequisicao(obre, gestor) == false);

                    UCPrincipal.CuponsCarregados = false;

                    if (obre.CodigoProximaEtapa.Contains("S000"))// retorno = true quando resposta do SAT retornar śucesso
                    {
                        retorno = true;
                    }

                    gestor.log.Write("RETORNOU SAT: " + obre.Impressao());
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[ProcessaCupomFiscalCancelamento] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[ProcessaCupomFiscalCancelamento] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Runs the same three success steps as ProcessaCupomFiscal, without inserting or waiting.
        /// obre must already hold the key, cNF, serial and nCFe fields that those steps write.
        /// </summary>
        public bool ProcessaCupomEmitidoSAT(ObNotaFiscal obnf, ObRequisicao obre, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                if (ExecutaProcedureSucesso(obnf, obre, gestor) == true)
                {
                    if (AtualizaDadosNotaFiscalSucesso(obre, obnf, gestor) == true)
                    {
                        if (AtualizaStatusTransacao(obnf, obre, gestor) == true)
                            retorno = true;
                    }
                }
                gestor.log.Write("RETORNOU SAT: " + obre.Impressao());
            }
            catch (Exception e)
            {
                gestor.log.Write("[ProcessaCupomEmitidoSAT] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[ProcessaCupomEmitidoSAT] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Claims pending work: it reads every Status 0 row for the configured company and sets
        /// each to Status 1 before adding it to listaRequisicoes. It returns true if at least one
        /// row was claimed. Exceptions are logged and not rethrown, so rows claimed before a
        /// failure stay at Status 1 and stay in the list.
        /// </summary>
        public bool GetRequisicoesAbertas(ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                // The timestamp is cast to text so it can be read with Field<String>. MSSQL takes
                // plain varchar; the other database gets varchar(50).
                String tipoTexto = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "varchar" : "varchar(50)";
                String query = "SELECT Identificador, XmlRequisicao, Operacao, Status, CAST(DataHoraCadastro as " + tipoTexto + ") FROM SatTransacoes WHERE Status=0 AND IdEmpresa=" + Parametros.IdEmpresa;
                DataTable dt = gestor.ExecuteQuery1(query);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Field<T> does not convert types: Identificador must come back as a
                        // string and Operacao and Status as Int32, or InvalidCastException is
                        // thrown.
                        ObRequisicao obr = new ObRequisicao
                        {
                            Identificador = dt.Rows[i].Field<String>(0),
                            XmlRequisicao = dt.Rows[i].Field<String>(1),
                            Operacao = Convert.ToString(dt.Rows[i].Field<Int32>(2)),
                            Status = Convert.ToString(dt.Rows[i].Field<Int32>(3)),
                            DataHoraCadastro = dt.Rows[i].Field<String>(4)
                        };

                        if (DefineStatusExecucao(obr, gestor) == true)
                        {
                            listaRequisicoes.Add(obr);
                            retorno = true;
                        }
                    }
                }
                else
                {
                    gestor.log.Write("NÃO EXISTEM REQUISIÇÔES");
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[getRequisicoesAbertas] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[getRequisicoesAbertas] FALHA IdEmpresa[" + Parametros.IdEmpresa + "] - Mensagem: " + e.Message);
            }
            return retorno;
        }

        public bool VerificacupomJaCancelado(ObGestor gestor, ObNotaFiscal obnf)
        {
            return false;
        }

        /// <summary>
        /// Finds the newest successful emission (Status 2, Operacao 1, highest Identificador) with
        /// this document number. Up to 30 minutes old, it returns the row data for cancelling.
        /// Older, it asks the user: yes returns the same data, no marks obnf.Expirado and records a
        /// failed cancel row. When nothing is found or an exception occurs, it warns and returns
        /// null.
        /// </summary>
        public ObRequisicao GetDadosCupomEmitido(ObGestor gestor, ObNotaFiscal obnf)
        {
            try
            {
                /*  - Não cancela quando:
                 *      - Não é encontrado um CF anterior com o NUMCUPOM informado;
                 *      - Quando encontrado CF anterior, verifica se existe alguma requisição já processada com CF-e-SAT emitido;
                 *      - Realiza a consulta a partir da DataHoraResposta;
                 *      - Se passou 30 minuto a partir do para o cancelamento;
                 *  - 1 => Emitido;
                 */

                String tipoTexto = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "CONVERT(varchar(max), DataHoraResposta, 113)" : "CAST(DataHoraResposta as varchar(50))";
                // On MSSQL the response time is converted with style 113; on the other database it
                // becomes text. Both are read back as text and parsed by Convert.ToDateTime using
                // the current culture.
                String tipoTexto2 = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "CONVERT(datetime, DataHoraResposta, 113)" : "CAST(DataHoraResposta as varchar(50))";
                // MSSQL limits rows with TOP and the other database with FIRST, so the query
                // yields "SELECT top 1 ..." or "SELECT first 1 ...".
                String top = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                String query = "SELECT " + top + " 1 XmlResposta, " + tipoTexto + " dtc, " + tipoTexto2 + " dtr, Identificador FROM SatTransacoes WHERE Status=2 AND Operacao=1 AND NumeroCupom='" + EscapaSql(obnf.NumDocumento) + "' AND IdEmpresa=" + Parametros.IdEmpresa + " ORDER BY Identificador DESC";
                DataTable dt = gestor.ExecuteQuery1(query);

                if (dt.Rows.Count > 0)
                {
                    ObRequisicao obr = new ObRequisicao { XmlResposta = Convert.ToString(dt.Rows[0]["XmlResposta"]), DataHoraCadastro = Convert.ToString(dt.Rows[0]["dtc"])};
                    DateTime dateTimeResposta = Convert.ToDateTime(Convert.ToString(dt.Rows[0]["dtr"]));
                    obr.Identificador = Convert.ToString(dt.Rows[0]["Identificador"]);
                    TimeSpan dateDifResposta = DateTime.Now.Subtract(dateTimeResposta);
                    // Only strictly more than 30 minutes counts. A response 30.5 minutes old asks
                    // the user; one exactly 30 minutes old is returned without a prompt.
                    if (dateDifResposta.TotalMinutes > 30)
                    {
                        gestor.log.Write("O CUPOM [" + obnf.NumDocumento + "] NÃO PODE SER CANCELADO POR TER SIDO EMITIDO A MAIS DE 30 MINUTOS");
                        if (gestor.DisparaQuestion("O CUPOM [" + obnf.NumDocumento + "] FOI EMITIDO A MAIS DE 30 MINUTOS, DESEJA TENTAR CANCELAR MESMO ASSIM?"))
                        {
                            return obr;
                        }

                        // Reached only when the user declines, so the caller can tell an expired
                        // coupon from a returned one.
                        obnf.Expirado = true;

                        Cortes xmlCortes = new Cortes(obr.XmlResposta);
                        // Unlike the emission flow, the key here comes from the infCFe element's
                        // Id attribute, not from the first Id in the response.
                        obr.ChaveAcessoNFe = xmlCortes.ExtraiDado2("<infCFe Id=\"", "\"", false);
                        String dest = xmlCortes.ExtraiDado2("<dest>", "</dest>", false);

                        String CNPJ_SH = null;
                        try
                        {
                            CNPJ_SH = Parametros.ConfiguracaoSAT.CNPJ_SH;
                        }
                        catch (Exception)
                        {

                        }

                        String signAC = null;
                        try
                        {
                            signAC = Parametros.ConfiguracaoSAT.NomeAplicativo;
                        }
                        catch (Exception)
                        {

                        }

                        String f_canc = "<CFeCanc><infCFe chCanc=\"" + obr.ChaveAcessoNFe + "\"><ide><CNPJ>" + CNPJ_SH + "</CNPJ>" + "<signAC>" + signAC + "</signAC>"
                                                + "<numeroCaixa>001</numeroCaixa></ide><emit></emit><dest></dest><total></total></infCFe></CFeCanc>";
                        gestor.log.Write("XML CANCEL: " + f_canc);

                        obr.XmlRequisicao = f_canc;
                        obr.Operacao = "2";
                        obr.NumeroCupom = Convert.ToInt32(obnf.NumDocumento);
                        // DefineRetorno works on gestor.obRequisicao, so this assignment must come
                        // first. The codes it sets are then copied back onto obr.
                        gestor.obRequisicao = obr;
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_CUPOM_EXPIRADO_CANCELAMENTO, gestor);
                        obr.CodigoRetorno = gestor.obRequisicao.CodigoProximaEtapa;
                        obr.MensagemRetorno = gestor.obRequisicao.MensagemProximaEtapa;

                        // InsereRequisicaoFalha reads its Status from gestor.obRequisicao, which
                        // is why it runs only after DefineRetorno. RegistraResultados then stores
                        // the codes on the new row.
                        if (this.InsereRequisicaoFalha(obr, obnf, gestor))
                        {
                            obr.Identificador = Convert.ToString(this.LastInsertedId);
                            RegistraResultados(obr, gestor);
                        }
                    }
                    return obr;
                }
                else
                {
                    gestor.log.Write("NÃO EXISTEM REQUISIÇÔES PARA CANCELAR");
                    gestor.DisparaWarning("O CUPOM [" + obnf.NumDocumento + "] NÃO FOI ENCONTRADO PARA CANCELAMENTO");
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[getDadosCupomEmitido] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[getDadosCupomEmitido] FALHA NumeroCupom[" + obnf.NumDocumento + "] - Mensagem: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Moves the row to Status 1, so the Status 0 query in GetRequisicoesAbertas no longer
        /// returns it. It returns true even when no row matches.
        /// </summary>
        public bool DefineStatusExecucao(ObRequisicao obr, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                // Status 1 marks the request as being executed, so it is not picked up again.
                String query = "UPDATE SatTransacoes SET Status=1 WHERE Identificador='" + EscapaSql(obr.Identificador) + "' AND IdEmpresa=" + Parametros.IdEmpresa;
                gestor.ExecuteQuery1(query);
                retorno = true;
            }
            catch (Exception e)
            {
                gestor.log.Write("[defineStatusExecucao] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[defineStatusExecucao] FALHA Identificador[" + obr.Identificador + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Writes the response, codes and messages onto the row matched by Identificador and
        /// company, and sets DataHoraResposta from the database clock. Failures are rethrown after
        /// logging.
        /// </summary>
        public bool RegistraResultados(ObRequisicao obr, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                // XmlResposta is embedded without EscapaSql. Its single quotes are first turned
                // into double quotes, so Id='x' is stored as Id="x".
                if (obr.XmlResposta != null && obr.XmlResposta.Length > 0) obr.XmlResposta = obr.XmlResposta.Replace("'", "\""); // Bug-Fix MySQL
                // MSSQL uses getDate(); the other database uses a cast of 'Now' to timestamp.
                String getDate = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";
                String query = "UPDATE SatTransacoes SET XmlResposta='" + obr.XmlResposta + "' , "
                                    + "Status='" + EscapaSql(obr.Status) + "' , "
                                    + "CodigoRetornoSEFAZ='" + EscapaSql(obr.CodigoRetornoSEFAZ) + "' , "
                                    + "MensagemRetornoSEFAZ='" + EscapaSql(obr.MensagemRetornoSEFAZ) + "' , "
                                    + "CodigoRetorno='" + EscapaSql(obr.CodigoRetorno) + "' , "
                                    + "MensagemRetorno='" + EscapaSql(obr.MensagemRetorno) + "' , "
                                    + "CodigoProximaEtapa='" + EscapaSql(obr.CodigoProximaEtapa) + "' , "
                                    + "MensagemProximaEtapa='" + EscapaSql(obr.MensagemProximaEtapa) + "' , "
                                    + "NumeroSessao='" + EscapaSql(obr.NumeroSessao) + "' , "
                                    + "DataHoraResposta=" + getDate
                                    + " WHERE Identificador='" + EscapaSql(obr.Identificador) + "' AND IdEmpresa=" + Parametros.IdEmpresa;
                gestor.ExecuteQuery1(query);
                retorno = true;
            }
            catch (Exception e)
            {
                gestor.log.Write("[registraResultados] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[registraResultados] FALHA Identificador[" + obr.Identificador + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Adds a Status 0 row, which makes it visible to the Status 0 query in
        /// GetRequisicoesAbertas. XmlRequisicao and NumEquipamento are bound parameters; Operacao
        /// and CodControle are inlined through EscapaSql. It returns false when InsertReturnId
        /// gives -1.
        /// </summary>
        public bool InsereRequisicao(ObRequisicao obr, ObNotaFiscal obnf, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                String getDate = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";
                String sqlInsert = "INSERT INTO SatTransacoes (XmlRequisicao,Operacao,DataHoraCadastro, Status, CodControle, IdEmpresa, NumEquipamento) "
                                + "VALUES (@XmlRequisicao, '" + EscapaSql(obr.Operacao) + "', " + getDate + ", 0, '" + EscapaSql(obnf.CodControle) + "', " + Parametros.IdEmpresa + ", @NumEquipamento)";
                Dictionary<string, Object> campos = new Dictionary<string, Object>();
                campos.Add("XmlRequisicao", obr.XmlRequisicao);
                campos.Add("NumEquipamento", Parametros.NumEquipamento);
                LastInsertedId = gestor.InsertReturnId(sqlInsert, campos);
                if (LastInsertedId != -1) retorno = true;
            }
            catch (Exception e)
            {
                gestor.log.Write("[InsereRequisicao] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[InsereRequisicao] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Same insert, but the Status comes from gestor.obRequisicao instead of 0, so the row is
        /// not queued as pending. It also sets obr.Identificador itself.
        /// </summary>
        public bool InsereRequisicaoFalha(ObRequisicao obr, ObNotaFiscal obnf, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                String getDate = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";
                String sqlInsert = "INSERT INTO SatTransacoes (XmlRequisicao,Operacao,DataHoraCadastro, Status, CodControle, IdEmpresa, NumEquipamento) "
                                + "VALUES (@XmlRequisicao, '" + EscapaSql(obr.Operacao) + "', " + getDate + ", '" + EscapaSql(gestor.obRequisicao.Status) + "', '" + EscapaSql(obnf.CodControle)
                                + "', " + Parametros.IdEmpresa + ", @NumEquipamento)";
                Dictionary<string, Object> campos = new Dictionary<string, Object>();
                campos.Add("XmlRequisicao", obr.XmlRequisicao);
                campos.Add("NumEquipamento", Parametros.NumEquipamento);
                LastInsertedId = gestor.InsertReturnId(sqlInsert, campos);
                obr.Identificador = Convert.ToString(LastInsertedId);
                if (LastInsertedId != -1) retorno = true;
            }
            catch (Exception e)
            {
                gestor.log.Write("[InsereRequisicao] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[InsereRequisicao] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// The Status &gt; 1 filter means a row still at 0 or 1 returns no data and false, which
        /// keeps the callers' loop sleeping. NULL columns become empty strings through
        /// Convert.ToString.
        /// </summary>
        public bool VerificaRetornoRequisicao(ObRequisicao obr, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                String query = "SELECT XmlResposta, CodigoRetorno, MensagemRetorno, CodigoRetornoSEFAZ, MensagemRetornoSEFAZ, CodigoProximaEtapa, MensagemProximaEtapa, Status FROM SatTransacoes WHERE Identificador='" + EscapaSql(obr.Identificador) + "' AND Status > 1 AND IdEmpresa=" + Parametros.IdEmpresa;
                DataTable dt = gestor.ExecuteQuery1(query);
                if (dt.Rows.Count > 0)
                {
                    obr.XmlResposta = Convert.ToString(dt.Rows[0]["XmlResposta"]);
                    obr.CodigoRetorno = Convert.ToString(dt.Rows[0]["CodigoRetorno"]);
                    obr.MensagemRetorno = Convert.ToString(dt.Rows[0]["MensagemRetorno"]);
                    obr.CodigoRetornoSEFAZ = Convert.ToString(dt.Rows[0]["CodigoRetornoSEFAZ"]);
                    obr.MensagemRetornoSEFAZ = Convert.ToString(dt.Rows[0]["MensagemRetornoSEFAZ"]);
                    obr.CodigoProximaEtapa = Convert.ToString(dt.Rows[0]["CodigoProximaEtapa"]);
                    obr.MensagemProximaEtapa = Convert.ToString(dt.Rows[0]["MensagemProximaEtapa"]);
                    obr.Status = Convert.ToString(dt.Rows[0]["Status"]);
                    retorno = true;
                }
                else
                {
                    gestor.log.Write("Requisição ainda não tratada");
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[VerificaRetornoRequisicao] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[VerificaRetornoRequisicao] FALHA Identificador[" + obr.Identificador + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Moves every row of this CodControle and company from Status 4 to 2. It returns true even
        /// when no row had Status 4.
        /// </summary>
        public bool AtualizaStatusTransacao(ObNotaFiscal obnf, ObRequisicao obr, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                gestor.log.Write("Controle Atualizado no IXVINIA: " + obnf.CodControle);
                gestor.ExecuteQuery1("UPDATE SatTransacoes SET Status = 2 WHERE CodControle = '" + EscapaSql(obnf.CodControle) + "' " +
                                                  string.Format("and Status = 4 and IdEmpresa = {0}", Parametros.IdEmpresa));
                retorno = true;
            }
            catch (Exception e)
            {
                gestor.log.Write("[AtualizaStatusTransacao] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[AtualizaStatusTransacao] FALHA Controle[" + obnf.CodControle + "] - Mensagem: " + e.Message);
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so d'agua becomes d''agua. A
        /// null value converts to an empty string.
        /// </summary>
        private static String EscapaSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }
    }
}
