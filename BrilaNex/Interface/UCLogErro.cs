/*
 * Shows the current day's log file in a read-only text box. Both loading the control and the
 * refresh button show a loading label, disable the text box and start the timer. The timer's tick
 * stops the timer, reads the file through GetConteudoLog and then restores the text box. The back
 * button replaces this control with a new UCPrincipal on the parent form and resizes that form to
 * fit it.
 */
using CentralSAT.Suporte;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrilaNex.Interface
{
    public partial class UCLogErro : UserControl
    {
		public UCLogErro()
        {
            InitializeComponent();
        }

        private void UCConfiguracao_Load(object sender, EventArgs e)
        {
            LblCarregando.Visible = true;
            TxtExecucao.Enabled = false;

            // The file read is deferred to the timer tick, which runs after this handler returns,
            // so the loading label can be drawn first.
            TimerAlerta.Enabled = true;
        }

        /// <summary>
        /// If the read fails for any reason, a message box is shown and the text box keeps its
        /// earlier text.
        /// </summary>
        public void GetConteudoLog()
        {
            try
            {
                // The day's file name, as LogFile writes it, whatever the culture's date format.
                string anomes = DateTime.Now.ToString("yyyyMMdd");

                // EnderecoLog is joined without a separator, so it must already end with one,
                // giving a path like folder\yyyyMMdd.log.
                string arquivo = Parametros.EnderecoLog + anomes + ".log";

                TxtExecucao.Text = System.IO.File.ReadAllText(arquivo);
                // Putting the caret at the end and scrolling to it shows the newest entries.
                TxtExecucao.SelectionStart = TxtExecucao.Text.Length;
                TxtExecucao.ScrollToCaret();
            }
            catch
            {
                MessageBox.Show("Falha na abertura do arquivo de Log");
            }

        }

        private void BtnAtualizar_Click(object sender, EventArgs e)
        {
            LblCarregando.Visible = true;
            TxtExecucao.Enabled = false;

            TimerAlerta.Enabled = true;
        }

        private void BtnVoltar_Click(object sender, EventArgs e)
        {
            TxtExecucao.Text = "";

            UCPrincipal ucPrincipal = new UCPrincipal();
            // Throws unless this control sits directly on FormBrilaNex.
            FormBrilaNex formPrincipal = (FormBrilaNex)this.Parent;
            formPrincipal.Controls.Clear();
            formPrincipal.Controls.Add(ucPrincipal);

            ucPrincipal.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            ucPrincipal.LblTituloLog.Text = "Log de Execução: " + 
                (Parametros.IsWebApi() ? "Ixvinia Web" : Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb");
            ucPrincipal.Show();

            // The MaximumSize and Size set below make the final height the control's height plus
            // 30.
            formPrincipal.Width = ucPrincipal.Width + 15;
            formPrincipal.Height = ucPrincipal.Height + 50;
            formPrincipal.MaximumSize = new System.Drawing.Size(ucPrincipal.Width + 15, ucPrincipal.Height + 30);
            formPrincipal.Size = new System.Drawing.Size(ucPrincipal.Width + 15, ucPrincipal.Height + 30);
        }

        private void TimerAlerta_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes each start load the file only once.
            TimerAlerta.Enabled = false;

            GetConteudoLog();

            LblCarregando.Visible = false;
            TxtExecucao.Enabled = true;
        }
    }
}
