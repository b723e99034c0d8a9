namespace CentralSAT.Interface
{
    partial class FormAlertaExec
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAlertaExec));
            this.PbStatus = new System.Windows.Forms.ProgressBar();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.TxtStatus = new System.Windows.Forms.TextBox();
            this.LbTituloStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PbStatus
            // 
            this.PbStatus.Location = new System.Drawing.Point(12, 33);
            this.PbStatus.Name = "PbStatus";
            this.PbStatus.Size = new System.Drawing.Size(201, 23);
            this.PbStatus.TabIndex = 0;
            // 
            // LbTitulo
            // 
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LbTitulo.ForeColor = System.Drawing.Color.RoyalBlue;
            this.LbTitulo.Location = new System.Drawing.Point(12, 17);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Size = new System.Drawing.Size(112, 13);
            this.LbTitulo.TabIndex = 1;
            this.LbTitulo.Text = "Processando SAT:";
            // 
            // TxtStatus
            // 
            this.TxtStatus.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.TxtStatus.Location = new System.Drawing.Point(12, 60);
            this.TxtStatus.Multiline = true;
            this.TxtStatus.Name = "TxtStatus";
            this.TxtStatus.ReadOnly = true;
            this.TxtStatus.Size = new System.Drawing.Size(200, 261);
            this.TxtStatus.TabIndex = 2;
            // 
            // LbTituloStatus
            // 
            this.LbTituloStatus.AutoSize = true;
            this.LbTituloStatus.Location = new System.Drawing.Point(130, 17);
            this.LbTituloStatus.Name = "LbTituloStatus";
            this.LbTituloStatus.Size = new System.Drawing.Size(0, 13);
            this.LbTituloStatus.TabIndex = 3;
            // 
            // FormAlertaExec
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(225, 327);
            this.Controls.Add(this.LbTituloStatus);
            this.Controls.Add(this.TxtStatus);
            this.Controls.Add(this.LbTitulo);
            this.Controls.Add(this.PbStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(241, 365);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(241, 365);
            this.Name = "FormAlertaExec";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Text = "Enviando SAT";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormAlertaExec_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ProgressBar PbStatus;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.TextBox TxtStatus;
        private System.Windows.Forms.Label LbTituloStatus;
    }
}
