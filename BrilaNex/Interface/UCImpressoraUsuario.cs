/*
 * Lets each system user be given a printer, keeps that list of assignments and can print a test
 * page. On Load, ObGestor is initialized, and the users and saved assignments come from
 * UsuarioImpressaoFactory. The printer combo lists the installed printers after a blank first
 * entry, and the grid is rebuilt from the assignment list each time it changes. objetoAtual is the
 * assignment being edited: a user change creates it, a printer change fills in its printer, and a
 * grid double-click loads it from a saved row. Save and delete pass it to AlteraUsuarioImpressao
 * with an Operacao code, and the back button finalizes the gestor and shows UCConfiguracao in the
 * parent form.
 */
using CentralSAT.Objetos;
using BrilaNex.Objetos;
using CentralSAT.Suporte;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using BrilaNex.DataBase.CupomFiscal;
using CentralSAT.Relatorio;

namespace BrilaNex.Interface
{
    /// <summary>
    /// Item do display UCImpressaoUsuario que possibilita inserir impressora para usuarios do sistema
    /// </summary>
    public class UCImpressoraUsuario : UserControl
    {
        /// <summary>
        /// Created on Load, and only a successful Inicializar lets the lists load. The back button
        /// finalizes it, and the print test uses it to set the issuer configuration.
        /// </summary>
        private ObGestor gestor;
        /// <summary>
        /// Obtained from GetInstancia with the gestor. It supplies the users and the assignments,
        /// and it saves and deletes the assignments.
        /// </summary>
        private UsuarioImpressaoFactory usuarioImpressaoFc;
        /// <summary>
        /// Bound as CbxUsuario's DataSource, so the combo's indexes address this list directly.
        /// </summary>
        private List<ObUsuario> listaUsuarios;
        /// <summary>
        /// Replaced by the list each AlteraUsuarioImpressao call returns. MontaGrid adds table rows
        /// in this list's order.
        /// </summary>
        private List<ObSatImpressao> listaSatImpressoes;
        /// <summary>
        /// Entry 0 is the blank item, and every later entry is an installed printer whose name is
        /// both its Id and its Descricao.
        /// </summary>
        private List<ObImpressora> listaImpressoras;
        /// <summary>
        /// Stays null until the user combo first raises its change event, and both BtnSalvar_Click
        /// and BtnTestarImpressora_Click check for that.
        /// </summary>
        private ObSatImpressao objetoAtual;

        private Panel PanTitulo;
        private PictureBox PicIcone;
        private Label LblTitulo;
        private Button BtnVoltar;
        private Label LblDispostivo;
        private ComboBox CbxUsuario;
        private Label LblEmpresa;
        private TextBox TxtIdEmpresa;
        private Timer TimerAlerta;
        private DataGridView DgvSatImpressao;
        private BindingSource ObLogExecucaoBindingSource;
        private TextBox TxtImpressora;
        private Button BtnSalvar;
        private Label LblAviso;
        private Label LblImpressora;
        private Button BtnExcluir;
        private Button BtnTestarImpressora;
        private ComboBox CbxImpressoras;
        /// <summary>
        /// Owns TimerAlerta and ObLogExecucaoBindingSource, which Dispose releases through it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Construtor da classe
        /// </summary>
        public UCImpressoraUsuario()
        {
            InitializeComponent();
            // The constructor only writes installed printer names to the console; the combo is
            // filled on Load.
            foreach (string impresora in PrinterSettings.InstalledPrinters)
            {
                Console.WriteLine(impresora);
            }

        }

        private void BtnVoltar_Click(object sender, EventArgs e)
        {
            // The gestor opened on Load is finalized before this control leaves the form, and no
            // later handler of this instance uses it.
            gestor.Finalizar();
            UCConfiguracao ucConfiguracao = new UCConfiguracao();
            // The control must be hosted directly in FormBrilaNex, or this cast throws.
            FormBrilaNex formulario = (FormBrilaNex)Parent;
            // Clearing the form's controls removes this control, so from here on the handler works
            // only on ucConfiguracao and the form.
            formulario.Controls.Clear();
            formulario.Controls.Add(ucConfiguracao);
            ucConfiguracao.BackColor = Parametros.IsWebApi() ? SystemColors.ActiveCaption : SystemColors.GradientActiveCaption;
            ucConfiguracao.Show();

            formulario.Width = ucConfiguracao.Width + 15;
            formulario.Height = ucConfiguracao.Height + 50;
            // MaximumSize is set before Size, so the final size of control width plus 15 by height
            // plus 30 fits within it and replaces the height set just above.
            formulario.MaximumSize = new Size(ucConfiguracao.Width + 15, ucConfiguracao.Height + 30);
            formulario.Size = new Size(ucConfiguracao.Width + 15, ucConfiguracao.Height + 30);
        }

        private void UCConfiguracao_Load(object sender, EventArgs e)
        {
            BtnExcluir.Enabled = false;
            // Each Load creates a new gestor, which replaces any earlier one without finalizing
            // it.
            gestor = new ObGestor();
            // If Inicializar fails, nothing is bound and usuarioImpressaoFc stays null.
            if (gestor.Inicializar())
            {
                usuarioImpressaoFc = UsuarioImpressaoFactory.GetInstancia(gestor);
                listaUsuarios = usuarioImpressaoFc.AdquireUsuarios();
                // Binding a DataSource can raise SelectedIndexChanged, which builds objetoAtual
                // for the first user before the printer list exists.
                CbxUsuario.DataSource = listaUsuarios;
                CbxUsuario.DisplayMember = "Descricao";
                CbxUsuario.ValueMember = "IdUsuario";
                // DropDownList stops the user from typing, so a selection is always one of the
                // list's entries.
                CbxUsuario.DropDownStyle = ComboBoxStyle.DropDownList;

                listaImpressoras = new List<ObImpressora>();

                // The first entry has no Id or Descricao assigned, so index 0 means no printer
                // chosen; the resets after save and delete rely on this.
                var Item = new ObImpressora();
                listaImpressoras.Add(Item);

                foreach (string impresora in PrinterSettings.InstalledPrinters)
                {
                    Item = new ObImpressora();
                    Item.Id = impresora;
                    Item.Descricao = impresora;
                    listaImpressoras.Add(Item);
                }
                // Binding can raise CbxImpressoras_SelectedIndexChanged. The object built for the
                // first user then takes the blank entry's unassigned Id as its printer.
                CbxImpressoras.DataSource = listaImpressoras;
                CbxImpressoras.DisplayMember = "Descricao";
                CbxImpressoras.ValueMember = "Id";
                CbxImpressoras.DropDownStyle = ComboBoxStyle.DropDownList;

                // The assignments are fetched after both combos are bound, because MontaGrid reads
                // listaSatImpressoes.
                listaSatImpressoes = usuarioImpressaoFc.AdquireSatImpressao();
                MontaGrid();
            }
        }

        /// <summary>
        /// Preenche o DataSource do DgvSatImpressao
        /// </summary>
        public void MontaGrid()
        {
            // A new table is built on every call, so any column sort the user applied to the grid
            // is lost after a save or delete.
            DataTable tabela = new DataTable();
            tabela.TableName = "Impressoes";
            // The columns are added untyped, so each holds strings, and the order of the columns
            // matches the order of the values in Rows.Add.
            tabela.Columns.Add("CodUsuario");
            tabela.Columns.Add("NomeUsuario");
            tabela.Columns.Add("IdEmpresa");
            tabela.Columns.Add("Impressora");


            foreach (var item in listaSatImpressoes)
            {
                tabela.Rows.Add(item.CodUsuario, item.NomeUsuario, item.IdEmpresa, item.Impressora);
            }
            DgvSatImpressao.DataSource = tabela;
        }

        private void TimerAlerta_Tick(object sender, EventArgs e)
        {
            LblAviso.Visible = false;
            TimerAlerta.Enabled = false;
        }

        private void CbxUsuario_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every user change throws away the previous object together with the printer chosen
            // for it. A printer chosen before the user is therefore lost, so the user must be
            // picked first.
            objetoAtual = new ObSatImpressao();
            // The index into listaUsuarios only holds because that list is the combo's DataSource,
            // so both share the same order.
            objetoAtual.CodUsuario = listaUsuarios[CbxUsuario.SelectedIndex].IdUsuario;
            objetoAtual.IdEmpresa = listaUsuarios[CbxUsuario.SelectedIndex].IdEmpresa;
            objetoAtual.NomeUsuario = listaUsuarios[CbxUsuario.SelectedIndex].Apelido;
            // Operacao is 0 for a fresh user selection, 1 when loaded from a grid row and 2 before
            // a delete.
            objetoAtual.Operacao = 0;
            // The new object is no grid row's assignment, so there is nothing to delete.
            BtnExcluir.Enabled = false;
            // IdEmpresa 5 is shown as "05", while 123 stays "123" because PadLeft only pads to two
            // characters.
            if (objetoAtual.IdEmpresa != 0)
                TxtIdEmpresa.Text = Convert.ToString(objetoAtual.IdEmpresa).PadLeft(2, '0');
            else
                TxtIdEmpresa.Text = "0";
        }

        private void DgvSatImpressao_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The table's rows are added in the same order as listaSatImpressoes; the clicked
            // row's place in that table (not in the grid, which the user may sort) indexes it.
            if (e.RowIndex < 0)
                return;
            // The clicked grid row gives its DataRowView, and that row's position in the table is
            // also its index in listaSatImpressoes. For example, a double-click on grid row 0 of a
            // grid sorted by name whose row is the table's third gives linha 2.
            int linha = ((DataTable)DgvSatImpressao.DataSource).Rows.IndexOf(((DataRowView)DgvSatImpressao.Rows[e.RowIndex].DataBoundItem).Row);
            // If the user selection below changes, CbxUsuario_SelectedIndexChanged overwrites this
            // text with the selected user's own company.
            TxtIdEmpresa.Text = Convert.ToString(listaSatImpressoes[linha].IdEmpresa).PadLeft(2, '0');

            // If no user or printer matches, the combo keeps its current selection.
            int indexCount = 0;
            // The scan does not stop at a match, so if two users share an IdUsuario the last one
            // is selected.
            foreach (var usuario in listaUsuarios)
            {
                if (usuario.IdUsuario == listaSatImpressoes[linha].CodUsuario)
                    CbxUsuario.SelectedIndex = indexCount;
                indexCount++;

            }
            indexCount = 0;
            foreach (var impresora in listaImpressoras)
            {
                if (impresora.Id == listaSatImpressoes[linha].Impressora)
                    CbxImpressoras.SelectedIndex = indexCount;
                indexCount++;

            }

            // Setting CbxUsuario.SelectedIndex above raises CbxUsuario_SelectedIndexChanged, which
            // replaces objetoAtual, so the object is rebuilt here after both selections and the
            // printer is copied from the saved row.
            objetoAtual = new ObSatImpressao();
            objetoAtual.CodUsuario = listaUsuarios[CbxUsuario.SelectedIndex].IdUsuario;
            objetoAtual.IdEmpresa = listaUsuarios[CbxUsuario.SelectedIndex].IdEmpresa;
            objetoAtual.NomeUsuario = listaUsuarios[CbxUsuario.SelectedIndex].Apelido;
            // The printer comes from the saved row even when no installed printer matched it, so
            // an uninstalled printer can still be deleted or saved again.
            objetoAtual.Impressora = listaSatImpressoes[linha].Impressora;
            objetoAtual.Operacao = 1;

            BtnExcluir.Enabled = true;
        }

        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            // The checks run in order, and only the first one that fails is shown.
            if (objetoAtual == null)
            {
                DefineAviso("É necessário definir as configurações antes de salvar", false);
            }
            else if (string.IsNullOrEmpty(objetoAtual.Impressora))
            {
                DefineAviso("É necessário definir a impressora antes de salvar", false);
            }
            else if (string.IsNullOrEmpty(Convert.ToString(objetoAtual.IdEmpresa)) || objetoAtual.IdEmpresa == 0)
            {
                DefineAviso("É necessário definir o Usuário e a Empresa antes de salvar", false);
            }
            else
            {
                // The factory returns the updated list, and the grid is rebuilt from that list.
                listaSatImpressoes = usuarioImpressaoFc.AlteraUsuarioImpressao(objetoAtual);
                MontaGrid();
                BtnExcluir.Enabled = false;
                // The printer is reset before the user, so the user change then builds a fresh
                // objetoAtual with no printer.
                CbxImpressoras.SelectedIndex = 0;
                CbxUsuario.SelectedIndex = 0;
            }
        }

        private void DefineAviso(string msg, bool sucesso)
        {
            // A later call replaces the text shown and restarts the five-second display.
            LblAviso.Text = msg;
            if (!sucesso)
            {
                LblAviso.ForeColor = Color.DarkRed;
            }
            else
            {
                LblAviso.ForeColor = Color.DarkGreen;
            }

            LblAviso.Visible = true;
            // TimerAlerta waits 5000 ms and disables itself on Tick, so each message stays visible
            // for about five seconds.
            TimerAlerta.Enabled = true;

        }

        private void BtnExcluir_Click(object sender, EventArgs e)
        {
            // The delete button is enabled only after a grid double-click, so objetoAtual here is
            // the loaded assignment.
            objetoAtual.Operacao = 2;
            // With Operacao 2, the same factory call that saves an assignment removes it and
            // returns the remaining list.
            listaSatImpressoes = usuarioImpressaoFc.AlteraUsuarioImpressao(objetoAtual);
            MontaGrid();
            // The emptied object stands until the direct call at the end rebuilds it for the
            // selected user.
            objetoAtual = new ObSatImpressao();
            BtnExcluir.Enabled = false;
            // The printer is reset before the user, as in BtnSalvar_Click, so the rebuilt object
            // has no printer.
            CbxImpressoras.SelectedIndex = 0;
            CbxUsuario.SelectedIndex = 0;
            // When the first user was already selected no change event fires; the object is
            // built for it all the same.
            CbxUsuario_SelectedIndexChanged(CbxUsuario, EventArgs.Empty);
        }

        private void BtnTestarImpressora_Click(object sender, EventArgs e)
        {
            if (objetoAtual == null || string.IsNullOrEmpty(objetoAtual.Impressora))
            {
                DefineAviso("É necessário definir a impressora para realizar o teste de impressão", false);
            }
            else
            {
                // This text stays visible while the confirmation dialog is open and is replaced by
                // the test result.
                DefineAviso("Aguarde, testando impressão...", true);
                // MessageBox.Show blocks until the user answers, and a No answer leaves the
                // waiting text shown until the timer hides it.
                DialogResult resposta = MessageBox.Show("Deseja realmente testar a impressão na impressora " + objetoAtual.Impressora + "?",
                        "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (resposta == DialogResult.Yes)
                {
                    // The issuer configuration is set on the gestor before TesteUsuarioImpressao
                    // receives that gestor and the printer name.
                    gestor.DefineConfiguracaoEmitente();
                    RelatorioRep RelatorioRep = new CentralSAT.Relatorio.RelatorioRep();
                    if (RelatorioRep.TesteUsuarioImpressao(gestor, objetoAtual.Impressora))
                    {
                        DefineAviso("Sucesso no teste de impressão", true);
                    }
                    else
                    {
                        DefineAviso("Falha no teste de impressão, verifique os dados", false);
                    }
                }
            }
        }

        private void CbxImpressoras_SelectedIndexChanged(object sender, EventArgs e)
        {
            // objetoAtual is null until a user is selected, and SelectedIndex is -1 while the
            // combo has no selection.
            if (objetoAtual == null || CbxImpressoras.SelectedIndex < 0)
                return;
            // The index lines up with listaImpressoras because that list is the DataSource. Index
            // 0 gives the blank entry's unassigned Id, which Save rejects if it is null or empty.
            objetoAtual.Impressora = listaImpressoras[CbxImpressoras.SelectedIndex].Id;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The child controls added to Controls are released by the base UserControl.Dispose.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a fixed 740 by 384 size, hides TxtImpressora and wires the Load event to
        /// UCConfiguracao_Load. The combos get their real entries from the DataSource binding on
        /// Load.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            PanTitulo = new Panel();
            BtnVoltar = new Button();
            PicIcone = new PictureBox();
            LblTitulo = new Label();
            LblDispostivo = new Label();
            CbxUsuario = new ComboBox();
            LblEmpresa = new Label();
            TxtIdEmpresa = new TextBox();
            TimerAlerta = new Timer(components);
            DgvSatImpressao = new DataGridView();
            TxtImpressora = new TextBox();
            LblAviso = new Label();
            LblImpressora = new Label();
            BtnTestarImpressora = new Button();
            BtnExcluir = new Button();
            BtnSalvar = new Button();
            ObLogExecucaoBindingSource = new BindingSource(components);
            CbxImpressoras = new ComboBox();
            PanTitulo.SuspendLayout();
            ((ISupportInitialize)PicIcone).BeginInit();
            ((ISupportInitialize)DgvSatImpressao).BeginInit();
            ((ISupportInitialize)ObLogExecucaoBindingSource).BeginInit();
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
            BtnVoltar.Image = BrilaNex.Properties.Resources.arrow_left_green1;
            BtnVoltar.Location = new Point(694, 7);
            BtnVoltar.Name = "BtnVoltar";
            BtnVoltar.Size = new Size(40, 33);
            BtnVoltar.TabIndex = 5;
            BtnVoltar.UseVisualStyleBackColor = true;
            BtnVoltar.Click += new EventHandler(BtnVoltar_Click);
            // 
            // PicIcone
            // 
            PicIcone.Image = BrilaNex.Properties.Resources.printer_add;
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
            LblTitulo.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblTitulo.ForeColor = Color.White;
            LblTitulo.Location = new Point(42, 11);
            LblTitulo.Name = "LblTitulo";
            LblTitulo.Size = new Size(257, 25);
            LblTitulo.TabIndex = 3;
            LblTitulo.Text = "Impressora por Usuário";
            // 
            // LblDispostivo
            // 
            LblDispostivo.AutoSize = true;
            LblDispostivo.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblDispostivo.ForeColor = Color.RoyalBlue;
            LblDispostivo.Location = new Point(9, 59);
            LblDispostivo.Name = "LblDispostivo";
            LblDispostivo.Size = new Size(133, 18);
            LblDispostivo.TabIndex = 6;
            LblDispostivo.Text = "Dispositivo SAT:";
            // 
            // CbxUsuario
            // 
            CbxUsuario.FlatStyle = FlatStyle.Flat;
            CbxUsuario.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            CbxUsuario.FormattingEnabled = true;
            CbxUsuario.Items.AddRange(new object[] { "TANCA - InteliSat", "GERTEC - GerSat", "BEMATECH - SatGO" });
            CbxUsuario.Location = new Point(12, 80);
            CbxUsuario.Name = "CbxUsuario";
            CbxUsuario.Size = new Size(228, 26);
            CbxUsuario.TabIndex = 7;
            CbxUsuario.SelectedIndexChanged += new EventHandler(CbxUsuario_SelectedIndexChanged);
            // 
            // LblEmpresa
            // 
            LblEmpresa.AutoSize = true;
            LblEmpresa.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblEmpresa.ForeColor = Color.RoyalBlue;
            LblEmpresa.Location = new Point(244, 59);
            LblEmpresa.Name = "LblEmpresa";
            LblEmpresa.Size = new Size(80, 18);
            LblEmpresa.TabIndex = 10;
            LblEmpresa.Text = "Empresa:";
            // 
            // TxtIdEmpresa
            // 
            TxtIdEmpresa.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            TxtIdEmpresa.Location = new Point(247, 80);
            TxtIdEmpresa.Name = "TxtIdEmpresa";
            TxtIdEmpresa.ReadOnly = true;
            TxtIdEmpresa.RightToLeft = RightToLeft.No;
            TxtIdEmpresa.Size = new Size(88, 24);
            TxtIdEmpresa.TabIndex = 11;
            TxtIdEmpresa.TextAlign = HorizontalAlignment.Right;
            // 
            // TimerAlerta
            // 
            TimerAlerta.Interval = 5000;
            TimerAlerta.Tick += new EventHandler(TimerAlerta_Tick);
            // 
            // DgvSatImpressao
            // 
            DgvSatImpressao.AllowUserToAddRows = false;
            DgvSatImpressao.AllowUserToDeleteRows = false;
            DgvSatImpressao.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DgvSatImpressao.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvSatImpressao.Location = new Point(12, 112);
            DgvSatImpressao.Name = "DgvSatImpressao";
            DgvSatImpressao.ReadOnly = true;
            DgvSatImpressao.Size = new Size(713, 150);
            DgvSatImpressao.TabIndex = 16;
            DgvSatImpressao.CellDoubleClick += new DataGridViewCellEventHandler(DgvSatImpressao_CellDoubleClick);
            // 
            // TxtImpressora
            // 
            TxtImpressora.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            TxtImpressora.Location = new Point(341, 268);
            TxtImpressora.Name = "TxtImpressora";
            TxtImpressora.Size = new Size(283, 24);
            TxtImpressora.TabIndex = 17;
            TxtImpressora.Visible = false;
            // 
            // LblAviso
            // 
            LblAviso.AutoSize = true;
            LblAviso.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblAviso.ForeColor = Color.DarkGreen;
            LblAviso.Location = new Point(9, 330);
            LblAviso.Name = "LblAviso";
            LblAviso.Size = new Size(52, 18);
            LblAviso.TabIndex = 15;
            LblAviso.Text = "label5";
            LblAviso.Visible = false;
            // 
            // LblImpressora
            // 
            LblImpressora.AutoSize = true;
            LblImpressora.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblImpressora.ForeColor = Color.RoyalBlue;
            LblImpressora.Location = new Point(338, 59);
            LblImpressora.Name = "LblImpressora";
            LblImpressora.Size = new Size(98, 18);
            LblImpressora.TabIndex = 19;
            LblImpressora.Text = "Impressora:";
            // 
            // BtnTestarImpressora
            // 
            BtnTestarImpressora.AutoSize = true;
            BtnTestarImpressora.BackColor = SystemColors.GradientActiveCaption;
            BtnTestarImpressora.Cursor = Cursors.Hand;
            BtnTestarImpressora.FlatAppearance.BorderSize = 0;
            BtnTestarImpressora.FlatStyle = FlatStyle.Flat;
            BtnTestarImpressora.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BtnTestarImpressora.ForeColor = SystemColors.ControlLightLight;
            BtnTestarImpressora.Image = BrilaNex.Properties.Resources.printer_view;
            BtnTestarImpressora.Location = new Point(629, 75);
            BtnTestarImpressora.Name = "BtnTestarImpressora";
            BtnTestarImpressora.Size = new Size(30, 30);
            BtnTestarImpressora.TabIndex = 21;
            BtnTestarImpressora.Tag = "";
            BtnTestarImpressora.TextAlign = ContentAlignment.BottomCenter;
            BtnTestarImpressora.TextImageRelation = TextImageRelation.ImageAboveText;
            BtnTestarImpressora.UseVisualStyleBackColor = false;
            BtnTestarImpressora.Click += new EventHandler(BtnTestarImpressora_Click);
            // 
            // BtnExcluir
            // 
            BtnExcluir.AutoSize = true;
            BtnExcluir.BackColor = SystemColors.GradientActiveCaption;
            BtnExcluir.Cursor = Cursors.Hand;
            BtnExcluir.FlatAppearance.BorderSize = 0;
            BtnExcluir.FlatStyle = FlatStyle.Flat;
            BtnExcluir.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BtnExcluir.ForeColor = SystemColors.ControlLightLight;
            BtnExcluir.Image = BrilaNex.Properties.Resources.delete24;
            BtnExcluir.Location = new Point(695, 76);
            BtnExcluir.Name = "BtnExcluir";
            BtnExcluir.Size = new Size(30, 30);
            BtnExcluir.TabIndex = 20;
            BtnExcluir.TextAlign = ContentAlignment.BottomCenter;
            BtnExcluir.TextImageRelation = TextImageRelation.ImageAboveText;
            BtnExcluir.UseVisualStyleBackColor = false;
            BtnExcluir.Click += new EventHandler(BtnExcluir_Click);
            // 
            // BtnSalvar
            // 
            BtnSalvar.AutoSize = true;
            BtnSalvar.BackColor = SystemColors.GradientActiveCaption;
            BtnSalvar.Cursor = Cursors.Hand;
            BtnSalvar.FlatAppearance.BorderSize = 0;
            BtnSalvar.FlatStyle = FlatStyle.Flat;
            BtnSalvar.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BtnSalvar.ForeColor = SystemColors.ControlLightLight;
            BtnSalvar.Image = BrilaNex.Properties.Resources.disk_blue24;
            BtnSalvar.Location = new Point(662, 75);
            BtnSalvar.Name = "BtnSalvar";
            BtnSalvar.Size = new Size(30, 30);
            BtnSalvar.TabIndex = 18;
            BtnSalvar.Tag = "";
            BtnSalvar.TextAlign = ContentAlignment.BottomCenter;
            BtnSalvar.TextImageRelation = TextImageRelation.ImageAboveText;
            BtnSalvar.UseVisualStyleBackColor = false;
            BtnSalvar.Click += new EventHandler(BtnSalvar_Click);
            // 
            // ObLogExecucaoBindingSource
            // 
            ObLogExecucaoBindingSource.DataSource = typeof(ObLogExecucao);
            // 
            // CbxImpressoras
            // 
            CbxImpressoras.FlatStyle = FlatStyle.Flat;
            CbxImpressoras.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            CbxImpressoras.FormattingEnabled = true;
            CbxImpressoras.Items.AddRange(new object[] { "TANCA - InteliSat", "GERTEC - GerSat", "BEMATECH - SatGO" });
            CbxImpressoras.Location = new Point(341, 79);
            CbxImpressoras.Name = "CbxImpressoras";
            CbxImpressoras.Size = new Size(283, 26);
            CbxImpressoras.TabIndex = 22;
            CbxImpressoras.SelectedIndexChanged += new EventHandler(CbxImpressoras_SelectedIndexChanged);
            // 
            // UCImpressoraUsuario
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.GradientActiveCaption;
            Controls.Add(CbxImpressoras);
            Controls.Add(BtnTestarImpressora);
            Controls.Add(BtnExcluir);
            Controls.Add(LblImpressora);
            Controls.Add(BtnSalvar);
            Controls.Add(TxtImpressora);
            Controls.Add(DgvSatImpressao);
            Controls.Add(LblAviso);
            Controls.Add(TxtIdEmpresa);
            Controls.Add(LblEmpresa);
            Controls.Add(CbxUsuario);
            Controls.Add(LblDispostivo);
            Controls.Add(PanTitulo);
            MaximumSize = new Size(740, 384);
            MinimumSize = new Size(740, 384);
            Name = "UCImpressoraUsuario";
            Size = new Size(740, 384);
            Load += new EventHandler(UCConfiguracao_Load);
            PanTitulo.ResumeLayout(false);
            PanTitulo.PerformLayout();
            ((ISupportInitialize)PicIcone).EndInit();
            ((ISupportInitialize)DgvSatImpressao).EndInit();
            ((ISupportInitialize)ObLogExecucaoBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
