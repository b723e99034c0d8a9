/*
 * Binds the vendor's native SAT library through P/Invoke and exposes each entry point as an
 * override of a FactoryComSAT member, so code holding the base type reaches this device without
 * knowing which library answers. Every override forwards its arguments unchanged to the matching
 * extern and returns the library's IntPtr as is. None of them reads, copies or frees what that
 * pointer refers to; that is left to the caller. XAtivaSAT is the one override that does more: it
 * writes a marker line to the log before calling the library. No state is kept here apart from the
 * log handed to the base constructor.
 */
using CentralSAT.Suporte;
using System;
using System.Runtime.InteropServices;

namespace CentralSAT.SAT.Comunicadores
{
    public class ComunicadorBematechSAT : FactoryComSAT
    {
        /// <summary>
        /// All externs share this relative library path, and the runtime loads the file when the
        /// first of them is called, so a missing or misplaced DLL shows up then as
        /// DllNotFoundException rather than when the class is constructed.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        public static extern IntPtr ConsultarSAT(int sessao);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        public static extern IntPtr TesteFimAFim(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        public static extern IntPtr ConsultarStatusOperacional(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        public static extern IntPtr AssociarAssinatura(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string CNPJvalue,
                                  [MarshalAs(UnmanagedType.LPStr)] string assinaturaCNPJs);

        /// <summary>
        /// The MarshalAs LPStr attributes make the runtime pass each string as a null-terminated
        /// ANSI copy, so characters outside the system code page may not reach the library
        /// unchanged.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr EnviarDadosVenda(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr CancelarUltimaVenda(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string chave,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosCancelamento);

        /// <summary>
        /// Takes two session numbers: the first identifies this call, while numeroSessaoAConsultar
        /// names the session to be looked up.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr ConsultarNumeroSessao(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  int numeroSessaoAConsultar);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr ExtrairLogs(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        /// <summary>
        /// Declared with a parameter called dadosVenda, but XConfiguraRede passes its dadosConf
        /// string in this slot; only position and type matter to the native call.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr ConfigurarInterfaceDeRede(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        /// <summary>
        /// Without MarshalAs the strings still go as ANSI pointers, since DllImport defaults to
        /// CharSet.Ansi; SubComando and cUF are plain ints passed by value.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        public static extern IntPtr AtivarSAT(int numeroSessao, int subComando,
                                  string codigoDeAtivacao, string CNPJ, int cUF);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr BloquearSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr DesbloquearSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr AtualizarSoftwareSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        /// <summary>
        /// NovoCodigo and ConfNovoCodigo are both forwarded as given. This class does not compare
        /// them, so any match check rests with the library.
        /// </summary>
        [DllImport(@"SAT\DLLFabricante\Bematech_SAT.dll")]
        private static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  int Opcao,
                                  [MarshalAs(UnmanagedType.LPStr)] string NovoCodigo,
                                  [MarshalAs(UnmanagedType.LPStr)] string ConfNovoCodigo);
        /// <summary>
        /// Only hands the log to FactoryComSAT; XAtivaSAT writes through the inherited log member.
        /// </summary>
        public ComunicadorBematechSAT(LogFile log) : base(log)
        {

        }

        /// <summary>
        /// The returned IntPtr is the library's raw result; interpreting or releasing it is up to
        /// whoever calls this, as with all the overrides below.
        /// </summary>
        public override IntPtr XConsultarSAT(int sessao)
        {
            return ConsultarSAT(sessao);
        }

        /// <summary>
        /// MarshalAs on these managed overrides has no effect on the call; the marshalling that
        /// counts is the one on the extern being forwarded to.
        /// </summary>
        public override IntPtr XTesteFimAFim(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosVenda)
        {
            return TesteFimAFim(numeroSessao, codigoDeAtivacao, dadosVenda);
        }

        public override IntPtr XConsultarStatusOperacional(int numeroSessao,
                                [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao)
        {
            return ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao);
        }

        public override IntPtr XAssociarAssinatura(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string CNPJvalue,
                                  [MarshalAs(UnmanagedType.LPStr)] string assinaturaCNPJs)
        {
            return AssociarAssinatura(numeroSessao, codigoDeAtivacao, CNPJvalue, assinaturaCNPJs);
        }

        public override IntPtr XEnviarDadosVenda(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosVenda)
        {
            return EnviarDadosVenda(numeroSessao, codigoDeAtivacao, dadosVenda);
        }

        /// <summary>
        /// chave and dadosCancelamento are forwarded in the extern's parameter order; since both
        /// are strings, swapping them would still compile.
        /// </summary>
        public override IntPtr XCancelarUltimaVenda(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string chave,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosCancelamento)
        {
            return CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento);
        }

        public override IntPtr XConsultarNumeroSessao(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  int numeroSessaoAConsultar)
        {
            return ConsultarNumeroSessao(numeroSessao, codigoDeAtivacao, numeroSessaoAConsultar);
        }

        public override IntPtr XExtrairLogs(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao)
        {
            return ExtrairLogs(numeroSessao, codigoDeAtivacao);
        }

        /// <summary>
        /// Named XConfiguraRede but calls ConfigurarInterfaceDeRede, forwarding dadosConf as that
        /// extern's third string.
        /// </summary>
        public override IntPtr XConfiguraRede(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                  [MarshalAs(UnmanagedType.LPStr)] string dadosConf)
        {
            return ConfigurarInterfaceDeRede(numeroSessao, codigoDeAtivacao, dadosConf);
        }

        public override IntPtr XAtivaSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                             [MarshalAs(UnmanagedType.LPStr)] string CNPJ, int cUF)
        {
            // The marker line is written before the native call, so it appears in the log even
            // when the call itself throws or blocks.
            log.Write("ATIVA SAT BEMATECH ============================================");
            return AtivarSAT(numeroSessao, SubComando, codigoDeAtivacao, CNPJ, cUF);
        }

        public override IntPtr XBloquearSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao)
        {
            return BloquearSAT(numeroSessao, codigoDeAtivacao);
        }

        public override IntPtr XDesbloquearSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao)
        {
            return DesbloquearSAT(numeroSessao, codigoDeAtivacao);
        }

        public override IntPtr XAtualizarSoftwareSAT(int numeroSessao,
                                  [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao)
        {
            return AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao);
        }

        /// <summary>
        /// Opcao is passed through unchecked; its allowed values are whatever the library accepts.
        /// </summary>
        public override IntPtr XTrocarCodigoDeAtivacao(int numeroSessao,
                                      [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao,
                                      int Opcao,
                                      [MarshalAs(UnmanagedType.LPStr)] string NovoCodigo,
                                      [MarshalAs(UnmanagedType.LPStr)] string ConfNovoCodigo)
        {
            return TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, Opcao, NovoCodigo, ConfNovoCodigo);
        }
    }
}
