/*
 * Runs an endless polling loop that, on each pass, fetches open requests through RequisicaoFactory
 * and sends each one to the SAT device through GerenteSAT, then records the result and prints the
 * receipt when the request asks for it. Each pass builds a fresh ObGestor and first checks the
 * end-to-end test state held in Suporte.TesteFimAFim; only then does it look for requests. The
 * device status is read once per batch, so an offline device leaves the whole batch unprocessed.
 * Coupons are checked against the management system before sending, while end-to-end test requests
 * get a generated CF-e XML instead of their own. Any exception ends the pass with a log entry
 * naming the last stage reached, and the loop tries again after Parametros.TEMPO_PROXIMA_ETAPA.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CentralSAT.Interface;
using CentralSAT.DataBase;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using CentralSAT.SAT;
using CentralSAT.SAT.Operacoes;
using CentralSAT.Relatorio;
using System.Text;

namespace CentralSAT
{
    /// <summary>
    /// Classe que Gerencia o processamento das transacoes SAT Fiscal ou Web
    /// </summary>
    public class GerenteEtapasSAT
    {
        private readonly int Id;
        /// <summary>
        /// Static, so one counter is shared by every instance; AguardaTimer keeps it in the range 1
        /// to 20.
        /// </summary>
        static int ContEsperaSAT;

        /// <summary>
        /// Construtor para Instanciar a classe GerenteEtapas
        /// </summary>
        /// <param name="id">Identificador da Instacia</param>
        public GerenteEtapasSAT(int id)
        {
            Id = id;
            // Resets the shared counter for all instances, not only this one.
            ContEsperaSAT = 0;
        }



        /// <summary>
        /// Método main para iniciar a execução da Classe
        /// </summary>
        public void Iniciar()
        {
            // Never returns, so the calling thread stays here for good; the sleep runs after every
            // pass, including skipped ones.
            while (true)
            {
                // While the web API connection is flagged as failed, passes are skipped, but the
                // loop keeps sleeping and rechecking the flag.
                if (!Parametros.FalhaConexaoWebApi)
                    AguardaTimer();
                Thread.Sleep(Parametros.TEMPO_PROXIMA_ETAPA);
            }
        }

        /// <summary>
        /// Método para verificar contínuamente se alguma requisição foi realizada na API
        ///Ou se alguma transação SAT ficou pendente
        ///Funcao processa quando encontrar requisição ou transação pendente
        /// </summary>
        public void AguardaTimer()
        {
            // Holds the last stage started, so the catch block can report where a failure
            // happened; it is still empty if the ObGestor constructor throws.
            string etapa = string.Empty;
            try
            {
                // A new gestor for each pass carries the log, the alert window and the current
                // request through all later calls; Finalizar is reached only when no exception
                // occurs and no early return is taken.
                var gestor = new ObGestor();
                etapa = "[Inicializar]";
                gestor.Inicializar();
                // At 20 the counter wraps to 0 and is then raised to 1, so it cycles 1, 2, …, 20,
                // 1.
                if (ContEsperaSAT >= 20) { ContEsperaSAT = 0; }
                ContEsperaSAT++;
                etapa = "[GetInstacia]";
                // The factory's listaRequisicoes is filled later by GetRequisicoesAbertas and read
                // by index in the loop below.
                RequisicaoFactory m = RequisicaoFactory.GetInstancia(gestor);
                
                // A blocked device ends the pass before any request is read. The first time, a
                // warning is logged and shown and the flag is turned off; later passes only update
                // the alert text. Both ways return before gestor.Finalizar.
                if (Suporte.TesteFimAFim.SatBloqueado)
                {
                    if (Parametros.ExibirMensagemTesteFimAFim)
                    {
                        var msg = "Não foram encontrados testes FIM a FIM recentes ou estão com erro." + Environment.NewLine + 
                            "Realize um teste para checar comunicação do Aparelho.";
                        gestor.log.Write(msg);
                        gestor.DisparaWarning(msg);
                        Parametros.ExibirMensagemTesteFimAFim = false;
                    }
                    else
                        gestor.SetMensagemAlert("Sat Bloqueado por falta de Teste Fim A Fim. Nenhum cupom será emitido!", 0, false);
                    return;
                }
                else if (Suporte.TesteFimAFim.Status == EnumStatusTeste.NaoExiste)
                {
                    etapa = "[ChecarTesteFimAFim]";
                    // With no test on record a check is run, and the pass goes on whatever it
                    // finds.
                    m.ChecarTesteFimAFim();
                }
                else if (Suporte.TesteFimAFim.Status == EnumStatusTeste.Erro)
                {
                    etapa = "[ChecarTestesAnteriores]";
                    // After an erroring test, the pass goes on only when the earlier tests are
                    // accepted.
                    if (!m.ChecarTestesAnteriores())
                        return;
                }
               
                etapa = "[GetRequisicoesAbertas]";

                var localizou = m.GetRequisicoesAbertas(gestor);        //Captura a requisicao da WEBAPI (RequisicaoFactory)

                if (localizou)
                {
                    etapa = "[VerificarStatusSAT]";
                    // Read once for the whole list: when it is false, no request in the batch
                    // reaches the device on this pass.
                    var online = GerenteSAT.VerificaStatusSAT(gestor);
                    gestor.SetTituloAlert("Aguarde...");
                    gestor.SetMensagemAlert(m.listaRequisicoes.Count + " Cupons para processar...", 0, false);
                    gestor.log.Write($"FORAM ENCONTRADAS [{m.listaRequisicoes.Count}] REQUISICOES");
                    if (online)
                    {
                        for (var i = 0; i < m.listaRequisicoes.Count; i++)
                        {
                            var oRequisicao = (ObRequisicao)m.listaRequisicoes[i];
                            // Operation 13 is the end-to-end test; every other operation goes
                            // through this path, and only a sale or a cancellation (1 and 2) is
                            // checked against its control in the management system.
                            if (Convert.ToInt32(oRequisicao.Operacao) != (int)Operacoes.CodOp.TESTE_FIM_A_FIM)
                            {
                                // Relies on the order of the operation codes: every value up to
                                // CANCELA_CUPOM counts as a coupon. For example, operation 2 gives
                                // true and operation 5 gives false.
                                bool cupom = Convert.ToInt32(oRequisicao.Operacao) <= (int)Operacoes.CodOp.CANCELA_CUPOM;
                                etapa = "[VerificaControleExistente]";
                                gestor.RegistraLogTransacao(oRequisicao, etapa);
                                // Non-coupon operations skip both management checks through the
                                // !cupom short-circuit.
                                if (!cupom || m.VerificaControleExistente(oRequisicao))
                                {
                                    etapa = "[VerificaControleJaEnviado]";
                                    gestor.RegistraLogTransacao(oRequisicao, etapa);
                                    // A coupon whose control was already sent is not sent again;
                                    // it goes to DefineStatusErroGestao instead.
                                    if (!cupom || !m.VerificaControleJaEnviado(oRequisicao))      //Valida se ja e enviado		
                                    {
                                        gestor.SetTituloAlert(string.Format("{0} de {1}", i + 1, m.listaRequisicoes.Count));
                                        gestor.SetMensagemAlert("[clear]", 0, false);
                                        // Stores the request on gestor, the object passed to every
                                        // following step, including DefineConfiguracaoEmitente and
                                        // the new GerenteSAT.
                                        gestor.obRequisicao = (ObRequisicao)m.listaRequisicoes[i];
                                        etapa = "[Definir Configuração Emitente]";
                                        gestor.DefineConfiguracaoEmitente();
                                        gestor.log.Write($"ENVIO: [{gestor.obRequisicao.XmlRequisicao.Length}]: " + gestor.obRequisicao.XmlRequisicao);
                                        etapa = "[Criar instância do GerenteSAT]";
                                        var gerenteSAT = new GerenteSAT(gestor);        //Objeto para trata o SAT: Envio do CF-e

                                        etapa = "[TratarOperacao]";
                                        gerenteSAT.TrataOperacao();

                                        etapa = "[RegistraResultados]";
                                        gestor.RegistraLogTransacao(etapa);
                                        // The execution status is set before the results are
                                        // recorded, and both run whatever outcome TrataOperacao
                                        // produced.
                                        m.DefineStatusExecucao(gestor, gestor.obRequisicao);
                                        m.RegistraResultados(gestor);
                                        // Printing failures are logged and swallowed, so they
                                        // cannot stop the remaining requests of the batch.
                                        try
                                        {
                                            etapa = "[ImprimirCupom]";
                                            gestor.RegistraLogTransacao(etapa);
                                            if (gestor.obRequisicao.ImprimirCupom)
                                            {
                                                var relatorio = new RelatorioRep();
                                                etapa = "[IniciaProcesso]";
                                                relatorio.IniciaProcesso(gestor, 0);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            gestor.log.Write("Falha na impressao do cupom", e);
                                        }
                                        // Shown whether printing ran, was skipped or failed.
                                        gestor.SetMensagemAlert("CUPOM FINALIZADO", 100, false);
                                    }
                                    else
                                    {
                                        etapa = "[DefineStatusErroGestao]";
                                        gestor.RegistraLogTransacao(etapa);
                                        m.DefineStatusErroGestao(gestor, oRequisicao);
                                    }
                                }
                                else
                                {
                                    // The warning goes to JanelaPrincipal.Executa as a lambda, and
                                    // the request is then passed to DefineStatusExcluidoGestao.
                                    JanelaPrincipal.Executa(() => MessageBox.Show(
                                        "O cupom referente ao Controle [" + oRequisicao.CodControle +
                                        "] não pode ser emitido. O Controle provavelmente foi excluido do sistema de gestão", "Atenção",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning));
                                    m.DefineStatusExcluidoGestao(gestor, oRequisicao);
                                }
                            }
                            else
                            {
                                etapa = "[TesteFimAFim]";
                                gestor.obRequisicao = (ObRequisicao)m.listaRequisicoes[i];
                                gestor.DefineConfiguracaoEmitente();
                                // The request's own XML is replaced by the generated test CF-e;
                                // with no SAT configuration it becomes an empty string, and no
                                // management check is made on this path.
                                gestor.obRequisicao.XmlRequisicao = ObterXmlTesteFimAFim(gestor);
                                gestor.SetTituloAlert(string.Format("{0} de {1}", i + 1, m.listaRequisicoes.Count));
                                gestor.SetMensagemAlert("[clear]", 0, false);
                                gestor.log.Write($"TESTE FIM A FIM: [{gestor.obRequisicao.XmlRequisicao.Length}]: " + gestor.obRequisicao.XmlRequisicao);
                                gestor.RegistraLogTransacao(etapa);
                                var gerenteSAT = new GerenteSAT(gestor);        //Objeto para trata o SAT: Envio do CF-e
                                gerenteSAT.TrataOperacao();
                                // Only the results are recorded here, without DefineStatusExecucao
                                // or printing.
                                m.RegistraResultados(gestor);
                            }

                        }
                    }
                    else
                    {
                        // The offline case still falls through to the "[FIM]" message and
                        // Finalizar below.
                        gestor.SetMensagemAlert("Cupons não processados por erro na comunicação com o SAT", -1, false);
                    }
                    gestor.SetMensagemAlert("[FIM]", -1, false);
                    gestor.log.Write("FIM DO PROCESSO");
                }
                else
                {
                    // With no requests, the log is cleared instead of keeping an empty pass.
                    ObLogExecucao.AddMessage("Não achou cupom para processar");
                    gestor.log.LimparLog();
                }
                gestor.Finalizar();
            }
            catch (Exception e)
            {
                // Each message carries the stage so the failing step can be found; the loop in
                // Iniciar starts a new pass after its sleep.
                if (e != null)
                {
                    if (e.StackTrace != null)
                        ObLogExecucao.AddMessage("Falha Processo SAT: Operação " + etapa + "... REINICIANDO PROCESSO: " + e.Message + " - " + e.StackTrace);
                    else
                        ObLogExecucao.AddMessage("Falha Processo SAT: Operação " + etapa + "... REINICIANDO PROCESSO: " + e.Message);
                }
                else
                {
                    ObLogExecucao.AddMessage("Falha Processo SAT: Operação " + etapa + "... REINICIANDO PROCESSO...");
                }
            }
        }

        /// <summary>
        /// Builds a fixed one-item CF-e for the end-to-end test. Only the layout version, the
        /// software house CNPJ, the application signature and the issuer's CNPJ and IE vary. It
        /// returns an empty string when Parametros.ConfiguracaoSAT is null.
        /// </summary>
        private string ObterXmlTesteFimAFim(ObGestor gestor)
        {
            ConfiguracaoAparelho config;
            if (Parametros.ConfiguracaoSAT != null)
                config = Parametros.ConfiguracaoSAT;
            else
                return string.Empty;

            // AppendLine puts each element on its own line, so the XML has line breaks between
            // tags.
            StringBuilder CFe = new StringBuilder();
            CFe.AppendLine("<CFe>");
            CFe.AppendLine("<infCFe versaoDadosEnt=\"" + Parametros.VersaoLayoutSat + "\">");
            CFe.AppendLine("<ide>");
            CFe.AppendLine("<CNPJ>" + Convert.ToString(config.CNPJ_SH) + "</CNPJ>");
            CFe.AppendLine("<signAC>" + Convert.ToString(config.NomeAplicativo) + "</signAC>");
            CFe.AppendLine("<numeroCaixa>001</numeroCaixa>");
            CFe.AppendLine("</ide>");
            CFe.AppendLine("<emit>");
            // The caller runs gestor.DefineConfiguracaoEmitente just before this call, so these
            // values come from that step.
            CFe.AppendLine("<CNPJ>" + gestor.obEmitenteSistema.CNPJ_CLI + "</CNPJ>");
            CFe.AppendLine("<IE>" + gestor.obEmitenteSistema.IE + "</IE>");
            CFe.AppendLine("<indRatISSQN>N</indRatISSQN>");
            CFe.AppendLine("</emit>");
            CFe.AppendLine("<dest />");
            CFe.AppendLine("<det nItem=\"1\">");
            CFe.AppendLine("<prod>");
            CFe.AppendLine("<cProd>00001</cProd>");
            CFe.AppendLine("<xProd>Item Teste Fim a Fim</xProd>");
            CFe.AppendLine("<NCM>60052300</NCM>");
            CFe.AppendLine("<CFOP>5102</CFOP>");
            CFe.AppendLine("<uCom>PC</uCom>");
            CFe.AppendLine("<qCom>1.0000</qCom>");
            CFe.AppendLine("<vUnCom>10.00</vUnCom>");
            CFe.AppendLine("<indRegra>A</indRegra>");
            CFe.AppendLine("</prod>");
            CFe.AppendLine("<imposto>");
            CFe.AppendLine("<ICMS><ICMS40><Orig>0</Orig><CST>40</CST></ICMS40></ICMS>");
            CFe.AppendLine("<PIS><PISNT><CST>04</CST></PISNT></PIS>");
            CFe.AppendLine("<COFINS><COFINSNT><CST>04</CST></COFINSNT></COFINS>");
            CFe.AppendLine("</imposto>");
            CFe.AppendLine("</det>");
            CFe.AppendLine("<total />");
            // The payment equals quantity times unit price of the single item: 1.0000 × 10.00 =
            // 10.00.
            CFe.AppendLine("<pgto><MP><cMP>01</cMP><vMP>10.00</vMP></MP></pgto>");
            CFe.AppendLine("</infCFe>");
            CFe.AppendLine("</CFe>");
            return CFe.ToString();
        }
    }
}
