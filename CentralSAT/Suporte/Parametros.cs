/*
 * Loads the application's settings from a tagged text file into static fields, decrypts the
 * database connection values when the file says they are encrypted, and builds an access token
 * tied to the machine's hardware. Constructing a Parametros reads the file and fills the statics,
 * and SalvarParametros writes them back in the same tag format with the connection values
 * encrypted, so the two must agree on tag names. SetConfiguracaoSAT and SetConfiguracaoEmitente
 * store device and issuer settings in shared static properties. All state is static, so every
 * instance and caller sees one shared set of values.
 */
using System;
using System.Linq;
using Utils.Criptografia;
using System.Text;
using System.Security.Cryptography;
using System.Management;

namespace CentralSAT.Suporte
{
    public class Parametros
    {
        #region Variables
        /// <summary>
        /// Relative path, so it is resolved against the process's current directory, not the
        /// executable's folder; the constructor and SalvarParametros both use it.
        /// </summary>
        public static readonly string EnderecoParam = "..\\parametros.conf";
        public static string EnderecoLog = "..\\Log\\CentralSAT_";
        /// <summary>
        /// Same key for TDES.Decrypt in the constructor and TDES.Encrypt in SalvarParametros; a
        /// saved file can only be read back while both use this value.
        /// </summary>
        public static string ChavePrivada = "<CHAVE_PRIVADA>";

        /// <summary>
        /// These four hold plain text once the constructor has finished, even when the file stores
        /// them encrypted.
        /// </summary>
        public static string EnderecoBanco;
        public static string UsuarioBanco;
        public static string SenhaBanco;
        public static string InicialBanco;

        public static string ObservacaoFixa = null;
        public static bool ForcaAdicaoIPI = false;
        /// <summary>
        /// Stays 0 until the constructor runs, which substitutes 4000 when the tag is empty.
        /// </summary>
        public static int MAXIMO_REQUISICAO_ETAPA = 0;
        public static int TEMPO_PROXIMA_ETAPA = 0;
        public static bool AtivaTail = false;

        /// <summary>
        /// Set to true only as the last step of a constructor run that threw nothing, so false
        /// means the settings may be partly loaded.
        /// </summary>
        public static bool Inicializado = false;

        public static bool DetalheCondPagamento = false;
        public static bool DetalheCliente = false;

        public static bool IsDesenvolvimento = false;
        /// <summary>
        /// Reflects the file only briefly: the constructor clears it after decrypting, and
        /// SalvarParametros sets it true again when it writes encrypted values.
        /// </summary>
        public static bool IsCriptografado = false;
        public static int IdEmpresa = 0;

        public static string NumEquipamento;
        public static string VersaoLayoutSat;
        public static string ModeloImpressao = "..\\Modelos\\CupomFiscal.repx";
        public static string EnderecoPDF = "..\\Modelos\\CupomFiscal.pdf";

        /// <summary>
        /// Overwritten by the file's value on load, with 5 used when the tag is empty.
        /// </summary>
        public static int MaxTentativasBanco = 5; //Máximo de tentativas no banco
        public static string TokenAcessoSAT = ""; //Token para acesso a api

        public static int TipoSistema = 0; //Valores de EnumTipoSistema

        public enum EnumTipoSistema
        {
            SEM_SISTEMA = 0,
            SISTEMA_IXVINIA2003 = 1,
            SISTEMA_RSYSWEB = 2,
        }

        public static int TipoBanco = 0; //Valores de EnumTipoBanco

        public enum EnumTipoBanco
        {
            MSSQL = 0,
            FIREBIRD = 1,
        }

        public static string EnderecoAPI = "";

        /// <summary>
        /// Keeps the raw object passed to SetConfiguracaoSAT alongside the typed copy built from
        /// it.
        /// </summary>
        public static dynamic DynConfiguracaoSAT { get; private set; }
        public static ConfiguracaoAparelho ConfiguracaoSAT { get; private set; }
        public static ConfiguracaoEmitente ConfiguracaoEmitente { get; private set; }

        public static bool FalhaConexaoWebApi = false;
        public static string MensagemFalhaConexaoWebApi = "";
        public static bool ExibirMensagemTesteFimAFim = true;

        #endregion

        #region Inicializações

        /// <summary>
        /// Member reads on the dynamic object are bound at runtime, so a value whose type does not
        /// convert to the target property fails only when this runs; the raw object is stored
        /// first, so after such a failure DynConfiguracaoSAT holds the new object while
        /// ConfiguracaoSAT keeps the previous one.
        /// </summary>
        public static void SetConfiguracaoSAT(dynamic configuracao)
        {
            DynConfiguracaoSAT = configuracao;

            ConfiguracaoSAT = new ConfiguracaoAparelho
            {
                NumeroAtivacao = DynConfiguracaoSAT.NumeroAtivacao,
                TempoEspera = DynConfiguracaoSAT.TempoEspera,
                SistemaComunicador = DynConfiguracaoSAT.SistemaComunicador,
                BancoIntegracao = DynConfiguracaoSAT.BancoIntegracao,
                VerificaImpressao = DynConfiguracaoSAT.VerificaImpressao,
                AlertaExecucao = DynConfiguracaoSAT.AlertaExecucao,
                CNPJ_SH = DynConfiguracaoSAT.CNPJ_SH,
                NomeAplicativo = DynConfiguracaoSAT.NomeAplicativo,
                UF = DynConfiguracaoSAT.UF
            };
        }

        public static void SetConfiguracaoEmitente(ConfiguracaoEmitente configEmitente)
        {
            ConfiguracaoEmitente = configEmitente;
        }

        /// <summary>
        /// The instance carries no data of its own; creating it is how the statics get loaded, and
        /// any exception inside is logged rather than thrown to the caller.
        /// </summary>
        public Parametros()
        {
            try
            {
                // A missing file shows a warning and then throws, which lands in the catch below,
                // so the constructor returns with Inicializado still false.
                if (!System.IO.File.Exists(EnderecoParam))
                {
                    System.Windows.Forms.MessageBox.Show("Não foi encontrado o arquivo de configuração 'parametros.conf' na pasta raiz da aplicação, por favor verifique", "Atenção",
                                                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    throw new Exception("Arquivo de parametro não encontrado");
                }

                //Carrega arquivo de configurações
                string arqFileText = System.IO.File.ReadAllText(EnderecoParam);
                //Cria instancia de string manipulation
                Cortes strManip = new Cortes(arqFileText);

                /* TIME TAIL PARA REPLICAÇÃO */
                string troca = strManip.ExtraiDado2("[AtivaTail]", "[/AtivaTail]", true);
                // An empty result falls back to false; Convert.ToBoolean accepts "True" or "false"
                // in any case, while other text throws and aborts every read after this one,
                // including decryption and the token.
                if (troca == "")
                {
                    troca = "false";
                }
                AtivaTail = Convert.ToBoolean(troca);

                /* MAXIMO_REQUISICAO_ETAPA */
                troca = strManip.ExtraiDado2("[MAXIMO_REQUISICAO_ETAPA]", "[/MAXIMO_REQUISICAO_ETAPA]", true);
                if (troca == "")
                {
                    // Default of 4000 when the tag is empty; non-numeric text throws and stops the
                    // rest of the load.
                    troca = "4000";
                }
                MAXIMO_REQUISICAO_ETAPA = Convert.ToInt32(troca);

                /* TEMPO_PROXIMA_ETAPA */
                troca = strManip.ExtraiDado2("[TEMPO_PROXIMA_ETAPA]", "[/TEMPO_PROXIMA_ETAPA]", true);
                if (troca == "")
                {
                    troca = "4000";
                }

                TEMPO_PROXIMA_ETAPA = Convert.ToInt32(troca);

                //Conexão com Banco de Dados
                EnderecoBanco = strManip.ExtraiDado2("[EnderecoBanco]", "[/EnderecoBanco]", true);
                // Read as stored; if the file is marked encrypted these are still ciphertext until
                // the decryption step below.
                UsuarioBanco = strManip.ExtraiDado2("[UsuarioBanco]", "[/UsuarioBanco]", true);
                SenhaBanco = strManip.ExtraiDado2("[SenhaBanco]", "[/SenhaBanco]", true);
                InicialBanco = strManip.ExtraiDado2("[InicialBanco]", "[/InicialBanco]", true);

                /* IdEmpresa */
                troca = strManip.ExtraiDado2("[IdEmpresa]", "[/IdEmpresa]", true);
                if (troca == "") troca = "0";
                IdEmpresa = Convert.ToInt32(troca);

                /* NumEquipamento */
                NumEquipamento = strManip.ExtraiDado2("[NumEquipamento]", "[/NumEquipamento]", true);

                /* VersaoLayoutSat */
                VersaoLayoutSat = strManip.ExtraiDado2("[VersaoLayoutSat]", "[/VersaoLayoutSat]", true);

                /* ModeloImpressao: a missing or empty tag keeps the default template */
                troca = strManip.ExtraiDado2("[ModeloImpressao]", "[/ModeloImpressao]", true);
                if (troca != "") ModeloImpressao = troca;

                /* MaxTentativasBanco */
                troca = strManip.ExtraiDado2("[MaxTentativasBanco]", "[/MaxTentativasBanco]", true);
                if (troca == "")
                {
                    troca = "5";
                }
                MaxTentativasBanco = Convert.ToInt32(troca);

                /* TipoSistema */
                troca = strManip.ExtraiDado2("[TipoSistema]", "[/TipoSistema]", true);
                if (troca == "") troca = "0";
                TipoSistema = Convert.ToInt32(troca);

                /* EnderecoAPI */
                EnderecoAPI = strManip.ExtraiDado2("[EnderecoAPI]", "[/EnderecoAPI]", true);

                /* DetalheCondPagamento */
                troca = strManip.ExtraiDado2("[DetalheCondPagamento]", "[/DetalheCondPagamento]", true);
                if (troca == "") troca = "false";
                DetalheCondPagamento = Convert.ToBoolean(troca);

                /* TipoBanco */
                troca = strManip.ExtraiDado2("[TipoBanco]", "[/TipoBanco]", true);
                if (troca == "") troca = "0";
                TipoBanco = Convert.ToInt32(troca);

                /* ObservacaoFixa */
                troca = strManip.ExtraiDado2("[ObservacaoFixa]", "[/ObservacaoFixa]", true);
                // Empty text is stored as null so callers can test for null; SalvarParametros
                // writes null as an empty tag, which reads back as null again.
                if (String.IsNullOrEmpty(troca))
                    ObservacaoFixa = null;
                else
                    ObservacaoFixa = troca;

                /* ForcaAdicaoIPI */
                troca = strManip.ExtraiDado2("[ForcaAdicaoIPI]", "[/ForcaAdicaoIPI]", true);
                if (troca == "") troca = "false";
                ForcaAdicaoIPI = Convert.ToBoolean(troca);

                /* DetalheCliente */
                troca = strManip.ExtraiDado2("[DetalheCliente]", "[/DetalheCliente]", true);
                if (troca == "") troca = "false";
                DetalheCliente = Convert.ToBoolean(troca);

                troca = strManip.ExtraiDado2("[Desenvolvimento]", "[/Desenvolvimento]", true);
                if (troca == "") troca = "false";
                IsDesenvolvimento = Convert.ToBoolean(troca);

                troca = strManip.ExtraiDado2("[Criptografado]", "[/Criptografado]", true);
                if (troca == "") troca = "false";
                IsCriptografado = Convert.ToBoolean(troca);

                //Verifica se esta criptografado e descriptografa valores
                if (IsCriptografado)
                {
                    // Decryption must wait until the Criptografado tag has been read; the result
                    // replaces the ciphertext in the same static fields.
                    EnderecoBanco = TDES.Decrypt(EnderecoBanco, ChavePrivada);
                    UsuarioBanco = TDES.Decrypt(UsuarioBanco, ChavePrivada);
                    SenhaBanco = TDES.Decrypt(SenhaBanco, ChavePrivada);
                    InicialBanco = TDES.Decrypt(InicialBanco, ChavePrivada);
                    // Cleared so the flag matches the plain-text values now in memory.
                    IsCriptografado = false;
                }

                //Gera token para acessar a api
                TokenAcessoSAT = GeraTokenAcessoSAT();

                //Atualiza Inicializado
                Inicializado = true;

            }
            catch (Exception ex)
            {
                // Logs the exception and swallows it, so callers must check Inicializado to know
                // whether the load finished.
                LogFile lg = new LogFile(Parametros.EnderecoLog);
                lg.Write("FALHOU PARAMETROS", ex);
                lg.Fechar();
            }
        }

        /// <summary>
        /// Rewrites the whole settings file from the current static values and returns false, after
        /// showing a warning, if any step throws.
        /// </summary>
        public static bool SalvarParametros()
        {
            try
            {
                //Critografa Senha (only in the file: the static fields keep the plain text the
                //connections use)
                string enderecoBanco = TDES.Encrypt(EnderecoBanco, ChavePrivada);
                string usuarioBanco = TDES.Encrypt(UsuarioBanco, ChavePrivada);
                string senhaBanco = TDES.Encrypt(SenhaBanco, ChavePrivada);
                string inicialBanco = TDES.Encrypt(InicialBanco, ChavePrivada);
                // Set so the written Criptografado tag tells the next load to decrypt the four
                // connection values.
                IsCriptografado = true;

                //Gera arquivo texto de configuração
                string conf = "[AtivaTail]" + AtivaTail.ToString() + "[/AtivaTail]\r\n";

                conf += String.Format("[MAXIMO_REQUISICAO_ETAPA]{0}[/MAXIMO_REQUISICAO_ETAPA]\r\n", MAXIMO_REQUISICAO_ETAPA);
                conf += String.Format("[TEMPO_PROXIMA_ETAPA]{0}[/TEMPO_PROXIMA_ETAPA]\r\n", TEMPO_PROXIMA_ETAPA);

                conf += "[EnderecoBanco]" + enderecoBanco + "[/EnderecoBanco]\r\n";
                conf += "[UsuarioBanco]" + usuarioBanco + "[/UsuarioBanco]\r\n";
                conf += "[SenhaBanco]" + senhaBanco + "[/SenhaBanco]\r\n";
                conf += "[InicialBanco]" + inicialBanco + "[/InicialBanco]\r\n";
                conf += "[IdEmpresa]" + IdEmpresa + "[/IdEmpresa]\r\n";
                conf += "[NumEquipamento]" + NumEquipamento + "[/NumEquipamento]\r\n";
                conf += "[VersaoLayoutSat]" + VersaoLayoutSat + "[/VersaoLayoutSat]\r\n";
                conf += "[ModeloImpressao]" + ModeloImpressao + "[/ModeloImpressao]\r\n";

                conf += String.Format("[MaxTentativasBanco]{0}[/MaxTentativasBanco]\r\n", MaxTentativasBanco);
                conf += String.Format("[TipoSistema]{0}[/TipoSistema]\r\n", TipoSistema);
                conf += "[EnderecoAPI]" + EnderecoAPI + "[/EnderecoAPI]\r\n";
                conf += String.Format("[DetalheCondPagamento]{0}[/DetalheCondPagamento]\r\n", DetalheCondPagamento);
                conf += String.Format("[TipoBanco]{0}[/TipoBanco]\r\n", TipoBanco);
                conf += "[ObservacaoFixa]" + ObservacaoFixa + "[/ObservacaoFixa]\r\n";

                conf += String.Format("[ForcaAdicaoIPI]{0}[/ForcaAdicaoIPI]\r\n", ForcaAdicaoIPI);

                conf += String.Format("[DetalheCliente]{0}[/DetalheCliente]\r\n", DetalheCliente);

                conf += String.Format("[Desenvolvimento]{0}[/Desenvolvimento]\r\n", IsDesenvolvimento);
                conf += String.Format("[Criptografado]{0}[/Criptografado]\r\n", IsCriptografado);

                // WriteAllText replaces the file entirely, so only the tags built above survive;
                // anything else in the file is lost.
                System.IO.File.WriteAllText(EnderecoParam, conf);
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Falha na gravação dos paremtros: \r\n" + ex.Message, "Atenção",
                                                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
        }
        #endregion

        #region Tratamentos de Objetos

        public static double ToDouble(object d, LogFile log)
        {
            string sNum;
            double num;
            try
            {
                sNum = Convert.ToString(d);
                if (sNum == " " || sNum == "") { sNum = "0"; }
                num = Convert.ToDouble(sNum);
            }
            catch (Exception ex)
            {
                log.Write("FALHA PASSANDO VALOR PARA DOUBLE[" + d + "]", ex);
                num = -1;
            }
            return num;
        }
        #endregion

        #region Token Configuração

        /// <summary>
        /// Builds "Sat-" plus the processor id, the concatenated volume serials and the first
        /// IP-enabled MAC, separated by hyphens, then returns the MD5 of that text as 32 lowercase
        /// hex characters.
        /// </summary>
        private static string GeraTokenAcessoSAT()
        {
            string tokenAcesso = "Sat";

            //Pega id do processador
            ManagementClass mc = new ManagementClass("win32_processor");
            ManagementObjectCollection moc = mc.GetInstances();
            String id = String.Empty;
            // Only the first processor is used, thanks to the break.
            foreach (ManagementObject mo in moc)
            {
                // If the property value is null, ToString throws here; the exception reaches the
                // constructor's catch and leaves Inicializado false.
                id = mo.Properties["processorID"].Value.ToString();
                break;
            }

            tokenAcesso += "-" + id;

            //Pega volume serial
            ManagementClass dsk = new ManagementClass("Win32_LogicalDisk");
            ManagementObjectCollection drivecol = dsk.GetInstances();
            string xvolSerial;
            xvolSerial = "";
            foreach (ManagementObject dsk2 in drivecol)
            {
                // Serials are joined with no separator, and a drive with no serial adds nothing
                // because Convert.ToString of null gives an empty string; adding or removing a
                // drive changes the token.
                xvolSerial = xvolSerial + Convert.ToString(dsk2["VolumeSerialNumber"]);
            }

            tokenAcesso += "-" + xvolSerial;

            //Pega MAC fisico
            ManagementClass mc3 = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc3 = mc3.GetInstances();
            String MACADDRESS = string.Empty;
            foreach (ManagementObject mo in moc3)
            {
                // Keeps the first adapter with IPEnabled true and ignores the rest, but every
                // adapter object is still disposed.
                if (MACADDRESS == string.Empty)
                {
                    if ((bool)mo["IPEnabled"] == true) MACADDRESS = mo["MacAddress"].ToString();
                }
                mo.Dispose();
            }

            tokenAcesso += "-" + MACADDRESS;

            //Realiza MD5 DO token
            using (MD5 md5Hash = MD5.Create())
            {
                tokenAcesso = GetMd5Hash(md5Hash, tokenAcesso);
            }

            return tokenAcesso;
        }

        /// <summary>
        /// An MD5 digest is 16 bytes, so the result is always 32 characters.
        /// </summary>
        private static string GetMd5Hash(MD5 md5Hash, string input)
        {

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase digits per byte, e.g. 10 becomes "0a" and 255 becomes
                // "ff", so leading zeros are kept.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        #endregion

        #region Metodos
        /// <summary>
        /// True only when TipoSistema equals 2, the SISTEMA_RSYSWEB value; any other number,
        /// including ones outside the enum, gives false.
        /// </summary>
        public static bool IsWebApi()
        {
            if (TipoSistema == (int)EnumTipoSistema.SISTEMA_RSYSWEB)
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Typed snapshot of the device settings, filled only by SetConfiguracaoSAT from the dynamic
    /// configuration object.
    /// </summary>
    public class ConfiguracaoAparelho
    {
        public string NumeroAtivacao { get; set; }

        /// <summary>
        /// Kept as a string, so any numeric parsing falls to the code that reads it.
        /// </summary>
        public string TempoEspera { get; set; }

        public int SistemaComunicador { get; set; }

        public string BancoIntegracao { get; set; }

        public bool VerificaImpressao { get; set; }

        public bool AlertaExecucao { get; set; }

        public string CNPJ_SH { get; set; }

        public string NomeAplicativo { get; set; }

        /// <summary>
        /// Held as an int, so the dynamic source must supply a value convertible to int or
        /// SetConfiguracaoSAT throws.
        /// </summary>
        public int UF { get; set; }
    }
}
