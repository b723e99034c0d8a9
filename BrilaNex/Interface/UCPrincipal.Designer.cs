namespace BrilaNex.Interface
{
    partial class UCPrincipal
    {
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
            this.LblTituloLog = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.BtnLimpar = new System.Windows.Forms.Button();
            this.TxtExecucao = new System.Windows.Forms.TextBox();
            this.BtnPausar = new System.Windows.Forms.Button();
            this.PicLogo = new System.Windows.Forms.PictureBox();
            this.BtnImpressao = new System.Windows.Forms.Button();
            this.BtnEmissores = new System.Windows.Forms.Button();
            this.BtnLogErro = new System.Windows.Forms.Button();
            this.BtnConfiguracao = new System.Windows.Forms.Button();
            this.DgvCupons = new System.Windows.Forms.DataGridView();
            this.LblCuponsProcessados = new System.Windows.Forms.Label();
            this.BtnAtualizar = new System.Windows.Forms.Button();
            this.LblVersao = new System.Windows.Forms.Label();
            this.MtxtCodigoBusca = new System.Windows.Forms.MaskedTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.PicLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvCupons)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTituloLog
            // 
            this.LblTituloLog.AutoSize = true;
            this.LblTituloLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTituloLog.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblTituloLog.Location = new System.Drawing.Point(259, 19);
            this.LblTituloLog.Name = "LblTituloLog";
            this.LblTituloLog.Size = new System.Drawing.Size(143, 18);
            this.LblTituloLog.TabIndex = 4;
            this.LblTituloLog.Text = "Log de Execução:";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.Timer1_Tick);
            // 
            // BtnLimpar
            // 
            this.BtnLimpar.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnLimpar.FlatAppearance.BorderSize = 0;
            this.BtnLimpar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnLimpar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnLimpar.ForeColor = System.Drawing.SystemColors.Window;
            this.BtnLimpar.Location = new System.Drawing.Point(651, 19);
            this.BtnLimpar.Name = "BtnLimpar";
            this.BtnLimpar.Size = new System.Drawing.Size(75, 23);
            this.BtnLimpar.TabIndex = 6;
            this.BtnLimpar.Text = "Limpar";
            this.BtnLimpar.UseVisualStyleBackColor = false;
            this.BtnLimpar.Click += new System.EventHandler(this.BtnLimpar_Click);
            // 
            // TxtExecucao
            // 
            this.TxtExecucao.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.TxtExecucao.HideSelection = false;
            this.TxtExecucao.Location = new System.Drawing.Point(262, 48);
            this.TxtExecucao.Multiline = true;
            this.TxtExecucao.Name = "TxtExecucao";
            this.TxtExecucao.ReadOnly = true;
            this.TxtExecucao.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtExecucao.Size = new System.Drawing.Size(463, 304);
            this.TxtExecucao.TabIndex = 7;
            // 
            // BtnPausar
            // 
            this.BtnPausar.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnPausar.FlatAppearance.BorderSize = 0;
            this.BtnPausar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnPausar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnPausar.ForeColor = System.Drawing.SystemColors.Window;
            this.BtnPausar.Location = new System.Drawing.Point(570, 19);
            this.BtnPausar.Name = "BtnPausar";
            this.BtnPausar.Size = new System.Drawing.Size(75, 23);
            this.BtnPausar.TabIndex = 5;
            this.BtnPausar.Text = "Parar";
            this.BtnPausar.UseVisualStyleBackColor = false;
            this.BtnPausar.Click += new System.EventHandler(this.BtnPausar_Click);
            // 
            // PicLogo
            // 
            this.PicLogo.Image = global::BrilaNex.Properties.Resources.logoIxvinia;
            this.PicLogo.Location = new System.Drawing.Point(14, 19);
            this.PicLogo.Name = "PicLogo";
            this.PicLogo.Size = new System.Drawing.Size(239, 107);
            this.PicLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PicLogo.TabIndex = 17;
            this.PicLogo.TabStop = false;
            // 
            // BtnImpressao
            // 
            this.BtnImpressao.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnImpressao.FlatAppearance.BorderSize = 0;
            this.BtnImpressao.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnImpressao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnImpressao.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnImpressao.Image = global::BrilaNex.Properties.Resources.printer_add;
            this.BtnImpressao.Location = new System.Drawing.Point(138, 245);
            this.BtnImpressao.MaximumSize = new System.Drawing.Size(118, 107);
            this.BtnImpressao.MinimumSize = new System.Drawing.Size(118, 107);
            this.BtnImpressao.Name = "BtnImpressao";
            this.BtnImpressao.Size = new System.Drawing.Size(118, 107);
            this.BtnImpressao.TabIndex = 3;
            this.BtnImpressao.Text = "Impressão";
            this.BtnImpressao.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnImpressao.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnImpressao.UseVisualStyleBackColor = false;
            this.BtnImpressao.Click += new System.EventHandler(this.BtnImpressao_Click);
            // 
            // BtnEmissores
            // 
            this.BtnEmissores.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnEmissores.FlatAppearance.BorderSize = 0;
            this.BtnEmissores.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnEmissores.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnEmissores.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnEmissores.Image = global::BrilaNex.Properties.Resources.user1_earth;
            this.BtnEmissores.Location = new System.Drawing.Point(138, 132);
            this.BtnEmissores.MaximumSize = new System.Drawing.Size(118, 107);
            this.BtnEmissores.MinimumSize = new System.Drawing.Size(118, 107);
            this.BtnEmissores.Name = "BtnEmissores";
            this.BtnEmissores.Size = new System.Drawing.Size(118, 107);
            this.BtnEmissores.TabIndex = 1;
            this.BtnEmissores.Text = "Emissor";
            this.BtnEmissores.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnEmissores.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnEmissores.UseVisualStyleBackColor = false;
            this.BtnEmissores.Click += new System.EventHandler(this.BtnEmissores_Click);
            // 
            // BtnLogErro
            // 
            this.BtnLogErro.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnLogErro.FlatAppearance.BorderSize = 0;
            this.BtnLogErro.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnLogErro.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnLogErro.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnLogErro.Image = global::BrilaNex.Properties.Resources.book_blue_view;
            this.BtnLogErro.Location = new System.Drawing.Point(14, 245);
            this.BtnLogErro.MaximumSize = new System.Drawing.Size(118, 107);
            this.BtnLogErro.MinimumSize = new System.Drawing.Size(118, 107);
            this.BtnLogErro.Name = "BtnLogErro";
            this.BtnLogErro.Size = new System.Drawing.Size(118, 107);
            this.BtnLogErro.TabIndex = 2;
            this.BtnLogErro.Text = "Log de Erros";
            this.BtnLogErro.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnLogErro.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnLogErro.UseVisualStyleBackColor = false;
            this.BtnLogErro.Click += new System.EventHandler(this.BtnLogErro_Click);
            // 
            // BtnConfiguracao
            // 
            this.BtnConfiguracao.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnConfiguracao.FlatAppearance.BorderSize = 0;
            this.BtnConfiguracao.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnConfiguracao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnConfiguracao.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnConfiguracao.Image = global::BrilaNex.Properties.Resources.gear;
            this.BtnConfiguracao.Location = new System.Drawing.Point(14, 132);
            this.BtnConfiguracao.MaximumSize = new System.Drawing.Size(118, 107);
            this.BtnConfiguracao.MinimumSize = new System.Drawing.Size(118, 107);
            this.BtnConfiguracao.Name = "BtnConfiguracao";
            this.BtnConfiguracao.Size = new System.Drawing.Size(118, 107);
            this.BtnConfiguracao.TabIndex = 0;
            this.BtnConfiguracao.Text = "Configuração";
            this.BtnConfiguracao.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnConfiguracao.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BtnConfiguracao.UseVisualStyleBackColor = false;
            this.BtnConfiguracao.Click += new System.EventHandler(this.BtnConfiguracao_Click);
            // 
            // DgvCupons
            // 
            this.DgvCupons.AllowUserToAddRows = false;
            this.DgvCupons.AllowUserToDeleteRows = false;
            this.DgvCupons.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.DgvCupons.BackgroundColor = System.Drawing.SystemColors.ActiveCaption;
            this.DgvCupons.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvCupons.Location = new System.Drawing.Point(15, 387);
            this.DgvCupons.Name = "DgvCupons";
            this.DgvCupons.ReadOnly = true;
            this.DgvCupons.Size = new System.Drawing.Size(711, 178);
            this.DgvCupons.TabIndex = 11;
            this.DgvCupons.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvCupons_CellDoubleClick);
            // 
            // LblCuponsProcessados
            // 
            this.LblCuponsProcessados.AutoSize = true;
            this.LblCuponsProcessados.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCuponsProcessados.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblCuponsProcessados.Location = new System.Drawing.Point(12, 359);
            this.LblCuponsProcessados.Name = "LblCuponsProcessados";
            this.LblCuponsProcessados.Size = new System.Drawing.Size(176, 18);
            this.LblCuponsProcessados.TabIndex = 8;
            this.LblCuponsProcessados.Text = "Cupons Processados:";
            // 
            // BtnAtualizar
            // 
            this.BtnAtualizar.BackColor = System.Drawing.Color.RoyalBlue;
            this.BtnAtualizar.FlatAppearance.BorderSize = 0;
            this.BtnAtualizar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAtualizar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnAtualizar.ForeColor = System.Drawing.SystemColors.Window;
            this.BtnAtualizar.Location = new System.Drawing.Point(650, 358);
            this.BtnAtualizar.Name = "BtnAtualizar";
            this.BtnAtualizar.Size = new System.Drawing.Size(75, 23);
            this.BtnAtualizar.TabIndex = 10;
            this.BtnAtualizar.Text = "Atualizar";
            this.BtnAtualizar.UseVisualStyleBackColor = false;
            this.BtnAtualizar.Click += new System.EventHandler(this.BtnAtualizar_Click);
            // 
            // LblVersao
            // 
            this.LblVersao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LblVersao.AutoSize = true;
            this.LblVersao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblVersao.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LblVersao.Location = new System.Drawing.Point(457, 568);
            this.LblVersao.Name = "LblVersao";
            this.LblVersao.Size = new System.Drawing.Size(269, 13);
            this.LblVersao.TabIndex = 12;
            this.LblVersao.Text = "Versão 2.9.7000 - Data: 12/03/2020 99:99:99";
            // 
            // MtxtCodigoBusca
            // 
            this.MtxtCodigoBusca.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.MtxtCodigoBusca.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MtxtCodigoBusca.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MtxtCodigoBusca.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.MtxtCodigoBusca.Location = new System.Drawing.Point(544, 358);
            this.MtxtCodigoBusca.Name = "MtxtCodigoBusca";
            this.MtxtCodigoBusca.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MtxtCodigoBusca.Size = new System.Drawing.Size(100, 24);
            this.MtxtCodigoBusca.TabIndex = 9;
            this.MtxtCodigoBusca.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MtxtCodigoBusca_KeyPress);
            // 
            // UCPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.MtxtCodigoBusca);
            this.Controls.Add(this.LblVersao);
            this.Controls.Add(this.BtnAtualizar);
            this.Controls.Add(this.LblCuponsProcessados);
            this.Controls.Add(this.DgvCupons);
            this.Controls.Add(this.PicLogo);
            this.Controls.Add(this.BtnPausar);
            this.Controls.Add(this.TxtExecucao);
            this.Controls.Add(this.BtnLimpar);
            this.Controls.Add(this.BtnImpressao);
            this.Controls.Add(this.BtnEmissores);
            this.Controls.Add(this.LblTituloLog);
            this.Controls.Add(this.BtnLogErro);
            this.Controls.Add(this.BtnConfiguracao);
            this.MaximumSize = new System.Drawing.Size(740, 600);
            this.MinimumSize = new System.Drawing.Size(740, 600);
            this.Name = "UCPrincipal";
            this.Size = new System.Drawing.Size(740, 600);
            this.Load += new System.EventHandler(this.UCPrincipal_Load);
            this.Leave += new System.EventHandler(this.UCPrincipal_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.PicLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvCupons)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
