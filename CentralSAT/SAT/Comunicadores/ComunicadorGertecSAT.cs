/*
 * Binds one native library to the abstract operations of FactoryComSAT, so the rest of the program
 * can drive the device through the base type without knowing which library sits behind it. Each
 * X-prefixed override forwards its arguments unchanged and in the same order to a static extern
 * entry point, then hands back the raw pointer the library returns. The externs are static, so
 * every instance of this class shares the single copy of the library that the runtime loads on
 * first use. The only added behaviour is a log line written before activation.
 */
using CentralSAT.Suporte;
using System;
using System.Runtime.InteropServices;


namespace CentralSAT.SAT.Comunicadores
{
    public class ComunicadorGertecSAT : FactoryComSAT
    {
        #region DLLImports
        /// <summary>
        /// All entry points share these settings. Because the path is relative, the
        /// SAT\DLLFabricante folder must be where the runtime looks for native libraries. A missing
        /// file shows up as DllNotFoundException on the first call, not at construction.
        /// ExactSpelling stops the runtime from trying A- or W-suffixed names, so each export must
        /// carry exactly the method name. Cdecl must match how the library exports its functions,
        /// or the stack is left unbalanced after each call.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConsultarSAT(int sessao);

        /// <summary>
        /// Strings go out as null-terminated ANSI text in the system code page, so characters
        /// outside that page are replaced before the library sees them. The returned IntPtr points
        /// into memory the library owns, and nothing in this class reads or releases it.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao,[MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String CNPJvalue, [MarshalAs(UnmanagedType.LPStr)]String assinaturaCNPJs);

        /// <summary>
        /// With no access modifier this extern is private, so callers reach it only through its X
        /// wrapper. The public externs above can be called directly.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr EnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String chave, [MarshalAs(UnmanagedType.LPStr)]String dadosCancelamento);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int numeroSessaoAConsultar);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConfigurarInterfaceDeRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        /// <summary>
        /// Because this extern is public, calling it directly skips the log line that XAtivaSAT
        /// writes. Its strings carry no MarshalAs, but CharSet.Ansi already sends them as ANSI
        /// pointers, the same as the other entry points.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AtivarSAT(int numeroSessao, int subComando,string codigoDeAtivacao, string CNPJ, int cUF);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr BloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Gertec_GERSAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]String NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]String ConfNovoCodigo);
        #endregion
        /// <summary>
        /// The constructor only passes the log to the base class and makes no library call, so
        /// constructing this type succeeds even when the native file is absent.
        /// </summary>
        public ComunicadorGertecSAT(LogFile log) : base(log)
        {
        }

        /// <summary>
        /// Each wrapper adds nothing beyond the forward, and arguments keep their positions:
        /// XConsultarNumeroSessao(12, code, 7) calls the library with 12 first and 7 last. The
        /// MarshalAs attributes on these managed parameters have no effect on the call; the extern
        /// declarations decide the marshalling.
        /// </summary>
        public override IntPtr XConsultarSAT(int sessao) { return ConsultarSAT(sessao); }
        public override IntPtr XTesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao,[MarshalAs(UnmanagedType.LPStr)]String dadosVenda){return TesteFimAFim(numeroSessao,codigoDeAtivacao,dadosVenda);}
        public override IntPtr XConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return ConsultarStatusOperacional(numeroSessao,codigoDeAtivacao); }
        public override IntPtr XAssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String CNPJvalue, [MarshalAs(UnmanagedType.LPStr)] String assinaturaCNPJs) { return AssociarAssinatura(numeroSessao,codigoDeAtivacao,CNPJvalue,assinaturaCNPJs); }
        public override IntPtr XEnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String dadosVenda) { return EnviarDadosVenda(numeroSessao, codigoDeAtivacao, dadosVenda); }
        public override IntPtr XCancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String chave, [MarshalAs(UnmanagedType.LPStr)]String dadosCancelamento) { return CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento); }
        public override IntPtr XConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int numeroSessaoAConsultar) { return ConsultarNumeroSessao(numeroSessao, codigoDeAtivacao, numeroSessaoAConsultar); }
        public override IntPtr XExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return ExtrairLogs(numeroSessao, codigoDeAtivacao); }
        /// <summary>
        /// The configuration text in dadosConf goes in as the third argument of the
        /// network-configuration entry point.
        /// </summary>
        public override IntPtr XConfiguraRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String dadosConf) { return ConfigurarInterfaceDeRede(numeroSessao, codigoDeAtivacao, dadosConf); }
        public override IntPtr XAtivaSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String CNPJ, int cUF)
        {
            // The log line is written before the native call, so the entry is recorded even if
            // loading the library or resolving the export throws.
            log.Write("ATIVA SAT GERTEC============================================");
            return AtivarSAT(numeroSessao, SubComando, codigoDeAtivacao, CNPJ, cUF);
        }
        
        public override IntPtr XBloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return BloquearSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XDesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao)  { return DesbloquearSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XAtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XTrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]String NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]String ConfNovoCodigo) { return TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, Opcao, NovoCodigo, ConfNovoCodigo); }
    }
}
