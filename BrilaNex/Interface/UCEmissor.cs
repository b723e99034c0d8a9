/*
 * Shows and saves the issuer configuration stored as JSON in the SatConfiguracoes row named
 * EMITENTE for the current IdEmpresa. Load creates and initializes the gestor, reads that row, and
 * falls back to the gestor's own configuration or to empty values, then fills the fields and shows
 * the logo. Save builds the JSON again from the fields, runs an UPDATE or INSERT through the
 * gestor, and hands a typed copy to Parametros. Voltar and Cancelar both finalize the gestor and
 * replace the parent form's content with a new UCPrincipal. The designer marks all eight text
 * fields ReadOnly, so in this control only the logo path can be changed by the user.
 */
using System;
using System.Data;
using System.Drawing;
using CentralSAT.Objetos;
using System.Windows.Forms;
using CentralSAT.Suporte;
using System.Text;

namespace BrilaNex.Interface
{
    public class UCEmissor : UserControl
    {
        /// <summary>
        /// Created in the Load handler, so every button handler that uses it expects Load to have
        /// run first.
        /// </summary>
        private ObGestor gestor;
        /// <summary>
        /// Holds a decoded JSON object, the gestor's ConfiguracaoEmitente or an anonymous object.
        /// All three are read through the same member names at run time.
        /// </summary>
        private dynamic dnConfiguracao;
        /// <summary>
        /// Starts true in the constructor. Only the fallback paths in Load change it before Save
        /// reads it.
        /// </summary>
        private bool isUpdate;
        /// <summary>
        /// Path of the logo file, not its content. An empty string means no image is loaded.
        /// </summary>
        private string enderecoLogo;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox PicIcone;
        private System.Windows.Forms.Label LblTitulo;
        private System.Windows.Forms.Button BtnVoltar;
        private System.Windows.Forms.Label LblCNPJ;
        private System.Windows.Forms.Label LblNomeFantasia;
        private System.Windows.Forms.Label LblRazaoSocial;
        private System.Windows.Forms.Label LblInscEst;
        private System.Windows.Forms.Button BtnSalvar;
        private System.Windows.Forms.Button BtnCancelar;
        private System.Windows.Forms.Label LblAviso;
        private System.Windows.Forms.Timer TimerAlerta;
        private System.Windows.Forms.TextBox TxtRazaoSocial;
        private System.Windows.Forms.TextBox TxtNomeFantasia;
        private System.Windows.Forms.MaskedTextBox MtxtCNPJ;
        private System.Windows.Forms.MaskedTextBox MtxtInscricaoEstadual;
        private System.Windows.Forms.MaskedTextBox MtxtInscricaoMunicipal;
        private System.Windows.Forms.Label LblInscMun;
        private System.Windows.Forms.TextBox TxtEndereco;
        private System.Windows.Forms.Label LblEndereco;
        private System.Windows.Forms.TextBox TxtCidade;
        private System.Windows.Forms.Label LblCidade;
        private System.Windows.Forms.Label LblTelefone;
        private System.Windows.Forms.MaskedTextBox MtxtTelefone;
        private System.Windows.Forms.PictureBox PicLogo;
        private System.Windows.Forms.Label LblLogo;
        private System.Windows.Forms.OpenFileDialog OfpLogo;
        private System.ComponentModel.IContainer components = null;

        public UCEmissor()
        {
            isUpdate = true;
            InitializeComponent();
            // Button colors follow the web API mode, matching the color given to the main view on
            // return.
            BtnCancelar.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            BtnSalvar.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
        }

        private void UCConfiguracao_Load(object sender, EventArgs e)
        {
            // The gestor must be initialized before ObtemConfiguracaoEmissor, because that query
            // runs through it.
            gestor = new ObGestor();
            gestor.Inicializar();

            ObtemConfiguracaoEmissor();

            //...confere se o nó existe
            if (dnConfiguracao == null)
            {
                // Reached only when the table gave no row. The gestor's own configuration is tried
                // next, and its Update flag is carried into isUpdate.
                gestor.DefineConfiguracaoEmitente();
                if (gestor.ConfiguracaoEmitente != null)
                {
                    dnConfiguracao = gestor.ConfiguracaoEmitente;
                    isUpdate = gestor.ConfiguracaoEmitente.Update;
                }
                else
                {
                    isUpdate = false;
                    // Property names must match the ones read below. Member lookup on a dynamic
                    // anonymous object throws at run time if a name is missing.
                    dnConfiguracao = new
                    {
                        CNPJ_CLI = "",
                        IE = "",
                        IM = "",
                        RazaoSocial = "",
                        NomeFantasia = "",
                        Endereco = "",
                        Cidade = "",
                        Telefone = "",
                        Logo = ""
                    };
                }
            }

            // The ?? guards keep null values from the decoded configuration from reaching the Text
            // properties.
            MtxtCNPJ.Text = dnConfiguracao.CNPJ_CLI ?? "";
            MtxtInscricaoEstadual.Text = dnConfiguracao.IE ?? "";
            MtxtInscricaoMunicipal.Text = dnConfiguracao.IM ?? "";
            TxtRazaoSocial.Text = dnConfiguracao.RazaoSocial ?? "";
            TxtNomeFantasia.Text = dnConfiguracao.NomeFantasia ?? "";
            TxtEndereco.Text = dnConfiguracao.Endereco ?? "";
            TxtCidade.Text = dnConfiguracao.Cidade ?? "";
            MtxtTelefone.Text = dnConfiguracao.Telefone ?? "";
            // Set before DefineImagem, which reads this field.
            enderecoLogo = dnConfiguracao.Logo ?? "";


            DefineImagem();
        }

        /// <summary>
        /// Finalizes the gestor, then swaps this control for UCPrincipal. Parent must be a
        /// FormBrilaNex, or the cast throws InvalidCastException.
        /// </summary>
        private void BtnVoltar_Click(object sender, EventArgs e)
        {
            gestor.Finalizar();

            UCPrincipal uC = new UCPrincipal();
            FormBrilaNex painel = (FormBrilaNex)Parent;
            painel.Controls.Clear();
            painel.Controls.Add(uC);
            uC.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            // Web API mode is checked first. Otherwise the database type picks between the two
            // desktop labels.
            uC.LblTituloLog.Text = "Log de Execução: " + (Parametros.IsWebApi() ? "Ixvinia Web" : Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb");
            uC.Show();
            // Width and Height are set with 50 extra on the height, then the Size line below
            // settles it at 30. For example, a 700 by 400 UCPrincipal leaves the form at 715 by
            // 430.
            painel.Width = uC.Width + 15;
            painel.Height = uC.Height + 50;
            // MaximumSize is set before Size so the new size isn't clamped by the previous
            // maximum.
            painel.MaximumSize = new Size(uC.Width + 15, uC.Height + 30);
            painel.Size = new Size(uC.Width + 15, uC.Height + 30);
        }

        /// <summary>
        /// Same steps as BtnVoltar_Click. Nothing is written, so a logo path picked since the last
        /// save is dropped.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            gestor.Finalizar();

            UCPrincipal uC = new UCPrincipal();
            FormBrilaNex painel = (FormBrilaNex)Parent;
            painel.Controls.Clear();
            painel.Controls.Add(uC);
            uC.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            uC.LblTituloLog.Text = "Log de Execução: " + (Parametros.IsWebApi() ? "Ixvinia Web" : Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb");
            uC.Show();
            painel.Width = uC.Width + 15;
            painel.Height = uC.Height + 50;
            painel.MaximumSize = new Size(uC.Width + 15, uC.Height + 30);
            painel.Size = new Size(uC.Width + 15, uC.Height + 30);
        }

        /// <summary>
        /// Both objects take the current field values and enderecoLogo, so a logo picked after Load
        /// is included. The fields themselves are read-only.
        /// </summary>
        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            // Rebuilt with the same property names as the loaded configuration, so the stored JSON
            // reads back into the same fields.
            dnConfiguracao = new
            {
                CNPJ_CLI = MtxtCNPJ.Text,
                IE = MtxtInscricaoEstadual.Text,
                IM = MtxtInscricaoMunicipal.Text,
                RazaoSocial = TxtRazaoSocial.Text,
                NomeFantasia = TxtNomeFantasia.Text,
                Endereco = TxtEndereco.Text,
                Cidade = TxtCidade.Text,
                Telefone = MtxtTelefone.Text,
                Logo = enderecoLogo
            };

            // A typed copy of the same values for Parametros. The dynamic object above is only
            // serialized.
            ConfiguracaoEmitente dnEmitente = new ConfiguracaoEmitente
            {
                CNPJ_CLI = MtxtCNPJ.Text,
                Cidade = TxtCidade.Text,
                Endereco = TxtEndereco.Text,
                IE = MtxtInscricaoEstadual.Text,
                IM = MtxtInscricaoMunicipal.Text,
                NomeFantasia = TxtNomeFantasia.Text,
                RazaoSocial = TxtRazaoSocial.Text,
                Telefone = MtxtTelefone.Text,
                Logo = enderecoLogo
            };

            StringBuilder sb = new StringBuilder();
            // isUpdate picks UPDATE or INSERT. It stays true when a row was read in
            // ObtemConfiguracaoEmissor, and the gestor's Update flag or the empty fallback sets it
            // otherwise.
            if (isUpdate)
            {
                // The JSON is escaped before it goes between the quotes, so a quote inside any
                // field value can't end the literal early.
                sb.AppendLine(String.Format("UPDATE SatConfiguracoes Set Configuracao = '{0}' ",
                    EscapaSql(Funcoes.EncodeJSON(dnConfiguracao))));
                // IdEmpresa is written unquoted, as a numeric value.
                sb.AppendLine(String.Format("WHERE Nome = 'EMITENTE' and IdEmpresa = {0}", Parametros.IdEmpresa));
            }
            else
            {
                sb.AppendLine("INSERT into SatConfiguracoes(IDEMPRESA, NOME, CONFIGURACAO) ");
                sb.AppendLine(String.Format(" values({0}, 'EMITENTE', '{1}')", Parametros.IdEmpresa, EscapaSql(Funcoes.EncodeJSON(dnConfiguracao))));
            }
            
            // The returned table isn't read. The notice below is shown whenever this call returns
            // without throwing.
            gestor.ExecuteQuery1(sb.ToString());

            //...atualiza os parâmetros do sistema.
            Parametros.SetConfiguracaoEmitente(dnEmitente);

            LblAviso.Text = "CONFIGURAÇÃO GRAVADA COM SUCESSO";
            LblAviso.Visible = true;
            // TimerAlerta's interval is 5000 ms. The tick handler disables the timer, so the
            // notice hides once after 5 seconds.
            TimerAlerta.Enabled = true;
        }

        /// <summary>
        /// Runs once per save. It hides the notice and stops the timer, so a later save starts a
        /// fresh 5-second wait.
        /// </summary>
        private void TimerAlerta_Tick(object sender, EventArgs e)
        {
            LblAviso.Visible = false;
            TimerAlerta.Enabled = false;
        }

        /// <summary>
        /// Wired to PicLogo.Click. The dialog suggests a default file name and filters on image
        /// extensions, with an all-files choice. Cancel leaves both the path and the picture
        /// unchanged.
        /// </summary>
        private void PbLogo_Click(object sender, EventArgs e)
        {
            DialogResult resultado = OfpLogo.ShowDialog();
            if (resultado == DialogResult.OK)
            {
                // Only the file path is kept and saved in the Logo field, not the image content.
                enderecoLogo = OfpLogo.FileName;
                DefineImagem();
            }
        }

        /// <summary>
        /// Loads enderecoLogo into PicLogo. On an empty path the picture already shown stays. On
        /// failure the old picture stays while enderecoLogo keeps the new path, which
        /// BtnSalvar_Click then stores as it is.
        /// </summary>
        private void DefineImagem()
        {
            try
            {
                // An empty path leaves the box blank without trying to load.
                if (enderecoLogo.Length > 0)
                {
                    // Image.FromFile keeps the file open while the image is in use.
                    Image img = Image.FromFile(enderecoLogo);
                    // Zoom scales the image to fit the 268 by 81 box and keeps its aspect ratio.
                    PicLogo.SizeMode = PictureBoxSizeMode.Zoom;
                    // The image shown before is let go, with the file it holds open.
                    PicLogo.Image?.Dispose();
                    PicLogo.Image = img;
                }
            }
            catch (Exception)
            {
                // Any load failure, a missing file or an unreadable format, shows this same
                // message.
                MessageBox.Show("Imagem não encontrada", "Atenção");
            }
        }

        #region Métodos de aporio
        /// <summary>
        /// Reads the EMITENTE row for the current IdEmpresa. If the table is null or has no rows,
        /// dnConfiguracao stays null and the Load handler falls back to the gestor or to empty
        /// values. It needs gestor to be initialized first.
        /// </summary>
        private void ObtemConfiguracaoEmissor()
        {
            // The same filter as the UPDATE in BtnSalvar_Click, so a save writes back to the row
            // read here.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Select Configuracao from SatConfiguracoes ");
            sb.AppendLine("Where Nome = 'EMITENTE' ");
            sb.AppendLine(String.Format("  and IdEmpresa = {0}", Parametros.IdEmpresa));

            // ExecuteQuery1 serves both this SELECT and the writes in BtnSalvar_Click, and its
            // DataTable result may be null.
            DataTable dt = gestor.ExecuteQuery1(sb.ToString());

            string config = string.Empty;
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is used if more than one matches.
                    config = dt.Rows[0]["Configuracao"].ToString();
                    // The decoded object's members are read as dynamic in Load. A key missing from
                    // the stored JSON shows up there, not here.
                    dnConfiguracao = Funcoes.DecodeJSON(config);
                }
            }
        }

        private static string EscapaSql(object valor)
        {
            // Doubles every single quote so the value can sit inside a single-quoted SQL literal:
            // "Pão d'Ouro" becomes "Pão d''Ouro". A null value gives an empty literal.
            return valor == null ? "" : valor.ToString().Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// components holds TimerAlerta, which was constructed with the container, so the timer is
        /// disposed here along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixes the control at 740 by 384 through both MinimumSize and MaximumSize, and wires the
        /// Load, Click and Tick handlers used above. It also sets the masks: 14 digits for the CNPJ
        /// field and 12 for each registration field. The space prompt char leaves unfilled
        /// positions blank.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.BtnVoltar = new System.Windows.Forms.Button();
            this.PicIcone = new System.Windows.Forms.PictureBox();
            this.LblTitulo = new System.Windows.Forms.Label();
            this.LblCNPJ = new System.Windows.Forms.Label();
            this.LblNomeFantasia = new System.Windows.Forms.Label();
            this.LblRazaoSocial = new System.Windows.Forms.Label();
            this.LblInscEst = new System.Windows.Forms.Label();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.BtnSalvar = new System.Windows.Forms.Button();
            this.LblAviso = new System.Windows.Forms.Label();
            this.TimerAlerta = new System.Windows.Forms.Timer(this.components);
            this.TxtRazaoSocial = new System.Windows.Forms.TextBox();
            this.TxtNomeFantasia = new System.Windows.Forms.TextBox();
            this.MtxtCNPJ = new System.Windows.Forms.MaskedTextBox();
            this.MtxtInscricaoEstadual = new System.Windows.Forms.MaskedTextBox();
            this.MtxtInscricaoMunicipal = new System.Windows.Forms.MaskedTextBox();
            this.LblInscMun = new System.Windows.Forms.Label();
            this.TxtEndereco = new System.Windows.Forms.TextBox();
            this.LblEndereco = new System.Windows.Forms.Label();
            this.TxtCidade = new System.Windows.Forms.TextBox();
            this.LblCidade = new System.Windows.Forms.Label();
            this.LblTelefone = new System.Windows.Forms.Label();
            this.MtxtTelefone = new System.Windows.Forms.MaskedTextBox();
            this.PicLogo = new System.Windows.Forms.PictureBox();
            this.LblLogo = new System.Windows.Forms.Label();
            this.OfpLogo = new System.Windows.Forms.OpenFileDialog();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.RoyalBlue;
            this.panel1.Controls.Add(this.BtnVoltar);
            this.panel1.Controls.Add(this.PicIcone);
            this.panel1.Controls.Add(this.LblTitulo);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(740, 46);
            this.panel1.TabIndex = 3;
            // 
            // BtnVoltar
            // 
            this.BtnVoltar.FlatAppearance.BorderSize = 0;
            this.BtnVoltar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnVoltar.Image = global::BrilaNex.Properties.Resources.arrow_left_green1;
            this.BtnVoltar.Location = new System.Drawing.Point(694, 7);
            this.BtnVoltar.Name = "BtnVoltar";
            this.BtnVoltar.Size = new System.Drawing.Size(40, 33);
            this.BtnVoltar.TabIndex = 5;
            this.BtnVoltar.UseVisualStyleBackColor = true;
            this.BtnVoltar.Click += new System.EventHandler(this.BtnVoltar_Click);
            // 
            // PicIcone
            // 
            this.PicIcone.Image = global::BrilaNex.Properties.Resources.user1_earth;
            this.PicIcone.Location = new System.Drawing.Point(9, 4);
            this.PicIcone.Name = "PicIcone";
            this.PicIcone.Size = new System.Drawing.Size(34, 38);
            this.PicIcone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PicIcone.TabIndex = 4;
            this.PicIcone.TabStop = false;
            // 
            // LblTitulo
            // 
            this.LblTitulo.AutoSize = true;
            this.LblTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTitulo.ForeColor = System.Drawing.Color.White;
            this.LblTitulo.Location = new System.Drawing.Point(42, 11);
            this.LblTitulo.Name = "LblTitulo";
            this.LblTitulo.Size = new System.Drawing.Size(96, 25);
            this.LblTitulo.TabIndex = 3;
            this.LblTitulo.Text = "Emissor";
            // 
            // LblCNPJ
            // 
            this.LblCNPJ.AutoSize = true;
            this.LblCNPJ.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCNPJ.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblCNPJ.Location = new System.Drawing.Point(114, 62);
            this.LblCNPJ.Name = "LblCNPJ";
            this.LblCNPJ.Size = new System.Drawing.Size(57, 18);
            this.LblCNPJ.TabIndex = 4;
            this.LblCNPJ.Text = "CNPJ:";
            // 
            // LblNomeFantasia
            // 
            this.LblNomeFantasia.AutoSize = true;
            this.LblNomeFantasia.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNomeFantasia.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblNomeFantasia.Location = new System.Drawing.Point(44, 182);
            this.LblNomeFantasia.Name = "LblNomeFantasia";
            this.LblNomeFantasia.Size = new System.Drawing.Size(127, 18);
            this.LblNomeFantasia.TabIndex = 6;
            this.LblNomeFantasia.Text = "Nome Fantasia:";
            // 
            // LblRazaoSocial
            // 
            this.LblRazaoSocial.AutoSize = true;
            this.LblRazaoSocial.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblRazaoSocial.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblRazaoSocial.Location = new System.Drawing.Point(57, 152);
            this.LblRazaoSocial.Name = "LblRazaoSocial";
            this.LblRazaoSocial.Size = new System.Drawing.Size(114, 18);
            this.LblRazaoSocial.TabIndex = 8;
            this.LblRazaoSocial.Text = "Razão Social:";
            // 
            // LblInscEst
            // 
            this.LblInscEst.AutoSize = true;
            this.LblInscEst.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblInscEst.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblInscEst.Location = new System.Drawing.Point(19, 92);
            this.LblInscEst.Name = "LblInscEst";
            this.LblInscEst.Size = new System.Drawing.Size(152, 18);
            this.LblInscEst.TabIndex = 10;
            this.LblInscEst.Text = "Inscrição Estadual:";
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.BtnCancelar.FlatAppearance.BorderSize = 0;
            this.BtnCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnCancelar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnCancelar.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnCancelar.Image = global::BrilaNex.Properties.Resources.delete;
            this.BtnCancelar.Location = new System.Drawing.Point(653, 307);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(65, 65);
            this.BtnCancelar.TabIndex = 28;
            this.BtnCancelar.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnCancelar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnCancelar.UseVisualStyleBackColor = false;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // BtnSalvar
            // 
            this.BtnSalvar.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.BtnSalvar.FlatAppearance.BorderSize = 0;
            this.BtnSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSalvar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnSalvar.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnSalvar.Image = global::BrilaNex.Properties.Resources.disk_blue_ok;
            this.BtnSalvar.Location = new System.Drawing.Point(582, 307);
            this.BtnSalvar.Name = "BtnSalvar";
            this.BtnSalvar.Size = new System.Drawing.Size(65, 65);
            this.BtnSalvar.TabIndex = 27;
            this.BtnSalvar.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnSalvar.UseVisualStyleBackColor = false;
            this.BtnSalvar.Click += new System.EventHandler(this.BtnSalvar_Click);
            // 
            // LblAviso
            // 
            this.LblAviso.AutoSize = true;
            this.LblAviso.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAviso.ForeColor = System.Drawing.Color.DarkGreen;
            this.LblAviso.Location = new System.Drawing.Point(9, 330);
            this.LblAviso.Name = "LblAviso";
            this.LblAviso.Size = new System.Drawing.Size(117, 18);
            this.LblAviso.TabIndex = 15;
            this.LblAviso.Text = "Label de Aviso";
            this.LblAviso.Visible = false;
            // 
            // TimerAlerta
            // 
            this.TimerAlerta.Interval = 5000;
            this.TimerAlerta.Tick += new System.EventHandler(this.TimerAlerta_Tick);
            // 
            // TxtRazaoSocial
            // 
            this.TxtRazaoSocial.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtRazaoSocial.Location = new System.Drawing.Point(177, 149);
            this.TxtRazaoSocial.MaxLength = 100;
            this.TxtRazaoSocial.Name = "TxtRazaoSocial";
            this.TxtRazaoSocial.ReadOnly = true;
            this.TxtRazaoSocial.Size = new System.Drawing.Size(541, 24);
            this.TxtRazaoSocial.TabIndex = 4;
            // 
            // TxtNomeFantasia
            // 
            this.TxtNomeFantasia.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtNomeFantasia.Location = new System.Drawing.Point(177, 179);
            this.TxtNomeFantasia.MaxLength = 100;
            this.TxtNomeFantasia.Name = "TxtNomeFantasia";
            this.TxtNomeFantasia.ReadOnly = true;
            this.TxtNomeFantasia.Size = new System.Drawing.Size(541, 24);
            this.TxtNomeFantasia.TabIndex = 5;
            // 
            // MtxtCNPJ
            // 
            this.MtxtCNPJ.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtCNPJ.Location = new System.Drawing.Point(177, 59);
            this.MtxtCNPJ.Mask = "00000000000000";
            this.MtxtCNPJ.Name = "MtxtCNPJ";
            this.MtxtCNPJ.PromptChar = ' ';
            this.MtxtCNPJ.ReadOnly = true;
            this.MtxtCNPJ.Size = new System.Drawing.Size(170, 24);
            this.MtxtCNPJ.TabIndex = 1;
            // 
            // MtxtInscricaoEstadual
            // 
            this.MtxtInscricaoEstadual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtInscricaoEstadual.Location = new System.Drawing.Point(177, 89);
            this.MtxtInscricaoEstadual.Mask = "000000000000";
            this.MtxtInscricaoEstadual.Name = "MtxtInscricaoEstadual";
            this.MtxtInscricaoEstadual.PromptChar = ' ';
            this.MtxtInscricaoEstadual.ReadOnly = true;
            this.MtxtInscricaoEstadual.Size = new System.Drawing.Size(170, 24);
            this.MtxtInscricaoEstadual.TabIndex = 2;
            // 
            // MtxtInscricaoMunicipal
            // 
            this.MtxtInscricaoMunicipal.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtInscricaoMunicipal.Location = new System.Drawing.Point(177, 119);
            this.MtxtInscricaoMunicipal.Mask = "000000000000";
            this.MtxtInscricaoMunicipal.Name = "MtxtInscricaoMunicipal";
            this.MtxtInscricaoMunicipal.PromptChar = ' ';
            this.MtxtInscricaoMunicipal.ReadOnly = true;
            this.MtxtInscricaoMunicipal.Size = new System.Drawing.Size(170, 24);
            this.MtxtInscricaoMunicipal.TabIndex = 3;
            // 
            // LblInscMun
            // 
            this.LblInscMun.AutoSize = true;
            this.LblInscMun.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblInscMun.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblInscMun.Location = new System.Drawing.Point(13, 122);
            this.LblInscMun.Name = "LblInscMun";
            this.LblInscMun.Size = new System.Drawing.Size(158, 18);
            this.LblInscMun.TabIndex = 19;
            this.LblInscMun.Text = "Inscrição Municipal:";
            // 
            // TxtEndereco
            // 
            this.TxtEndereco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtEndereco.Location = new System.Drawing.Point(177, 209);
            this.TxtEndereco.MaxLength = 100;
            this.TxtEndereco.Name = "TxtEndereco";
            this.TxtEndereco.ReadOnly = true;
            this.TxtEndereco.Size = new System.Drawing.Size(541, 24);
            this.TxtEndereco.TabIndex = 6;
            // 
            // LblEndereco
            // 
            this.LblEndereco.AutoSize = true;
            this.LblEndereco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblEndereco.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblEndereco.Location = new System.Drawing.Point(86, 212);
            this.LblEndereco.Name = "LblEndereco";
            this.LblEndereco.Size = new System.Drawing.Size(85, 18);
            this.LblEndereco.TabIndex = 21;
            this.LblEndereco.Text = "Endereço:";
            // 
            // TxtCidade
            // 
            this.TxtCidade.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtCidade.Location = new System.Drawing.Point(177, 239);
            this.TxtCidade.MaxLength = 100;
            this.TxtCidade.Name = "TxtCidade";
            this.TxtCidade.ReadOnly = true;
            this.TxtCidade.Size = new System.Drawing.Size(541, 24);
            this.TxtCidade.TabIndex = 7;
            // 
            // LblCidade
            // 
            this.LblCidade.AutoSize = true;
            this.LblCidade.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCidade.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblCidade.Location = new System.Drawing.Point(106, 242);
            this.LblCidade.Name = "LblCidade";
            this.LblCidade.Size = new System.Drawing.Size(65, 18);
            this.LblCidade.TabIndex = 23;
            this.LblCidade.Text = "Cidade:";
            // 
            // LblTelefone
            // 
            this.LblTelefone.AutoSize = true;
            this.LblTelefone.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTelefone.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTelefone.Location = new System.Drawing.Point(93, 272);
            this.LblTelefone.Name = "LblTelefone";
            this.LblTelefone.Size = new System.Drawing.Size(78, 18);
            this.LblTelefone.TabIndex = 25;
            this.LblTelefone.Text = "Telefone:";
            // 
            // MtxtTelefone
            // 
            this.MtxtTelefone.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtTelefone.Location = new System.Drawing.Point(177, 269);
            this.MtxtTelefone.Name = "MtxtTelefone";
            this.MtxtTelefone.PromptChar = ' ';
            this.MtxtTelefone.ReadOnly = true;
            this.MtxtTelefone.Size = new System.Drawing.Size(170, 24);
            this.MtxtTelefone.TabIndex = 8;
            // 
            // PicLogo
            // 
            this.PicLogo.BackColor = System.Drawing.SystemColors.Window;
            this.PicLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PicLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PicLogo.Location = new System.Drawing.Point(450, 59);
            this.PicLogo.Name = "PicLogo";
            this.PicLogo.Size = new System.Drawing.Size(268, 81);
            this.PicLogo.TabIndex = 27;
            this.PicLogo.TabStop = false;
            this.PicLogo.Click += new System.EventHandler(this.PbLogo_Click);
            // 
            // LblLogo
            // 
            this.LblLogo.AutoSize = true;
            this.LblLogo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblLogo.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblLogo.Location = new System.Drawing.Point(387, 62);
            this.LblLogo.Name = "LblLogo";
            this.LblLogo.Size = new System.Drawing.Size(51, 18);
            this.LblLogo.TabIndex = 28;
            this.LblLogo.Text = "Logo:";
            // 
            // OfpLogo
            // 
            this.OfpLogo.FileName = "Logo Empresa.png";
            this.OfpLogo.Filter = "Imagens (*.BMP;*.JPG;*.JPEG;*.GIF,*.PNG,*.TIFF)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.TIFF|Todos os Arquivos(*.*)|*.*";
            // 
            // UCEmissor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.LblLogo);
            this.Controls.Add(this.PicLogo);
            this.Controls.Add(this.MtxtTelefone);
            this.Controls.Add(this.LblTelefone);
            this.Controls.Add(this.TxtCidade);
            this.Controls.Add(this.LblCidade);
            this.Controls.Add(this.TxtEndereco);
            this.Controls.Add(this.LblEndereco);
            this.Controls.Add(this.MtxtInscricaoMunicipal);
            this.Controls.Add(this.LblInscMun);
            this.Controls.Add(this.MtxtInscricaoEstadual);
            this.Controls.Add(this.TxtNomeFantasia);
            this.Controls.Add(this.TxtRazaoSocial);
            this.Controls.Add(this.LblAviso);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnSalvar);
            this.Controls.Add(this.LblInscEst);
            this.Controls.Add(this.LblRazaoSocial);
            this.Controls.Add(this.LblNomeFantasia);
            this.Controls.Add(this.MtxtCNPJ);
            this.Controls.Add(this.LblCNPJ);
            this.Controls.Add(this.panel1);
            this.MaximumSize = new System.Drawing.Size(740, 384);
            this.MinimumSize = new System.Drawing.Size(740, 384);
            this.Name = "UCEmissor";
            this.Size = new System.Drawing.Size(740, 384);
            this.Load += new System.EventHandler(this.UCConfiguracao_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
