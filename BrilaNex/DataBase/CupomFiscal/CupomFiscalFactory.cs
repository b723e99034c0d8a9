/*
 * Runs one pass of SAT fiscal coupon handling for a company. GetInstancia picks a subclass that
 * reads note data from a web API or through direct data access, while this base class sets the
 * order of the work. Iniciaconsulta checks the required SAT fields, then tries to write back a
 * coupon the SAT already emitted, then a pending cancellation, and only then a new note.
 * obNotaFiscal and satModel are shared state: the subclass's Get methods fill them, the XML and
 * request factories read them, and nothing here resets them between calls.
 */
using System;
using System.Text;
using System.Data;
using System.Xml.XPath;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;
using BrilaNex.SatFrame;

namespace BrilaNex.DataBase.CupomFiscal
{
    public abstract class CupomFiscalFactory
    {
        /// <summary>
        /// Passed to every factory and request call; it also carries the log, the warnings and the
        /// failure ObRequisicao built in Iniciaconsulta.
        /// </summary>
        protected ObGestor gestor;
        /// <summary>
        /// Filled by GetDadosNotaFiscal, GetDadosNotaFiscalCancelamento or
        /// GetDadosNotaFiscalEmitidaSat before any XML or request step reads it.
        /// </summary>
        protected ObNotaFiscal obNotaFiscal;
        /// <summary>
        /// Built once in the constructor; the header and item factories add to it before SatXML
        /// serializes it.
        /// </summary>
        protected SatModel satModel;

        /// <summary>
        /// Called first in Iniciaconsulta; a false result ends the pass before any lookup.
        /// </summary>
        public abstract bool VerificaCamposSatNotaFiscal();
        /// <summary>
        /// Expected to load the next note to emit into obNotaFiscal and report whether one was
        /// found.
        /// </summary>
        protected abstract bool GetDadosNotaFiscal(int idEmpresa);
        protected abstract bool GetDadosNotaFiscalCancelamento(int idEmpresa);
        protected abstract bool GetDadosItensNotaFiscal();
        /// <summary>
        /// Receives an ObInterErp.enumInterStatusCFeNF value cast to int; Iniciaconsulta ignores
        /// the result.
        /// </summary>
        protected abstract bool AtualizaStatusNotaFiscal(int Status);

        /// <summary>
        /// IsWebApi selects the API-backed subclass; otherwise the DAO subclass is used.
        /// </summary>
        public static CupomFiscalFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new CupomFiscalAPI(gestor);
            }
            else
            {
                return new CupomFiscalDAO(gestor);
            }
        }

        public CupomFiscalFactory(ObGestor gestor)
        {
            this.gestor = gestor;
            obNotaFiscal = new ObNotaFiscal();

            // Only the exact string "0.07" selects the 0.07 layout; any other value selects
            // Versao008.
            EnumVersaoSat enVersaoSat;
            if (Parametros.VersaoLayoutSat.Equals("0.07"))
            {
                enVersaoSat = EnumVersaoSat.Versao007;
            }
            else
            {
                enVersaoSat = EnumVersaoSat.Versao008;
            }

            satModel = new SatModel(enVersaoSat)
            {
                IdentificacaoEValoresSat = new IdentificacaoValoresSat()
            };

            // If reading the SAT configuration throws, the value stays null and construction goes
            // on, so the model can carry a null developer CNPJ or application signature.
            string CNPJ_SH = null;
            try
            {
                CNPJ_SH = Parametros.ConfiguracaoSAT.CNPJ_SH;
            }
            catch { }
            
            string NomeAplicativo = null;
            try
            {
                NomeAplicativo = Parametros.ConfiguracaoSAT.NomeAplicativo;
            }
            catch { }

            satModel.IdentificacaoEValoresSat.CnpjEmpresaDesenvolvedora = CNPJ_SH;
            satModel.IdentificacaoEValoresSat.AssinaturaAplicativoComercial = NomeAplicativo;
            // The register number is set to "001" for every instance, not read from configuration.
            satModel.IdentificacaoEValoresSat.NumeroCaixa = "001";
        }

        /// <summary>
        /// Returns true only when a cancellation or a new coupon is processed successfully. Every
        /// other outcome returns false, including a written-back earlier emission, no pending note,
        /// or a caught exception. Exceptions are logged and raised as warnings, not rethrown.
        /// </summary>
        public bool Iniciaconsulta(int idEmpresa)
        {
            bool retorno = false;
            try
            {
                if (!VerificaCamposSatNotaFiscal())
                    return false;

                // This check runs first so that a coupon the SAT already emitted is written back
                // rather than emitted again. When it succeeds, the pass ends here. Exceptions it
                // rethrows land in the outer catch.
                if (GetDadosNotaFiscalEmitidaSat(idEmpresa)) { }
                else if (GetDadosNotaFiscalCancelamento(idEmpresa))
                {
                    gestor.log.Write("PROCESSANDO NOTA CANCELAMENTO");
                    gestor.log.Write("NOTA: " + obNotaFiscal.GetDados());

                    IdeEmitDestXmlFactory ideDAO = IdeEmitDestXmlFactory.GetInstancia(gestor);
                    ideDAO.GetDados(obNotaFiscal, satModel);

                    RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);
                    ObRequisicao obre = reqDAO.GetDadosCupomEmitido(gestor, obNotaFiscal);

                    // A null request means no stored emission was found for this note. The failure
                    // is recorded and the note goes back to the emitted status.
                    if (obre != null)
                    {
                        // An expired note is not cancelled; its status is set back to emitted.
                        if (!obNotaFiscal.Expirado)
                        {
                            Cortes objCortes = new Cortes(obre.XmlResposta);
                            // The access key comes from the infCFe Id attribute of the stored SAT
                            // response and is logged before the cancellation request is sent.
                            obre.ChaveAcessoNFe = objCortes.ExtraiDado2("<infCFe Id=\"", "\"", false);
                            gestor.log.Write("CHAVE CUPOM: " + obre.ChaveAcessoNFe);

                            if (reqDAO.ProcessaCupomFiscalCancelamento(obNotaFiscal, obre, gestor))
                            {
                                AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFCancelada);
                                return true;
                            }
                            else // Existe cupom emitido porém falha no processamento interno
                                AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFEmitida);
                        }
                        else
                        {
                            AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFEmitida);
                        }
                    }
                    else {
                        // A new request object, tagged with the cancellation data-acquisition
                        // operation, carries the fixed failure text into InsereRequisicaoFalha.
                        gestor.obRequisicao = new ObRequisicao()
                        {
                            Operacao = ((int)ObRequisicao.enumRetornoSAT.AquisicaoDadosCancelamento).ToString()
                        };

                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_AQUISICAO_DADOS_NOTA, gestor);
                        gestor.obRequisicao.XmlRequisicao = "<FALHA>FALHA ADQUIRINDO DADOS DA NOTA</FALHA>";
                        gestor.obRequisicao.XmlResposta = "<FALHA>FALHA ADQUIRINDO DADOS DA NOTA</FALHA>";

                        reqDAO.InsereRequisicaoFalha(gestor.obRequisicao, obNotaFiscal, gestor);

                        gestor.log.Write("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA PARA CANCELAMENTO");
                        gestor.DisparaWarning("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA PARA CANCELAMENTO");
                        AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFEmitida);
                    };

                }
                else
                {
                    // The log is cleared before looking for a new note, and cleared again when
                    // none is found.
                    gestor.log.LimparLog();
                    if (GetDadosNotaFiscal(idEmpresa))
                    {

                        gestor.log.Write("PROCESSANDO NOTA");
                        // The note is marked as being emitted before its XML is built.
                        AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFEmitindo);
                        gestor.log.Write("NOTA: " + obNotaFiscal.GetDados());

                        IdeEmitDestXmlFactory ideDAO = IdeEmitDestXmlFactory.GetInstancia(gestor);
                        if (ideDAO.GetDados(obNotaFiscal, satModel))
                        {
                            gestor.log.Write("Iniciando - DetXmlDAO detDAO");
                            DetXmlFactory detDAO = DetXmlFactory.GetInstancia(gestor);
                            
                            // Failures while building items, serializing or sending are caught
                            // here. They are stored as a failure request that carries the
                            // exception message, whereas the outer catch only logs and warns.
                            try
                            {
                                detDAO.GetDados(obNotaFiscal, satModel);
                                gestor.log.Write("Iniciando - SatXML satXML");

                                // A configured fixed observation overwrites
                                // satModel.InformacoesAdicionais; an empty setting leaves the
                                // value unchanged.
                                if (!String.IsNullOrEmpty(Parametros.ObservacaoFixa)) satModel.InformacoesAdicionais = Parametros.ObservacaoFixa;
                                SatXML satXML = new SatXML(satModel);
                                satXML.ProcessarXmlSat();
                                
                                gestor.log.Write("Iniciando - RequisicaoDAO reqDAO");
                                RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);

                                // The XML is read only after ProcessarXmlSat has run on the model.
                                String xmlSat = satXML.GetXML();
                                gestor.log.Write("Iniciando - reqDAO.ProcessaCupomFiscal");
                                if (reqDAO.ProcessaCupomFiscal(obNotaFiscal, xmlSat, gestor))
                                {

                                    return true;
                                }
                                else
                                {
                                    gestor.log.Write("[Iniciaconsulta] FALHA NO PROCESSAMENTO DO CUPOM");
                                    gestor.DisparaWarning("[Iniciaconsulta] FALHA NO PROCESSAMENTO DO CUPOM");
                                };
                            }
                            catch (Exception e)
                            {
                                gestor.obRequisicao = new ObRequisicao()
                                {
                                    Operacao = ((int) ObRequisicao.enumRetornoSAT.AquisicaoDadosWS).ToString()
                                };

                                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_AQUISICAO_DADOS_NOTA, gestor);
                                gestor.obRequisicao.XmlRequisicao = "<FALHA>" + e.Message + "</FALHA>";
                                gestor.obRequisicao.XmlResposta = "<FALHA>" + e.Message + "</FALHA>";

                                RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);
                                reqDAO.InsereRequisicaoFalha(gestor.obRequisicao, obNotaFiscal, gestor);

                                gestor.log.Write("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA", e);
                                gestor.DisparaWarning("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA: " + e.Message);
                            }

                        }
                        else
                        {
                            // Header data could not be read. The same kind of failure record as in
                            // the exception branch is written, but with a fixed message instead of
                            // exception text.
                            gestor.obRequisicao = new ObRequisicao()
                            {
                                Operacao = ((int) ObRequisicao.enumRetornoSAT.AquisicaoDadosWS).ToString()
                            };

                            ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_AQUISICAO_DADOS_NOTA, gestor);
                            gestor.obRequisicao.XmlRequisicao = "<FALHA>FALHA ADQUIRINDO DADOS DA NOTA</FALHA>";
                            gestor.obRequisicao.XmlResposta = "<FALHA>FALHA ADQUIRINDO DADOS DA NOTA</FALHA>";

                            RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);
                            reqDAO.InsereRequisicaoFalha(gestor.obRequisicao, obNotaFiscal, gestor);

                            gestor.log.Write("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA");
                            gestor.DisparaWarning("[Iniciaconsulta] FALHA ADQUIRINDO DADOS DA NOTA");
                        };
                    }
                    else
                    {
                        gestor.log.LimparLog();
                    }
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("[Iniciaconsulta] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[Iniciaconsulta] FALHA - Mensagem: " + e.Message);
            }

            return retorno;

        }

        /// <summary>
        /// Looks for one SatTransacoes row for this company whose emission the SAT reported as
        /// successful, and writes it back through ProcessaCupomEmitidoSAT. Returns true only when
        /// that write-back succeeds; finding no row returns false. Exceptions are logged, raised as
        /// warnings and rethrown to the caller.
        /// </summary>
        protected bool GetDadosNotaFiscalEmitidaSat(int idEmpresa)
        {
            bool Retorno = false;
            try
            {
                // SQL Server limits rows with TOP and any other database type gets FIRST, giving
                // "SELECT top 1 ..." or "SELECT first 1 ...". With no ORDER BY, the database
                // decides which matching row comes back.
                String clausulaFirstLimit = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                // TipoControle is set before the query, so it becomes "2" even when no row is
                // found.
                obNotaFiscal.TipoControle = "2";

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("SELECT " + clausulaFirstLimit + " 1 Operacao, NumeroSessao, NumeroCupom, CodControle, XmlResposta ");
                sb.AppendLine("FROM SatTransacoes ");
                //Quando o controle passado é referente a uma NF que o SAT emitiu o CFe porém por algum motivo o ERP retornou falha na execução.
                sb.AppendLine(String.Format("WHERE Operacao = {0} AND Status = {1} AND IdEmpresa = {2}", (int)ObRequisicao.enumRetornoSAT.Emissao, (int)ObRequisicao.enumInterStatusRequisicao.CupomEmitidoComSucesso, idEmpresa));
                // The equipment filter is added only when a value is configured. Single quotes are
                // doubled so the value stays inside its SQL literal.
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento)) {
                    sb.AppendLine(" AND NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }

                DataTable dt = gestor.ExecuteQuery1(sb.ToString());

                if (dt.Rows.Count > 0)
                {
                    ObRequisicao obRe = new ObRequisicao()
                        {
                            Operacao = Convert.ToString(dt.Rows[0]["Operacao"]),
                            NumeroSessao = Convert.ToInt32(dt.Rows[0]["NumeroSessao"]),
                            NumeroCupom = Convert.ToInt32(dt.Rows[0]["NumeroCupom"])
                        };

                    obNotaFiscal.CodControle = Convert.ToString(dt.Rows[0]["CodControle"]);
                    obRe.XmlResposta = Convert.ToString(dt.Rows[0]["XmlResposta"]);

                    obNotaFiscal.IdEmpresa = Convert.ToString(idEmpresa);
                    // Right-aligns the id in six characters and turns the padding into zeros. For
                    // example, idEmpresa 42 gives "    42", then "000042", then "M000042". An id
                    // longer than six digits is not cut.
                    obNotaFiscal.EmpresaMestre = "M" + String.Format("{0,6:d}", obNotaFiscal.IdEmpresa).Replace(" ", "0");

                    Cortes objCortes = new Cortes(obRe.XmlResposta);

                    // This marker matches the first Id attribute in the response, while the
                    // cancellation path anchors on the infCFe element.
                    obRe.ChaveAcessoNFe = objCortes.ExtraiDado2("Id=\"", "\"", false);
                    obRe.CampoChaveNFe = objCortes.ExtraiDado2("<cNF>", "</cNF>", false);
                    obRe.nserieSAT = objCortes.ExtraiDado2("<nserieSAT>", "</nserieSAT>", false);
                    obRe.nCFe = objCortes.ExtraiDado2("<nCFe>", "</nCFe>", false);
                    
                    // A mismatch between the note's equipment number and the SAT serial only
                    // raises a warning; the write-back still proceeds.
                    if (obNotaFiscal.NumEquipamentoCF != obRe.nserieSAT) {
                        String msg = "[Sistema de Prevenção de falhas] Controle [" + obNotaFiscal.CodControle + "] foi verificado que o Número do Equipamento [" + obNotaFiscal.NumEquipamentoCF + "] registrado no IXVINIA difere do Número do SAT [" + obRe.nserieSAT + "], podem ocorrer erros na emissão do SPED devido a este problema. Favor corrigir";
                        gestor.DisparaWarning(msg);
                    }
                    
                    RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);
                    if (reqDAO.ProcessaCupomEmitidoSAT(obNotaFiscal, obRe, gestor))
                    {
                        String msg = "[Sistema de Prevenção de falhas] Controle [" + obNotaFiscal.CodControle + "] foi atualizado com sucesso no IXVINIA após quebra de execução no sistema. Por favor verifique o controle";
                        gestor.DisparaWarning(msg);
                        Retorno = true;
                    };

                }

            }
            catch (Exception e)
            {
                gestor.log.Write("[GetDadosNotaFiscalEmitidaSat] FALHA-EXCECAO: ", e);
                gestor.DisparaWarning("[GetDadosNotaFiscalEmitidaSat] FALHA - Mensagem: " + e.Message);
                throw e;
            }
            return Retorno;
        }

        /// <summary>
        /// Parses the access key, cNF, SAT serial and coupon number from obre.XmlResposta into
        /// obre, then passes obre to VerificaRetornoRequisicao. Three update steps follow in order.
        /// The method returns true only if all three succeed and stops at the first one that fails,
        /// so later steps never run after an earlier failure.
        /// </summary>
        public bool AtualizaDadosNotaFiscalCupomEmitidoAnteriormente(ObNotaFiscal obnf, ObRequisicao obre)
        {
            Cortes objCortes = new Cortes(obre.XmlResposta);

            obre.ChaveAcessoNFe = objCortes.ExtraiDado2("Id=\"", "\"", false);
            obre.CampoChaveNFe = objCortes.ExtraiDado2("<cNF>", "</cNF>", false);
            obre.nserieSAT = objCortes.ExtraiDado2("<nserieSAT>", "</nserieSAT>", false);
            obre.nCFe = objCortes.ExtraiDado2("<nCFe>", "</nCFe>", false);

            RequisicaoFactory reqDAO = RequisicaoFactory.GetInstancia(gestor);
            reqDAO.VerificaRetornoRequisicao(obre, gestor);

            if (reqDAO.ExecutaProcedureSucesso(obnf, obre, gestor))
            {
                if (reqDAO.AtualizaDadosNotaFiscalSucesso(obre, obnf, gestor))
                {
                    if (reqDAO.AtualizaStatusTransacao(obnf, obre, gestor))
                        return true;
                };
            }
            return false;
        }
    }
}
