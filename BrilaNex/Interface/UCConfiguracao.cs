/*
 * Edits a device configuration in a user control. Load copies the shared
 * Parametros.ConfiguracaoSAT into the fields, or builds defaults when there is none. Saving
 * rebuilds a ConfiguracaoAparelho from the fields, writes it as JSON to SATCONFIGURACOES with an
 * UPDATE or an INSERT, and refreshes the shared copy. The back, cancel and per-user printer
 * buttons replace the hosting form's content with another control and resize the form. The gestor
 * created in Load is used by saving, going back and the printer-defaults button, so those handlers
 * need Load to have run first.
 */
using CentralSAT.Objetos;
using CentralSAT.Relatorio;
using CentralSAT.Suporte;
using BrilaNex.Properties;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BrilaNex.Interface
{
    public partial class UCConfiguracao : UserControl
    {
        /// <summary>
        /// Null until Load runs, so any handler that calls gestor before Load throws.
        /// </summary>
        private ObGestor gestor;   //inicializado no evento Load do UCConfiguracao
        /// <summary>
        /// Holds the configuration shown on screen: the shared one, or defaults when none exists.
        /// It is replaced by a fresh object on every save.
        /// </summary>
        private ConfiguracaoAparelho dnConfiguracao;
        /// <summary>
        /// Decides whether a save runs an UPDATE of the existing row or an INSERT of a new one.
        /// </summary>
        Boolean isUpdate; //inicializado no evento Load do UCConfiguracao

        /// <summary>
        /// Construtor - inicializa o componente
        /// </summary>
        public UCConfiguracao()
        {
            // Load overwrites this value once it sees whether a configuration exists.
            isUpdate = true;
            InitializeComponent();
            // Both buttons follow the same colour rule as the screens opened by the navigation
            // handlers.
            BtnCancelar.BackColor = (Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption);
            BtnSalvar.BackColor = (Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption);
        }

        private void BtnVoltar_Click(object sender, EventArgs e)
        {
            // Pairs with the Inicializar call made in Load.
            gestor.Finalizar();

            //Direciona para a UC principal 
            UCPrincipal principal = new UCPrincipal();
            var parentForm = ((FormBrilaNex)Parent);
            // Clearing the form's controls detaches this control, so Parent is read into
            // parentForm first. Parent must be a FormBrilaNex, or the cast throws.
            parentForm.Controls.Clear();
            parentForm.Controls.Add(principal);
            //Configura a cor do título da tela principal
            principal.BackColor = (Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption);
            principal.LblTituloLog.Text = "Log de Execução: " + 
                                          (Parametros.IsWebApi() ? "Ixvinia Web" :
                                          (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb"));
            principal.Show();

            // The later Size assignment overrides this height. For example, a 725×400 control sets
            // the height to 450 here and then 430 below.
            parentForm.Width = principal.Width + 15;
            parentForm.Height = principal.Height + 50;
            // MaximumSize is set before Size, so the final Size already fits within the new cap.
            parentForm.MaximumSize = new System.Drawing.Size(principal.Width + 15, principal.Height + 30);
            parentForm.Size = new System.Drawing.Size(principal.Width + 15, principal.Height + 30);
        }

        private void UCConfiguracao_Load(object sender, EventArgs e)
        {
            //Instancia o Gestor
            gestor = new ObGestor();
            // Must run before any handler that uses gestor.
            gestor.Inicializar();

            if (Parametros.ConfiguracaoSAT != null)
            {
                dnConfiguracao = Parametros.ConfiguracaoSAT;
                isUpdate = true;
            }
            else
            {
                // Shown only on the first visit with no stored configuration, so the first save
                // inserts a row.
                MessageBox.Show("Atenção: Ainda não existe uma configuração válida. Prossiga com o cadastramento da nova configuração.");
                isUpdate = false;
                // SistemaComunicador 1 maps to combo index 0 below. TempoEspera matches the
                // default used when the field is null.
                dnConfiguracao = new ConfiguracaoAparelho()
                {
                    NumeroAtivacao = "",
                    TempoEspera = "5000",
                    SistemaComunicador = 1,
                    BancoIntegracao = "",
                    AlertaExecucao = true,
                    VerificaImpressao = false,
                    CNPJ_SH = "00000000000000",
                    NomeAplicativo = "ASSINATURA_AC_PLACEHOLDER",
                    UF = 35
                };
            }

            TxtNumeroAtivacao.Text = dnConfiguracao.NumeroAtivacao ?? "";
            TxtCNPJSoftwareHouse.Text = dnConfiguracao.CNPJ_SH ?? "";
            TxtTempoEspera.Text = dnConfiguracao.TempoEspera ?? "5000";   //Padrao 5000
            string nomeAplicativo = null;
            // Any exception from reading NomeAplicativo is swallowed, leaving nomeAplicativo null,
            // so the signature box shows empty text.
            try
            {
               nomeAplicativo = dnConfiguracao.NomeAplicativo;
            }
            catch
            {

            }
            //caso venha um dispositivo que não existe na lista, configura o padrão
            var padrao = dnConfiguracao.SistemaComunicador - 1;
            // Only values of 5 or more are remapped to index 1, so 6 gives 5 and then 1. A stored
            // value of 0 gives -1, which leaves the combo with nothing selected.
            if (padrao >= 4)
            {
                padrao = 1;
            }
            CbxDispositivo.SelectedIndex = padrao;
            TxtBancoIntegracao.Text = dnConfiguracao.BancoIntegracao ?? "";
            // The property is read a second time only after the first read succeeded with a
            // non-null value.
            TxtAssinatura.Text = nomeAplicativo != null ? dnConfiguracao.NomeAplicativo : "";
            ChkAlerta.Checked = dnConfiguracao.AlertaExecucao;
            ChkVerificaImpressao.Checked = dnConfiguracao.VerificaImpressao;
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            //Direciona para a UC principal 
            UCPrincipal principal = new UCPrincipal();
            var parentForm = ((FormBrilaNex)Parent);
            parentForm.Controls.Clear();
            parentForm.Controls.Add(principal);
            //Configura a cor do título da tela principal
            principal.BackColor = (Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption);
            principal.LblTituloLog.Text = "Log de Execução: " +
                                         (Parametros.IsWebApi() ? "Ixvinia Web" :
                                         (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb"));
            principal.Show();

            parentForm.Width = principal.Width + 15;
            parentForm.Height = principal.Height + 50;
            parentForm.MaximumSize = new System.Drawing.Size(principal.Width + 15, principal.Height + 30);
            parentForm.Size = new System.Drawing.Size(principal.Width + 15, principal.Height + 30);
        }

        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            // The mapping is the inverse of Load: combo index 2 is saved as SistemaComunicador 3.
            // UF is always saved as 35, whatever was loaded.
            dnConfiguracao = new ConfiguracaoAparelho()
            {
                NumeroAtivacao = TxtNumeroAtivacao.Text.Trim(),
                TempoEspera = TxtTempoEspera.Text,
                SistemaComunicador = CbxDispositivo.SelectedIndex + 1,
                BancoIntegracao = TxtBancoIntegracao.Text,
                VerificaImpressao = ChkVerificaImpressao.Checked,
                AlertaExecucao = ChkAlerta.Checked,
                CNPJ_SH = TxtCNPJSoftwareHouse.Text,
                NomeAplicativo = TxtAssinatura.Text.Replace("\r", "").Replace("\n", ""),//remove enter 
                UF = 35
            };

            var comando = "";
            if (isUpdate)
            {
                // Single quotes in the JSON are doubled so the text fits inside the SQL string
                // literal.
                comando = "UPDATE SATCONFIGURACOES " +
                          "SET CONFIGURACAO ='" + Funcoes.EncodeJSON(dnConfiguracao).Replace("'", "''") + "'" +
                            string.Format("WHERE NOME = 'SAT' AND IDEMPRESA = {0}", Parametros.IdEmpresa);
            }
            else
            {
                // The row is keyed by IDEMPRESA and the name 'SAT', the same pair the UPDATE
                // branch matches.
                StringBuilder append = new StringBuilder();
                append.Append("Insert Into SATCONFIGURACOES(IDEMPRESA, NOME, CONFIGURACAO) ");
                append.Append(String.Format(" values ({0}, 'SAT', '{1}')", Parametros.IdEmpresa, Funcoes.EncodeJSON(dnConfiguracao).Replace("'", "''")));
                comando = append.ToString();
            }

            //Executa o comando 
            gestor.ExecuteComando(comando, null);
            // The row now exists, so a later save on this screen updates it.
            isUpdate = true;

            //Atualiza o valor na variável estática da classe Parametro
            Parametros.SetConfiguracaoSAT(dnConfiguracao);

            LblAviso.Text = "CONFIGURAÇÃO GRAVADA COM SUCESSO";
            LblAviso.Visible = true;
            // The designer sets Interval to 5000 ms. TimerAlerta_Tick disables the timer again, so
            // the notice hides after a single tick.
            timerAlerta.Enabled = true; //apagar o aviso em 5 segundos
        }

        private void TimerAlerta_Tick(object sender, EventArgs e)
        {
            // Turning the timer off makes each save produce exactly one hide.
            LblAviso.Visible = false;
            timerAlerta.Enabled = false;
        }

        private void BtnImpressoraUsuario_Click(object sender, EventArgs e)
        {
            //Direciona para a UC de impressora por usuário
            UCImpressoraUsuario cadastroImpressoraUsuario = new UCImpressoraUsuario();
            // Parent is read before Controls.Clear detaches this control. Parent must be a
            // FormBrilaNex.
            var parentForm = ((FormBrilaNex)Parent);
            parentForm.Controls.Clear();
            parentForm.Controls.Add(cadastroImpressoraUsuario);
            //Configura a cor da tela
            cadastroImpressoraUsuario.BackColor = (Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption);
            cadastroImpressoraUsuario.Show();

            parentForm.Width = cadastroImpressoraUsuario.Width + 15;
            parentForm.Height = cadastroImpressoraUsuario.Height + 50;
            // Unlike the other navigation handlers, this one sets no final Size, so the height
            // stays at control height plus 50, capped by MaximumSize at plus 30.
            parentForm.MaximumSize = new System.Drawing.Size(cadastroImpressoraUsuario.Width + 15, cadastroImpressoraUsuario.Height + 30);
        }

        private void BtnImpressaoTeste_Click(object sender, EventArgs e)
        {
        }
        
        private void BtnConfigurarPadraoImpressora(object sender, EventArgs e)
        {
            // Runs on the gestor before that same instance is handed to RelatorioRep for the
            // printer defaults.
            gestor.DefineConfiguracaoEmitente();
            var relatorio = new RelatorioRep();
            relatorio.ConfiguracaoPadraoImpressora(gestor);
        }
    }
}
