/*
 * Manages one working session against the SAT configuration and transaction store. Inicializar
 * opens a log, picks the backend from Parametros.TipoSistema (gerDB for the database system,
 * gerAPI for the web system) and records the choice in IsWebApi. It then loads the general SAT
 * configuration into the shared Parametros if none is loaded yet, and loads the system emitter.
 * ExecuteQuery, ExecuteQuery1, InsertReturnId and ExecuteComando route every statement through
 * whichever backend Inicializar chose, so they must run after it. DefineConfiguracaoEmitente syncs
 * the stored emitter with the system emitter, SetMensagemAlert starts and feeds the WDAlert window
 * on demand, and Finalizar closes the connection and log.
 */
using CentralSAT.DataBase.Ixvinia2003;
using CentralSAT.DataBase.IxviniaWeb;
using CentralSAT.Interface;
using CentralSAT.SAT.Comunicadores;
using CentralSAT.Suporte;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
namespace CentralSAT.Objetos
{
    /// <summary>
    /// Holds the per-session state shared by its methods: the backend chosen in Inicializar, the
    /// loaded configuration strings and emitter objects, and whether this instance started the
    /// alert window.
    /// </summary>
    public class ObGestor
    {
        public LogFile log;                          // Helper para controle de logs
        public FactoryDAO gerDB;                     // Helper para gerenciamento de precisão com o Banco de dados
        /// <summary>
        /// Web API helper. It is created only when TipoSistema is SISTEMA_RSYSWEB, and the query
        /// methods use it whenever IsWebApi is true.
        /// </summary>
        public FactoryAPI gerAPI;
        public ObRequisicao obRequisicao;            // Objeto para controle da requisição atual
        public FactoryComSAT fcomSAT;                // Helper para o controle das comunicações com o SAT

        public String strConfiguracaoGeral;          // String para receber a configuração geral utilizada no SAT
        public String strConfiguracaoEmitente;       // String para capturar os dados do emitente da fiscalização do SAT
        public ObEmitenteSistema ConfiguracaoEmitente; // Objeto para frabricar os dados do emitente da fiscalização do SAT do JSON da configuração
        public ObEmitenteSistema obEmitenteSistema;  // Objeto para armazenar os dados do emitente do sistema
        /// <summary>
        /// Set to true by IniciarFormAlertExec when this instance starts WDAlert. Finalizar sends
        /// the closing marker only when it is true, and both Inicializar overloads set it back to
        /// false once configuration loading is reached.
        /// </summary>
        private bool FrmLigado;

        public bool IsWebApi;                        // Indica se a integração é por banco de dados (Quamera2003) ou Web API (QuameraWeb)
        /// <summary>
        /// When set before calling the parameterless Inicializar, table verification runs once
        /// after a successful connection and the flag clears itself. The overload that takes a path
        /// never reads it.
        /// </summary>
        public bool ExecutaVerificacaoconf = false;
        /// <summary>
        /// Inicializa uma instancia do Gestor
        /// realizando a criação do log e a conexão com o banco de dados.
        /// </summary>
        /// <returns>Indica se a operação realizou com sucesso</returns>
        public bool Inicializar(string path)
        {
            // Starts as failed, so if the web API is already flagged as failed, or TipoSistema
            // matches neither known system, no backend is created and the method returns false.
            bool falhou = true;

            // The given path is appended directly to Parametros.EnderecoLog to form this manager's
            // log location.
            log = new LogFile(Parametros.EnderecoLog + path);

            if(!Parametros.FalhaConexaoWebApi)
            {
                if (Parametros.TipoSistema == (int)Parametros.EnumTipoSistema.SISTEMA_IXVINIA2003)
                {
                    IsWebApi = false;
                    gerDB = FactoryDAO.GetInstancia(Parametros.TipoBanco, log);
                    // The factory's falhou flag decides whether configuration loading below runs
                    // at all.
                    falhou = gerDB.falhou;
                }
                else if (Parametros.TipoSistema == (int)Parametros.EnumTipoSistema.SISTEMA_RSYSWEB)
                {
                    IsWebApi = true;
                    gerAPI = new FactoryAPI(log);
                    falhou = gerAPI.falhou;
                }
            }
            
            if(!falhou)
            {
                // Parametros holds one general configuration for the whole process, so it is
                // fetched and decoded only by the first manager that finds it missing.
                if(Parametros.ConfiguracaoSAT == null)
                {
                    strConfiguracaoGeral = ConfiguracaoFactory.GetInstancia(this).GetConfiguracaoGeral(Parametros.IdEmpresa, this);
                    Parametros.SetConfiguracaoSAT(Funcoes.DecodeJSON(strConfiguracaoGeral));
                }

                // Both branches reset FrmLigado, and the result is exactly that of
                // VerificaEmitenteSistema.
                if (VerificaEmitenteSistema())
                {
                    FrmLigado = false;
                    return true;
                }
                else 
                {
                    FrmLigado = false;
                    return false;
                }
            }

            // Reached only when the backend could not be created or was never chosen.
            return false;
        }

        /// <summary>
        /// Inicializa uma instancia do Gestor
        /// realizando a criação do log e a conexão com o banco de dados.
        /// </summary>
        /// <returns>Indica se a operação realizou com sucesso</returns>
        public bool Inicializar()
        {
            bool falhou = true;

            // Unlike the other overload, the log goes straight to Parametros.EnderecoLog with no
            // suffix.
            log = new LogFile(Parametros.EnderecoLog);
            if(!Parametros.FalhaConexaoWebApi)
            {
                if (Parametros.TipoSistema == (int) Parametros.EnumTipoSistema.SISTEMA_IXVINIA2003)
                {
                    IsWebApi = false;
                    gerDB = FactoryDAO.GetInstancia(Parametros.TipoBanco, log);
                    falhou = gerDB.falhou;
                }
                else if (Parametros.TipoSistema == (int) Parametros.EnumTipoSistema.SISTEMA_RSYSWEB)
                {
                    IsWebApi = true;
                    gerAPI = new FactoryAPI(log);
                    falhou = gerAPI.falhou;
                }

                // Table verification needs a working backend, so it runs only when the connection
                // did not fail.
                if (!falhou)
                {
                    if (ExecutaVerificacaoconf && !Parametros.FalhaConexaoWebApi)
                    {
                        // The flag is cleared before the call, so a later Inicializar on the same
                        // instance skips verification unless the flag is set again.
                        ExecutaVerificacaoconf = false;
                        VerificaTabelasconf();
                    }
                }
            }
            

            // The web API failure flag is tested again here, after connecting and verifying
            // tables. If it is set by now, the method returns false without loading configuration.
            if(!falhou && !Parametros.FalhaConexaoWebApi)
            {
                if(Parametros.ConfiguracaoSAT == null)
                {
                    strConfiguracaoGeral = ConfiguracaoFactory.GetInstancia(this).GetConfiguracaoGeral(Parametros.IdEmpresa, this);
                    Parametros.SetConfiguracaoSAT(Funcoes.DecodeJSON(strConfiguracaoGeral));
                }
                
                if (VerificaEmitenteSistema())
                {
                    FrmLigado = false;
                    return true;
                }
                else
                {
                    FrmLigado = false;
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Inicializa o emitente capturado do sistema
        /// com os dados da configuração do SAT realizando a comparação
        /// do NumAussAtivo e atualizando as informações somente quando necessário.
        /// </summary>
        public bool VerificaEmitenteSistema()
        {
            // When the web API is flagged as failed, the method reports success without loading
            // anything, so obEmitenteSistema may remain null.
            if(!Parametros.FalhaConexaoWebApi)
            {
                // Once the system emitter is loaded it is kept, so a second Inicializar on the same
                // instance succeeds without reloading.
                if (obEmitenteSistema != null) return true;

                // The emitter comes from ConfiguracaoFactory for the configured IdEmpresa.
                obEmitenteSistema = ConfiguracaoFactory.GetInstancia(this).GetConfiguracaoEmitenteSistema(Parametros.IdEmpresa, this);
                // A null result leaves obEmitenteSistema null, so the next call tries the load
                // again. The user is warned and initialization fails.
                if (obEmitenteSistema == null)
                {
                    this.DisparaWarning("Não foram encontrados os dados da Empresa " + Parametros.IdEmpresa + "\r\n\r\nVerifique o Id da Empresa no arquivo de configuração");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Inicializa o emitente da fiscalização e realiza a rotina de sincronismo
        /// com as informações vinda do sistema, atuaizando o banco de dados e enviando
        /// uma mensagem de aviso para o usuário externo do sistema.
        /// </summary>
        public void DefineConfiguracaoEmitente()
        {
            // Stays true when the emitter JSON came from the SatConfiguracoes row. It becomes
            // false when that read yields nothing and ConfiguracaoFactory supplies the JSON
            // instead. The value ends up in ConfiguracaoEmitente.Update.
            bool auxOriginal = true;

            // Fills strConfiguracaoEmitente from the EMITENTE row, or leaves it empty if there is
            // no row or no table.
            ObtemConfiguracaoEmissor();

            if (String.IsNullOrEmpty(strConfiguracaoEmitente))
            {
                strConfiguracaoEmitente = ConfiguracaoFactory.GetInstancia(this).GetConfiguracaoEmitente(Parametros.IdEmpresa, this);
                auxOriginal = false;
            }

            try
            {
                // Decoded as dynamic, so a missing property or a type mismatch only surfaces as an
                // exception in the assignments below, where it is logged and rethrown.
                dynamic m = Funcoes.DecodeJSON(strConfiguracaoEmitente);

                // If decoding yields null, ConfiguracaoEmitente keeps whatever value it already
                // had.
                if (m != null)
                {
                    // An existing object is reused and overwritten field by field instead of being
                    // replaced.
                    if (ConfiguracaoEmitente == null) ConfiguracaoEmitente = new ObEmitenteSistema();

                    ConfiguracaoEmitente.CNPJ_CLI = m.CNPJ_CLI;
                    ConfiguracaoEmitente.Cidade = m.Cidade;
                    ConfiguracaoEmitente.Endereco = m.Endereco;
                    ConfiguracaoEmitente.IE = m.IE;
                    ConfiguracaoEmitente.IM = m.IM;
                    ConfiguracaoEmitente.NomeFantasia = m.NomeFantasia;
                    ConfiguracaoEmitente.RazaoSocial = m.RazaoSocial;
                    ConfiguracaoEmitente.Telefone = m.Telefone;
                    ConfiguracaoEmitente.Logo = m.Logo;
                    ConfiguracaoEmitente.Update = auxOriginal;
                }
            }
            catch(Exception e)
            {
                log.Write("FALHA ESTR EMITENTE: ", e);
                // Logged with its own prefix, then passed back to the caller, so this method never
                // returns with a half-read emitter unnoticed.
                throw e;
            }
            

            try
            {
                // Development mode skips the whole sync. Otherwise eight fields are compared, but
                // Logo is not among them. Example: if only Telefone differs, all nine fields, Logo
                // included, are copied from obEmitenteSistema. This step needs obEmitenteSistema
                // to be loaded, which VerificaEmitenteSistema does during Inicializar.
                if (!Parametros.IsDesenvolvimento && ((ConfiguracaoEmitente.CNPJ_CLI != obEmitenteSistema.CNPJ_CLI) ||
                (ConfiguracaoEmitente.Cidade != obEmitenteSistema.Cidade) ||
                (ConfiguracaoEmitente.Endereco != obEmitenteSistema.Endereco) ||
                (ConfiguracaoEmitente.IE != obEmitenteSistema.IE) ||
                (ConfiguracaoEmitente.IM != obEmitenteSistema.IM) ||
                (ConfiguracaoEmitente.NomeFantasia != obEmitenteSistema.NomeFantasia) ||
                (ConfiguracaoEmitente.RazaoSocial != obEmitenteSistema.RazaoSocial) ||
                ConfiguracaoEmitente.Telefone != obEmitenteSistema.Telefone))
                {
                    ConfiguracaoEmitente.CNPJ_CLI = obEmitenteSistema.CNPJ_CLI;
                    ConfiguracaoEmitente.Cidade = obEmitenteSistema.Cidade;
                    ConfiguracaoEmitente.Endereco = obEmitenteSistema.Endereco;
                    ConfiguracaoEmitente.IE = obEmitenteSistema.IE;
                    ConfiguracaoEmitente.IM = obEmitenteSistema.IM;
                    ConfiguracaoEmitente.NomeFantasia = obEmitenteSistema.NomeFantasia;
                    ConfiguracaoEmitente.RazaoSocial = obEmitenteSistema.RazaoSocial;
                    ConfiguracaoEmitente.Telefone = obEmitenteSistema.Telefone;
                    ConfiguracaoEmitente.Logo = obEmitenteSistema.Logo;

                    // Atualiza a configuração no banco de dados
                    ConfiguracaoFactory.AtualizaConfiguracaoEmitente(Funcoes.EncodeJSON(ConfiguracaoEmitente), this);

                    // Parametros stores a separate ConfiguracaoEmitente object rather than the
                    // ObEmitenteSistema instance, so the copy is built field by field. Update is
                    // not carried over.
                    ConfiguracaoEmitente aux = new ConfiguracaoEmitente()
                    {
                        CNPJ_CLI = ConfiguracaoEmitente.CNPJ_CLI,
                        Cidade = ConfiguracaoEmitente.Cidade,
                        Endereco = ConfiguracaoEmitente.Endereco,
                        IE = ConfiguracaoEmitente.IE,
                        IM = ConfiguracaoEmitente.IM,
                        NomeFantasia = ConfiguracaoEmitente.NomeFantasia,
                        RazaoSocial = ConfiguracaoEmitente.RazaoSocial,
                        Telefone = ConfiguracaoEmitente.Telefone,
                        Logo = ConfiguracaoEmitente.Logo
                    };

                    Parametros.SetConfiguracaoEmitente(aux);
                    // The user is told through JanelaPrincipal.Executa, only after the database
                    // and Parametros have both been updated.
                    JanelaPrincipal.Executa(() => MessageBox.Show("Atenção: Foi realizada a mudança da configuração do emitente!"));

                }
            }
            catch(Exception e)
            {
                log.Write("FALHA ESTR EMITENTE ETAPA 2: ", e);
                // Any failure while comparing, saving or notifying is logged with a stage-2 prefix
                // and rethrown.
                throw e;
            }
        }

        /// <summary>
        /// Finaliza o gestor realizando a liberação de recursos alocados.
        /// </summary>
        public void Finalizar()
        {
            // gerDB exists only when Inicializar opened a database connection (not in web mode,
            // nor with the web API flagged or an unknown system type).
            if(gerDB != null) gerDB.FecharConexao();
            
            // Requires that Inicializar ran, since log is created only there.
            log.Fechar();
            // "[FIM]" closes the alert window; only the manager that opened it writes it, so the
            // other loop's or a screen's manager does not close a window in use.
            if (FrmLigado) WDAlert.mensagem = "[FIM]";
            // Only the configuration strings and the stored emitter are cleared. obEmitenteSistema
            // stays loaded on this instance.
            strConfiguracaoGeral = null;
            ConfiguracaoEmitente = null;
        }
        /// <summary>
        /// Starts WDAlert at most once per instance. FrmLigado records that this instance owns the
        /// window.
        /// </summary>
        private void IniciarFormAlertExec()
        {
            if (!FrmLigado)
            {
                FrmLigado = true;
                WDAlert.Iniciar();
            }
        }
        /// <summary>
        /// Envia uma mensagem 'contextual' para o Log
        /// e para a Central de Execução
        /// </summary>
        /// <param name="msg">Mensagem a ser exibida</param>
        /// <param name="etapa">Índice da etapa para separação das mensagens. -1 para não salva</param>
        /// <param name="ignoreShowing"></param>
        public void SetMensagemAlert(string msg, int etapa, bool ignoreShowing = false)
        {
            // The alert window is used only when a general configuration is loaded and its
            // AlertaExecucao option is on.
            if(Parametros.ConfiguracaoSAT != null)
            {
                if (Parametros.ConfiguracaoSAT.AlertaExecucao)
                {
                    IniciarFormAlertExec();

                    WDAlert.ignoreShowing = ignoreShowing;
                    WDAlert.etapa = etapa;
                    // The step index and flag are set before the message, and each message is
                    // terminated with CRLF.
                    WDAlert.mensagem = msg + "\r\n";

                    // Every message shown in the alert window pauses the calling thread for 60 ms.
                    Thread.Sleep(60);
                }
            }
            // Runs whether or not the alert window is enabled, so the execution log always
            // receives the message.
            ObLogExecucao.AddMessage(msg);
        }

        /// <summary>
        /// Envia uma mensagem de Título para a Central de Execução
        /// </summary>
        /// <param name="msg"></param>
        public void SetTituloAlert(string msg)
        {
            // The text is wrapped in [tit] markers and sent with step -1.
            SetMensagemAlert("[tit]" + msg + "[tit]", -1);
        }
        /// <summary>
        /// Dispara o aviso de alerta para o usuário da Central de Execução
        /// </summary>
        /// <param name="msg"></param>
        public void DisparaWarning(string msg)
        {
            // Runs the modal warning through JanelaPrincipal.Executa and returns once that call
            // returns.
            JanelaPrincipal.Executa(() => MessageBox.Show(msg, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }

        /// <summary>
        /// Dispara uma questão para o usuário em tela sobre se a mensagem é verdadeira
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool DisparaQuestion(string msg)
        {
            DialogResult nResult = JanelaPrincipal.Executa(() => MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning));
            // Only an explicit Yes counts as true. No, or any other dialog result, gives false.
            if (nResult == DialogResult.Yes) return true;
            else return false;
        }
        /// <summary>
        /// Same routing as ExecuteQuery but without parameters, and without the early return when
        /// the web API is flagged as failed.
        /// </summary>
        public DataTable ExecuteQuery1(string query)
        {

            if (IsWebApi)
            {
                QuerySelectSatBO consultaSat = new QuerySelectSatBO
                {
                    Token = Parametros.TokenAcessoSAT,
                    IdEmpresa = Parametros.IdEmpresa,
                    Query = query
                };

                consultaSat = gerAPI.ExecutaConsulta<QuerySelectSatBO>("ExecuteQuery", consultaSat);
                // In web mode the table is returned only when the API reports success. Otherwise
                // the method falls through to null.
                if (consultaSat.Retorno.Sucesso) { return consultaSat.Dt; }
            }
            else 
            { 
                // In database mode gerDB's result is returned as it is.
                return gerDB.ExecuteQuery1(query); 
            }

            return null;
        }
        
        public DataTable ExecuteQuery(string query, Dictionary<string, object> parametros)
        {
            // Returns null at once when the web API is flagged as failed, in either mode.
            if (Parametros.FalhaConexaoWebApi) return null;
            if (IsWebApi)
            {
                // VerificaTabelasconf calls this with a null dictionary, which is then sent on as
                // Param.
                QuerySelectSatBO consultaSat = new QuerySelectSatBO
                {
                    Token = Parametros.TokenAcessoSAT,
                    IdEmpresa = Parametros.IdEmpresa,
                    Query = query,
                    Param = parametros
                };
                
                consultaSat = gerAPI.ExecutaConsulta<QuerySelectSatBO>("ExecuteQuery", consultaSat); 
                if (consultaSat.Retorno.Sucesso) { return consultaSat.Dt; }
            }
            else 
            { 
                return gerDB.ExecuteQuery(query, parametros); 
            }

            return null;
        }

        /// <summary>
        /// Returns the identity of the inserted row, or -1 when the web call does not report
        /// success.
        /// </summary>
        public int InsertReturnId(string query, Dictionary<string, object> parametros)
        {
            if (IsWebApi)
            {
                QuerySelectSatBO consultaSat = new QuerySelectSatBO
                {
                    Token = Parametros.TokenAcessoSAT,
                    IdEmpresa = Parametros.IdEmpresa,
                    Query = query + "; SELECT CAST(SCOPE_IDENTITY() as int)",
                    Param = parametros
                };
                
                consultaSat = gerAPI.ExecutaConsulta<QuerySelectSatBO>("ExecuteQuery", consultaSat);
                if (consultaSat.Retorno.Sucesso)
                {
                    return Convert.ToInt32(consultaSat.Dt.Rows[0][0]);
                }
            }
            else { return gerDB.InsertReturnId(query, parametros); }

            return -1;
        }

        public bool ExecuteComando(string query, Dictionary<string, object> parametros)
        {
            // The web path uses the same ExecuteQuery endpoint as reads and reports only the
            // success flag. The database path returns gerDB's result.
            if (IsWebApi)
            {
                QuerySelectSatBO consultaSat = new QuerySelectSatBO
                {
                    Token = Parametros.TokenAcessoSAT,
                    IdEmpresa = Parametros.IdEmpresa,
                    Query = query,
                    Param = parametros
                };

                consultaSat = gerAPI.ExecutaConsulta<QuerySelectSatBO>("ExecuteQuery", consultaSat);
                if (consultaSat.Retorno.Sucesso) return true;
            }
            else return gerDB.ExecuteComando(query, parametros);

            return false;
        }
        /// <summary>
        /// Creates the control tables, index and default configuration rows when they are missing.
        /// Each statement checks for existence first, so repeated runs change nothing that already
        /// exists.
        /// </summary>
        protected bool VerificaTabelasconf()
        {
            try
            {
                // For the FIREBIRD bank type nothing is created and the check reports success.
                if (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.FIREBIRD) return true;
                StringBuilder sqlVerificar = new StringBuilder();

                #region CRIAÇÃO DE TABELAS DE CONTROLE
                // The existence test looks up any column of the table by name in
                // INFORMATION_SCHEMA.columns.
                sqlVerificar.AppendLine(" if not exists (select * from INFORMATION_SCHEMA.columns ");
                sqlVerificar.AppendLine("     where table_name = 'SatConfiguracoes') ");
                sqlVerificar.AppendLine("     CREATE TABLE [dbo].[SatConfiguracoes]( ");
                sqlVerificar.AppendLine(" 	[IdConfiguracao] [int] IDENTITY(1,1) NOT NULL, ");
                sqlVerificar.AppendLine("     [IdEmpresa] [int] NOT NULL, ");
                sqlVerificar.AppendLine("     [Nome] [varchar](200) NULL, ");
                sqlVerificar.AppendLine(" 	[Configuracao] ");
                sqlVerificar.AppendLine("         [varchar](max) NULL ");
                sqlVerificar.AppendLine(" ) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]");

                // The statements run through ExecuteQuery, so in web mode a failed call returns
                // null instead of throwing, and verification still ends with true.
                DataTable dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                sqlVerificar.AppendLine(" if not exists(select * from INFORMATION_SCHEMA.columns ");
                sqlVerificar.AppendLine("     where table_name = 'SatImpressao') ");
                sqlVerificar.AppendLine("     CREATE TABLE [dbo].[SatImpressao]( ");
                sqlVerificar.AppendLine(" 	[CodUsuario] [numeric](5, 0) NOT NULL, ");
                sqlVerificar.AppendLine("     [Empresa] [numeric](2, 0) NOT NULL, ");
                sqlVerificar.AppendLine("     [Impressora] [varchar](100) NOT NULL, ");
                sqlVerificar.AppendLine(" CONSTRAINT[PK_SatImpressao] PRIMARY KEY CLUSTERED ");
                sqlVerificar.AppendLine(" ( ");
                sqlVerificar.AppendLine(" [CodUsuario] ASC, ");
                sqlVerificar.AppendLine(" [Empresa] ASC ");
                sqlVerificar.AppendLine(" )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ");
                sqlVerificar.AppendLine(" ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] ");
                sqlVerificar.AppendLine(" ) ON[PRIMARY] ");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                sqlVerificar.AppendLine("  if not exists(select * from INFORMATION_SCHEMA.columns ");
                sqlVerificar.AppendLine("     where table_name = 'SatTransacoes') ");
                sqlVerificar.AppendLine("     CREATE TABLE [dbo].[SatTransacoes]( ");
                sqlVerificar.AppendLine(" 	[Identificador] [int] IDENTITY(1,1) NOT NULL, ");
                sqlVerificar.AppendLine("     [XmlRequisicao] [varchar](max) NULL, ");
                sqlVerificar.AppendLine(" 	[XmlResposta] [varchar](max) NULL, ");
                sqlVerificar.AppendLine(" 	[Operacao] [int] NOT NULL, ");
                sqlVerificar.AppendLine("     [Status] [int] NOT NULL, ");
                sqlVerificar.AppendLine("     [NumeroSessao] [int] NULL, ");
                sqlVerificar.AppendLine(" 	[NumeroCupom] [int] NULL, ");
                sqlVerificar.AppendLine(" 	[CodControle] [int] NULL, ");
                sqlVerificar.AppendLine(" 	[IdEmpresa] [int] NULL, ");
                sqlVerificar.AppendLine(" 	[CodigoRetorno] [varchar](10) NULL, ");
                sqlVerificar.AppendLine(" 	[MensagemRetorno] [varchar](500) NULL, ");
                sqlVerificar.AppendLine(" 	[CodigoRetornoSEFAZ] [varchar](10) NULL, ");
                sqlVerificar.AppendLine(" 	[MensagemRetornoSEFAZ] [varchar](500) NULL, ");
                sqlVerificar.AppendLine(" 	[CodigoProximaEtapa] [varchar](10) NULL, ");
                sqlVerificar.AppendLine(" 	[MensagemProximaEtapa] [varchar](500) NULL, ");
                sqlVerificar.AppendLine(" 	[DataHoraCadastro] [datetime] NULL, ");
                sqlVerificar.AppendLine(" 	[DataHoraResposta] [datetime] NULL, ");
                sqlVerificar.AppendLine(" 	[NumEquipamento] varchar(50) Collate Latin1_General_CI_AS,");
                sqlVerificar.AppendLine("  CONSTRAINT[PK_Transacoes] PRIMARY KEY CLUSTERED ");
                sqlVerificar.AppendLine(" ( ");
                sqlVerificar.AppendLine("    [Identificador] ASC ");
                sqlVerificar.AppendLine(" )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, ");
                sqlVerificar.AppendLine(" IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] ");
                sqlVerificar.AppendLine(" ) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY] ");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                sqlVerificar.AppendLine("  if not exists(select * from INFORMATION_SCHEMA.columns ");
                sqlVerificar.AppendLine("     where table_name = 'SatTransacaoLog') ");
                sqlVerificar.AppendLine("     CREATE TABLE [dbo].[SatTransacaoLog](");
                sqlVerificar.AppendLine("     [Identificador] [int] IDENTITY(1,1) NOT NULL, ");
                sqlVerificar.AppendLine("     [IdEmpresa] [int] NOT NULL, ");
                sqlVerificar.AppendLine("     [CodControle] [int] NOT NULL, ");
                sqlVerificar.AppendLine("     [DataHoraRegistro] [datetime] NOT NULL,");
                sqlVerificar.AppendLine("     [NumEquipamento] [varchar](50) Collate Latin1_General_CI_AS,");
                sqlVerificar.AppendLine("     [Operacao] [int] NOT NULL,");
                sqlVerificar.AppendLine("     [DescricaoOperacao] [varchar](50) Collate Latin1_General_CI_AS,");
                sqlVerificar.AppendLine("     [Status] [int] NOT NULL,");
                sqlVerificar.AppendLine("     [NumCupom] [int],");
                sqlVerificar.AppendLine("     [CodRetorno] [varchar](50) Collate Latin1_General_CI_AS,");
                sqlVerificar.AppendLine("     [MensagemRetorno] [varchar](500) Collate Latin1_General_CI_AS, ");
                sqlVerificar.AppendLine("  CONSTRAINT [PK_SatTransaoLog] PRIMARY KEY CLUSTERED ([Identificador])) ");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                // Must run after the SatTransacaoLog creation above, since it indexes that table.
                // The index is created only when INDEXPROPERTY finds no index with this name.
                sqlVerificar.AppendLine("  IF INDEXPROPERTY(Object_ID('SatTransacaoLog'), 'SatTransacaoLog1', 'IndexId') is null");
                sqlVerificar.AppendLine("     CREATE NONCLUSTERED INDEX [SatTransacaoLog1] ON [dbo].[SatTransacaoLog](");
                sqlVerificar.AppendLine("       [CodControle] ASC,");
                sqlVerificar.AppendLine("       [DataHoraRegistro] ASC");
                sqlVerificar.AppendLine("     )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ");
                sqlVerificar.AppendLine("            ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 80) ON [PRIMARY]");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                // Default configuration rows are inserted per IdEmpresa, only when no row with
                // that Nome exists yet. IdEmpresa is concatenated into the statement text.
                sqlVerificar.AppendLine(" if not exists (SELECT [IdConfiguracao] ");
                sqlVerificar.AppendLine("       ,[IdEmpresa] ");
                sqlVerificar.AppendLine("       ,[Nome] ");
                sqlVerificar.AppendLine("       ,[Configuracao] ");
                sqlVerificar.AppendLine("   FROM [SatConfiguracoes] WHERE Nome = 'SAT' AND IdEmpresa = " + Parametros.IdEmpresa + ") ");
                sqlVerificar.AppendLine("     INSERT INTO SatConfiguracoes(IdEmpresa, Nome, Configuracao) ");
                sqlVerificar.Append("     VALUES(" + Parametros.IdEmpresa + ", 'SAT', '{\"NumeroAtivacao\":\"12345678\",\"TempoEspera\":\"1000\"");
                sqlVerificar.Append(",\"SistemaComunicador\":2,\"BancoIntegracao\":\"IXVINIA2003\",\"VerificaImpressao\":true,");
                sqlVerificar.Append("\"AlertaExecucao\":true,\"CNPJ_SH\":\"00000000000000\",");
                sqlVerificar.Append("\"NomeAplicativo\":\"SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT\",\"UF\":35}') ");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                sqlVerificar.AppendLine(" if not exists(SELECT [IdConfiguracao] ");
                sqlVerificar.AppendLine("       ,[IdEmpresa] ");
                sqlVerificar.AppendLine("       ,[Nome] ");
                sqlVerificar.AppendLine("       ,[Configuracao] ");
                sqlVerificar.AppendLine("   FROM [SatConfiguracoes] WHERE Nome = 'EMITENTE' AND IdEmpresa = " + Parametros.IdEmpresa + ") ");
                sqlVerificar.AppendLine("     INSERT INTO SatConfiguracoes(IdEmpresa, Nome, Configuracao) ");
                sqlVerificar.Append("  VALUES(" + Parametros.IdEmpresa + ", 'EMITENTE', '{\"CNPJ_CLI\":\"11111111111111\",\"IE\":\"000052619494\",");
                sqlVerificar.Append("\"IM\":\"\",\"RazaoSocial\":\"Empresa Teste\",\"NomeFantasia\":\"Empresa Teste Fantasia\",");
                sqlVerificar.Append("\"Endereco\":\"Rua de Testes\",\"Cidade\":\"Ribeirão Preto\",\"Telefone\":\"(16) 333333-33333\",");
                sqlVerificar.Append("\"Logo\":\"\"}') ");

                dataT = ExecuteQuery(sqlVerificar.ToString(), null);

                sqlVerificar.Clear();
                // Adds NumEquipamento to a SatTransacoes table that exists without that column. A
                // freshly created table already has it, so in that case this does nothing.
                sqlVerificar.AppendLine("if not exists(select * from INFORMATION_SCHEMA.columns");
                sqlVerificar.AppendLine("                where table_name = 'SatTransacoes'");
                sqlVerificar.AppendLine("                  and Column_Name = 'NumEquipamento')");
                sqlVerificar.AppendLine("  Alter Table SatTransacoes Add NumEquipamento varchar(50) Collate Latin1_General_CI_AS");
                dataT = ExecuteQuery(sqlVerificar.ToString(), null);
                #endregion CRIAÇÃO DE TABELAS DE CONTROLE

            }
            catch (Exception e)
            {
                // Any exception is logged and shown to the user, and verification reports false.
                log.Write("[verificaTabelasconf] FALHA-EXCECAO: ", e);
                DisparaWarning("[verificaTabelasconf] FALHA - Mensagem: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queues an end-to-end test request in SatTransacoes and marks the shared TesteFimAFim
        /// state as pending.
        /// </summary>
        public void InserirTesteFimAFim()
        {
            try
            {
                // Chooses the current-timestamp expression by bank type: getDate() for MSSQL, a
                // cast of 'Now' for any other.
                var sql = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";
                string strInsere = "Insert Into SatTransacoes(XmlRequisicao, Operacao, DataHoraCadastro, Status, IdEmpresa";
                // The equipment column and its parameter are added only when NumEquipamento is
                // set. Example, on MSSQL with no equipment number, the statement ends with
                // "values(@XmlRequisicao, '13', getDate(), 0, @Empresa)".
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento)) strInsere += ", NumEquipamento";
                strInsere += ") values(@XmlRequisicao, '13', " + sql + ", 0, @Empresa";
                if (!string.IsNullOrEmpty(Parametros.NumEquipamento)) strInsere += ", @Equipamento";
                strInsere += ")";

                Dictionary<string, object> param = new Dictionary<string, object>() {
                    { "@XmlRequisicao", string.Empty},
                    { "@Empresa", Parametros.IdEmpresa }
                };

                if (!string.IsNullOrEmpty(Parametros.NumEquipamento)) param.Add("@Equipamento", Parametros.NumEquipamento);
                // A web insert that reports no success (-1) stored no request, so none is awaited
                // and the test stays as it was.
                int idTeste = InsertReturnId(strInsere, param);
                if (idTeste == -1) return;
                // The new request id is stored before the status changes to Pendente, so the
                // pending test always refers to the row just inserted.
                TesteFimAFim.IdTeste = idTeste;
                //Dispara o Teste
                TesteFimAFim.Status = EnumStatusTeste.Pendente;
                TesteFimAFim.SatBloqueado = false;

                // Asks for the test outcome message to be shown.
                Parametros.ExibirMensagemTesteFimAFim = true;
                 
            }
            catch(Exception e)
            {
                // Failures are logged and shown as a warning but not rethrown, and the test state
                // is left as it was before the failing step.
                log.Write("[InsereRequisacaoTesteFimAFim] FALHA-EXCECAO: ", e);
                DisparaWarning("[InsereRequisicaoTesteFimAFim] Falha Teste Fim a Fim - Mensagem: " + e.Message);
            }            
        }

        /// <summary>
        /// Reads the EMITENTE configuration JSON for the current IdEmpresa into
        /// strConfiguracaoEmitente.
        /// </summary>
        private void ObtemConfiguracaoEmissor()
        {
            StringBuilder sqlConsulta = new StringBuilder();

            sqlConsulta.AppendLine("Select Configuracao from SatConfiguracoes ");
            sqlConsulta.AppendLine("Where Nome = 'EMITENTE' ");
            sqlConsulta.AppendLine($"  and IdEmpresa = {Parametros.IdEmpresa}");

            // Cleared first, so a null table or zero rows leaves it empty, and
            // DefineConfiguracaoEmitente then falls back to ConfiguracaoFactory.
            strConfiguracaoEmitente = string.Empty;
            // Uses ExecuteQuery1, which does not check the web API failure flag.
            DataTable DataT = ExecuteQuery1(sqlConsulta.ToString());
            if (DataT != null)
            {
                // Only the first row is read if several match.
                if (DataT.Rows.Count > 0)
                    strConfiguracaoEmitente = DataT.Rows[0]["Configuracao"].ToString();
            }
        }

        /// <summary>
        /// Logs against the request currently held in obRequisicao, which may be null.
        /// </summary>
        public bool RegistraLogTransacao(string descOperacao)
        {
            return RegistraLogTransacao(obRequisicao, descOperacao);
        }

        /// <summary>
        /// Inserts one SatTransacaoLog row and returns true only when the insert reports an id
        /// greater than zero.
        /// </summary>
        public bool RegistraLogTransacao(ObRequisicao requisicao, string descOperacao)
        {
            bool ret = false;
            try
            {
                // Same timestamp choice as InserirTesteFimAFim: getDate() for MSSQL, a cast of
                // 'Now' otherwise.
                string strComSQL = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "getDate()" : "Cast('Now' as timestamp)";
                StringBuilder strSql = new StringBuilder();
                Dictionary<string, object> par = new Dictionary<string, object>();
                strSql.AppendLine("Insert into SatTransacaoLog(IdEmpresa, CodControle, DataHoraRegistro, NumEquipamento,");
                strSql.AppendLine("          Operacao, DescricaoOperacao, Status, NumCupom, CodRetorno, MensagemRetorno)");
                strSql.AppendLine("                     values(@Empresa, @Controle, " + strComSQL + ", @Equipamento, @Operacao,");
                strSql.AppendLine("  @Descricao, @Status, @Cupom, @Retorno, @Mensagem) ");

                par.Add("@Empresa", Parametros.IdEmpresa);
                // NumEquipamento is always sent, even when empty, since the column list is fixed.
                par.Add("@Equipamento", Parametros.NumEquipamento);
                // descOperacao must not be null. Trim would throw here, and the catch below would
                // turn that into a false result.
                par.Add("@Descricao", descOperacao.Trim());
                if (requisicao != null)
                {
                    par.Add("@Controle", requisicao.CodControle);
                    par.Add("@Operacao", System.Convert.ToInt32(requisicao.Operacao));
                    par.Add("@Status", System.Convert.ToInt32(requisicao.Status));
                    par.Add("@Cupom", requisicao.NumeroCupom);
                    // Null return code and message are stored as empty strings, and both are
                    // trimmed otherwise.
                    par.Add("@Retorno", requisicao.CodigoRetorno != null ? requisicao.CodigoRetorno.Trim() : String.Empty);
                    par.Add("@Mensagem", requisicao.MensagemRetorno != null ? requisicao.MensagemRetorno.Trim() : String.Empty);
                }
                else
                {
                    // Without a request, every request field is stored as zero or empty, so the
                    // row carries only company, equipment, time and description.
                    par.Add("@Controle", 0);
                    par.Add("@Operacao", 0);
                    par.Add("@Status", 0);
                    par.Add("@Cupom", 0);
                    par.Add("@Retorno", string.Empty);
                    par.Add("@Mensagem", string.Empty);
                }

                ret = InsertReturnId(strSql.ToString(), par) > 0;
            }
            catch (Exception e)
            {
                // Failures are only logged, and the method returns false.
                log.Write("Falha ao registrar Log Transação", e);
            }

            return ret;
        }

    }
}
