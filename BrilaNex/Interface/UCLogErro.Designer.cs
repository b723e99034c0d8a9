namespace BrilaNex.Interface
{
    partial class UCLogErro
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

        #region Código gerado pelo Designer de Componentes

        /// <summary> 
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PanTitulo = new System.Windows.Forms.Panel();
            this.BtnAtualizar = new System.Windows.Forms.Button();
            this.BtnVoltar = new System.Windows.Forms.Button();
            this.PicIcone = new System.Windows.Forms.PictureBox();
            this.LblTitulo = new System.Windows.Forms.Label();
            this.TimerAlerta = new System.Windows.Forms.Timer(this.components);
            this.TxtExecucao = new System.Windows.Forms.TextBox();
            this.LblCarregando = new System.Windows.Forms.Label();
            this.PanTitulo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcone)).BeginInit();
            this.SuspendLayout();
            // 
            // PanTitulo
            // 
            this.PanTitulo.BackColor = System.Drawing.Color.RoyalBlue;
            this.PanTitulo.Controls.Add(this.BtnAtualizar);
            this.PanTitulo.Controls.Add(this.BtnVoltar);
            this.PanTitulo.Controls.Add(this.PicIcone);
            this.PanTitulo.Controls.Add(this.LblTitulo);
            this.PanTitulo.Location = new System.Drawing.Point(0, 0);
            this.PanTitulo.Name = "PanTitulo";
            this.PanTitulo.Size = new System.Drawing.Size(740, 46);
            this.PanTitulo.TabIndex = 3;
            // 
            // BtnAtualizar
            // 
            this.BtnAtualizar.FlatAppearance.BorderSize = 0;
            this.BtnAtualizar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAtualizar.Image = global::BrilaNex.Properties.Resources.recycle1;
            this.BtnAtualizar.Location = new System.Drawing.Point(647, 8);
            this.BtnAtualizar.Name = "BtnAtualizar";
            this.BtnAtualizar.Size = new System.Drawing.Size(40, 33);
            this.BtnAtualizar.TabIndex = 6;
            this.BtnAtualizar.UseVisualStyleBackColor = true;
            this.BtnAtualizar.Click += new System.EventHandler(this.BtnAtualizar_Click);
            // 
            // BtnVoltar
            // 
            this.BtnVoltar.FlatAppearance.BorderSize = 0;
            this.BtnVoltar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnVoltar.Image = global::BrilaNex.Properties.Resources.arrow_left_green1;
            this.BtnVoltar.Location = new System.Drawing.Point(693, 8);
            this.BtnVoltar.Name = "BtnVoltar";
            this.BtnVoltar.Size = new System.Drawing.Size(40, 33);
            this.BtnVoltar.TabIndex = 5;
            this.BtnVoltar.UseVisualStyleBackColor = true;
            this.BtnVoltar.Click += new System.EventHandler(this.BtnVoltar_Click);
            // 
            // PicIcone
            // 
            this.PicIcone.Image = global::BrilaNex.Properties.Resources.book_blue_view;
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
            this.LblTitulo.Size = new System.Drawing.Size(147, 25);
            this.LblTitulo.TabIndex = 3;
            this.LblTitulo.Text = "Log de Erros";
            // 
            // TimerAlerta
            // 
            this.TimerAlerta.Tick += new System.EventHandler(this.TimerAlerta_Tick);
            // 
            // TxtExecucao
            // 
            this.TxtExecucao.BackColor = System.Drawing.SystemColors.Window;
            this.TxtExecucao.HideSelection = false;
            this.TxtExecucao.Location = new System.Drawing.Point(8, 61);
            this.TxtExecucao.MaxLength = 5000000;
            this.TxtExecucao.Multiline = true;
            this.TxtExecucao.Name = "TxtExecucao";
            this.TxtExecucao.ReadOnly = true;
            this.TxtExecucao.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtExecucao.Size = new System.Drawing.Size(725, 311);
            this.TxtExecucao.TabIndex = 16;
            // 
            // LblCarregando
            // 
            this.LblCarregando.AutoSize = true;
            this.LblCarregando.BackColor = System.Drawing.Color.White;
            this.LblCarregando.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCarregando.ForeColor = System.Drawing.Color.DarkGreen;
            this.LblCarregando.Location = new System.Drawing.Point(14, 71);
            this.LblCarregando.Name = "LblCarregando";
            this.LblCarregando.Size = new System.Drawing.Size(258, 25);
            this.LblCarregando.TabIndex = 17;
            this.LblCarregando.Text = "Aguarde, Carregando...";
            this.LblCarregando.Visible = false;
            // 
            // UCLogErro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.LblCarregando);
            this.Controls.Add(this.TxtExecucao);
            this.Controls.Add(this.PanTitulo);
            this.MaximumSize = new System.Drawing.Size(740, 384);
            this.MinimumSize = new System.Drawing.Size(740, 384);
            this.Name = "UCLogErro";
            this.Size = new System.Drawing.Size(740, 384);
            this.Load += new System.EventHandler(this.UCConfiguracao_Load);
            this.PanTitulo.ResumeLayout(false);
            this.PanTitulo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcone)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel PanTitulo;
        private System.Windows.Forms.PictureBox PicIcone;
        private System.Windows.Forms.Label LblTitulo;
        private System.Windows.Forms.Button BtnVoltar;
        private System.Windows.Forms.Timer TimerAlerta;
        private System.Windows.Forms.Button BtnAtualizar;
        private System.Windows.Forms.TextBox TxtExecucao;
        private System.Windows.Forms.Label LblCarregando;
    }
}
