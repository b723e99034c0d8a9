/*
 * Shows a fixed-size panel for the SAT's network interface and proxy settings, stores them as a
 * database request, and then polls until an answer arrives or time runs out. The constructor
 * creates and initializes a gestor, which is then shared by the configuration lookup, the XML
 * logging and the request factory. It then reads the stored "RedeSAT" value to choose defaults.
 * The two lists turn their own input boxes on or off. The send button builds an
 * ObConfiguracaoRedeSAT from the boxes, serializes it, inserts it tagged CONFIGURA_REDE, waits on
 * the UI thread and writes the outcome into the status box.
 */
using CentralSAT.Objetos;
using CentralSAT.SAT.Operacoes;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal;
using BrilaNex.Objetos;
using BrilaNex.Objetos.CupomFiscal;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using C = CentralSAT.DataBase.Ixvinia2003;

namespace BrilaNex.Interface
{
    public class UCConfiguracaoSAT : UserControl
    {

        #region Atributos

        /// <summary>
        /// Created in the constructor and used for the rest of the control's life. It goes to every
        /// factory call and supplies the log used by GerenteXML.
        /// </summary>
        private ObGestor gestor;
        private Label LblTitulo;
        private ComboBox CbxInterface;
        private Label LblInterface;
        private Label LblEnderecoIP;
        private MaskedTextBox MtxIP;
        private MaskedTextBox MtxMascaraRede;
        private Label LblMascaraRede;
        private MaskedTextBox MtxGateway;
        private MaskedTextBox MtxDNSPrimario;
        private MaskedTextBox MtxDNSSecundario;
        private Label LblGateway;
        private Label LblDnsPrimario;
        private Label LblDnsSecundario;
        private Label LblProxy;
        private ComboBox CbxProxy;
        private MaskedTextBox MtxIpProxy;
        private Label LblIpProxy;
        private MaskedTextBox MtxPortaProxy;
        private Label LblPortaProxy;
        private TextBox TxtUsuarioProxy;
        private TextBox TxtSenhaProxy;
        private Label LblUsuarioProxy;
        private Label LblSenhaProxy;
        private Button BtnEnviar;
        /// <summary>
        /// Read-only, multiline progress log. Each click on the send button clears it and then
        /// appends to it.
        /// </summary>
        private TextBox TxtStatus;
        private Label LblStatus;

        #endregion

        #region Construtor

        public UCConfiguracaoSAT()
        {
            InitializeComponent();
            // The gestor must be initialized before VerificaDadosBanco, which passes it to the
            // configuration lookup.
            gestor = new ObGestor();
            gestor.Inicializar();
            VerificaDadosBanco();
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Applies defaults only when the stored value is empty. A non-empty value is not copied
        /// into the boxes, so both lists stay unselected and every box stays enabled.
        /// </summary>
        private void VerificaDadosBanco()
        {
            try
            {
                string codSat = C.ConfiguracaoFactory.GetInstancia(gestor).GetConfiguracao(1, "RedeSAT", gestor);
                // With no stored "RedeSAT" value the panel defaults to DHCP and no proxy. A null
                // result throws and ends in the catch message, leaving both lists unselected.
                if (codSat.Length == 0)
                {
                    CbxInterface.SelectedIndex = 0;

                    MtxIP.Enabled = false;
                    MtxGateway.Enabled = false;
                    MtxDNSPrimario.Enabled = false;
                    MtxDNSSecundario.Enabled = false;
                    MtxMascaraRede.Enabled = false;

                    CbxProxy.SelectedIndex = 0;

                    MtxIpProxy.Enabled = false;
                    TxtSenhaProxy.Enabled = false;
                    TxtUsuarioProxy.Enabled = false;
                    MtxPortaProxy.Enabled = false;
                }
            }
            catch
            {
                MessageBox.Show("Falha na consulta da configuração", "Atenção");
            }
        }

        /// <summary>
        /// Also fires when the constructor first sets SelectedIndex from -1 to 0.
        /// </summary>
        private void CbxInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is DHCP. Its fields are cleared so switching back to IP FIXO starts blank.
            if (CbxInterface.SelectedIndex == 0)
            {
                MtxIP.Enabled = false;
                MtxGateway.Enabled = false;
                MtxDNSPrimario.Enabled = false;
                MtxDNSSecundario.Enabled = false;
                MtxMascaraRede.Enabled = false;

                MtxIP.Text = "";
                MtxGateway.Text = "";
                MtxDNSPrimario.Text = "";
                MtxDNSSecundario.Text = "";
                MtxMascaraRede.Text = "";
            }
            else
            {
                MtxIP.Enabled = true;
                MtxGateway.Enabled = true;
                MtxDNSPrimario.Enabled = true;
                MtxDNSSecundario.Enabled = true;
                MtxMascaraRede.Enabled = true;
            }
        }

        /// <summary>
        /// The indexes follow the item order set in InitializeComponent: 0 NENHUM, 1 COM
        /// CONFIGURAÇÃO, 2 TRANSPARENTE.
        /// </summary>
        private void CbxProxy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only COM CONFIGURAÇÃO takes proxy details. NENHUM and TRANSPARENTE clear them.
            if (CbxProxy.SelectedIndex == 1)
            {
                MtxIpProxy.Enabled = true;
                TxtSenhaProxy.Enabled = true;
                TxtUsuarioProxy.Enabled = true;
                MtxPortaProxy.Enabled = true;
            }
            else
            {
                MtxIpProxy.Text = "";
                TxtSenhaProxy.Text = "";
                TxtUsuarioProxy.Text = "";
                MtxPortaProxy.Text = "";

                MtxIpProxy.Enabled = false;
                TxtSenhaProxy.Enabled = false;
                TxtUsuarioProxy.Enabled = false;
                MtxPortaProxy.Enabled = false;
            }

        }

        private void BtnEnviar_Click(object sender, EventArgs e)
        {
            TxtStatus.Text = "Iniciando Processo...";

            // This must stay disabled before the wait loop, because DoEvents there would otherwise
            // let a second click start another request.
            BtnEnviar.Enabled = false;

            string separador = "   ,   ,   ,";

            TxtStatus.Text = "";

            ObConfiguracaoRedeSAT rSAT = new ObConfiguracaoRedeSAT();
            // Sends the displayed text ("DHCP" or "IP FIXO") rather than the index. With no
            // selection, Text is "".
            rSAT.tipoLan = CbxInterface.Text;

            // Index 1 is IP FIXO. With DHCP only tipoLan is sent.
            if (CbxInterface.SelectedIndex == 1)
            {
                String ip = MtxIP.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");
                String gw = MtxGateway.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");
                String dns = MtxDNSPrimario.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");
                String dns2 = MtxDNSSecundario.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");
                String mask = MtxMascaraRede.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");

                // An empty result leaves the field at whatever default ObConfiguracaoRedeSAT gives
                // it, so blank boxes are not sent as empty strings.
                if (ip.Length > 0) rSAT.lanIP = ip;
                if (gw.Length > 0) rSAT.lanGW = gw;
                if (dns.Length > 0) rSAT.lanDNS1 = dns;
                if (dns2.Length > 0) rSAT.lanDNS2 = dns2;
                if (mask.Length > 0) rSAT.lanMask = mask;
            }

            // The proxy mode is sent as the list index: "0" NENHUM, "1" COM CONFIGURAÇÃO, "2"
            // TRANSPARENTE. Only "1" carries address and credentials.
            String proxy = CbxProxy.SelectedIndex.ToString();
            // With nothing selected in CbxProxy, SelectedIndex is -1 and "-1" is sent.
            rSAT.proxy = proxy;
            if (proxy == "1")
            {
                String ip_proxy = MtxIpProxy.Text.Replace(separador, "").Replace(",", ".").Replace(" ", "");
                // Each box reaches its matching field: the Senha box feeds proxy_senha and the
                // Usuario box feeds proxy_user.
                String pwd_proxy = TxtSenhaProxy.Text;
                String usr_proxy = TxtUsuarioProxy.Text;
                // The port mask "00000" has no literal separators, so its text is used without
                // cleanup.
                String p_proxy = MtxPortaProxy.Text;

                if (ip_proxy.Length > 0) rSAT.proxy_ip = ip_proxy;
                if (pwd_proxy.Length > 0) rSAT.proxy_senha = pwd_proxy;
                if (usr_proxy.Length > 0) rSAT.proxy_user = usr_proxy;
                if (p_proxy.Length > 0) rSAT.proxy_porta = p_proxy;
            }

            // Serializes the filled object by its type. Problems during generation go to the
            // gestor's log.
            String xml = GerenteXML.GeraXML(rSAT, typeof(ObConfiguracaoRedeSAT), gestor.log);

            // Operacao stores the numeric value of CodOp.CONFIGURA_REDE as a string.
            ObRequisicao req_xml = new ObRequisicao() { XmlRequisicao = xml, Operacao = Convert.ToInt32(Operacoes.CodOp.CONFIGURA_REDE).ToString() };

            //gravar requisicao
            RequisicaoFactory RequisicaoDatabase = RequisicaoFactory.GetInstancia(gestor);
            // If the insert fails, nothing is shown and the button is simply re-enabled.
            if (RequisicaoDatabase.InsereRequisicao(req_xml, new ObNotaFiscal(), gestor))
            {
                // The request is identified by the row just inserted, so the check below can match
                // the service's answer to it.
                req_xml.Identificador = Convert.ToString(RequisicaoDatabase.LastInsertedId);
                TxtStatus.Text += "\r\nAguardando Resposta...[" + RequisicaoDatabase.LastInsertedId + "]";

                // Measures real elapsed time including the sleeps. That time limits the loop and
                // also appears in the timeout message.
                Stopwatch sw_cupom = new Stopwatch();

                sw_cupom.Start();
                bool ContinuaLoop = false;

                // Each pass sleeps 5 s before checking, so there are at most four checks, at about
                // 5, 10, 15 and 20 s. DoEvents lets the panel repaint between them, and the button
                // stays disabled so a click can't re-enter this handler.
                while (!ContinuaLoop && sw_cupom.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    Thread.Sleep(5000);
                    ContinuaLoop = RequisicaoDatabase.VerificaRetornoRequisicao(req_xml, gestor);
                }

                // Stopped here so the Elapsed value printed below matches the moment the loop
                // ended.
                sw_cupom.Stop();

                // On timeout, nothing is read back into req_xml and only the elapsed time is
                // reported. For example, after the fourth 5 s sleep Elapsed is just over 20 s, so
                // the loop exits.
                if (!ContinuaLoop)
                {
                    TxtStatus.Text += "\r\nEstourou tempo de espera de resposta[" + sw_cupom.Elapsed + "]... Tente Novamente";
                }
                else
                {

                    // Status "3" (failed) and "5" (deleted) count as failure and any other status
                    // as success. These fields are only read after the check returned true.
                    if (req_xml.Status == "3" || req_xml.Status == "5")
                    {
                        // Both branches show the same code and message. Only the box title and the
                        // status line differ.
                        MessageBox.Show(req_xml.CodigoRetorno + " - " + req_xml.MensagemRetorno, "Atenção: FALHA");
                        TxtStatus.Text += "\r\nFALHA NA OPERAÇÃO";
                    }
                    else
                    {
                        MessageBox.Show(req_xml.CodigoRetorno + " - " + req_xml.MensagemRetorno, "Atenção: SUCESSO");
                        TxtStatus.Text += "\r\nSUCESSO NA OPERAÇÃO";
                    }

                    // Appends three code/message pairs: the service's return, the SEFAZ return and
                    // the next step. Each line is written even when its values are empty, giving "
                    // - ".
                    TxtStatus.Text += "\r\n" + req_xml.CodigoRetorno + " - " + req_xml.MensagemRetorno;
                    TxtStatus.Text += "\r\n" + req_xml.CodigoRetornoSEFAZ + " - " + req_xml.MensagemRetornoSEFAZ;
                    TxtStatus.Text += "\r\n" + req_xml.CodigoProximaEtapa + " - " + req_xml.MensagemProximaEtapa;
                }
            }


            // Reached after a failed insert, a timeout or an answer. An exception thrown earlier
            // in the handler skips this line, so the button stays disabled.
            BtnEnviar.Enabled = true;
        }

        #endregion

        #region Componentes

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the container only on an explicit dispose. The base call then disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The item order set here defines the indexes the handlers test: DHCP 0 and IP FIXO 1,
        /// then NENHUM 0, COM CONFIGURAÇÃO 1 and TRANSPARENTE 2. No item is preselected. MtxIP's
        /// last octet uses "999", which makes those digits optional, while the other address masks
        /// require every digit. Equal minimum and maximum sizes keep the control at 425×358.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblTitulo = new System.Windows.Forms.Label();
            this.CbxInterface = new System.Windows.Forms.ComboBox();
            this.LblInterface = new System.Windows.Forms.Label();
            this.LblEnderecoIP = new System.Windows.Forms.Label();
            this.MtxIP = new System.Windows.Forms.MaskedTextBox();
            this.MtxMascaraRede = new System.Windows.Forms.MaskedTextBox();
            this.LblMascaraRede = new System.Windows.Forms.Label();
            this.MtxGateway = new System.Windows.Forms.MaskedTextBox();
            this.MtxDNSPrimario = new System.Windows.Forms.MaskedTextBox();
            this.MtxDNSSecundario = new System.Windows.Forms.MaskedTextBox();
            this.LblGateway = new System.Windows.Forms.Label();
            this.LblDnsPrimario = new System.Windows.Forms.Label();
            this.LblDnsSecundario = new System.Windows.Forms.Label();
            this.LblProxy = new System.Windows.Forms.Label();
            this.CbxProxy = new System.Windows.Forms.ComboBox();
            this.MtxIpProxy = new System.Windows.Forms.MaskedTextBox();
            this.LblIpProxy = new System.Windows.Forms.Label();
            this.MtxPortaProxy = new System.Windows.Forms.MaskedTextBox();
            this.LblPortaProxy = new System.Windows.Forms.Label();
            this.TxtUsuarioProxy = new System.Windows.Forms.TextBox();
            this.TxtSenhaProxy = new System.Windows.Forms.TextBox();
            this.LblUsuarioProxy = new System.Windows.Forms.Label();
            this.LblSenhaProxy = new System.Windows.Forms.Label();
            this.BtnEnviar = new System.Windows.Forms.Button();
            this.TxtStatus = new System.Windows.Forms.TextBox();
            this.LblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LblTitulo
            // 
            this.LblTitulo.AutoSize = true;
            this.LblTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTitulo.Location = new System.Drawing.Point(8, 5);
            this.LblTitulo.Name = "LblTitulo";
            this.LblTitulo.Size = new System.Drawing.Size(298, 25);
            this.LblTitulo.TabIndex = 0;
            this.LblTitulo.Text = "Configuração de Rede SAT";
            // 
            // CbxInterface
            // 
            this.CbxInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxInterface.FormattingEnabled = true;
            this.CbxInterface.Items.AddRange(new object[] {
            "DHCP",
            "IP FIXO"});
            this.CbxInterface.Location = new System.Drawing.Point(103, 49);
            this.CbxInterface.Name = "CbxInterface";
            this.CbxInterface.Size = new System.Drawing.Size(88, 21);
            this.CbxInterface.TabIndex = 1;
            this.CbxInterface.SelectedIndexChanged += new System.EventHandler(this.CbxInterface_SelectedIndexChanged);
            // 
            // LblInterface
            // 
            this.LblInterface.AutoSize = true;
            this.LblInterface.Location = new System.Drawing.Point(45, 52);
            this.LblInterface.Name = "LblInterface";
            this.LblInterface.Size = new System.Drawing.Size(52, 13);
            this.LblInterface.TabIndex = 2;
            this.LblInterface.Text = "Interface:";
            // 
            // LblEnderecoIP
            // 
            this.LblEnderecoIP.AutoSize = true;
            this.LblEnderecoIP.Location = new System.Drawing.Point(77, 84);
            this.LblEnderecoIP.Name = "LblEnderecoIP";
            this.LblEnderecoIP.Size = new System.Drawing.Size(20, 13);
            this.LblEnderecoIP.TabIndex = 3;
            this.LblEnderecoIP.Text = "IP:";
            // 
            // MtxIP
            // 
            this.MtxIP.Location = new System.Drawing.Point(103, 81);
            this.MtxIP.Mask = "000.000.000.999";
            this.MtxIP.Name = "MtxIP";
            this.MtxIP.Size = new System.Drawing.Size(88, 20);
            this.MtxIP.TabIndex = 7;
            // 
            // MtxMascaraRede
            // 
            this.MtxMascaraRede.Location = new System.Drawing.Point(103, 107);
            this.MtxMascaraRede.Mask = "000.000.000.000";
            this.MtxMascaraRede.Name = "MtxMascaraRede";
            this.MtxMascaraRede.Size = new System.Drawing.Size(88, 20);
            this.MtxMascaraRede.TabIndex = 9;
            // 
            // LblMascaraRede
            // 
            this.LblMascaraRede.AutoSize = true;
            this.LblMascaraRede.Location = new System.Drawing.Point(17, 110);
            this.LblMascaraRede.Name = "LblMascaraRede";
            this.LblMascaraRede.Size = new System.Drawing.Size(80, 13);
            this.LblMascaraRede.TabIndex = 8;
            this.LblMascaraRede.Text = "Máscara Rede:";
            // 
            // MtxGateway
            // 
            this.MtxGateway.Location = new System.Drawing.Point(103, 133);
            this.MtxGateway.Mask = "000.000.000.000";
            this.MtxGateway.Name = "MtxGateway";
            this.MtxGateway.Size = new System.Drawing.Size(88, 20);
            this.MtxGateway.TabIndex = 10;
            // 
            // MtxDNSPrimario
            // 
            this.MtxDNSPrimario.Location = new System.Drawing.Point(103, 159);
            this.MtxDNSPrimario.Mask = "000.000.000.000";
            this.MtxDNSPrimario.Name = "MtxDNSPrimario";
            this.MtxDNSPrimario.Size = new System.Drawing.Size(88, 20);
            this.MtxDNSPrimario.TabIndex = 11;
            // 
            // MtxDNSSecundario
            // 
            this.MtxDNSSecundario.Location = new System.Drawing.Point(103, 185);
            this.MtxDNSSecundario.Mask = "000.000.000.000";
            this.MtxDNSSecundario.Name = "MtxDNSSecundario";
            this.MtxDNSSecundario.Size = new System.Drawing.Size(88, 20);
            this.MtxDNSSecundario.TabIndex = 12;
            // 
            // LblGateway
            // 
            this.LblGateway.AutoSize = true;
            this.LblGateway.Location = new System.Drawing.Point(45, 136);
            this.LblGateway.Name = "LblGateway";
            this.LblGateway.Size = new System.Drawing.Size(52, 13);
            this.LblGateway.TabIndex = 13;
            this.LblGateway.Text = "Gateway:";
            // 
            // LblDnsPrimario
            // 
            this.LblDnsPrimario.AutoSize = true;
            this.LblDnsPrimario.Location = new System.Drawing.Point(24, 162);
            this.LblDnsPrimario.Name = "LblDnsPrimario";
            this.LblDnsPrimario.Size = new System.Drawing.Size(73, 13);
            this.LblDnsPrimario.TabIndex = 14;
            this.LblDnsPrimario.Text = "DNS Primário:";
            // 
            // LblDnsSecundario
            // 
            this.LblDnsSecundario.AutoSize = true;
            this.LblDnsSecundario.Location = new System.Drawing.Point(10, 188);
            this.LblDnsSecundario.Name = "LblDnsSecundario";
            this.LblDnsSecundario.Size = new System.Drawing.Size(87, 13);
            this.LblDnsSecundario.TabIndex = 15;
            this.LblDnsSecundario.Text = "DNS Secundário";
            // 
            // LblProxy
            // 
            this.LblProxy.AutoSize = true;
            this.LblProxy.Location = new System.Drawing.Point(225, 52);
            this.LblProxy.Name = "LblProxy";
            this.LblProxy.Size = new System.Drawing.Size(36, 13);
            this.LblProxy.TabIndex = 17;
            this.LblProxy.Text = "Proxy:";
            // 
            // CbxProxy
            // 
            this.CbxProxy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxProxy.FormattingEnabled = true;
            this.CbxProxy.Items.AddRange(new object[] {
            "NENHUM",
            "COM CONFIGURAÇÃO",
            "TRANSPARENTE"});
            this.CbxProxy.Location = new System.Drawing.Point(267, 49);
            this.CbxProxy.Name = "CbxProxy";
            this.CbxProxy.Size = new System.Drawing.Size(142, 21);
            this.CbxProxy.TabIndex = 16;
            this.CbxProxy.SelectedIndexChanged += new System.EventHandler(this.CbxProxy_SelectedIndexChanged);
            // 
            // MtxIpProxy
            // 
            this.MtxIpProxy.Location = new System.Drawing.Point(321, 81);
            this.MtxIpProxy.Mask = "000.000.000.000";
            this.MtxIpProxy.Name = "MtxIpProxy";
            this.MtxIpProxy.Size = new System.Drawing.Size(88, 20);
            this.MtxIpProxy.TabIndex = 19;
            // 
            // LblIpProxy
            // 
            this.LblIpProxy.AutoSize = true;
            this.LblIpProxy.Location = new System.Drawing.Point(251, 84);
            this.LblIpProxy.Name = "LblIpProxy";
            this.LblIpProxy.Size = new System.Drawing.Size(64, 13);
            this.LblIpProxy.TabIndex = 18;
            this.LblIpProxy.Text = "IP do Proxy:";
            // 
            // MtxPortaProxy
            // 
            this.MtxPortaProxy.Location = new System.Drawing.Point(321, 107);
            this.MtxPortaProxy.Mask = "00000";
            this.MtxPortaProxy.Name = "MtxPortaProxy";
            this.MtxPortaProxy.Size = new System.Drawing.Size(88, 20);
            this.MtxPortaProxy.TabIndex = 21;
            // 
            // LblPortaProxy
            // 
            this.LblPortaProxy.AutoSize = true;
            this.LblPortaProxy.Location = new System.Drawing.Point(236, 110);
            this.LblPortaProxy.Name = "LblPortaProxy";
            this.LblPortaProxy.Size = new System.Drawing.Size(79, 13);
            this.LblPortaProxy.TabIndex = 20;
            this.LblPortaProxy.Text = "Porta do Proxy:";
            // 
            // TxtUsuarioProxy
            // 
            this.TxtUsuarioProxy.Location = new System.Drawing.Point(321, 133);
            this.TxtUsuarioProxy.Name = "TxtUsuarioProxy";
            this.TxtUsuarioProxy.Size = new System.Drawing.Size(88, 20);
            this.TxtUsuarioProxy.TabIndex = 22;
            // 
            // TxtSenhaProxy
            // 
            this.TxtSenhaProxy.Location = new System.Drawing.Point(321, 159);
            this.TxtSenhaProxy.Name = "TxtSenhaProxy";
            this.TxtSenhaProxy.Size = new System.Drawing.Size(88, 20);
            this.TxtSenhaProxy.TabIndex = 23;
            // 
            // LblUsuarioProxy
            // 
            this.LblUsuarioProxy.AutoSize = true;
            this.LblUsuarioProxy.Location = new System.Drawing.Point(225, 136);
            this.LblUsuarioProxy.Name = "LblUsuarioProxy";
            this.LblUsuarioProxy.Size = new System.Drawing.Size(90, 13);
            this.LblUsuarioProxy.TabIndex = 24;
            this.LblUsuarioProxy.Text = "Usuário do Proxy:";
            // 
            // LblSenhaProxy
            // 
            this.LblSenhaProxy.AutoSize = true;
            this.LblSenhaProxy.Location = new System.Drawing.Point(230, 162);
            this.LblSenhaProxy.Name = "LblSenhaProxy";
            this.LblSenhaProxy.Size = new System.Drawing.Size(85, 13);
            this.LblSenhaProxy.TabIndex = 25;
            this.LblSenhaProxy.Text = "Senha do Proxy:";
            // 
            // BtnEnviar
            // 
            this.BtnEnviar.Location = new System.Drawing.Point(228, 188);
            this.BtnEnviar.Name = "BtnEnviar";
            this.BtnEnviar.Size = new System.Drawing.Size(181, 23);
            this.BtnEnviar.TabIndex = 26;
            this.BtnEnviar.Text = "Enviar Configuração";
            this.BtnEnviar.UseVisualStyleBackColor = true;
            this.BtnEnviar.Click += new System.EventHandler(this.BtnEnviar_Click);
            // 
            // TxtStatus
            // 
            this.TxtStatus.Location = new System.Drawing.Point(13, 237);
            this.TxtStatus.Multiline = true;
            this.TxtStatus.Name = "TxtStatus";
            this.TxtStatus.ReadOnly = true;
            this.TxtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtStatus.Size = new System.Drawing.Size(396, 111);
            this.TxtStatus.TabIndex = 27;
            // 
            // LblStatus
            // 
            this.LblStatus.AutoSize = true;
            this.LblStatus.Location = new System.Drawing.Point(10, 221);
            this.LblStatus.Name = "LblStatus";
            this.LblStatus.Size = new System.Drawing.Size(70, 13);
            this.LblStatus.TabIndex = 28;
            this.LblStatus.Text = "Status Envio:";
            // 
            // UCConfiguracaoSAT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LblStatus);
            this.Controls.Add(this.TxtStatus);
            this.Controls.Add(this.BtnEnviar);
            this.Controls.Add(this.LblSenhaProxy);
            this.Controls.Add(this.LblUsuarioProxy);
            this.Controls.Add(this.TxtSenhaProxy);
            this.Controls.Add(this.TxtUsuarioProxy);
            this.Controls.Add(this.MtxPortaProxy);
            this.Controls.Add(this.LblPortaProxy);
            this.Controls.Add(this.MtxIpProxy);
            this.Controls.Add(this.LblIpProxy);
            this.Controls.Add(this.LblProxy);
            this.Controls.Add(this.CbxProxy);
            this.Controls.Add(this.LblDnsSecundario);
            this.Controls.Add(this.LblDnsPrimario);
            this.Controls.Add(this.LblGateway);
            this.Controls.Add(this.MtxDNSSecundario);
            this.Controls.Add(this.MtxDNSPrimario);
            this.Controls.Add(this.MtxGateway);
            this.Controls.Add(this.MtxMascaraRede);
            this.Controls.Add(this.LblMascaraRede);
            this.Controls.Add(this.MtxIP);
            this.Controls.Add(this.LblEnderecoIP);
            this.Controls.Add(this.LblInterface);
            this.Controls.Add(this.CbxInterface);
            this.Controls.Add(this.LblTitulo);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MaximumSize = new System.Drawing.Size(425, 358);
            this.MinimumSize = new System.Drawing.Size(425, 358);
            this.Name = "UCConfiguracaoSAT";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(425, 358);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
