/*
 * Shows a small, fixed-size, always-on-top status window in the bottom-right corner of the primary
 * screen, where callers append progress text, move a progress bar, clear both, or set a label
 * beside the title.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CentralSAT.Properties;

namespace CentralSAT.Interface
{
    public partial class FormAlertaExec : Form
    {
        public FormAlertaExec()
        {
            InitializeComponent();
        }

        private void FormAlertaExec_Load(object sender, EventArgs e)
        {
            TopLevel = false;

            double _larguraTela = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double _alturaTela = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            // With a 1920x1080 screen and the 241x365 window size, the window lands at (1679,
            // 685).
            Location = new Point(Convert.ToInt32(_larguraTela - Width), Convert.ToInt32(_alturaTela - Height) - 30);

            TopLevel = true;
            TopMost = true;

            Show();
            Activate();
            Focus();
        }

        public void SetMensagemAlerta(string msg, int etapa)
        {
            // Text containing "[clear]" resets the log and the bar instead of being appended. An
            // etapa of -1 leaves the bar unchanged, and any other value must fit the bar's default
            // 0-100 range.
            if (!msg.Contains("[clear]"))
            {
                TxtStatus.Text += msg;
                if(etapa != -1) PbStatus.Value = etapa;
            }
            else
            {
                TxtStatus.Text = "";
                PbStatus.Value = 0;
            }
        }

        public void MudaTitulo(string msg)
        {
            LbTituloStatus.Text = msg;
        }
    }
}
