/*
 * Connects the library file named in its DllImport attributes to the operations FactoryComSAT
 * declares, so code holding the base type switches to this library simply by being given this
 * class. Every X override is a one-line forward of its arguments, unchanged and in order, to a
 * static extern with the same export name, and it returns the library's raw pointer as is. Each
 * extern names its own file, so this class and ComunicadorGertecSAT bind to separate libraries
 * even though their export names match. Only activation writes a log line before calling into the
 * library.
 */
using CentralSAT.Suporte;
using System;
using System.Runtime.InteropServices;

namespace CentralSAT.SAT.Comunicadores
{
    public class ComunicadorHomologacaoSefazSP_SAT : FactoryComSAT
    {
        #region DLLImportas
        /// <summary>
        /// These attribute settings repeat on every entry point. The relative path must resolve
        /// from where the runtime searches for native libraries, and the file is loaded lazily: a
        /// missing file raises DllNotFoundException on the first call, and a missing export raises
        /// EntryPointNotFoundException. ExactSpelling means no suffixed name variants are tried.
        /// The Cdecl convention has to match the library, or the stack is left unbalanced.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConsultarSAT(int sessao);

        /// <summary>
        /// Strings are marshalled as null-terminated ANSI text in the system code page, so
        /// characters that page cannot represent are substituted. The IntPtr result refers to
        /// memory the library owns; this class neither converts it to a string nor frees it.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String CNPJvalue, [MarshalAs(UnmanagedType.LPStr)]String assinaturaCNPJs);

        /// <summary>
        /// From here on the externs have no access modifier, so they stay private and are called
        /// only through the matching X override.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr EnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String chave, [MarshalAs(UnmanagedType.LPStr)]String dadosCancelamento);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int numeroSessaoAConsultar);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConfigurarInterfaceDeRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda);

        /// <summary>
        /// This extern is public, so a direct call bypasses the log entry written in XAtivaSAT. Its
        /// string parameters lack MarshalAs, yet CharSet.Ansi gives them the same ANSI marshalling
        /// as the others.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AtivarSAT(int numeroSessao, int subComando, string codigoDeAtivacao, string CNPJ, int cUF);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr BloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\HomologacaoSefazSP_SAT.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]String NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]String ConfNovoCodigo);
        #endregion

        /// <summary>
        /// The constructor just hands the log to FactoryComSAT and touches no native code, so
        /// creating an instance cannot fail on a missing library file.
        /// </summary>
        public ComunicadorHomologacaoSefazSP_SAT(LogFile log) : base(log)
        {
        }

        /// <summary>
        /// The overrides only forward, keeping argument order. For example,
        /// XTrocarCodigoDeAtivacao(3, code, 1, novo, conf) reaches the library with 3 as the
        /// session, 1 as Opcao, and the two new-code strings in the last two slots. MarshalAs on
        /// these managed parameters does not alter marshalling; only the extern signatures govern
        /// it.
        /// </summary>
        public override IntPtr XConsultarSAT(int sessao) { return ConsultarSAT(sessao); }
        public override IntPtr XTesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String dadosVenda) { return TesteFimAFim(numeroSessao,codigoDeAtivacao,dadosVenda); }
        public override IntPtr XConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return ConsultarStatusOperacional(numeroSessao,codigoDeAtivacao); }
        public override IntPtr XAssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String CNPJvalue, [MarshalAs(UnmanagedType.LPStr)] String assinaturaCNPJs) { return AssociarAssinatura(numeroSessao,codigoDeAtivacao,CNPJvalue,assinaturaCNPJs); }
        public override IntPtr XEnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String dadosVenda) { return EnviarDadosVenda(numeroSessao, codigoDeAtivacao, dadosVenda); }
        public override IntPtr XCancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]String chave, [MarshalAs(UnmanagedType.LPStr)]String dadosCancelamento) { return CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento); }
        public override IntPtr XConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int numeroSessaoAConsultar) { return ConsultarNumeroSessao(numeroSessao, codigoDeAtivacao, numeroSessaoAConsultar); }
        public override IntPtr XExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return ExtrairLogs(numeroSessao, codigoDeAtivacao); }
        /// <summary>
        /// dadosConf is passed in the third position, which the extern declares under the name
        /// dadosVenda; the native call sees only the position.
        /// </summary>
        public override IntPtr XConfiguraRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String dadosConf) { return ConfigurarInterfaceDeRede(numeroSessao, codigoDeAtivacao, dadosConf); }
     
        public override IntPtr XAtivaSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)] String codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] String CNPJ, int cUF)
        {
            // The log line is written ahead of the native call, so it is recorded even when the
            // call throws because the library or its export cannot be found.
            log.Write("ATIVA SAT HomologacaoSefazSP============================================");
            return AtivarSAT(numeroSessao, SubComando, codigoDeAtivacao, CNPJ, cUF);
        }
        
        public override IntPtr XBloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return BloquearSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XDesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return DesbloquearSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XAtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao) { return AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao); }
        public override IntPtr XTrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]String codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]String NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]String ConfNovoCodigo) { return TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, Opcao, NovoCodigo, ConfNovoCodigo); }
    }
}
