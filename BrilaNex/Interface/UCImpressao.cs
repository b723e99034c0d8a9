/*
 * Looks up a fiscal receipt transaction in SatTransacoes by control code, shows it as a one-row
 * grid, and offers print, resend, XML export and copy actions on it. The Load handler creates and
 * initializes the ObGestor that every query and the print run through, so nothing may query before
 * Load. BuscaCupom runs when Enter is pressed or a preset code is given, and fills dnDados.
 * MontaDataGrid, the XML buttons, copy, resend and print all read dnDados afterwards, so each of
 * them depends on a prior lookup that found a row. The found row's Status decides which buttons
 * are enabled or shown, and a self-hiding message label reports each outcome.
 */
#region "Imports"

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CentralSAT.Objetos;
using CentralSAT.Relatorio;
using CentralSAT.Suporte;
using BrilaNex.Properties;

#endregion

namespace BrilaNex.Interface
{
    public class UCImpressao : UserControl
    {
        #region "Inicializações"

        /// <summary>
        /// Created and initialized in the Load handler; only the back button calls Finalizar on it.
        /// </summary>
        private ObGestor gestor;
        /// <summary>
        /// Replaced with a new table on every MontaDataGrid call.
        /// </summary>
        private DataTable dtInformacoes;
        /// <summary>
        /// Holds an anonymous object as dynamic, so its members are resolved at run time: a
        /// misspelled or missing property fails only when that line executes. It stays null until a
        /// lookup finds a row, and BuscaCupomFalha may replace it with a different row for the same
        /// control code.
        /// </summary>
        private dynamic dnDados;
        /// <summary>
        /// Control code passed in by the caller; 0 means none, and the screen then waits for typed
        /// input.
        /// </summary>
        private int cupomEnviado;
        /// <summary>
        /// When positive, the lookup also filters on this Identificador; otherwise the first row
        /// for the control code and company is taken.
        /// </summary>
        private int idCupom;

        /// <summary>
        /// The two action buttons take a different color when Parametros.IsWebApi() is true,
        /// matching the main screen's background choice.
        /// </summary>
        public UCImpressao(int cupom, int id)
        {
            InitializeComponent();
            cupomEnviado = cupom;
            idCupom = id;
            BtnReenviar.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            BtnImprimir.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
        }

        #endregion

        #region "Métodos Auxiliares"

        /// <summary>
        /// Builds an eight-column table whose columns, added without a type, hold strings, fills it
        /// with the single record in dnDados and binds it to the grid. Operacao 1 is shown as
        /// "Emissão" and any other value as "Cancelamento". It makes the grid visible, so it must
        /// run after any DefineAviso(..., false), which hides the grid.
        /// </summary>
        public void MontaDataGrid()
        {
            dtInformacoes = new DataTable("Cupom Fiscal");
            dtInformacoes.Columns.Add("Id");
            dtInformacoes.Columns.Add("Número Cupom");
            dtInformacoes.Columns.Add("Código Controle");
            dtInformacoes.Columns.Add("Número Sessao");
            dtInformacoes.Columns.Add("Operação");
            dtInformacoes.Columns.Add("Data Emissão");
            dtInformacoes.Columns.Add("Código Retorno");
            dtInformacoes.Columns.Add("Mensagem Retorno");

            dtInformacoes.Rows.Add(dnDados.Identificador, dnDados.NumeroCupom, dnDados.CodControle, dnDados.NumeroSessao,
                                   dnDados.Operacao == 1 ? "Emissão" : "Cancelamento", dnDados.DataHoraResposta,
                                   dnDados.CodigoRetorno, dnDados.MensagemRetorno);
            dgDados.DataSource = dtInformacoes;
            dgDados.Visible = true;
        }

        /// <summary>
        /// Busca cupom fiscal na tabela SatTransacoes
        /// </summary>
        private void BuscaCupom()
        {
            // Trimming turns an all-blank mask into an empty string, so the length check below
            // catches it.
            MtxNumeroCupom.Text = MtxNumeroCupom.Text.Trim();
            if (MtxNumeroCupom.Text.Length == 0)
            {
                DefineAviso("É necessário preencher o código de controle", false);
                BtnImprimir.Enabled = false;
                return;
            }

            // Doubling each single quote keeps the typed value inside the quoted SQL literal.
            var codControle = MtxNumeroCupom.Text.Replace("'", "''");
            var querySelect = "SELECT Identificador, NumeroCupom, CodControle, NumeroSessao, Operacao, Status, CodigoRetorno, MensagemRetorno, DataHoraResposta, XmlResposta, XmlRequisicao ";
            // With a positive idCupom the query also requires that Identificador; otherwise the
            // Status clause places no restriction beyond Status not being null.
            if (idCupom != 0 && idCupom > 0)
                querySelect = querySelect +
                              "FROM SatTransacoes WHERE CodControle = '" + codControle + "'" +
                              string.Format(" AND Identificador = '{0}' AND IdEmpresa = {1}", idCupom, Parametros.IdEmpresa);
            else
                querySelect = querySelect +
                              "FROM SatTransacoes WHERE CodControle = '" + codControle + "'" +
                              string.Format(" AND (Status = 2 OR Status != 2) AND IdEmpresa = {0}", Parametros.IdEmpresa);

            // Only the first returned row is used; any others are ignored.
            var dataTable = gestor.ExecuteQuery1(querySelect);

            if (dataTable.Rows.Count > 0)
            {
                var row = dataTable.Rows[0];
                // CodControle is stored as an int, so later queries and the clipboard copy use its
                // decimal form, without leading zeros.
                dnDados = new
                {
                    Identificador = Funcoes.GetValueInt(row["Identificador"]),
                    NumeroCupom = Funcoes.GetValueInt(row["NumeroCupom"]),
                    CodControle = Funcoes.GetValueInt(row["CodControle"]),
                    NumeroSessao = Funcoes.GetValueInt(row["NumeroSessao"]),
                    Operacao = Funcoes.GetValueInt(row["Operacao"]),
                    Status = Funcoes.GetValueInt(row["Status"]),
                    CodigoRetorno = Funcoes.GetValueString(row["CodigoRetorno"]),
                    MensagemRetorno = Funcoes.GetValueString(row["MensagemRetorno"]),
                    DataHoraResposta = Funcoes.GetValueString(row["DataHoraResposta"]),
                    XmlResposta = Convert.ToString(row["XmlResposta"]),
                    XmlRequisicao = Convert.ToString(row["XmlRequisicao"])
                };

                // When Operacao is neither 1 nor 2, no message is shown and button states stay as
                // they were before this search.
                if (dnDados.Operacao == 1 || dnDados.Operacao == 2)
                {
                    // Status 2: found and printable, so resend is blocked and every export button
                    // is shown.
                    if (dnDados.Status == 2)
                    {
                        DefineAviso("Cupom Fiscal Encontrado!", true);
                        MontaDataGrid();

                        BtnImprimir.Enabled = true;
                        BtnReenviar.Enabled = false;
                        BtnXmlEnvio.Visible = true;
                        BtnXMLResposta.Visible = true;
                        BtnCopiarControle.Visible = true;
                    }
                    else if (dnDados.Status == 3)
                    {
                        BtnXmlEnvio.Visible = true;
                        BtnXMLResposta.Visible = false;
                        BtnCopiarControle.Visible = true;

                        BuscaCupomFalha();
                    }
                    else if (dnDados.Status == 4)
                    {
                        // The red message hides the grid, and MontaDataGrid on the next line shows
                        // it again; with the order swapped the grid would stay hidden.
                        DefineAviso("Cupom Fiscal Encontrado\r\nEnviado com sucesso, porem não atualizado no IXVINIA!", false);
                        MontaDataGrid();

                        BtnImprimir.Enabled = true;
                        BtnReenviar.Enabled = false;
                        BtnXmlEnvio.Visible = true;
                        BtnXMLResposta.Visible = true;
                        BtnCopiarControle.Visible = true;
                    }
                    else if (dnDados.Status == 5)
                    {
                        DefineAviso("Este cupom não pode ser enviado ou impresso.\r\nO controle foi excluido do sistema de gestão!", false);
                        MontaDataGrid();

                        BtnImprimir.Enabled = false;
                        BtnReenviar.Enabled = false;
                        BtnXmlEnvio.Visible = true;
                        BtnXMLResposta.Visible = true;
                        BtnCopiarControle.Visible = true;
                    }
                    else
                    {
                        // Any other status: the grid is not rebuilt and stays hidden by the red
                        // message, while resend is enabled.
                        DefineAviso("Este Cupom esta com falha e não pode ser impresso!", false);
                        BtnImprimir.Enabled = false;
                        BtnReenviar.Enabled = true;
                        BtnXmlEnvio.Visible = true;
                        BtnXMLResposta.Visible = true;
                        BtnCopiarControle.Visible = true;
                    }
                }
                return;
            }
            // No row: every action is disabled or hidden, so none can act on an old or null
            // dnDados.
            DefineAviso("Cupom Fiscal não encontrado!", false);
            BtnImprimir.Enabled = false;
            BtnReenviar.Enabled = false;
            BtnXmlEnvio.Visible = false;
            BtnXMLResposta.Visible = false;
            BtnCopiarControle.Visible = false;
        }

        /// <summary>
        /// Rota para buscar cupom fiscal com falha
        /// com status == 3 na tabela de SatTransacoes;
        /// </summary>
        private void BuscaCupomFalha()
        {
            // Relies on dnDados.CodControle from the failed row BuscaCupom just loaded, so it must
            // only be called from there. It leaves the Copy Control button's visibility to the
            // caller.
            var querySelect = "SELECT Identificador, NumeroCupom, CodControle, NumeroSessao, Operacao, Status, CodigoRetorno, MensagemRetorno, DataHoraResposta, XmlResposta, XmlRequisicao ";
            var queryWhere = "FROM SatTransacoes WHERE CodControle = '{0}'";
            var query = querySelect + string.Format(queryWhere, dnDados.CodControle) +
                        string.Format(" AND IdEmpresa = {0} AND (Status = 2 OR Status = 4)", Parametros.IdEmpresa);

            // Looks only for rows with Status 2 or 4, meaning a later attempt for this control
            // code succeeded.
            DataTable dt = gestor.ExecuteQuery1(query);

            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // Overwrites dnDados with the successful row, so printing and XML export now use
                // its response XML instead of the failed one.
                dnDados = new
                              {
                                  Identificador = Funcoes.GetValueInt(row["Identificador"]),
                                  NumeroCupom = Funcoes.GetValueInt(row["NumeroCupom"]),
                                  CodControle = Funcoes.GetValueInt(row["CodControle"]),
                                  NumeroSessao = Funcoes.GetValueInt(row["NumeroSessao"]),
                                  Operacao = Funcoes.GetValueInt(row["Operacao"]),
                                  Status = Funcoes.GetValueInt(row["Status"]),
                                  CodigoRetorno = Funcoes.GetValueString(row["CodigoRetorno"]),
                                  MensagemRetorno = Funcoes.GetValueString(row["MensagemRetorno"]),
                                  DataHoraResposta = Funcoes.GetValueString(row["DataHoraResposta"]),
                                  XmlResposta = Convert.ToString(row["XmlResposta"]),
                                  XmlRequisicao = Convert.ToString(row["XmlRequisicao"])
                              };
                DefineAviso("Este Cupom foi enviado com sucesso em [" + dnDados.DataHoraResposta + "]!", true);
                MontaDataGrid();

                BtnImprimir.Enabled = true;
                BtnReenviar.Enabled = false;
                BtnXmlEnvio.Visible = true;
                BtnXMLResposta.Visible = true;
            }
            else
            {
                // No successful attempt exists: dnDados keeps the failed row, shown in the grid,
                // and only resend is offered.
                DefineAviso("Este Cupom esta com falha, você pode tentar enviar novamente!", false);
                MontaDataGrid();

                BtnImprimir.Enabled = false;
                BtnReenviar.Enabled = true;
            }
            return;
        }

        /// <summary>
        /// Rota para reenviar cupom ao processamento
        /// </summary>
        private void DefinirParaReenviar()
        {
            // One builder is reused for the optional validation query and then, after Clear, for
            // the update.
            var query = new StringBuilder();

            // Outside the web API mode, resending is refused when any row for this control code
            // (and equipment, when configured) is an emission or cancellation with Status 2. The
            // CASE yields null for other rows, so only those rows produce a message. For example,
            // a row with Operacao 2 and Status 2 gives "V002", a message box appears, and the
            // method returns before any update. In web API mode this check is skipped.
            if (!Parametros.IsWebApi())
            {
                query.AppendLine("select Case When Operacao = 1 And Status=  2 Then 'V001 - Cupom Fiscal já está EMITIDO'");
                query.AppendLine("            When Operacao = 2 And Status=  2 Then 'V002 - Cupom Fiscal está CANCELADO'");
                query.AppendLine("       End as MensagemValidacao");
                query.AppendLine("  from SatTransacoes");
                query.AppendLine("where IdEmpresa = " + Parametros.IdEmpresa);
                query.AppendLine("and CodControle = '" + dnDados.CodControle + "'");

                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" and NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }

                var dtb = gestor.ExecuteQuery1(query.ToString());

                foreach (DataRow item in dtb.Rows)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(item["MensagemValidacao"])))
                    {
                        MessageBox.Show("Não será possivel reenviar o cupom para processamento" + Environment.NewLine + Convert.ToString(item["MensagemValidacao"]));
                        return;
                    }
                }
            }

            // Clearing the builder drops the validation SQL, so only the update below is executed.
            query.Clear();
            if (!Parametros.IsWebApi())
            {
                // Resetting StatusImpCupom to 0 is what queues the receipt again. The non-web
                // backend updates NotasFiscais rows with TipoControle 2. The web backend updates
                // fiCupomFiscal, matching idnotafiscal to the control code.
                query.AppendLine("UPDATE NotasFiscais SET StatusImpCupom=0 ");
                query.AppendLine("WHERE CodControle='" + dnDados.CodControle + "' AND TipoControle = 2 AND Empresa=" + Parametros.IdEmpresa);

                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" and NumEquipamentoCF = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }
            }
            else
            {
                query.AppendLine("UPDATE fiCupomFiscal SET StatusImpCupom=0 ");
                query.AppendLine("WHERE idnotafiscal='" + dnDados.CodControle + "' AND IdEmpresa=" + Parametros.IdEmpresa);

                if (!string.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    query.AppendLine(" and NumEquipamento = '" + Parametros.NumEquipamento.Replace("'", "''") + "'");
                }
            }

            // The update goes through the same ExecuteQuery1 call used for selects; the returned
            // table is not read.
            DataTable dt = gestor.ExecuteQuery1(query.ToString());

            gestor.log.Write("PREPARANDO PARA REENVIAR PELO USUARIO: " + dnDados.CodControle);

            DefineAviso("Este Cupom será reprocessado em breve", true);
            // Disabling the button stops a second reset until another search enables it again.
            BtnReenviar.Enabled = false;
        }

        /// <summary>
        /// Exibe a mensagem de aviso na tela
        /// </summary>
        private void DefineAviso(string msg, bool sucesso)
        {
            LblAviso.Text = msg;
            tempAlerta = 0;
            if (!sucesso)
            {
                LblAviso.ForeColor = Color.DarkRed;
                dgDados.Visible = false;
            }
            else
            {
                LblAviso.ForeColor = Color.DarkGreen;
            }
            LblAviso.Visible = true;
            TimerAlerta.Enabled = true;
        }

        #endregion

        #region "Eventos"

        /// <summary>
        /// Ends the ObGestor session and swaps this control for a new UCPrincipal on the parent
        /// form. The cast throws if the parent is not a FormBrilaNex.
        /// </summary>
        private void BtnVoltar_Click(object sender, EventArgs e)
        {
            gestor.Finalizar();
            var tela = new UCPrincipal();
            var frm = ((FormBrilaNex)Parent);

            frm.Controls.Clear();
            frm.Controls.Add(tela);

            tela.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            // The title names the backend: web API mode first, then MSSQL versus the other
            // database type.
            tela.LblTituloLog.Text = "Log de Execução: " + (Parametros.IsWebApi() ? "Ixvinia Web" : Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb");

            tela.Show();
            // Height is set to +50 and then overwritten by the +30 Size two lines down, which also
            // matches the new MaximumSize.
            frm.Width = tela.Width + 15;
            frm.Height = tela.Height + 50;
            frm.MaximumSize = new Size(tela.Width + 15, tela.Height + 30);
            frm.Size = new Size(tela.Width + 15, tela.Height + 30);
        }

        /// <summary>
        /// The gestor has to be initialized before BuscaCupom, because every query and the print go
        /// through it.
        /// </summary>
        private void UCImpressao_Load(object sender, EventArgs e)
        {
            gestor = new ObGestor();
            gestor.Inicializar();
            MtxNumeroCupom.Focus();

            // A preset code is typed into the mask and searched at once, so the screen opens
            // already showing the result.
            if (cupomEnviado != 0)
            {
                MtxNumeroCupom.Text = cupomEnviado + "";
                BtnReenviar.Enabled = false;
                BuscaCupom();
            }
            else
            {
                BtnReenviar.Enabled = false;
                BtnImprimir.Enabled = false;
            }
        }

        /// <summary>
        /// Performs the same screen swap and resizing as BtnVoltar_Click, but without calling
        /// gestor.Finalizar.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            //--------------- ir para a tela principal

            var tela = new UCPrincipal();
            var frm = ((FormBrilaNex)Parent);

            frm.Controls.Clear();
            frm.Controls.Add(tela);

            tela.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            tela.LblTituloLog.Text = "Log de Execução: " + (Parametros.IsWebApi() ? "Ixvinia Web" : Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "Ixvinia 2003" : "Ixvinia 2003 Fb");

            tela.Show();
            frm.Width = tela.Width + 15;
            frm.Height = tela.Height + 50;
            frm.MaximumSize = new Size(tela.Width + 15, tela.Height + 30);
            frm.Size = new Size(tela.Width + 15, tela.Height + 30);
        }

        /// <summary>
        /// Wired to BtnImprimir. It only starts TimerImpressao, so printing runs on a later timer
        /// tick instead of inside the click handler.
        /// </summary>
        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            TimerImpressao.Enabled = true;
        }

        #endregion

        #region "TimerAlerta"
        /// <summary>
        /// Counts TimerAlerta ticks since the last DefineAviso; reset to 0 there.
        /// </summary>
        private int tempAlerta = 0;

        /// <summary>
        /// With the 5000 ms interval, the first four ticks raise the count from 0 to 4 and the
        /// fifth hides the label, so a message stays about 25 seconds.
        /// </summary>
        private void TimerAlerta_Tick(object sender, EventArgs e)
        {
            if (tempAlerta >= 4)
            {
                LblAviso.Visible = false;
                TimerAlerta.Enabled = false;
            }
            else tempAlerta++;
        }
        #endregion

        private void MtxtNumeroCupom_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts the search. Other keys are left to the mask. KeyDown, because Mono's
            // MaskedTextBox raises no KeyPress once a mask is set.
            if (e.KeyCode == Keys.Enter)
            {
                BuscaCupom();
            }
        }

        #region "Timer de Impressão"

        private void TimerImpressao_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so each click prints once and the tick does not repeat
            // while printing runs.
            TimerImpressao.Enabled = false;

            // Print input is the stored response XML plus the operation code as text, both taken
            // from the record currently in dnDados.
            var obRequisicao = new ObRequisicao
                               {
                                   Operacao = Convert.ToString(dnDados.Operacao),
                                   XmlResposta = Convert.ToString(dnDados.XmlResposta)
                               };
            gestor.obRequisicao = obRequisicao;
            // Runs after obRequisicao is assigned, since it is called on the gestor that now holds
            // this request.
            gestor.DefineConfiguracaoEmitente();

            var relatorio = new RelatorioRep();
            // The report is started with this gestor, which carries the request and emitter
            // configuration set just above.
            relatorio.IniciaProcesso(gestor, 1);

            gestor.SetMensagemAlert("[FIM]", -1, false);
        }
        #endregion

        #region "Botão de Configuração da Impressora"

        /// <summary>
        /// Wired to the "XML de Envio" button: saves the stored request XML to a file the user
        /// chooses. Canceling the dialog copies the XML to the clipboard instead.
        /// </summary>
        private void BtnConfigurarImpressora_Click(object sender, EventArgs e)
        {
            SaveFileDialogXML.Title = "Salvar Arquivo XML de Envio";
            SaveFileDialogXML.Filter = "XML File|*.xml";
            SaveFileDialogXML.FilterIndex = 0;
            SaveFileDialogXML.FileName = "XmlEnvio_Cupom" + dnDados.NumeroCupom;
            SaveFileDialogXML.DefaultExt = ".xml";
            SaveFileDialogXML.RestoreDirectory = true;

            var result = SaveFileDialogXML.ShowDialog();

            if (result == DialogResult.OK)
            {
                // FileMode.Create overwrites an existing file of the same name.
                var fs = new FileStream(SaveFileDialogXML.FileName, FileMode.Create);
                var sw = new StreamWriter(fs);
                sw.Write(dnDados.XmlRequisicao);
                sw.Close();
            }
            else
            {
                MessageBox.Show("Operação cancelada \r\n Xml enviado para área de transferência", "Xml de Envio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // SetText refuses an empty text: an empty XML leaves the clipboard empty.
                string xml = Convert.ToString(dnDados.XmlRequisicao);
                if (String.IsNullOrEmpty(xml)) Clipboard.Clear();
                else Clipboard.SetText(xml);
            }
        }

        /// <summary>
        /// Same flow as the request XML button, but for the stored response XML and with its own
        /// file name prefix.
        /// </summary>
        private void BtnXmlResposta_Click(object sender, EventArgs e)
        {
            SaveFileDialogXML.Title = "Salvar Arquivo XML de Resposta";
            SaveFileDialogXML.Filter = "XML File|*.xml";
            SaveFileDialogXML.FilterIndex = 0;
            SaveFileDialogXML.FileName = "XmlResposta_Cupom" + dnDados.NumeroCupom;
            SaveFileDialogXML.DefaultExt = ".xml";
            SaveFileDialogXML.RestoreDirectory = true;

            var result = SaveFileDialogXML.ShowDialog();

            if (result == DialogResult.OK)
            {
                var fs = new FileStream(SaveFileDialogXML.FileName, FileMode.Create);
                var sw = new StreamWriter(fs);
                sw.Write(dnDados.XmlResposta);
                sw.Close();
            }
            else
            {
                MessageBox.Show("Operação cancelada \r\n Xml enviado para área de transferência", "Xml de Resposta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // SetText refuses an empty text: a failed receipt has no response XML.
                string xml = Convert.ToString(dnDados.XmlResposta);
                if (String.IsNullOrEmpty(xml)) Clipboard.Clear();
                else Clipboard.SetText(xml);
            }
        }

        #endregion

        /// <summary>
        /// Copies the control code as decimal digits; it reads dnDados, so it only works after a
        /// search found a row, which is the only case where this button is shown.
        /// </summary>
        private void BtnCopiarControle_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(Convert.ToString(dnDados.CodControle));
        }

        /// <summary>
        /// The button is enabled only by lookup results with a failed status.
        /// </summary>
        private void BtnReenviar_Click(object sender, EventArgs e)
        {
            DefinirParaReenviar();
        }

        #region "Componentes"

        /// <summary>
        /// Owns the two timers, so Dispose below releases them with the control.
        /// </summary>
        private IContainer components = null;
        private Panel PanTitulo;
        private PictureBox PicIcone;
        private Label LblTitulo;
        private Button BtnVoltar;
        private Label LblCodControle;
        private MaskedTextBox MtxNumeroCupom;
        private Button BtnImprimir;
        private Label LblAviso;
        private System.Windows.Forms.Timer TimerAlerta;
        private Button BtnReenviar;
        private DataGridView dgDados;
        private System.Windows.Forms.Timer TimerImpressao;
        private Button BtnXmlEnvio;
        private Button BtnXMLResposta;
        private SaveFileDialog SaveFileDialogXML;
        private Button BtnCopiarControle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 740 by 384 layout. The mask "00000000" takes up to eight digits with
        /// blank prompt slots. BtnImprimir's click goes to BtnSalvar_Click and BtnXmlEnvio's click
        /// to BtnConfigurarImpressora_Click, so those handler names do not match their buttons.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            PanTitulo = new Panel();
            BtnVoltar = new Button();
            PicIcone = new PictureBox();
            LblTitulo = new Label();
            LblCodControle = new Label();
            MtxNumeroCupom = new MaskedTextBox();
            LblAviso = new Label();
            TimerAlerta = new System.Windows.Forms.Timer(components);
            BtnReenviar = new Button();
            BtnImprimir = new Button();
            dgDados = new DataGridView();
            TimerImpressao = new System.Windows.Forms.Timer(components);
            BtnXmlEnvio = new Button();
            BtnXMLResposta = new Button();
            SaveFileDialogXML = new SaveFileDialog();
            BtnCopiarControle = new Button();
            PanTitulo.SuspendLayout();
            ((ISupportInitialize)(PicIcone)).BeginInit();
            ((ISupportInitialize)(dgDados)).BeginInit();
            SuspendLayout();
            // 
            // PanTitulo
            // 
            PanTitulo.BackColor = Color.RoyalBlue;
            PanTitulo.Controls.Add(BtnVoltar);
            PanTitulo.Controls.Add(PicIcone);
            PanTitulo.Controls.Add(LblTitulo);
            PanTitulo.Location = new Point(0, 0);
            PanTitulo.Name = "PanTitulo";
            PanTitulo.Size = new Size(740, 46);
            PanTitulo.TabIndex = 3;
            // 
            // BtnVoltar
            // 
            BtnVoltar.FlatAppearance.BorderSize = 0;
            BtnVoltar.FlatStyle = FlatStyle.Flat;
            BtnVoltar.Image = Resources.arrow_left_green1;
            BtnVoltar.Location = new Point(694, 7);
            BtnVoltar.Name = "BtnVoltar";
            BtnVoltar.Size = new Size(40, 33);
            BtnVoltar.TabIndex = 5;
            BtnVoltar.UseVisualStyleBackColor = true;
            BtnVoltar.Click += BtnVoltar_Click;
            // 
            // PicIcone
            // 
            PicIcone.Image = Resources.printer_add;
            PicIcone.Location = new Point(9, 4);
            PicIcone.Name = "PicIcone";
            PicIcone.Size = new Size(34, 38);
            PicIcone.SizeMode = PictureBoxSizeMode.Zoom;
            PicIcone.TabIndex = 4;
            PicIcone.TabStop = false;
            // 
            // LblTitulo
            // 
            LblTitulo.AutoSize = true;
            LblTitulo.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            LblTitulo.ForeColor = Color.White;
            LblTitulo.Location = new Point(42, 11);
            LblTitulo.Name = "LblTitulo";
            LblTitulo.Size = new Size(281, 25);
            LblTitulo.TabIndex = 3;
            LblTitulo.Text = "Reenvio de Cupom Fiscal";
            // 
            // LblCodControle
            // 
            LblCodControle.AutoSize = true;
            LblCodControle.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            LblCodControle.ForeColor = Color.RoyalBlue;
            LblCodControle.Location = new Point(9, 62);
            LblCodControle.Name = "LblCodControle";
            LblCodControle.Size = new Size(160, 18);
            LblCodControle.TabIndex = 4;
            LblCodControle.Text = "Código de Controle:";
            // 
            // MtxNumeroCupom
            // 
            MtxNumeroCupom.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MtxNumeroCupom.Location = new Point(174, 59);
            MtxNumeroCupom.Mask = "00000000";
            MtxNumeroCupom.Name = "MtxNumeroCupom";
            MtxNumeroCupom.PromptChar = ' ';
            MtxNumeroCupom.Size = new Size(100, 24);
            MtxNumeroCupom.TabIndex = 5;
            MtxNumeroCupom.KeyDown += MtxtNumeroCupom_KeyDown;
            // 
            // LblAviso
            // 
            LblAviso.AutoSize = true;
            LblAviso.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            LblAviso.ForeColor = Color.DarkGreen;
            LblAviso.Location = new Point(9, 330);
            LblAviso.Name = "LblAviso";
            LblAviso.Size = new Size(52, 18);
            LblAviso.TabIndex = 15;
            LblAviso.Text = "label5";
            LblAviso.Visible = false;
            // 
            // TimerAlerta
            // 
            TimerAlerta.Interval = 5000;
            TimerAlerta.Tick += TimerAlerta_Tick;
            // 
            // BtnReenviar
            // 
            BtnReenviar.BackColor = SystemColors.GradientActiveCaption;
            BtnReenviar.Enabled = false;
            BtnReenviar.FlatAppearance.BorderSize = 0;
            BtnReenviar.FlatStyle = FlatStyle.Flat;
            BtnReenviar.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            BtnReenviar.ForeColor = SystemColors.ControlLightLight;
            BtnReenviar.Image = Resources.export1;
            BtnReenviar.Location = new Point(656, 301);
            BtnReenviar.Name = "BtnReenviar";
            BtnReenviar.Size = new Size(65, 65);
            BtnReenviar.TabIndex = 16;
            BtnReenviar.TextAlign = ContentAlignment.BottomCenter;
            BtnReenviar.TextImageRelation = TextImageRelation.ImageAboveText;
            BtnReenviar.UseVisualStyleBackColor = false;
            BtnReenviar.Click += BtnReenviar_Click;
            // 
            // BtnImprimir
            // 
            BtnImprimir.BackColor = SystemColors.GradientActiveCaption;
            BtnImprimir.Enabled = false;
            BtnImprimir.FlatAppearance.BorderSize = 0;
            BtnImprimir.FlatStyle = FlatStyle.Flat;
            BtnImprimir.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            BtnImprimir.ForeColor = SystemColors.ControlLightLight;
            BtnImprimir.Image = Resources.printer;
            BtnImprimir.Location = new Point(585, 301);
            BtnImprimir.Name = "BtnImprimir";
            BtnImprimir.Size = new Size(65, 65);
            BtnImprimir.TabIndex = 12;
            BtnImprimir.TextAlign = ContentAlignment.BottomCenter;
            BtnImprimir.TextImageRelation = TextImageRelation.ImageAboveText;
            BtnImprimir.UseVisualStyleBackColor = false;
            BtnImprimir.Click += BtnSalvar_Click;
            // 
            // dgDados
            // 
            dgDados.AllowUserToAddRows = false;
            dgDados.AllowUserToDeleteRows = false;
            dgDados.BackgroundColor = SystemColors.GradientActiveCaption;
            dgDados.BorderStyle = BorderStyle.None;
            dgDados.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgDados.Location = new Point(12, 141);
            dgDados.Name = "dgDados";
            dgDados.ReadOnly = true;
            dgDados.RowTemplate.Resizable = DataGridViewTriState.True;
            dgDados.Size = new Size(709, 78);
            dgDados.TabIndex = 17;
            dgDados.Visible = false;
            // 
            // TimerImpressao
            // 
            TimerImpressao.Tick += TimerImpressao_Tick;
            // 
            // BtnXmlEnvio
            // 
            BtnXmlEnvio.BackColor = Color.RoyalBlue;
            BtnXmlEnvio.FlatAppearance.BorderSize = 0;
            BtnXmlEnvio.FlatStyle = FlatStyle.Flat;
            BtnXmlEnvio.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            BtnXmlEnvio.ForeColor = SystemColors.Window;
            BtnXmlEnvio.Location = new Point(12, 270);
            BtnXmlEnvio.Name = "BtnXmlEnvio";
            BtnXmlEnvio.Size = new Size(122, 23);
            BtnXmlEnvio.TabIndex = 22;
            BtnXmlEnvio.Text = "XML de Envio";
            BtnXmlEnvio.UseVisualStyleBackColor = false;
            BtnXmlEnvio.Visible = false;
            BtnXmlEnvio.Click += BtnConfigurarImpressora_Click;
            // 
            // BtnXMLResposta
            // 
            BtnXMLResposta.BackColor = Color.RoyalBlue;
            BtnXMLResposta.FlatAppearance.BorderSize = 0;
            BtnXMLResposta.FlatStyle = FlatStyle.Flat;
            BtnXMLResposta.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            BtnXMLResposta.ForeColor = SystemColors.Window;
            BtnXMLResposta.Location = new Point(140, 270);
            BtnXMLResposta.Name = "BtnXMLResposta";
            BtnXMLResposta.Size = new Size(122, 23);
            BtnXMLResposta.TabIndex = 23;
            BtnXMLResposta.Text = "XML de Resposta";
            BtnXMLResposta.UseVisualStyleBackColor = false;
            BtnXMLResposta.Visible = false;
            BtnXMLResposta.Click += BtnXmlResposta_Click;
            // 
            // SaveFileDialogXML
            // 
            SaveFileDialogXML.DefaultExt = "xml";
            // 
            // BtnCopiarControle
            // 
            BtnCopiarControle.BackColor = Color.RoyalBlue;
            BtnCopiarControle.FlatAppearance.BorderSize = 0;
            BtnCopiarControle.FlatStyle = FlatStyle.Flat;
            BtnCopiarControle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            BtnCopiarControle.ForeColor = SystemColors.Window;
            BtnCopiarControle.Location = new Point(268, 270);
            BtnCopiarControle.Name = "BtnCopiarControle";
            BtnCopiarControle.Size = new Size(122, 23);
            BtnCopiarControle.TabIndex = 24;
            BtnCopiarControle.Text = "Copiar Controle";
            BtnCopiarControle.UseVisualStyleBackColor = false;
            BtnCopiarControle.Visible = false;
            BtnCopiarControle.Click += BtnCopiarControle_Click;
            // 
            // UCImpressao
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.GradientActiveCaption;
            Controls.Add(BtnCopiarControle);
            Controls.Add(BtnXMLResposta);
            Controls.Add(BtnXmlEnvio);
            Controls.Add(dgDados);
            Controls.Add(BtnReenviar);
            Controls.Add(LblAviso);
            Controls.Add(BtnImprimir);
            Controls.Add(MtxNumeroCupom);
            Controls.Add(LblCodControle);
            Controls.Add(PanTitulo);
            MaximumSize = new Size(740, 384);
            MinimumSize = new Size(740, 384);
            Name = "UCImpressao";
            Size = new Size(740, 384);
            Load += UCImpressao_Load;
            PanTitulo.ResumeLayout(false);
            PanTitulo.PerformLayout();
            ((ISupportInitialize)(PicIcone)).EndInit();
            ((ISupportInitialize)(dgDados)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
