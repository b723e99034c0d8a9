using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CentralSAT;
using CentralSAT.Interface;
using CentralSAT.Suporte;

namespace BrilaNex.Interface
{
    /// <summary>
    /// Main window: hosts one screen at a time (each screen swaps itself through Controls) and
    /// starts the two processing loops, the SAT queue and the ERP side, each on its own
    /// background thread. The menu lives in Form.Menu, which the screens' Controls.Clear() keeps.
    /// </summary>
    public class FormBrilaNex : Form
    {
        public FormBrilaNex()
        {
            Text = "BrilaNex - Central SAT";
            StartPosition = FormStartPosition.CenterScreen;
            Menu = new MainMenu(new[] { new MenuItem("Configuração de Rede SAT", MenuRedeSAT_Click) });

            UCPrincipal principal = new UCPrincipal();
            Controls.Add(principal);
            principal.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            principal.LblTituloLog.Text = "Log de Execução: " +
                                          (Parametros.IsWebApi() ? "Ixvinia Web" :
                                          (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb"));
            MaximumSize = new Size(principal.Width + 15, principal.Height + 30);
            Size = new Size(principal.Width + 15, principal.Height + 30);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            new Thread(new GerenteEtapasSAT(1).Iniciar) { IsBackground = true, Name = "GerenteEtapasSAT" }.Start();
            new Thread(new GerenteEtapasInter(1).Iniciar) { IsBackground = true, Name = "GerenteEtapasInter" }.Start();
        }

        /// <summary>
        /// The windows that the loops open are shown by this window's thread (JanelaPrincipal).
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            JanelaPrincipal.Janela = this;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (JanelaPrincipal.Janela == this) JanelaPrincipal.Janela = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// A screen swapped in while a control of the removed one held the focus (the clicked
        /// tile) takes no keyboard focus from later clicks under Mono: the new screen gets it here.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Focus();
        }

        private void MenuRedeSAT_Click(object sender, EventArgs e)
        {
            using (Form dialogo = new Form { Text = "Configuração de Rede SAT", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterParent })
            {
                UCConfiguracaoSAT uc = new UCConfiguracaoSAT();
                dialogo.ClientSize = uc.Size;
                dialogo.Controls.Add(uc);
                dialogo.ShowDialog(this);
            }
        }
    }
}
