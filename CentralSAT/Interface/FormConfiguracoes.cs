/*
 * Opens a settings dialog that copies the static Parametros values into its controls on Load and
 * writes them back on Salvar. The constructor must record the designed client size right after
 * InitializeComponent, because Load relies on it. The selected system type decides which fields
 * can be edited: the first entry enables the database fields, and any other entry enables the web
 * address. Load and CbTipoSistema_SelectedIndexChanged apply this rule in the same way. A
 * successful save restarts the application so that the new values take effect.
 */
using System;
using System.Windows.Forms;
using CentralSAT.Suporte;

namespace CentralSAT.Interface
{
    public partial class FormConfiguracoes : Form
    {
        /// <summary>
        /// The designed client area. Under Mono a form without a control box is sized without its
        /// caption before its window exists, and the caption then takes the bottom of the form
        /// (the Salvar and Cancelar buttons); Load sets the designed area again.
        /// </summary>
        private readonly System.Drawing.Size areaProjetada;

        public FormConfiguracoes()
        {
            InitializeComponent();
            // Read here because InitializeComponent has just set ClientSize to 639x602; reading it
            // later could pick up the size Mono changed.
            areaProjetada = ClientSize;
        }

        private void FormConfiguracoes_Load(object sender, EventArgs e)
        {
            ClientSize = areaProjetada;
            // TipoSistema is stored 1-based and the list is 0-based, so stored 1 selects "Ixvinia
            // 2003" and 2 selects "Ixvinia Web".
            CbTipoSistema.SelectedIndex = Parametros.TipoSistema - 1;
            // The mask "00000000" allows up to eight digits, so an IdEmpresa with more digits
            // would not fit in the field.
            MtxtEmpresa.Text = Convert.ToString(Parametros.IdEmpresa);

            TxtNumEquipamento.Text = Parametros.NumEquipamento;
            // The combo is a DropDownList, so setting Text selects the matching "0.07" or "0.08"
            // entry.
            cbVersaoLayoutSat.Text = Parametros.VersaoLayoutSat;

            TxtEnderecoBanco.Text = Parametros.EnderecoBanco;
            TxtUsuarioBanco.Text = Parametros.UsuarioBanco;
            txtSenhaBanco.Text = Parametros.SenhaBanco;
            TxtNomeBanco.Text = Parametros.InicialBanco;
            // Unlike TipoSistema, TipoBanco is stored at the same 0-based index as the list, so 0
            // is "SQL Server" and 1 is "Firebird".
            CbTipoBanco.SelectedIndex = Parametros.TipoBanco;

            TxtTokenIxviniaWeb.Text = Parametros.TokenAcessoSAT;
            TxtEnderecoWeb.Text = Parametros.EnderecoAPI;
            CkDetalheCliente.Checked = Parametros.DetalheCliente;
            CkDetalheCondPagamento.Checked = Parametros.DetalheCondPagamento;

            TxtModeloImpressao.Text = Parametros.ModeloImpressao;
            TxtObservacaoFixa.Text = Parametros.ObservacaoFixa;

            // Setting SelectedIndex above raises the change handler only when the index actually
            // changes, so this block applies the enablement unconditionally. TxtTokenIxviniaWeb
            // stays read-only in both cases.
            if (CbTipoSistema.SelectedIndex == 0)
            {
                TxtEnderecoWeb.Enabled = false;

                CbTipoBanco.Enabled = true;
                TxtEnderecoBanco.Enabled = true;
                TxtUsuarioBanco.Enabled = true;
                txtSenhaBanco.Enabled = true;
                TxtNomeBanco.Enabled = true;
            }
            else
            {
                TxtEnderecoWeb.Enabled = true;

                CbTipoBanco.Enabled = false;
                TxtEnderecoBanco.Enabled = false;
                TxtUsuarioBanco.Enabled = false;
                txtSenhaBanco.Enabled = false;
                TxtNomeBanco.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as the end of Load; a change to one must be copied to the other.
        /// </summary>
        private void CbTipoSistema_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CbTipoSistema.SelectedIndex == 0)
            {
                TxtEnderecoWeb.Enabled = false;

                CbTipoBanco.Enabled = true;
                TxtEnderecoBanco.Enabled = true;
                TxtUsuarioBanco.Enabled = true;
                txtSenhaBanco.Enabled = true;
                TxtNomeBanco.Enabled = true;
            }
            else
            {
                TxtEnderecoWeb.Enabled = true;

                CbTipoBanco.Enabled = false;
                TxtEnderecoBanco.Enabled = false;
                TxtUsuarioBanco.Enabled = false;
                txtSenhaBanco.Enabled = false;
                TxtNomeBanco.Enabled = false;
            }
        }

        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            // An empty mask, or a field left blank, fails TryParse and blocks the save.
            if (!int.TryParse(MtxtEmpresa.Text, out int idEmpresa))
            {
                MessageBox.Show("É obrigatório informar a Empresa!", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Input made only of whitespace counts as missing, but the untrimmed text is what gets
            // stored below.
            if (string.IsNullOrEmpty(TxtNumEquipamento.Text.Trim()))
            {
                MessageBox.Show("É obrigatório informar o Número do Equipamento!", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrEmpty(cbVersaoLayoutSat.Text.Trim()))
            {
                MessageBox.Show("É obrigatório informar a versão do Layout do Equipamento!", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Mirrors the load mapping, so index 1 ("Ixvinia Web") is saved as 2. Written only
            // once the checks above pass, so a rejected save leaves Parametros as it was.
            Parametros.TipoSistema = CbTipoSistema.SelectedIndex + 1;
            Parametros.IdEmpresa = idEmpresa;
            Parametros.NumEquipamento = TxtNumEquipamento.Text;
            Parametros.VersaoLayoutSat = cbVersaoLayoutSat.Text;

            // Disabled fields are still written, so settings for the system not in use are kept.
            Parametros.EnderecoBanco = TxtEnderecoBanco.Text;
            Parametros.UsuarioBanco = TxtUsuarioBanco.Text;
            Parametros.SenhaBanco = txtSenhaBanco.Text;
            Parametros.InicialBanco = TxtNomeBanco.Text;
            Parametros.TipoBanco = CbTipoBanco.SelectedIndex;

            Parametros.TokenAcessoSAT = TxtTokenIxviniaWeb.Text;
            Parametros.EnderecoAPI = TxtEnderecoWeb.Text;
            Parametros.DetalheCliente = CkDetalheCliente.Checked;
            Parametros.DetalheCondPagamento = CkDetalheCondPagamento.Checked;

            Parametros.ModeloImpressao = TxtModeloImpressao.Text;
            Parametros.ObservacaoFixa = TxtObservacaoFixa.Text;

            // If this returns false no message is shown and the form stays open, yet Parametros
            // already holds the edited values in memory.
            if (Parametros.SalvarParametros())
            {
                var resultado = MessageBox.Show("A gravação dos parâmetros foi realizada com sucesso! \r\n\r\nO sistema irá se reiniciar automáticamente para efetivar a atualização dos parametros", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);

                if (resultado == DialogResult.OK)
                {
                    // Restart launches a new instance, and Environment.Exit then ends this process
                    // at once instead of letting the form return.
                    Application.Restart();
                    Environment.Exit(0);
                }
            }
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            // Closes without touching Parametros, so any edits made on the form are discarded.
            Close();
        }
    }
}
