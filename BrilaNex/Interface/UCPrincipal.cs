/*
 * Drives the main panel. A one-second timer copies the execution log from ObLogExecucao into the
 * text box, and while the grid is empty or not yet loaded it queries SatTransacoes for up to 1000
 * rows, shown color-coded by status. BuscaCupom is the only loader; the timer, the Atualizar
 * button and Enter in the search box all call it. It fills listaCupons in step with the grid's
 * DataTable, so a double-click can read fields the grid does not show. Navigation buttons swap
 * this control out of the parent FormBrilaNex for another screen, and the Pausar button and load
 * failures both switch the timer off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using CentralSAT;
using CentralSAT.Objetos;
using CentralSAT.SAT;
using CentralSAT.Suporte;
using CentralSAT.SAT.Operacoes;

namespace BrilaNex.Interface
{
    public partial class UCPrincipal : UserControl
    {
        /// <summary>
        /// Tells the timer whether a load has already run. Because it is static, every instance
        /// shares it, and the constructor resets it to false. BuscaCupom sets it to true even when
        /// the load fails.
        /// </summary>
        public static bool CuponsCarregados;
        /// <summary>
        /// Holds one anonymous object per loaded row, in the DataTable's row order. It keeps Status
        /// and XmlResposta, which the grid does not display. It stays null until the first load
        /// that returns rows.
        /// </summary>
        private List<dynamic> listaCupons;
        public UCPrincipal()
        {
            InitializeComponent();
            CuponsCarregados = false;
        }

        /// <summary>
        /// Runs every 1000 ms while timer1 is enabled, which the designer sets on at startup.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            // While the web API connection is flagged as failed, neither the log nor the grid is
            // refreshed.
            if (Parametros.FalhaConexaoWebApi) return;

            // Replaces the whole box with the current log text on each tick, so text typed or
            // removed here would not persist.
            TxtExecucao.Text = ObLogExecucao.GetMessage();
            // Putting the caret at the end and scrolling to it keeps the newest log lines in view.
            TxtExecucao.SelectionStart = TxtExecucao.Text.Length;
            TxtExecucao.ScrollToCaret();
            
            //Atualiza o grid de cupons
            if (DgvCupons.RowCount == 0 || !CuponsCarregados)
            {
                // After a load that returned no rows, RowCount stays 0, so the query repeats on
                // every tick until rows appear.
                BuscaCupom();
            }
        }

        private void BtnLimpar_Click(object sender, EventArgs e)
        {
            // Both the underlying log and the box are cleared; otherwise the next tick would write
            // the old text back.
            ObLogExecucao.log.Clear();
            TxtExecucao.Text = "";
        }

        private void BtnPausar_Click(object sender, EventArgs e)
        {
            // The button's caption is the only record of the timer state. BuscaCupom also sets it
            // to "Iniciar" when it stops the timer, so one click here restarts it.
            if (BtnPausar.Text.Contains("Parar"))
            {
                timer1.Enabled = false;
                BtnPausar.Text = "Iniciar";
            }
            else if (BtnPausar.Text.Contains("Iniciar"))
            {
                timer1.Enabled = true;
                BtnPausar.Text = "Parar";
            }
        }

        private void BtnConfiguracao_Click(object sender, EventArgs e)
        {
            UCConfiguracao uc = new UCConfiguracao();
            // The parent must be a FormBrilaNex, or the cast throws. Clearing its controls
            // replaces this panel with the new screen.
            FormBrilaNex f = (FormBrilaNex)this.Parent;
            f.Controls.Clear();
            f.Controls.Add(uc);
            // The background depends on whether the program runs against the web API.
            uc.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            uc.Show();
            // The form is sized from the new control, 15 px wider and 50 px taller.
            f.Width = uc.Width + 15;
            f.Height = uc.Height + 50;
            f.MaximumSize = new Size(uc.Width + 15, uc.Height + 30);
        }

        private void BtnEmissores_Click(object sender, EventArgs e)
        {
            UCEmissor uc = new UCEmissor();
            FormBrilaNex f = (FormBrilaNex)this.Parent;
            f.Controls.Clear();
            f.Controls.Add(uc);
            uc.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            uc.Show();
            f.Width = uc.Width + 15;
            f.Height = uc.Height + 50;
            f.MaximumSize = new Size(uc.Width + 15, uc.Height + 30);
        }

        private void BtnLogErro_Click(object sender, EventArgs e)
        {
            UCLogErro uc = new UCLogErro();
            FormBrilaNex f = (FormBrilaNex)this.Parent;
            f.Controls.Clear();
            f.Controls.Add(uc);
            uc.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            uc.Show();
            f.Width = uc.Width + 15;
            f.Height = uc.Height + 50;
            f.MaximumSize = new Size(uc.Width + 15, uc.Height + 30);
        }

        private void BtnImpressao_Click(object sender, EventArgs e)
        {
            // Zero for both arguments opens the print screen with no coupon chosen. The grid
            // double-click passes a real control code and identifier instead.
            UCImpressao uc = new UCImpressao(0, 0);
            FormBrilaNex f = (FormBrilaNex)this.Parent;
            f.Controls.Clear();
            f.Controls.Add(uc);
            uc.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            uc.Show();
            f.Width = uc.Width + 15;
            f.Height = uc.Height + 50;
            f.MaximumSize = new Size(uc.Width + 15, uc.Height + 30);
        }

        /// <summary>
        /// Builds and runs the coupon query, then rebinds DgvCupons. Every path except the
        /// web-API-failure return ends with CuponsCarregados set to true.
        /// </summary>
        private void BuscaCupom()
        {
            try
            {
                // Returns before touching CuponsCarregados, so the flag keeps its old value.
                if (Parametros.FalhaConexaoWebApi) return;

                ObGestor Gestor = new ObGestor();
                if (Gestor.Inicializar())
                {
                    // Doubles single quotes so the search text stays inside the quoted SQL
                    // literals it is concatenated into.
                    string cod = MtxtCodigoBusca.Text.Trim().Replace("'", "''");
                    // MSSQL limits rows with "top"; any other TipoBanco gets "first". Both forms
                    // cap the result at 1000 rows.
                    string campoTop = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "top" : "first";
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("SELECT " + campoTop + " 1000 Identificador, CodControle, NumeroCupom, NumeroSessao, Operacao, Status,");
                    sql.AppendLine("          CodigoRetorno, MensagemRetorno, DataHoraResposta, XmlResposta ");
                    sql.AppendLine("FROM SatTransacoes");
                    sql.AppendLine("WHERE IdEmpresa= " + Parametros.IdEmpresa);
                    if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                    {
                        // The equipment filter is added only when NumEquipamento is set; otherwise
                        // rows for all equipment of the company are listed.
                        sql.AppendLine(" and NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") +"'");
                    }
                    if (cod.Length > 0)
                    {
                        // For MSSQL, the cast target is plain varchar; other databases get
                        // varchar(50).
                        string selCast = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "varchar" : "varchar(50)";
                       // Matches the text as a substring of any of four numeric columns. For
                       // example, "12" matches Identificador 1234, NumeroCupom 512 and
                       // NumeroSessao 120.
                       sql.AppendLine("AND (CAST(Identificador as " + selCast + ") like '%" + cod + "%' OR CAST(CodControle as "+ selCast +") like '%" + cod + "%' OR CAST(NumeroCupom as " + selCast + ") like '%" + cod + "%' OR CAST(NumeroSessao as " + selCast + ") like '%" + cod + "%') ");
                    }
                    // Sorting descending together with the 1000-row cap means only the rows with
                    // the highest identifiers are shown.
                    sql.AppendLine(" ORDER BY Identificador DESC");
                           
                    DataTable cupons = Gestor.ExecuteQuery1(sql.ToString());

                    if (cupons.Rows.Count > 0)
                    {
                        // Only the eight captioned columns go to the grid. Status and XmlResposta
                        // stay in listaCupons.
                        DataTable dtCupom = new DataTable()
                        {
                            TableName = "Cupom Fiscal"
                        };

                        dtCupom.Columns.Add("Id");
                        dtCupom.Columns.Add("Número Cupom");
                        dtCupom.Columns.Add("Código Controle");
                        dtCupom.Columns.Add("Número Sessao");
                        dtCupom.Columns.Add("Operação");
                        dtCupom.Columns.Add("Data Emissão");
                        dtCupom.Columns.Add("Código Retorno");
                        dtCupom.Columns.Add("Mensagem Retorno");

                        listaCupons = new List<dynamic>();

                        foreach (DataRow row in cupons.Rows)
                        {
                            int cod_op = Funcoes.GetValueInt(row["Operacao"]);
                            // GetName returns null for a code not defined in CodOp. The Replace
                            // then throws, and the catch below stops the timer.
                            String tp_op = Enum.GetName(typeof(Operacoes.CodOp), cod_op);
                            // Underscores in the enum name become spaces before ConverteTexto
                            // formats the text for display.
                            tp_op = Funcoes.ConverteTexto(tp_op.Replace("_", " "));

                            var cupom = new
                            {
                                Identificador = Funcoes.GetValueInt(row["Identificador"]),
                                NumeroCupom = Funcoes.GetValueInt(row["NumeroCupom"]),
                                CodigoControle = Funcoes.GetValueInt(row["CodControle"]),
                                NumeroSessao = Funcoes.GetValueInt(row["NumeroSessao"]),
                                Operacao = tp_op,
                                Status = Funcoes.GetValueInt(row["Status"]),
                                CodigoRetorno = Funcoes.GetValueString(row["CodigoRetorno"]),
                                MensagemRetorno = Funcoes.GetValueString(row["MensagemRetorno"]),
                                DataHoraResposta = (Funcoes.GetValueString(row["DataHoraResposta"])).Replace(".", "/"),
                                XmlResposta = Funcoes.GetValueString(row["XmlResposta"])
                            };

                            listaCupons.Add(cupom);

                            dtCupom.Rows.Add(cupom.Identificador,
                                cupom.NumeroCupom,
                                cupom.CodigoControle,
                                cupom.NumeroSessao,
                                cupom.Operacao,
                                cupom.DataHoraResposta,
                                cupom.CodigoRetorno,
                                cupom.MensagemRetorno);
                        }
                        // Binding must happen before the coloring loop, because the grid's rows
                        // exist only after the data source is set.
                        DgvCupons.DataSource = dtCupom;

                        // Row i is colored from listaCupons[i], relying on the grid's row order
                        // matching the table's right after binding. Status 1 gives yellow, 2 light
                        // green, 3 light coral, 4 light blue and 5 dark orange. Any other value
                        // leaves the default color.
                        for (int i = 0; i < DgvCupons.Rows.Count; i++)
                        {
                            if (listaCupons[i].Status == 1)
                            {
                                DgvCupons.Rows[i].DefaultCellStyle.BackColor = Color.Yellow;
                            }
                            else if (listaCupons[i].Status == 2)
                            {
                                DgvCupons.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
                            }
                            else if (listaCupons[i].Status == 3)
                            {
                                DgvCupons.Rows[i].DefaultCellStyle.BackColor = Color.LightCoral;
                            }
                            else if (listaCupons[i].Status == 4)
                            {
                                DgvCupons.Rows[i].DefaultCellStyle.BackColor = Color.LightBlue;
                            }
                            else if (listaCupons[i].Status == 5)
                            {
                                DgvCupons.Rows[i].DefaultCellStyle.BackColor = Color.DarkOrange;
                            }
                        }
                    }
                    else
                    {
                        // Binding an empty table clears the grid, but listaCupons keeps the
                        // previous rows.
                        DataTable dtCupom = new DataTable();
                        DgvCupons.DataSource = dtCupom;
                    }
                    CuponsCarregados = true;

                }
                else
                {
                    // When Gestor cannot initialise, the timer stops instead of retrying every
                    // second, and the caption is set so Pausar can restart it.
                    timer1.Enabled = false;
                    BtnPausar.Text = "Iniciar";
                    CuponsCarregados = true;
                }
            }
            catch 
            {
                // Any exception during the query or the binding is swallowed, with nothing logged.
                // The only visible sign is the stopped timer and the "Iniciar" caption.
                timer1.Enabled = false;
                BtnPausar.Text = "Iniciar";
                CuponsCarregados = true;
            }
        }

        private void BtnAtualizar_Click(object sender, EventArgs e)
        {
            // Queries even when CuponsCarregados is already true, which the timer alone would not
            // do.
            BuscaCupom();
        }

        /// <summary>
        /// These are the controls created in InitializeComponent. The public ones can be reached
        /// from outside this control.
        /// </summary>
        public Label LblTituloLog;
        private Timer timer1;
        private PictureBox PicLogo;
        public Button BtnAtualizar;
        private DataGridView DgvCupons;
        public Label LblCuponsProcessados;
        public Label LblVersao;
        public TextBox TxtExecucao;
        public Button BtnConfiguracao;
        public Button BtnEmissores;
        public Button BtnLogErro;
        public Button BtnImpressao;
        public Button BtnPausar;
        public Button BtnLimpar;
        public MaskedTextBox MtxtCodigoBusca;

        private void DgvCupons_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header row gives a RowIndex of -1.
            if (e.RowIndex < 0 || listaCupons == null) return;
            // listaCupons follows the table's row order; the grid's may differ once the user sorts it.
            int linha = ((DataTable)DgvCupons.DataSource).Rows.IndexOf(((DataRowView)DgvCupons.Rows[e.RowIndex].DataBoundItem).Row);
            if (linha < 0 || linha >= listaCupons.Count) return;

            // Only statuses 2, 3 and 4 open the print screen, passing the chosen row's control
            // code and identifier.
            if (listaCupons[linha].Status == 2 || listaCupons[linha].Status == 4 || listaCupons[linha].Status == 3)
            {
                UCImpressao uc = new UCImpressao(listaCupons[linha].CodigoControle, listaCupons[linha].Identificador);
                FormBrilaNex f = (FormBrilaNex)this.Parent;
                f.Controls.Clear();
                f.Controls.Add(uc);
                uc.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
                uc.Show();
                f.Width = uc.Width + 15;
                f.Height = uc.Height + 50;
                f.MaximumSize = new Size(uc.Width + 15, uc.Height + 30);
            }            
            else 
            {
                // Status 5 gets a warning saying the control was removed from the management
                // system. Status 1 and any other value get the generic message.
                if (listaCupons[linha].Status == 5)
                {
                    MessageBox.Show("Este cupom não pode ser emitido ou impresso\r\nO Controle foi excluído do sistema de gestão", @"Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else 
                {
                  MessageBox.Show("Este cupom não pode ser impresso", "Atenção");
                }
            }
        }

        private void UCPrincipal_Leave(object sender, EventArgs e)
        {
            // Stops the log and grid polling while focus is outside this control. Nothing in this
            // control turns it back on except the Pausar button or a new instance.
            timer1.Enabled = false;
        }

        private void MtxtCodigoBusca_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 13 is the carriage return sent by the Enter key.
            if (e.KeyChar == 13)
            {
                BuscaCupom();
            }
        }

        private void UCPrincipal_Load(object sender, EventArgs e)
        {
            // Overwrites the designer's placeholder caption with the version and executable date
            // from Funcoes.
            LblVersao.Text = "Versão: " + Funcoes.GetVersaoSistema() + " - Data: " + Funcoes.GetDataExecutavel();
        }
    }
}
