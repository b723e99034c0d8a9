/*
 * Builds a coupon report from the template file in Parametros.ModeloImpressao and fills it with
 * data that GerenteDT builds from the gestor. It then prints the report on a background thread, or
 * shows a preview instead. IniciaProcesso renders the document and hands it to ImprimeThread
 * through a lambda, and passes the copy count through the NumeroImpressoes field. ImprimeThread
 * chooses, in order, the user's printer, the settings saved in ..\impConf.prt, or the default
 * printer. ConfiguracaoPadraoImpressora writes that settings file. It and TesteUsuarioImpressao
 * load the fixed sample XML into gestor.obRequisicao, so the template can be rendered without a
 * real sale.
 */
using System;
using System.CodeDom;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CentralSAT.Interface;
using CentralSAT.Suporte;
using DevExpress.XtraReports.UI;
using Utils;
using CentralSAT.DataBase;
using CentralSAT.SAT.Operacoes;
using DevExpress.XtraPrinting;
using CentralSAT.Objetos;

namespace CentralSAT.Relatorio
{
    public class RelatorioRep
    {
        /// <summary>
        /// Copied from GerenteDT in IniciaProcesso before the print thread starts. ImprimeThread
        /// prints one extra copy when it is above 1, so 2 and 5 both give two copies, and 0 or 1
        /// gives one.
        /// </summary>
        public int NumeroImpressoes;
        /// <summary>
        /// Returns as soon as the print thread has started, so the caller never learns whether
        /// printing succeeded. Only failures while loading, filling or rendering the report reach
        /// this method's catch.
        /// </summary>
        public void IniciaProcesso(ObGestor gestor, int tipoImpressao)
        {
            try
            {
                string file = Parametros.ModeloImpressao;

                var report = XtraReport.FromFile(file, true);

                GerenteDT dt = new GerenteDT(gestor);
                // The report's data set and NumeroImpressoes are read from dt only after Iniciar
                // has run.
                dt.Iniciar();
                report.ShowPrintStatusDialog = false;
                report.ShowPrintMarginsWarning = false;
                // Roll paper, a custom paper kind and a very large page height keep the coupon as
                // one continuous page.
                report.RollPaper = true;

                report.DataSource = dt.DsRelatorio;

                // The unit must be set before PageHeight. With tenths of a millimetre, 999999999
                // means about 100 km of paper, which is never reached.
                report.ReportUnit = ReportUnit.TenthsOfAMillimeter;
                report.PaperKind = PaperKind.Custom;
                report.PageHeight = 999999999;


                // Pages are built on the calling thread, so rendering errors land in the catch
                // below and the thread only has to print.
                report.CreateDocument();

                NumeroImpressoes = dt.NumeroImpressoes;

                gestor.SetMensagemAlert("- Extrato Gerado [OK]\r\n- Imprimindo Extrato...", 100, false);

                RequisicaoFactory req = RequisicaoFactory.GetInstancia(gestor);
                // A null result selects the fallback path in ImprimeThread: the saved settings
                // file, or else the default printer.
                string impressora = req.VerificaImpressoraUsuario();
                if (impressora == null)
                    gestor.log.Write("IMPRESSORA NAO DEFINIDA - IRA IMPRIMIR NA COMUM");
                else
                    gestor.log.Write("IMPRESSORA DEFINIDA - " + impressora);

                // Background thread, so a slow or stuck printer neither blocks the caller nor
                // keeps the process alive on exit. ImprimeThread handles its own exceptions, which
                // IniciaProcesso would not catch.
                Thread thread = new Thread(() => ImprimeThread(report, impressora)) { IsBackground = true };
                thread.Start();


            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA NA MONTAGEM DO RELATORIO: " + ex.Message, ex);
                // The coupon itself counts as issued; only the printed copy is lost.
                JanelaPrincipal.Executa(() => MessageBox.Show("Falha na montagem e impressão do Cupom [CUPOM EMITIDO COM SUCESSO - SEM IMPRESSÃO]: " + ex.Message, "ATENÇÃO"));
            }
        }

        /// <summary>
        /// When VerificaImpressao is false, the report is sent to a printer. When it is true, only
        /// a preview is shown, and NumeroImpressoes is ignored.
        /// </summary>
        public void ImprimeThread(XtraReport report, string impressora)
        {
            // Opens its own log because it runs off the caller's thread; it is closed at the end,
            // also when printing throws.
            LogFile log = new LogFile(Parametros.EnderecoLog);
            try
            {
                // The check is negated: the direct-print branch runs when VerificaImpressao is
                // false.
                if (!Parametros.ConfiguracaoSAT.VerificaImpressao)
                {
                    log.Write("ENVIANDO IMPRESSAO");

                    if (impressora != null)
                    {
                        log.Write("IMPRESSORA DEFINIDA - " + impressora);

                        report.PrinterName = impressora;

                        report.Print(impressora);
                        // Second copy on the same named printer.
                        if (NumeroImpressoes > 1)
                            report.Print(impressora);
                    }
                    else
                    {
                        log.Write("IMPRESSORA NAO DEFINIDA");

                        // The relative path resolves against the process's working directory, one
                        // level up. ConfiguracaoPadraoImpressora writes this file.
                        if (File.Exists(@"..\impConf.prt"))
                        {
                            log.Write("ARQUIVO DE CONFIGURAÇÂO DA IMPRESSORA ENCONTRADO");

                            // The tool is disposed when printing ends. Both copies use the loaded
                            // settings.
                            using (ReportPrintTool tool = new ReportPrintTool(report))
                            {
                                // Load the previously saved print settings.
                                tool.LoadPrinterSettings(@"..\impConf.prt");
                                tool.Print();
                                if (NumeroImpressoes > 1)
                                    tool.Print();
                            }
                        }
                        else
                        {
                            log.Write("ARQUIVO DE CONFIGURAÇÂO DA IMPRESSORA NÂO ENCONTRADO");

                            // No named printer and no saved settings, so the system default
                            // printer is used.
                            report.Print();
                            if (NumeroImpressoes > 1)
                                report.Print();
                        }
                    
                    }
                }
                else
                {
                    log.Write("GERANDO VISUALIZAÇÃO DA IMPRESSAO");

                    // Preview only: nothing is sent to a printer in this branch.
                    using (ReportPrintTool tool = new ReportPrintTool(report))
                    {
                        JanelaPrincipal.Executa(() => tool.ShowRibbonPreviewDialog());
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // On this thread an exception would end the whole program: the coupon stays
                // issued, as when the report cannot be built.
                log.Write("FALHA NA IMPRESSAO DO RELATORIO: " + ex.Message, ex);
                JanelaPrincipal.Executa(() => MessageBox.Show("Falha na impressão do Cupom [CUPOM EMITIDO COM SUCESSO - SEM IMPRESSÃO]: " + ex.Message, "ATENÇÃO"));
            }
            finally
            {
                log.Fechar();
            }
        }

        /// <summary>
        /// Prints the sample coupon through the print dialog and saves the chosen settings to a
        /// path relative to the working directory, where the print thread reads them.
        /// </summary>
        public void ConfiguracaoPadraoImpressora(ObGestor gestor)
        {
            try
            {
                // Replaces any request already held by the gestor. GerenteDT then reads this
                // sample instead of a real sale response.
                gestor.obRequisicao = new ObRequisicao
                {
                    Operacao = "1",
                    XmlResposta = GetXmlRespostaTeste()
                };

                var report = XtraReport.FromFile(Parametros.ModeloImpressao, true);
                GerenteDT dt = new GerenteDT(gestor);
                dt.Iniciar();
                // Unlike IniciaProcesso, this method applies no roll-paper or page-size settings.
                report.ShowPrintStatusDialog = false;
                report.ShowPrintMarginsWarning = false;

                report.DataSource = dt.DsRelatorio;

                report.CreateDocument();


                using (ReportPrintTool tool = new ReportPrintTool(report))
                {
                    // Earlier settings are loaded first, so the dialog opens with them
                    // preselected.
                    if (File.Exists(@"..\impConf.prt"))
                        tool.LoadPrinterSettings(@"..\impConf.prt");

                    tool.PrintDialog();
                    // The settings are saved whatever the dialog returned, because its result is
                    // not checked.
                    tool.SavePrinterSettings(@"..\impConf.prt");
                }




            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA NA CONFIGURACAO DA IMPRESSORA PADRAO", ex);
                MessageBox.Show("Falha na Configuracao da impressora padrão: " + ex.Message, "ATENÇÃO");
            }
        }

        /// <summary>
        /// Prints the sample coupon on the named printer, on the calling thread, and returns true.
        /// Any exception is logged and shown, and the method returns false.
        /// </summary>
        public Boolean TesteUsuarioImpressao(ObGestor gestor, string impressora)
        {
            try
            {
                gestor.obRequisicao = new ObRequisicao
                {
                    Operacao = "1",
                    XmlResposta = GetXmlRespostaTeste()
                };

                var report = XtraReport.FromFile(Parametros.ModeloImpressao, true);
                GerenteDT dt = new GerenteDT(gestor);
                dt.Iniciar();
                report.ShowPrintStatusDialog = false;
                report.ShowPrintMarginsWarning = false;

                report.DataSource = dt.DsRelatorio;

                report.CreateDocument();



                using (ReportPrintTool tool = new ReportPrintTool(report))
                {
                    // The name applies only to this tool's print. The saved settings file is not
                    // read or changed.
                    tool.PrinterSettings.PrinterName = impressora;
                    tool.Print();                
                }

            

                return true;


        }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA NO TESTE DE IMPRESSORA POR USUÁRIO", ex);
                MessageBox.Show("FALHA NO TESTE DE IMPRESSORA POR USUÁRIO [" + impressora + "]: " + ex.Message, "ATENÇÃO");
                return false;
            }
            
        }

        /// <summary>
        /// Runs IniciaProcesso on a coupon read from a fixed local file. Finalizar runs right after
        /// IniciaProcesso returns, without waiting for the print thread.
        /// </summary>
        public void Teste()
        {
            ObGestor gestor = new ObGestor();
            gestor.Inicializar();

            gestor.DefineConfiguracaoEmitente();

            string xmlTemp = File.ReadAllText(@"C:\\Servicos\\CentralSATConf\\cupom.txt");

            ObRequisicao obRequisicao = new ObRequisicao
            {
                Operacao = Convert.ToString(Convert.ToInt32(Operacoes.CodOp.ENVIO_CUPOM)),
                XmlResposta = xmlTemp
            };

            gestor.obRequisicao = obRequisicao;

            IniciaProcesso(gestor, 1);


            gestor.Finalizar();
        }

        /// <summary>
        /// Returns the same fixed sample coupon XML on every call. It has one item and one payment
        /// entry.
        /// </summary>
        public string GetXmlRespostaTeste()
        {
            string xml = "<CFe><infCFe Id=\"CFe12345678987654321012345678987654321012345678\" versao=\"00.06\" versaoDadosEnt=\"0.06\" versaoSB=\"010314\"><ide><cUF>29</cUF><cNF>000</cNF><mod>59</mod><nserieSAT>000</nserieSAT><nCFe>000</nCFe><dEmi>20160101</dEmi><hEmi>140000</hEmi><cDV>0</cDV><tpAmb>2</tpAmb><CNPJ>11111111111</CNPJ><signAC>SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT</signAC><assinaturaQRCODE>F89qSTpdODdRh17hniJl8jDe2b8gScmII2RsKf1w0487Ee4A7Shja5aFT+T0iCNHbK63GuVS42OnJihg1Stq20RuHgYMNzzoKzrBYSIdCuCMJSDAzDobudBM4XlnMdP4VsoRvN2MuZBet/IqchNZ8IIAS3XBmMNWxXLN5JN16Z3bu99qmYgyZ2VScM2H9mBw9SMApmyukJxUAOWg3Z4Fw8aOFOzf1XfLEI6EMrj71vPbdMDNkKU+pAZ8wAXv1Qc0RV1OqhNRw/qj5u/99jyvqpzY6chAY/sLtRwLUZU3+f1R6iIBCslRz8laytY153U0jmwitEflO03yxkRh3pikfA==</assinaturaQRCODE><numeroCaixa>001</numeroCaixa></ide><emit><CNPJ>11111111111</CNPJ><xNome>Empresa Exemplo</xNome><xFant>Empresa Exemplo</xFant><enderEmit><xLgr>Avenida de Teste</xLgr><nro>102</nro><xCpl>102A E 102B</xCpl><xBairro>Campos Eliseos</xBairro><xMun>ILHEUS</xMun><CEP>45651172</CEP></enderEmit><IE>000052619494</IE><cRegTrib>1</cRegTrib><indRatISSQN>N</indRatISSQN></emit><dest></dest><det nItem=\"1\"><prod><cProd>6002</cProd><xProd>Produto de Teste</xProd><NCM>73182200</NCM><CFOP>5102</CFOP><uCom>PC</uCom><qCom>1.0000</qCom><vUnCom>5.33</vUnCom><vProd>5.33</vProd><indRegra>A</indRegra><vItem>5.33</vItem></prod><imposto><vItem12741>36.00</vItem12741><ICMS><ICMS00><Orig>0</Orig><CST>00</CST><pICMS>18.00</pICMS><vICMS>0.96</vICMS></ICMS00></ICMS><PIS><PISAliq><CST>01</CST><vBC>5.33</vBC><pPIS>0.0065</pPIS><vPIS>0.03</vPIS></PISAliq></PIS><COFINS><COFINSAliq><CST>01</CST><vBC>5.33</vBC><pCOFINS>0.0300</pCOFINS><vCOFINS>0.16</vCOFINS></COFINSAliq></COFINS></imposto></det><total><ICMSTot><vICMS>0.96</vICMS><vProd>5.33</vProd><vDesc>0.00</vDesc><vPIS>0.03</vPIS><vCOFINS>0.16</vCOFINS><vPISST>0.00</vPISST><vCOFINSST>0.00</vCOFINSST><vOutro>0.00</vOutro></ICMSTot><vCFe>5.33</vCFe></total><pgto><MP><cMP>99</cMP><vMP>5.33</vMP></MP><vTroco>0.00</vTroco></pgto><infAdic><obsFisco xCampo=\"xCampo1\"><xTexto>xTexto1</xTexto></obsFisco></infAdic></infCFe></CFe>";

            return xml;
        }
    }
}
