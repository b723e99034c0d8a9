namespace BrilaNex.Interface
{
    partial class UCConfiguracao
    {
        private System.Windows.Forms.Panel PanTitulo;
        private System.Windows.Forms.PictureBox PicImagem1;
        private System.Windows.Forms.Label LblTitulo;
        private System.Windows.Forms.Button BtnVoltar;
        private System.Windows.Forms.Label LblNumeroAtivacao;
        private System.Windows.Forms.MaskedTextBox TxtNumeroAtivacao;
        private System.Windows.Forms.Label LblDispositivo;
        private System.Windows.Forms.ComboBox CbxDispositivo;
        private System.Windows.Forms.Label LblTempoEspera;
        private System.Windows.Forms.MaskedTextBox TxtTempoEspera;
        private System.Windows.Forms.Label LblBanco;
        private System.Windows.Forms.TextBox TxtBancoIntegracao;
        private System.Windows.Forms.Button BtnSalvar;
        private System.Windows.Forms.Button BtnCancelar;
        private System.Windows.Forms.CheckBox ChkAlerta;
        private System.Windows.Forms.Label LblAviso;
        private System.Windows.Forms.Timer timerAlerta;
        private System.Windows.Forms.Label LblAssinatura;
        private System.Windows.Forms.TextBox TxtAssinatura;
        private System.Windows.Forms.CheckBox ChkVerificaImpressao;
        private System.Windows.Forms.Button BtnImpressaoTeste;
        private System.Windows.Forms.Button BtnImpressoraUsuario;
        private System.Windows.Forms.MaskedTextBox TxtCNPJSoftwareHouse;
        private System.Windows.Forms.Label LblCnpjSH;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PanTitulo = new System.Windows.Forms.Panel();
            this.BtnVoltar = new System.Windows.Forms.Button();
            this.PicImagem1 = new System.Windows.Forms.PictureBox();
            this.LblTitulo = new System.Windows.Forms.Label();
            this.LblNumeroAtivacao = new System.Windows.Forms.Label();
            this.TxtNumeroAtivacao = new System.Windows.Forms.MaskedTextBox();
            this.LblDispositivo = new System.Windows.Forms.Label();
            this.CbxDispositivo = new System.Windows.Forms.ComboBox();
            this.LblTempoEspera = new System.Windows.Forms.Label();
            this.TxtTempoEspera = new System.Windows.Forms.MaskedTextBox();
            this.LblBanco = new System.Windows.Forms.Label();
            this.TxtBancoIntegracao = new System.Windows.Forms.TextBox();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.BtnSalvar = new System.Windows.Forms.Button();
            this.ChkAlerta = new System.Windows.Forms.CheckBox();
            this.LblAviso = new System.Windows.Forms.Label();
            this.timerAlerta = new System.Windows.Forms.Timer(this.components);
            this.LblAssinatura = new System.Windows.Forms.Label();
            this.TxtAssinatura = new System.Windows.Forms.TextBox();
            this.ChkVerificaImpressao = new System.Windows.Forms.CheckBox();
            this.BtnImpressaoTeste = new System.Windows.Forms.Button();
            this.BtnImpressoraUsuario = new System.Windows.Forms.Button();
            this.TxtCNPJSoftwareHouse = new System.Windows.Forms.MaskedTextBox();
            this.LblCnpjSH = new System.Windows.Forms.Label();
            this.PanTitulo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicImagem1)).BeginInit();
            this.SuspendLayout();
            // 
            // PanTitulo
            // 
            this.PanTitulo.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanTitulo.Controls.Add(this.BtnVoltar);
            this.PanTitulo.Controls.Add(this.PicImagem1);
            this.PanTitulo.Controls.Add(this.LblTitulo);
            this.PanTitulo.Location = new System.Drawing.Point(0, 0);
            this.PanTitulo.Name = "PanTitulo";
            this.PanTitulo.Size = new System.Drawing.Size(740, 46);
            this.PanTitulo.TabIndex = 3;
            // 
            // BtnVoltar
            // 
            this.BtnVoltar.FlatAppearance.BorderSize = 0;
            this.BtnVoltar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnVoltar.Image = global::BrilaNex.Properties.Resources.arrow_left_green1;
            this.BtnVoltar.Location = new System.Drawing.Point(684, 9);
            this.BtnVoltar.Name = "BtnVoltar";
            this.BtnVoltar.Size = new System.Drawing.Size(40, 33);
            this.BtnVoltar.TabIndex = 5;
            this.BtnVoltar.UseVisualStyleBackColor = true;
            this.BtnVoltar.Click += new System.EventHandler(this.BtnVoltar_Click);
            // 
            // PicImagem1
            // 
            this.PicImagem1.Image = global::BrilaNex.Properties.Resources.gear;
            this.PicImagem1.Location = new System.Drawing.Point(9, 4);
            this.PicImagem1.Name = "PicImagem1";
            this.PicImagem1.Size = new System.Drawing.Size(34, 38);
            this.PicImagem1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PicImagem1.TabIndex = 4;
            this.PicImagem1.TabStop = false;
            // 
            // LblTitulo
            // 
            this.LblTitulo.AutoSize = true;
            this.LblTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTitulo.ForeColor = System.Drawing.Color.White;
            this.LblTitulo.Location = new System.Drawing.Point(42, 11);
            this.LblTitulo.Name = "LblTitulo";
            this.LblTitulo.Size = new System.Drawing.Size(152, 25);
            this.LblTitulo.TabIndex = 3;
            this.LblTitulo.Text = "Configuração";
            // 
            // LblNumeroAtivacao
            // 
            this.LblNumeroAtivacao.AutoSize = true;
            this.LblNumeroAtivacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNumeroAtivacao.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblNumeroAtivacao.Location = new System.Drawing.Point(22, 62);
            this.LblNumeroAtivacao.Name = "LblNumeroAtivacao";
            this.LblNumeroAtivacao.Size = new System.Drawing.Size(165, 18);
            this.LblNumeroAtivacao.TabIndex = 4;
            this.LblNumeroAtivacao.Text = "Número de Ativação:";
            // 
            // TxtNumeroAtivacao
            // 
            this.TxtNumeroAtivacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtNumeroAtivacao.Location = new System.Drawing.Point(193, 56);
            this.TxtNumeroAtivacao.Mask = "00000000000000000000000000000000";
            this.TxtNumeroAtivacao.Name = "TxtNumeroAtivacao";
            this.TxtNumeroAtivacao.PromptChar = ' ';
            this.TxtNumeroAtivacao.Size = new System.Drawing.Size(289, 24);
            this.TxtNumeroAtivacao.TabIndex = 1;
            // 
            // LblDispositivo
            // 
            this.LblDispositivo.AutoSize = true;
            this.LblDispositivo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblDispositivo.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblDispositivo.Location = new System.Drawing.Point(54, 150);
            this.LblDispositivo.Name = "LblDispositivo";
            this.LblDispositivo.Size = new System.Drawing.Size(133, 18);
            this.LblDispositivo.TabIndex = 6;
            this.LblDispositivo.Text = "Dispositivo SAT:";
            // 
            // CbxDispositivo
            // 
            this.CbxDispositivo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbxDispositivo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CbxDispositivo.FormattingEnabled = true;
            this.CbxDispositivo.Items.AddRange(new object[] {
            "TANCA - InteliSat",
            "GERTEC - GerSat",
            "BEMATECH - SatGO",
            "HOMOLOGACAOSEFAZSP - Emulador"});
            this.CbxDispositivo.Location = new System.Drawing.Point(193, 146);
            this.CbxDispositivo.Name = "CbxDispositivo";
            this.CbxDispositivo.Size = new System.Drawing.Size(310, 26);
            this.CbxDispositivo.TabIndex = 4;
            // 
            // LblTempoEspera
            // 
            this.LblTempoEspera.AutoSize = true;
            this.LblTempoEspera.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTempoEspera.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTempoEspera.Location = new System.Drawing.Point(41, 120);
            this.LblTempoEspera.Name = "LblTempoEspera";
            this.LblTempoEspera.Size = new System.Drawing.Size(146, 18);
            this.LblTempoEspera.TabIndex = 8;
            this.LblTempoEspera.Text = "Tempo de Espera:";
            // 
            // TxtTempoEspera
            // 
            this.TxtTempoEspera.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtTempoEspera.Location = new System.Drawing.Point(193, 116);
            this.TxtTempoEspera.Mask = "00000000";
            this.TxtTempoEspera.Name = "TxtTempoEspera";
            this.TxtTempoEspera.PromptChar = ' ';
            this.TxtTempoEspera.Size = new System.Drawing.Size(72, 24);
            this.TxtTempoEspera.TabIndex = 3;
            // 
            // LblBanco
            // 
            this.LblBanco.AutoSize = true;
            this.LblBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblBanco.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblBanco.Location = new System.Drawing.Point(42, 181);
            this.LblBanco.Name = "LblBanco";
            this.LblBanco.Size = new System.Drawing.Size(145, 18);
            this.LblBanco.TabIndex = 10;
            this.LblBanco.Text = "Banco Integração:";
            // 
            // TxtBancoIntegracao
            // 
            this.TxtBancoIntegracao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtBancoIntegracao.Location = new System.Drawing.Point(193, 179);
            this.TxtBancoIntegracao.Name = "TxtBancoIntegracao";
            this.TxtBancoIntegracao.Size = new System.Drawing.Size(170, 24);
            this.TxtBancoIntegracao.TabIndex = 5;
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.BtnCancelar.FlatAppearance.BorderSize = 0;
            this.BtnCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnCancelar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnCancelar.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnCancelar.Image = global::BrilaNex.Properties.Resources.delete;
            this.BtnCancelar.Location = new System.Drawing.Point(659, 334);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(65, 65);
            this.BtnCancelar.TabIndex = 21;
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
            this.BtnSalvar.Location = new System.Drawing.Point(588, 334);
            this.BtnSalvar.Name = "BtnSalvar";
            this.BtnSalvar.Size = new System.Drawing.Size(65, 65);
            this.BtnSalvar.TabIndex = 20;
            this.BtnSalvar.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnSalvar.UseVisualStyleBackColor = false;
            this.BtnSalvar.Click += new System.EventHandler(this.BtnSalvar_Click);
            // 
            // ChkAlerta
            // 
            this.ChkAlerta.AutoSize = true;
            this.ChkAlerta.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ChkAlerta.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChkAlerta.ForeColor = System.Drawing.Color.RoyalBlue;
            this.ChkAlerta.Location = new System.Drawing.Point(548, 59);
            this.ChkAlerta.Name = "ChkAlerta";
            this.ChkAlerta.Size = new System.Drawing.Size(177, 22);
            this.ChkAlerta.TabIndex = 10;
            this.ChkAlerta.Text = "Alerta de Execução:";
            this.ChkAlerta.UseVisualStyleBackColor = true;
            // 
            // LblAviso
            // 
            this.LblAviso.AutoSize = true;
            this.LblAviso.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAviso.ForeColor = System.Drawing.Color.DarkGreen;
            this.LblAviso.Location = new System.Drawing.Point(9, 366);
            this.LblAviso.Name = "LblAviso";
            this.LblAviso.Size = new System.Drawing.Size(52, 18);
            this.LblAviso.TabIndex = 15;
            this.LblAviso.Text = "label5";
            this.LblAviso.Visible = false;
            // 
            // timerAlerta
            // 
            this.timerAlerta.Interval = 5000;
            this.timerAlerta.Tick += new System.EventHandler(this.TimerAlerta_Tick);
            // 
            // LblAssinatura
            // 
            this.LblAssinatura.AutoSize = true;
            this.LblAssinatura.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAssinatura.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblAssinatura.Location = new System.Drawing.Point(68, 212);
            this.LblAssinatura.Name = "LblAssinatura";
            this.LblAssinatura.Size = new System.Drawing.Size(119, 18);
            this.LblAssinatura.TabIndex = 16;
            this.LblAssinatura.Text = "Assinatura AC:";
            // 
            // TxtAssinatura
            // 
            this.TxtAssinatura.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtAssinatura.Location = new System.Drawing.Point(193, 209);
            this.TxtAssinatura.Multiline = true;
            this.TxtAssinatura.Name = "TxtAssinatura";
            this.TxtAssinatura.Size = new System.Drawing.Size(547, 116);
            this.TxtAssinatura.TabIndex = 6;
            // 
            // ChkVerificaImpressao
            // 
            this.ChkVerificaImpressao.AutoSize = true;
            this.ChkVerificaImpressao.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ChkVerificaImpressao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChkVerificaImpressao.ForeColor = System.Drawing.Color.RoyalBlue;
            this.ChkVerificaImpressao.Location = new System.Drawing.Point(547, 86);
            this.ChkVerificaImpressao.Name = "ChkVerificaImpressao";
            this.ChkVerificaImpressao.Size = new System.Drawing.Size(178, 22);
            this.ChkVerificaImpressao.TabIndex = 11;
            this.ChkVerificaImpressao.Text = "Verificar Impressão:";
            this.ChkVerificaImpressao.UseVisualStyleBackColor = true;
            // 
            // BtnImpressaoTeste
            // 
            this.BtnImpressaoTeste.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnImpressaoTeste.FlatAppearance.BorderSize = 0;
            this.BtnImpressaoTeste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnImpressaoTeste.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnImpressaoTeste.ForeColor = System.Drawing.SystemColors.Window;
            this.BtnImpressaoTeste.Location = new System.Drawing.Point(509, 177);
            this.BtnImpressaoTeste.Name = "BtnImpressaoTeste";
            this.BtnImpressaoTeste.Size = new System.Drawing.Size(215, 23);
            this.BtnImpressaoTeste.TabIndex = 13;
            this.BtnImpressaoTeste.Text = "Configurações Padrao Impressora";
            this.BtnImpressaoTeste.UseVisualStyleBackColor = false;
            this.BtnImpressaoTeste.Click += new System.EventHandler(this.BtnConfigurarPadraoImpressora);
            // 
            // BtnImpressoraUsuario
            // 
            this.BtnImpressoraUsuario.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnImpressoraUsuario.FlatAppearance.BorderSize = 0;
            this.BtnImpressoraUsuario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnImpressoraUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnImpressoraUsuario.ForeColor = System.Drawing.SystemColors.Window;
            this.BtnImpressoraUsuario.Location = new System.Drawing.Point(509, 148);
            this.BtnImpressoraUsuario.Name = "BtnImpressoraUsuario";
            this.BtnImpressoraUsuario.Size = new System.Drawing.Size(215, 23);
            this.BtnImpressoraUsuario.TabIndex = 12;
            this.BtnImpressoraUsuario.Text = "Impressora por Usuário";
            this.BtnImpressoraUsuario.UseVisualStyleBackColor = false;
            this.BtnImpressoraUsuario.Click += new System.EventHandler(this.BtnImpressoraUsuario_Click);
            // 
            // TxtCNPJSoftwareHouse
            // 
            this.TxtCNPJSoftwareHouse.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TxtCNPJSoftwareHouse.Location = new System.Drawing.Point(193, 86);
            this.TxtCNPJSoftwareHouse.Mask = "00000000000000";
            this.TxtCNPJSoftwareHouse.Name = "TxtCNPJSoftwareHouse";
            this.TxtCNPJSoftwareHouse.PromptChar = ' ';
            this.TxtCNPJSoftwareHouse.Size = new System.Drawing.Size(170, 24);
            this.TxtCNPJSoftwareHouse.TabIndex = 2;
            // 
            // LblCnpjSH
            // 
            this.LblCnpjSH.AutoSize = true;
            this.LblCnpjSH.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCnpjSH.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblCnpjSH.Location = new System.Drawing.Point(4, 90);
            this.LblCnpjSH.Name = "LblCnpjSH";
            this.LblCnpjSH.Size = new System.Drawing.Size(183, 18);
            this.LblCnpjSH.TabIndex = 23;
            this.LblCnpjSH.Text = "CNPJ Software House:";
            // 
            // UCConfiguracao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.TxtCNPJSoftwareHouse);
            this.Controls.Add(this.LblCnpjSH);
            this.Controls.Add(this.BtnImpressoraUsuario);
            this.Controls.Add(this.BtnImpressaoTeste);
            this.Controls.Add(this.ChkVerificaImpressao);
            this.Controls.Add(this.TxtAssinatura);
            this.Controls.Add(this.LblAssinatura);
            this.Controls.Add(this.LblAviso);
            this.Controls.Add(this.ChkAlerta);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnSalvar);
            this.Controls.Add(this.TxtBancoIntegracao);
            this.Controls.Add(this.LblBanco);
            this.Controls.Add(this.TxtTempoEspera);
            this.Controls.Add(this.LblTempoEspera);
            this.Controls.Add(this.CbxDispositivo);
            this.Controls.Add(this.LblDispositivo);
            this.Controls.Add(this.TxtNumeroAtivacao);
            this.Controls.Add(this.LblNumeroAtivacao);
            this.Controls.Add(this.PanTitulo);
            this.Name = "UCConfiguracao";
            this.Size = new System.Drawing.Size(740, 413);
            this.Load += new System.EventHandler(this.UCConfiguracao_Load);
            this.PanTitulo.ResumeLayout(false);
            this.PanTitulo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicImagem1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
