namespace CentralSAT.Interface
{
    partial class FormConfiguracoes
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConfiguracoes));
            this.PanTitulo1 = new System.Windows.Forms.Panel();
            this.btnVoltar = new System.Windows.Forms.Button();
            this.PicImagem1 = new System.Windows.Forms.PictureBox();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.CkDetalheCliente = new System.Windows.Forms.CheckBox();
            this.MtxtEmpresa = new System.Windows.Forms.MaskedTextBox();
            this.LblServidor = new System.Windows.Forms.Label();
            this.CbTipoSistema = new System.Windows.Forms.ComboBox();
            this.LblTipoSistema = new System.Windows.Forms.Label();
            this.LblObsFixa = new System.Windows.Forms.Label();
            this.TxtEnderecoBanco = new System.Windows.Forms.TextBox();
            this.TxtUsuarioBanco = new System.Windows.Forms.TextBox();
            this.LblUsuario = new System.Windows.Forms.Label();
            this.txtSenhaBanco = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.TxtNomeBanco = new System.Windows.Forms.TextBox();
            this.LblNomeBanco = new System.Windows.Forms.Label();
            this.LblEmpresa = new System.Windows.Forms.Label();
            this.CbTipoBanco = new System.Windows.Forms.ComboBox();
            this.LblTipoBanco = new System.Windows.Forms.Label();
            this.TxtEnderecoWeb = new System.Windows.Forms.TextBox();
            this.LblEnderecoErpWeb = new System.Windows.Forms.Label();
            this.TxtTokenIxviniaWeb = new System.Windows.Forms.TextBox();
            this.LblTokenErpWeb = new System.Windows.Forms.Label();
            this.CkDetalheCondPagamento = new System.Windows.Forms.CheckBox();
            this.TxtModeloImpressao = new System.Windows.Forms.TextBox();
            this.LblModelo = new System.Windows.Forms.Label();
            this.TxtObservacaoFixa = new System.Windows.Forms.TextBox();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.BtnSalvar = new System.Windows.Forms.Button();
            this.PanIxvinia2003 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.LblConexaoIxvinia2003 = new System.Windows.Forms.Label();
            this.PanErpWeb = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.LblConexaoErpWeb = new System.Windows.Forms.Label();
            this.PanDiversos = new System.Windows.Forms.Panel();
            this.button3 = new System.Windows.Forms.Button();
            this.LblDiversos = new System.Windows.Forms.Label();
            this.TxtNumEquipamento = new System.Windows.Forms.TextBox();
            this.LblNumEquipSat = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbVersaoLayoutSat = new System.Windows.Forms.ComboBox();
            this.PanTitulo1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicImagem1)).BeginInit();
            this.PanIxvinia2003.SuspendLayout();
            this.PanErpWeb.SuspendLayout();
            this.PanDiversos.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanTitulo1
            // 
            this.PanTitulo1.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanTitulo1.Controls.Add(this.btnVoltar);
            this.PanTitulo1.Controls.Add(this.PicImagem1);
            this.PanTitulo1.Controls.Add(this.LbTitulo);
            this.PanTitulo1.Location = new System.Drawing.Point(7, 0);
            this.PanTitulo1.Name = "PanTitulo1";
            this.PanTitulo1.Size = new System.Drawing.Size(627, 48);
            this.PanTitulo1.TabIndex = 7;
            // 
            // btnVoltar
            // 
            this.btnVoltar.FlatAppearance.BorderSize = 0;
            this.btnVoltar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVoltar.Location = new System.Drawing.Point(694, 7);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.Size = new System.Drawing.Size(40, 33);
            this.btnVoltar.TabIndex = 5;
            this.btnVoltar.UseVisualStyleBackColor = true;
            // 
            // PicImagem1
            // 
            this.PicImagem1.Image = global::CentralSAT.Properties.Resources.gear;
            this.PicImagem1.Location = new System.Drawing.Point(9, 4);
            this.PicImagem1.Name = "PicImagem1";
            this.PicImagem1.Size = new System.Drawing.Size(34, 38);
            this.PicImagem1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PicImagem1.TabIndex = 4;
            this.PicImagem1.TabStop = false;
            // 
            // LbTitulo
            // 
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(42, 11);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Size = new System.Drawing.Size(312, 25);
            this.LbTitulo.TabIndex = 3;
            this.LbTitulo.Text = "Parâmetros de Configuração";
            // 
            // CkDetalheCliente
            // 
            this.CkDetalheCliente.AutoSize = true;
            this.CkDetalheCliente.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CkDetalheCliente.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CkDetalheCliente.ForeColor = System.Drawing.Color.RoyalBlue;
            this.CkDetalheCliente.Location = new System.Drawing.Point(395, 482);
            this.CkDetalheCliente.Name = "CkDetalheCliente";
            this.CkDetalheCliente.Size = new System.Drawing.Size(219, 22);
            this.CkDetalheCliente.TabIndex = 12;
            this.CkDetalheCliente.Text = "Exibe detalhes do cliente:";
            this.CkDetalheCliente.UseVisualStyleBackColor = true;
            // 
            // MtxtEmpresa
            // 
            this.MtxtEmpresa.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtEmpresa.Location = new System.Drawing.Point(509, 56);
            this.MtxtEmpresa.Mask = "00000000";
            this.MtxtEmpresa.Name = "MtxtEmpresa";
            this.MtxtEmpresa.PromptChar = ' ';
            this.MtxtEmpresa.Size = new System.Drawing.Size(116, 24);
            this.MtxtEmpresa.TabIndex = 1;
            // 
            // LblServidor
            // 
            this.LblServidor.AutoSize = true;
            this.LblServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblServidor.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblServidor.Location = new System.Drawing.Point(386, 157);
            this.LblServidor.Name = "LblServidor";
            this.LblServidor.Size = new System.Drawing.Size(76, 18);
            this.LblServidor.TabIndex = 19;
            this.LblServidor.Text = "Servidor:";
            // 
            // CbTipoSistema
            // 
            this.CbTipoSistema.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbTipoSistema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbTipoSistema.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CbTipoSistema.FormattingEnabled = true;
            this.CbTipoSistema.Items.AddRange(new object[] {
            "Ixvinia 2003",
            "Ixvinia Web"});
            this.CbTipoSistema.Location = new System.Drawing.Point(210, 56);
            this.CbTipoSistema.Name = "CbTipoSistema";
            this.CbTipoSistema.Size = new System.Drawing.Size(170, 26);
            this.CbTipoSistema.TabIndex = 0;
            this.CbTipoSistema.SelectedIndexChanged += new System.EventHandler(this.CbTipoSistema_SelectedIndexChanged);
            // 
            // LblTipoSistema
            // 
            this.LblTipoSistema.AutoSize = true;
            this.LblTipoSistema.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTipoSistema.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTipoSistema.Location = new System.Drawing.Point(92, 60);
            this.LblTipoSistema.Name = "LblTipoSistema";
            this.LblTipoSistema.Size = new System.Drawing.Size(112, 18);
            this.LblTipoSistema.TabIndex = 17;
            this.LblTipoSistema.Text = "Tipo Sistema:";
            // 
            // LblObsFixa
            // 
            this.LblObsFixa.AutoSize = true;
            this.LblObsFixa.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblObsFixa.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblObsFixa.Location = new System.Drawing.Point(64, 408);
            this.LblObsFixa.Name = "LblObsFixa";
            this.LblObsFixa.Size = new System.Drawing.Size(140, 18);
            this.LblObsFixa.TabIndex = 15;
            this.LblObsFixa.Text = "Observação Fixa:";
            // 
            // TxtEnderecoBanco
            // 
            this.TxtEnderecoBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtEnderecoBanco.Location = new System.Drawing.Point(464, 153);
            this.TxtEnderecoBanco.Name = "TxtEnderecoBanco";
            this.TxtEnderecoBanco.Size = new System.Drawing.Size(161, 24);
            this.TxtEnderecoBanco.TabIndex = 5;
            // 
            // TxtUsuarioBanco
            // 
            this.TxtUsuarioBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtUsuarioBanco.Location = new System.Drawing.Point(210, 183);
            this.TxtUsuarioBanco.Name = "TxtUsuarioBanco";
            this.TxtUsuarioBanco.Size = new System.Drawing.Size(144, 24);
            this.TxtUsuarioBanco.TabIndex = 5;
            // 
            // LblUsuario
            // 
            this.LblUsuario.AutoSize = true;
            this.LblUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblUsuario.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblUsuario.Location = new System.Drawing.Point(132, 186);
            this.LblUsuario.Name = "LblUsuario";
            this.LblUsuario.Size = new System.Drawing.Size(72, 18);
            this.LblUsuario.TabIndex = 23;
            this.LblUsuario.Text = "Usuário:";
            // 
            // txtSenhaBanco
            // 
            this.txtSenhaBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSenhaBanco.Location = new System.Drawing.Point(464, 183);
            this.txtSenhaBanco.Name = "txtSenhaBanco";
            this.txtSenhaBanco.Size = new System.Drawing.Size(161, 24);
            this.txtSenhaBanco.TabIndex = 6;
            this.txtSenhaBanco.UseSystemPasswordChar = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label5.Location = new System.Drawing.Point(402, 189);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 18);
            this.label5.TabIndex = 25;
            this.label5.Text = "Senha:";
            // 
            // TxtNomeBanco
            // 
            this.TxtNomeBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtNomeBanco.Location = new System.Drawing.Point(210, 215);
            this.TxtNomeBanco.Name = "TxtNomeBanco";
            this.TxtNomeBanco.Size = new System.Drawing.Size(144, 24);
            this.TxtNomeBanco.TabIndex = 7;
            // 
            // LblNomeBanco
            // 
            this.LblNomeBanco.AutoSize = true;
            this.LblNomeBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNomeBanco.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblNomeBanco.Location = new System.Drawing.Point(93, 217);
            this.LblNomeBanco.Name = "LblNomeBanco";
            this.LblNomeBanco.Size = new System.Drawing.Size(111, 18);
            this.LblNomeBanco.TabIndex = 27;
            this.LblNomeBanco.Text = "Nome Banco:";
            // 
            // LblEmpresa
            // 
            this.LblEmpresa.AutoSize = true;
            this.LblEmpresa.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblEmpresa.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblEmpresa.Location = new System.Drawing.Point(423, 60);
            this.LblEmpresa.Name = "LblEmpresa";
            this.LblEmpresa.Size = new System.Drawing.Size(80, 18);
            this.LblEmpresa.TabIndex = 29;
            this.LblEmpresa.Text = "Empresa:";
            // 
            // CbTipoBanco
            // 
            this.CbTipoBanco.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbTipoBanco.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbTipoBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CbTipoBanco.FormattingEnabled = true;
            this.CbTipoBanco.Items.AddRange(new object[] {
            "SQL Server",
            "Firebird"});
            this.CbTipoBanco.Location = new System.Drawing.Point(210, 151);
            this.CbTipoBanco.Name = "CbTipoBanco";
            this.CbTipoBanco.Size = new System.Drawing.Size(144, 26);
            this.CbTipoBanco.TabIndex = 4;
            // 
            // LblTipoBanco
            // 
            this.LblTipoBanco.AutoSize = true;
            this.LblTipoBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTipoBanco.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTipoBanco.Location = new System.Drawing.Point(105, 157);
            this.LblTipoBanco.Name = "LblTipoBanco";
            this.LblTipoBanco.Size = new System.Drawing.Size(99, 18);
            this.LblTipoBanco.TabIndex = 31;
            this.LblTipoBanco.Text = "Tipo Banco:";
            // 
            // TxtEnderecoWeb
            // 
            this.TxtEnderecoWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtEnderecoWeb.Location = new System.Drawing.Point(210, 276);
            this.TxtEnderecoWeb.Name = "TxtEnderecoWeb";
            this.TxtEnderecoWeb.Size = new System.Drawing.Size(415, 24);
            this.TxtEnderecoWeb.TabIndex = 8;
            // 
            // LblEnderecoErpWeb
            // 
            this.LblEnderecoErpWeb.AutoSize = true;
            this.LblEnderecoErpWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblEnderecoErpWeb.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblEnderecoErpWeb.Location = new System.Drawing.Point(37, 279);
            this.LblEnderecoErpWeb.Name = "LblEnderecoErpWeb";
            this.LblEnderecoErpWeb.Size = new System.Drawing.Size(167, 18);
            this.LblEnderecoErpWeb.TabIndex = 32;
            this.LblEnderecoErpWeb.Text = "Endereço Ixvinia Web:";
            // 
            // TxtTokenIxviniaWeb
            // 
            this.TxtTokenIxviniaWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtTokenIxviniaWeb.Location = new System.Drawing.Point(210, 306);
            this.TxtTokenIxviniaWeb.Name = "TxtTokenIxviniaWeb";
            this.TxtTokenIxviniaWeb.ReadOnly = true;
            this.TxtTokenIxviniaWeb.Size = new System.Drawing.Size(415, 24);
            this.TxtTokenIxviniaWeb.TabIndex = 9;
            // 
            // LblTokenErpWeb
            // 
            this.LblTokenErpWeb.AutoSize = true;
            this.LblTokenErpWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTokenErpWeb.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTokenErpWeb.Location = new System.Drawing.Point(62, 309);
            this.LblTokenErpWeb.Name = "LblTokenErpWeb";
            this.LblTokenErpWeb.Size = new System.Drawing.Size(142, 18);
            this.LblTokenErpWeb.TabIndex = 34;
            this.LblTokenErpWeb.Text = "Token Ixvinia Web:";
            // 
            // CkDetalheCondPagamento
            // 
            this.CkDetalheCondPagamento.AutoSize = true;
            this.CkDetalheCondPagamento.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CkDetalheCondPagamento.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CkDetalheCondPagamento.ForeColor = System.Drawing.Color.RoyalBlue;
            this.CkDetalheCondPagamento.Location = new System.Drawing.Point(356, 510);
            this.CkDetalheCondPagamento.Name = "CkDetalheCondPagamento";
            this.CkDetalheCondPagamento.Size = new System.Drawing.Size(258, 22);
            this.CkDetalheCondPagamento.TabIndex = 13;
            this.CkDetalheCondPagamento.Text = "Exibe condição de pagamento:";
            this.CkDetalheCondPagamento.UseVisualStyleBackColor = true;
            // 
            // TxtModeloImpressao
            // 
            this.TxtModeloImpressao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtModeloImpressao.Location = new System.Drawing.Point(210, 373);
            this.TxtModeloImpressao.Name = "TxtModeloImpressao";
            this.TxtModeloImpressao.Size = new System.Drawing.Size(415, 24);
            this.TxtModeloImpressao.TabIndex = 10;
            // 
            // LblModelo
            // 
            this.LblModelo.AutoSize = true;
            this.LblModelo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblModelo.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblModelo.Location = new System.Drawing.Point(28, 376);
            this.LblModelo.Name = "LblModelo";
            this.LblModelo.Size = new System.Drawing.Size(176, 18);
            this.LblModelo.TabIndex = 37;
            this.LblModelo.Text = "Modelo de Impressão:";
            // 
            // TxtObservacaoFixa
            // 
            this.TxtObservacaoFixa.BackColor = System.Drawing.SystemColors.Window;
            this.TxtObservacaoFixa.HideSelection = false;
            this.TxtObservacaoFixa.Location = new System.Drawing.Point(210, 405);
            this.TxtObservacaoFixa.Multiline = true;
            this.TxtObservacaoFixa.Name = "TxtObservacaoFixa";
            this.TxtObservacaoFixa.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtObservacaoFixa.Size = new System.Drawing.Size(415, 71);
            this.TxtObservacaoFixa.TabIndex = 11;
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.BtnCancelar.FlatAppearance.BorderSize = 0;
            this.BtnCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnCancelar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnCancelar.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnCancelar.Image = global::CentralSAT.Properties.Resources.delete;
            this.BtnCancelar.Location = new System.Drawing.Point(551, 538);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(65, 65);
            this.BtnCancelar.TabIndex = 15;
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
            this.BtnSalvar.Image = global::CentralSAT.Properties.Resources.disk_blue_ok;
            this.BtnSalvar.Location = new System.Drawing.Point(489, 538);
            this.BtnSalvar.Name = "BtnSalvar";
            this.BtnSalvar.Size = new System.Drawing.Size(65, 65);
            this.BtnSalvar.TabIndex = 14;
            this.BtnSalvar.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnSalvar.UseVisualStyleBackColor = false;
            this.BtnSalvar.Click += new System.EventHandler(this.BtnSalvar_Click);
            // 
            // PanIxvinia2003
            // 
            this.PanIxvinia2003.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanIxvinia2003.Controls.Add(this.button1);
            this.PanIxvinia2003.Controls.Add(this.LblConexaoIxvinia2003);
            this.PanIxvinia2003.Location = new System.Drawing.Point(7, 124);
            this.PanIxvinia2003.Name = "PanIxvinia2003";
            this.PanIxvinia2003.Size = new System.Drawing.Size(627, 21);
            this.PanIxvinia2003.TabIndex = 42;
            // 
            // button1
            // 
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(694, 7);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(40, 33);
            this.button1.TabIndex = 5;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // LblConexaoIxvinia2003
            // 
            this.LblConexaoIxvinia2003.AutoSize = true;
            this.LblConexaoIxvinia2003.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblConexaoIxvinia2003.ForeColor = System.Drawing.Color.White;
            this.LblConexaoIxvinia2003.Location = new System.Drawing.Point(12, 0);
            this.LblConexaoIxvinia2003.Name = "LblConexaoIxvinia2003";
            this.LblConexaoIxvinia2003.Size = new System.Drawing.Size(314, 18);
            this.LblConexaoIxvinia2003.TabIndex = 3;
            this.LblConexaoIxvinia2003.Text = "Conexão ao banco de dados - Ixvinia2003";
            // 
            // PanErpWeb
            // 
            this.PanErpWeb.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanErpWeb.Controls.Add(this.button2);
            this.PanErpWeb.Controls.Add(this.LblConexaoErpWeb);
            this.PanErpWeb.Location = new System.Drawing.Point(7, 245);
            this.PanErpWeb.Name = "PanErpWeb";
            this.PanErpWeb.Size = new System.Drawing.Size(627, 21);
            this.PanErpWeb.TabIndex = 43;
            // 
            // button2
            // 
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(694, 7);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(40, 33);
            this.button2.TabIndex = 5;
            this.button2.UseVisualStyleBackColor = true;
            // 
            // LblConexaoErpWeb
            // 
            this.LblConexaoErpWeb.AutoSize = true;
            this.LblConexaoErpWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblConexaoErpWeb.ForeColor = System.Drawing.Color.White;
            this.LblConexaoErpWeb.Location = new System.Drawing.Point(12, 0);
            this.LblConexaoErpWeb.Name = "LblConexaoErpWeb";
            this.LblConexaoErpWeb.Size = new System.Drawing.Size(274, 18);
            this.LblConexaoErpWeb.TabIndex = 3;
            this.LblConexaoErpWeb.Text = "Conexão ao sistema web - ErpWeb";
            // 
            // PanDiversos
            // 
            this.PanDiversos.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanDiversos.Controls.Add(this.button3);
            this.PanDiversos.Controls.Add(this.LblDiversos);
            this.PanDiversos.Location = new System.Drawing.Point(7, 346);
            this.PanDiversos.Name = "PanDiversos";
            this.PanDiversos.Size = new System.Drawing.Size(627, 21);
            this.PanDiversos.TabIndex = 44;
            // 
            // button3
            // 
            this.button3.FlatAppearance.BorderSize = 0;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(694, 7);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(40, 33);
            this.button3.TabIndex = 5;
            this.button3.UseVisualStyleBackColor = true;
            // 
            // LblDiversos
            // 
            this.LblDiversos.AutoSize = true;
            this.LblDiversos.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblDiversos.ForeColor = System.Drawing.Color.White;
            this.LblDiversos.Location = new System.Drawing.Point(12, 0);
            this.LblDiversos.Name = "LblDiversos";
            this.LblDiversos.Size = new System.Drawing.Size(129, 18);
            this.LblDiversos.TabIndex = 3;
            this.LblDiversos.Text = "Dados Diversos";
            // 
            // TxtNumEquipamento
            // 
            this.TxtNumEquipamento.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtNumEquipamento.Location = new System.Drawing.Point(210, 88);
            this.TxtNumEquipamento.Name = "TxtNumEquipamento";
            this.TxtNumEquipamento.Size = new System.Drawing.Size(170, 24);
            this.TxtNumEquipamento.TabIndex = 2;
            // 
            // LblNumEquipSat
            // 
            this.LblNumEquipSat.AutoSize = true;
            this.LblNumEquipSat.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNumEquipSat.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblNumEquipSat.Location = new System.Drawing.Point(12, 91);
            this.LblNumEquipSat.Name = "LblNumEquipSat";
            this.LblNumEquipSat.Size = new System.Drawing.Size(192, 18);
            this.LblNumEquipSat.TabIndex = 49;
            this.LblNumEquipSat.Text = "Num. Equipamento SAT:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label1.Location = new System.Drawing.Point(382, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 18);
            this.label1.TabIndex = 50;
            this.label1.Text = "Versão Layout:";
            // 
            // cbVersaoLayoutSat
            // 
            this.cbVersaoLayoutSat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVersaoLayoutSat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbVersaoLayoutSat.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbVersaoLayoutSat.FormattingEnabled = true;
            this.cbVersaoLayoutSat.Items.AddRange(new object[] {
            "0.07",
            "0.08"});
            this.cbVersaoLayoutSat.Location = new System.Drawing.Point(509, 86);
            this.cbVersaoLayoutSat.Name = "cbVersaoLayoutSat";
            this.cbVersaoLayoutSat.Size = new System.Drawing.Size(116, 26);
            this.cbVersaoLayoutSat.TabIndex = 3;
            // 
            // FormConfiguracoes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(639, 602);
            this.ControlBox = false;
            this.Controls.Add(this.cbVersaoLayoutSat);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LblNumEquipSat);
            this.Controls.Add(this.TxtNumEquipamento);
            this.Controls.Add(this.PanDiversos);
            this.Controls.Add(this.PanErpWeb);
            this.Controls.Add(this.PanIxvinia2003);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnSalvar);
            this.Controls.Add(this.TxtObservacaoFixa);
            this.Controls.Add(this.TxtModeloImpressao);
            this.Controls.Add(this.LblModelo);
            this.Controls.Add(this.CkDetalheCondPagamento);
            this.Controls.Add(this.TxtTokenIxviniaWeb);
            this.Controls.Add(this.LblTokenErpWeb);
            this.Controls.Add(this.TxtEnderecoWeb);
            this.Controls.Add(this.LblEnderecoErpWeb);
            this.Controls.Add(this.LblTipoBanco);
            this.Controls.Add(this.CbTipoBanco);
            this.Controls.Add(this.LblEmpresa);
            this.Controls.Add(this.TxtNomeBanco);
            this.Controls.Add(this.LblNomeBanco);
            this.Controls.Add(this.txtSenhaBanco);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.TxtUsuarioBanco);
            this.Controls.Add(this.LblUsuario);
            this.Controls.Add(this.TxtEnderecoBanco);
            this.Controls.Add(this.CkDetalheCliente);
            this.Controls.Add(this.MtxtEmpresa);
            this.Controls.Add(this.LblServidor);
            this.Controls.Add(this.CbTipoSistema);
            this.Controls.Add(this.LblTipoSistema);
            this.Controls.Add(this.LblObsFixa);
            this.Controls.Add(this.PanTitulo1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormConfiguracoes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BrilaNex";
            this.Load += new System.EventHandler(this.FormConfiguracoes_Load);
            this.PanTitulo1.ResumeLayout(false);
            this.PanTitulo1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicImagem1)).EndInit();
            this.PanIxvinia2003.ResumeLayout(false);
            this.PanIxvinia2003.PerformLayout();
            this.PanErpWeb.ResumeLayout(false);
            this.PanErpWeb.PerformLayout();
            this.PanDiversos.ResumeLayout(false);
            this.PanDiversos.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel PanTitulo1;
        private System.Windows.Forms.Button btnVoltar;
        private System.Windows.Forms.PictureBox PicImagem1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.CheckBox CkDetalheCliente;
        private System.Windows.Forms.MaskedTextBox MtxtEmpresa;
        private System.Windows.Forms.Label LblServidor;
        private System.Windows.Forms.ComboBox CbTipoSistema;
        private System.Windows.Forms.Label LblTipoSistema;
        private System.Windows.Forms.Label LblObsFixa;
        private System.Windows.Forms.TextBox TxtEnderecoBanco;
        private System.Windows.Forms.TextBox TxtUsuarioBanco;
        private System.Windows.Forms.Label LblUsuario;
        private System.Windows.Forms.TextBox txtSenhaBanco;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TxtNomeBanco;
        private System.Windows.Forms.Label LblNomeBanco;
        private System.Windows.Forms.Label LblEmpresa;
        private System.Windows.Forms.ComboBox CbTipoBanco;
        private System.Windows.Forms.Label LblTipoBanco;
        private System.Windows.Forms.TextBox TxtEnderecoWeb;
        private System.Windows.Forms.Label LblEnderecoErpWeb;
        private System.Windows.Forms.TextBox TxtTokenIxviniaWeb;
        private System.Windows.Forms.Label LblTokenErpWeb;
        private System.Windows.Forms.CheckBox CkDetalheCondPagamento;
        private System.Windows.Forms.TextBox TxtModeloImpressao;
        private System.Windows.Forms.Label LblModelo;
        public System.Windows.Forms.TextBox TxtObservacaoFixa;
        private System.Windows.Forms.Button BtnCancelar;
        private System.Windows.Forms.Button BtnSalvar;
        private System.Windows.Forms.Panel PanIxvinia2003;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label LblConexaoIxvinia2003;
        private System.Windows.Forms.Panel PanErpWeb;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label LblConexaoErpWeb;
        private System.Windows.Forms.Panel PanDiversos;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label LblDiversos;
        private System.Windows.Forms.TextBox TxtNumEquipamento;
        private System.Windows.Forms.Label LblNumEquipSat;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbVersaoLayoutSat;
    }
}
