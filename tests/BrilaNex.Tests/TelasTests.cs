/*
 * Drives the program's WinForms screens without a running message loop, reading private fields and
 * calling private event handlers through reflection. Each test opens an installed PastaPrograma,
 * acts on one screen and then checks one of three things: the database, the spool text from
 * pasta.Impressao, or the warnings gathered by Avisos. Campo and Chama are the reflection helpers,
 * and Reimprime chains them to reprint a receipt by its control code. Tests that need the ERP and
 * SAT passes or a visible window borrow VendaTests.RodaLoops and VendaTests.Espera. Static state
 * such as Parametros, ObLogExecucao and WDAlert is shared between tests, so several tests restore
 * it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrilaNex.Interface;
using CentralSAT.Interface;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using Xunit;

namespace BrilaNex.Tests
{
    /// <summary>
    /// Same collection name as VendaTests: xUnit runs the tests of one collection one at a time,
    /// which these need because they share static settings and logs.
    /// </summary>
    [Collection("Programa")]
    public class TelasTests
    {
        /// <summary>
        /// Only private instance members match these flags; a static or misspelled name makes
        /// GetField or GetMethod return null, and Campo or Chama then fails with
        /// NullReferenceException.
        /// </summary>
        private const BindingFlags Privado = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Looks the field up on the runtime type and casts it; private fields declared only in a
        /// base class are not found this way, and a wrong T throws InvalidCastException.
        /// </summary>
        internal static T Campo<T>(object tela, string nome) => (T)tela.GetType().GetField(nome, Privado).GetValue(tela);

        /// <summary>
        /// Arguments are chosen from the name's suffix: names ending in Tick, Click, Load or
        /// Changed get (null, EventArgs.Empty), e.g. "BtnSalvar_Click"; any other name is called
        /// with none. CellDoubleClick handlers also end in Click but take
        /// DataGridViewCellEventArgs, so the tests invoke those directly. An exception thrown by a
        /// handler arrives wrapped in TargetInvocationException.
        /// </summary>
        internal static void Chama(object tela, string metodo) =>
            tela.GetType().GetMethod(metodo, Privado).Invoke(tela, metodo.EndsWith("Tick") || metodo.EndsWith("Click") || metodo.EndsWith("Load") || metodo.EndsWith("Changed")
                ? new object[] { null, EventArgs.Empty } : new object[0]);

        /// <summary>
        /// Reads the first column of the first row as int; a query that returns no row throws on
        /// Rows[0].
        /// </summary>
        private static int Valor(string sql) => Convert.ToInt32(PastaPrograma.Consulta(sql).Rows[0][0]);

        /// <summary>
        /// Reprints the way an operator would: a screen made with (0, 0) is loaded, the control
        /// code is typed, Enter is sent and the print timer's tick is run once by hand. The screen
        /// is returned so the caller can read LblAviso.
        /// </summary>
        internal static UCImpressao Reimprime(string controle)
        {
            var tela = new UCImpressao(0, 0);
            Chama(tela, "UCImpressao_Load");
            var caixa = Campo<MaskedTextBox>(tela, "MtxNumeroCupom");
            caixa.Text = controle;
            // OnKeyDown is protected on Control, so it is reached through Control's type; calling
            // it raises the box's KeyDown with Enter, with no real keyboard input needed.
            typeof(Control).GetMethod("OnKeyDown", Privado).Invoke(caixa, new object[] { new KeyEventArgs(Keys.Enter) });
            // No message loop runs timers here, so the tick is invoked directly.
            Chama(tela, "TimerImpressao_Tick");
            return tela;
        }

        /// <summary>
        /// The printer of a receipt: the billing user's printer, else the default saved from
        /// UCConfiguracao (..\impConf.prt), else the system's default.
        /// </summary>
        [Fact]
        public void ReimpressaoUsaImpressoraDoUsuarioDepoisAPadraoSalva()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                // Both passes run until note 1001 reaches StatusImpCupom 1. At that point no user
                // printer row exists and no saved default has been written, so the first print is
                // read from pasta.Impressao() with no printer name.
                VendaTests.RodaLoops(() => Valor("select count(*) from NotasFiscais where CodControle = '1001' and StatusImpCupom = 1") == 1);
                Assert.True(VendaTests.Espera(() => pasta.Impressao().Contains("Parafuso")));

                // The saved default is written before any SatImpressao row exists, so the reprint
                // has to fall back to it.
                File.WriteAllText(Path.Combine(pasta.Raiz, "impConf.prt"), "PadraoSalva");
                var tela = Reimprime("1001");
                Assert.Equal("Cupom Fiscal Encontrado!", Campo<Label>(tela, "LblAviso").Text);
                Assert.True(VendaTests.Espera(() => pasta.Impressao("PadraoSalva").Contains("Parafuso")), "saved default printer not used");

                // From here on the billing user has a printer, and it outranks the saved default.
                PastaPrograma.Comando("insert into SatImpressao values (2, 1, 'Caixa1')");
                Reimprime("1001");
                Assert.True(VendaTests.Espera(() => pasta.Impressao("Caixa1").Contains("Parafuso")), "user's printer not used");

                // A printer that fails (its spool file cannot be written) is reported; the program goes on.
                Directory.CreateDirectory(Path.Combine(pasta.Raiz, "Impressoes", "Caixa9.txt"));
                // Every SatImpressao row is pointed at Caixa9, whose spool path is the directory
                // created just above.
                PastaPrograma.Comando("update SatImpressao set Impressora = 'Caixa9'");
                // Textos is read below for the warning raised by the failed print.
                using (var avisos = new Avisos())
                {
                    Reimprime("1001");
                    Assert.True(VendaTests.Espera(() => avisos.Textos.Any(t => t.Contains("Falha na impressão do Cupom"))), "print failure not reported");
                }
            }
        }

        [Fact]
        public void TelaPrincipalListaBuscaEAbreOCupom()
        {
            using (new PastaPrograma(instalada: true))
            {
                // One operation-13 row without a control code, then two operation-1 rows: 1001
                // succeeded with receipt 7, and 1002 ended in status 3.
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, IdEmpresa, NumEquipamento, DataHoraCadastro) values ('', 13, 2, 1, '900001', current_timestamp)");
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, NumeroCupom, IdEmpresa, NumEquipamento, DataHoraCadastro, CodigoRetorno) values ('', 1, 2, '1001', 7, 1, '900001', current_timestamp, '06000')");
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, IdEmpresa, NumEquipamento, DataHoraCadastro, CodigoRetorno) values ('', 1, 3, '1002', 1, '900001', current_timestamp, '06010')");

                var form = new FormBrilaNex();
                var principal = (UCPrincipal)form.Controls[0];
                Assert.Equal("Log de Execução: Ixvinia 2003 Fb", principal.LblTituloLog.Text);
                // A message queued in ObLogExecucao reaches TxtExecucao only when the screen's
                // timer ticks.
                ObLogExecucao.AddMessage("MENSAGEM DO LOOP");
                Chama(principal, "Timer1_Tick");
                Assert.Contains("MENSAGEM DO LOOP", principal.TxtExecucao.Text);
                // Pausing stops timer1 and relabels the button; a second click restarts the timer.
                Chama(principal, "BtnPausar_Click");
                Assert.False(Campo<Timer>(principal, "timer1").Enabled);
                Assert.Equal("Iniciar", principal.BtnPausar.Text);
                Chama(principal, "BtnPausar_Click");
                Assert.True(Campo<Timer>(principal, "timer1").Enabled);
                // Clearing empties both the text box and the pending log.
                Chama(principal, "BtnLimpar_Click");
                Assert.Equal("", principal.TxtExecucao.Text);
                Assert.Equal("", ObLogExecucao.GetMessage());

                var grade = Campo<DataGridView>(principal, "DgvCupons");
                // With no search code all three rows are listed, and the operation-13 row,
                // inserted first, appears last as Teste Fim A Fim.
                Chama(principal, "BtnAtualizar_Click");
                Assert.Equal(3, grade.Rows.Count);
                Assert.Equal("Envio Cupom", grade.Rows[0].Cells["Operação"].Value);
                Assert.Equal("Teste Fim A Fim", grade.Rows[2].Cells["Operação"].Value);

                // The control-code filter leaves only the 1001 sale; its receipt number is held in
                // the cell as the string "7".
                principal.MtxtCodigoBusca.Text = "1001";
                Chama(principal, "BtnAtualizar_Click");
                Assert.Equal(1, grade.Rows.Count);
                Assert.Equal("7", grade.Rows[0].Cells["Número Cupom"].Value);

                // The double-click replaces the form's first control with a UCImpressao for the
                // clicked row.
                principal.GetType().GetMethod("DgvCupons_CellDoubleClick", Privado).Invoke(principal, new object[] { null, new DataGridViewCellEventArgs(0, 0) });
                Assert.IsType<UCImpressao>(form.Controls[0]);

                // Sorted by the user, the grid's first row is the oldest transaction: that one opens.
                form.Controls.Clear();
                // principal is put back because the double-click swapped it out of the form.
                form.Controls.Add(principal);
                principal.MtxtCodigoBusca.Text = "";
                Chama(principal, "BtnAtualizar_Click");
                // Ascending Id order puts the lowest Identificador at row 0. The opened screen's
                // idCupom must match that row, not the first row of the unsorted data.
                grade.Sort(grade.Columns["Id"], System.ComponentModel.ListSortDirection.Ascending);
                principal.GetType().GetMethod("DgvCupons_CellDoubleClick", Privado).Invoke(principal, new object[] { null, new DataGridViewCellEventArgs(0, 0) });
                Assert.Equal(Valor("select min(Identificador) from SatTransacoes"), Campo<int>(Assert.IsType<UCImpressao>(form.Controls[0]), "idCupom"));
            }
        }

        /// <summary>
        /// The main window without its two loops (they would outlive the test).
        /// </summary>
        private sealed class JanelaSemLoops : FormBrilaNex
        {
            /// <summary>
            /// base.OnLoad is not called, so the Load event is never raised for this window.
            /// </summary>
            protected override void OnLoad(EventArgs e) { }
        }

        [Fact]
        public void TelaAbertaPeloBotaoRecebeOTeclado()
        {
            using (new PastaPrograma(instalada: true))
            using (var form = new JanelaSemLoops())
            {
                // The window is shown and messages are pumped so controls get handles; Focused
                // stays false on a control that has no handle.
                form.Show();
                Application.DoEvents();
                var tile = ((UCPrincipal)form.Controls[0]).BtnConfiguracao;
                // The tile holds focus when it is clicked, as it would after a real mouse click,
                // and then it is replaced by the new screen.
                tile.Focus();
                tile.PerformClick();
                Application.DoEvents();

                // After the click the configuration screen is the form's first control; its box
                // must accept focus once messages are pumped.
                var caixa = Campo<MaskedTextBox>(Assert.IsType<UCConfiguracao>(form.Controls[0]), "TxtTempoEspera");
                caixa.Select();
                Application.DoEvents();
                Assert.True(caixa.Focused, "the new screen's text box takes no focus");
            }
        }

        [Fact]
        public void CupomComFalhaVoltaParaAFilaDaNota()
        {
            using (new PastaPrograma(instalada: true))
            {
                // Note 1001 is set to status 2, and a failed sale transaction (status 3, return
                // code 3) is added for it.
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 2 where CodControle = '1001'");
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, IdEmpresa, NumEquipamento, DataHoraCadastro, CodigoRetorno) " +
                                      "values ('<CFe/>', 1, 3, '1001', 1, '900001', current_timestamp, '3')");
                var tela = new UCImpressao(1001, 0);
                Chama(tela, "UCImpressao_Load");
                // A failed transaction enables resending.
                Assert.True(Campo<Button>(tela, "BtnReenviar").Enabled);

                // Resending sets the note back to StatusImpCupom 0, the value the notice calls
                // being reprocessed soon.
                Chama(tela, "BtnReenviar_Click");
                Assert.Equal(0, Valor("select StatusImpCupom from NotasFiscais where CodControle = '1001'"));
                Assert.Equal("Este Cupom será reprocessado em breve", Campo<Label>(tela, "LblAviso").Text);
            }
        }

        [Fact]
        public void ConfiguracaoSatGravadaEUsadaNaProximaRequisicao()
        {
            using (new PastaPrograma(instalada: true))
            {
                var tela = new UCConfiguracao();
                Chama(tela, "UCConfiguracao_Load");
                // The activation number comes from the installed configuration.
                Assert.Equal("12345678", Campo<MaskedTextBox>(tela, "TxtNumeroAtivacao").Text);
                Campo<MaskedTextBox>(tela, "TxtNumeroAtivacao").Text = "87654321";
                Campo<CheckBox>(tela, "ChkVerificaImpressao").Checked = true;
                // Saving writes JSON into the SAT row of SatConfiguracoes and also updates
                // Parametros.ConfiguracaoSAT in memory, as the assertions below show.
                Chama(tela, "BtnSalvar_Click");

                dynamic gravada = Funcoes.DecodeJSON((string)PastaPrograma.Consulta("select Configuracao from SatConfiguracoes where Nome = 'SAT'").Rows[0][0]);
                Assert.Equal("87654321", (string)gravada.NumeroAtivacao);
                Assert.True((bool)gravada.VerificaImpressao);
                Assert.Equal("87654321", Parametros.ConfiguracaoSAT.NumeroAtivacao);

                // Parametros is static and shared with later tests, so the original values are
                // saved back.
                Campo<MaskedTextBox>(tela, "TxtNumeroAtivacao").Text = "12345678";
                Campo<CheckBox>(tela, "ChkVerificaImpressao").Checked = false;
                Chama(tela, "BtnSalvar_Click");
            }
        }

        [Fact]
        public void ImpressoraPorUsuarioAtribuidaERemovida()
        {
            using (new PastaPrograma(instalada: true))
            {
                var tela = new UCImpressoraUsuario();
                // This screen's load handler is also named UCConfiguracao_Load.
                Chama(tela, "UCConfiguracao_Load");
                // Index 2 selects the user with code 2, as the next assertion checks.
                Campo<ComboBox>(tela, "CbxUsuario").SelectedIndex = 2;
                Chama(tela, "CbxUsuario_SelectedIndexChanged");
                // objetoAtual is the record behind the chosen user; it is edited in place before
                // saving.
                var atual = Campo<BrilaNex.Objetos.ObSatImpressao>(tela, "objetoAtual");
                Assert.Equal(2, Convert.ToInt32(atual.CodUsuario));
                atual.Impressora = "Caixa1";
                Chama(tela, "BtnSalvar_Click");
                Assert.Equal("Caixa1", PastaPrograma.Consulta("select Impressora from SatImpressao where CodUsuario = 2").Rows[0][0]);
                // RowCount includes the empty new-row line when AllowUserToAddRows is on, so that
                // line is subtracted; exactly one assignment is listed.
                Assert.Equal(1, Campo<DataGridView>(tela, "DgvSatImpressao").RowCount - (Campo<DataGridView>(tela, "DgvSatImpressao").AllowUserToAddRows ? 1 : 0));

                // With the grid sorted either way, a double-click loads the assignment of the row clicked.
                Campo<ComboBox>(tela, "CbxUsuario").SelectedIndex = 1;
                // A second assignment with another printer gives the grid two distinct rows, so
                // the sort direction changes what row 0 holds.
                Chama(tela, "CbxUsuario_SelectedIndexChanged");
                Campo<BrilaNex.Objetos.ObSatImpressao>(tela, "objetoAtual").Impressora = "Caixa0";
                Chama(tela, "BtnSalvar_Click");
                var grade = Campo<DataGridView>(tela, "DgvSatImpressao");
                foreach (var ordem in new[] { System.ComponentModel.ListSortDirection.Ascending, System.ComponentModel.ListSortDirection.Descending })
                {
                    grade.Sort(grade.Columns["CodUsuario"], ordem);
                    tela.GetType().GetMethod("DgvSatImpressao_CellDoubleClick", Privado).Invoke(tela, new object[] { null, new DataGridViewCellEventArgs(0, 0) });
                    Assert.Equal(Convert.ToString(grade.Rows[0].Cells["Impressora"].Value), Campo<BrilaNex.Objetos.ObSatImpressao>(tela, "objetoAtual").Impressora);
                }
                // Another user chosen after the double-click is no loaded assignment: nothing to delete.
                Campo<ComboBox>(tela, "CbxUsuario").SelectedIndex = 1;
                Chama(tela, "CbxUsuario_SelectedIndexChanged");
                Assert.False(Campo<Button>(tela, "BtnExcluir").Enabled);

                // Choosing user 2 again loads its assignment, and the printer is changed to Caixa2
                // and saved.
                Campo<ComboBox>(tela, "CbxUsuario").SelectedIndex = 2;
                Chama(tela, "CbxUsuario_SelectedIndexChanged");
                atual = Campo<BrilaNex.Objetos.ObSatImpressao>(tela, "objetoAtual");
                atual.Impressora = "Caixa2";
                Chama(tela, "BtnSalvar_Click");
                Assert.Equal("Caixa2", PastaPrograma.Consulta("select Impressora from SatImpressao where CodUsuario = 2").Rows[0][0]);

                Campo<ComboBox>(tela, "CbxUsuario").SelectedIndex = 2;
                // With the user's saved assignment loaded, deleting leaves no SatImpressao row for
                // code 2.
                Chama(tela, "CbxUsuario_SelectedIndexChanged");
                Chama(tela, "BtnExcluir_Click");
                Assert.Equal(0, Valor("select count(*) from SatImpressao where CodUsuario = 2"));
            }
        }

        [Fact]
        public void EmissorGravadoNaConfiguracao()
        {
            using (new PastaPrograma(instalada: true))
            {
                var tela = new UCEmissor();
                Chama(tela, "UCConfiguracao_Load");
                Assert.Equal("Empresa Teste", Campo<TextBox>(tela, "TxtRazaoSocial").Text);
                Campo<TextBox>(tela, "TxtNomeFantasia").Text = "Loja Nova";
                // The logo path lives only in the private field enderecoLogo, so it is set by
                // reflection; it is saved under Logo.
                tela.GetType().GetField("enderecoLogo", Privado).SetValue(tela, "/tmp/logo.png");
                // Saving writes the EMITENTE JSON and updates Parametros.ConfiguracaoEmitente in
                // memory.
                Chama(tela, "BtnSalvar_Click");

                dynamic gravada = Funcoes.DecodeJSON((string)PastaPrograma.Consulta("select Configuracao from SatConfiguracoes where Nome = 'EMITENTE'").Rows[0][0]);
                Assert.Equal("Loja Nova", (string)gravada.NomeFantasia);
                Assert.Equal("/tmp/logo.png", (string)gravada.Logo);
                Assert.Equal("Loja Nova", Parametros.ConfiguracaoEmitente.NomeFantasia);
            }
        }

        /// <summary>
        /// With AlertaExecucao on and the main window open: a SAT pass shows the progress window
        /// with its steps and closes it at its end; a window in use is not closed by the ERP
        /// loop's pass ending meanwhile.
        /// </summary>
        [Fact]
        public void JanelaDeProgressoMostraAsEtapasDaPassagemEFechaNoFim()
        {
            using (new PastaPrograma(instalada: true))
            using (var principal = new JanelaSemLoops())
            {
                principal.Show();
                // Every note leaves StatusImpCupom 0, the state the resend test uses for
                // reprocessing.
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 2");
                // Five pending operation-3 transactions give the SAT pass steps to show in the
                // window.
                for (int i = 0; i < 5; i++)
                    PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, IdEmpresa, NumEquipamento, DataHoraCadastro) values ('', 3, 0, '', 1, '900001', current_timestamp)");
                // Initialized so that SetMensagemAlert and Finalizar can be used below.
                var gestor = new ObGestor();
                gestor.Inicializar();
                // Static setting, reset in finally so later tests run without the window.
                Parametros.ConfiguracaoSAT.AlertaExecucao = true;
                try
                {
                    // Finds a visible FormAlertaExec among the open forms, or null.
                    Form Janela() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is FormAlertaExec && f.Visible);
                    // The pass runs on a pool thread because the window is shown on this thread,
                    // which must keep pumping inside Espera.
                    var passagem = Task.Run(() => new CentralSAT.GerenteEtapasSAT(1).AguardaTimer());
                    Assert.True(VendaTests.Espera(() => Janela() is Form j && Campo<TextBox>(j, "TxtStatus").Text.Contains("OPERACAO: VERIFICA STATUS")), "progress window not shown");
                    // The pass is allowed up to 60 seconds.
                    Assert.True(VendaTests.Espera(() => passagem.IsCompleted, 60));
                    // Both the WDAlert flag and the visible window must be gone.
                    Assert.True(VendaTests.Espera(() => !WDAlert.ligado && Janela() == null), "progress window not closed");

                    // Opens the window directly through the manager; the ERP pass run below must
                    // leave it open.
                    gestor.SetMensagemAlert("Aguarde...", 0, false);
                    Assert.True(VendaTests.Espera(() => Janela() != null));
                    new BrilaNex.GerenteEtapasInter(1).AguardaTimer();
                    System.Threading.Thread.Sleep(300);
                    Assert.NotNull(Janela());
                    // Finalizar turns the alert off.
                    gestor.Finalizar();
                    Assert.True(VendaTests.Espera(() => !WDAlert.ligado));
                }
                finally
                {
                    Parametros.ConfiguracaoSAT.AlertaExecucao = false;
                }
            }
        }

        /// <summary>
        /// A warning raised on a loop thread while the main window is open is shown by the main
        /// window's thread: under Mono a second thread's message loop can freeze the main one.
        /// </summary>
        [Fact]
        public void AvisoDeUmLoopAbreNaThreadDaJanelaPrincipal()
        {
            using (new PastaPrograma(instalada: true))
            using (var principal = new JanelaSemLoops())
            using (var avisos = new Avisos())
            {
                principal.Show();
                // The warning is raised from a pool thread while this thread pumps inside Espera.
                var loop = Task.Run(() => new ObGestor().DisparaWarning("AVISO DO LOOP"));
                Assert.True(VendaTests.Espera(() => loop.IsCompleted));
                Assert.Contains(avisos.Textos, t => t.Contains("AVISO DO LOOP"));
                // Threads holds exactly one entry, and it is this test's thread, the one that owns
                // the main window.
                Assert.Equal(new[] { System.Threading.Thread.CurrentThread.ManagedThreadId }, avisos.Threads);
            }
        }

        [Fact]
        public void BancoInacessivelOfereceAsConfiguracoes()
        {
            using (new PastaPrograma(instalada: true))
            {
                // A database path that does not exist, with one connection attempt so the failure
                // comes quickly.
                Parametros.InicialBanco = "/var/lib/firebird/3.0/data/nao-existe.fdb";
                Parametros.MaxTentativasBanco = 1;
                try
                {
                    // The question offered by the warning is answered No.
                    using (var avisos = new Avisos(DialogResult.No))
                    {
                        Assert.False(new ObGestor().Inicializar());
                        Assert.Contains(avisos.Textos, t => t.Contains("Deseja verificar as configurações?"));
                    }
                    // The failed start also sets FalhaConexaoWebApi; it is static, so it is
                    // cleared in finally.
                    Assert.True(Parametros.FalhaConexaoWebApi);
                    // A manager that opened no connection is finalized all the same.
                    var gestor = new ObGestor();
                    Assert.False(gestor.Inicializar());
                    gestor.Finalizar();
                }
                finally
                {
                    Parametros.FalhaConexaoWebApi = false;
                }
            }
        }

        [Fact]
        public void ParametrosSemNumeroDoEquipamentoNaoSaoGravados()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                // The file's text is kept so the end of the test can show that neither refused
                // save changed it.
                string antes = File.ReadAllText(Path.Combine(pasta.Raiz, "parametros.conf"));
                var form = new FormConfiguracoes();
                Chama(form, "FormConfiguracoes_Load");
                Assert.Equal("900001", Campo<TextBox>(form, "TxtNumEquipamento").Text);
                // A single space counts as a missing equipment number.
                Campo<TextBox>(form, "TxtNumEquipamento").Text = " ";
                using (var avisos = new Avisos())
                {
                    Chama(form, "BtnSalvar_Click");
                    Assert.Contains(avisos.Textos, t => t.Contains("Número do Equipamento"));
                    Campo<TextBox>(form, "TxtNumEquipamento").Text = "900001";
                    // With the number valid again, an empty company is refused too.
                    Campo<MaskedTextBox>(form, "MtxtEmpresa").Text = "";
                    Chama(form, "BtnSalvar_Click");
                    Assert.Contains(avisos.Textos, t => t.Contains("Empresa"));
                }
                Assert.Equal(antes, File.ReadAllText(Path.Combine(pasta.Raiz, "parametros.conf")));
            }
        }
    }
}
