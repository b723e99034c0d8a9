/*
 * Base of the vendor communicators, declaring one virtual X* method per SAT command, each
 * returning IntPtr.Zero until a vendor class overrides it. FactoryComSAT derives from it and calls
 * these methods from its Get* wrappers. A subclass that skips an override compiles fine and simply
 * yields a zero pointer for that command. The signatures mirror the vendor DLL imports parameter
 * for parameter, so overrides can forward directly.
 */
using System.Runtime.InteropServices;

namespace CentralSAT.SAT.Comunicadores
{
	/// <summary>
	/// Abstract only to stop direct creation; it declares no abstract members, so every command has
	/// a default.
	/// </summary>
	public abstract class DllPadraoSAT
	{
		/// <summary>
		/// This zero pointer reaches FactoryComSAT.GetMensagemPTR the same way a real device reply
		/// would.
		/// </summary>
		public virtual System.IntPtr XConsultarSAT(int sessao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XTesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XAssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJvalue, [MarshalAs(UnmanagedType.LPStr)]string assinaturaCNPJs)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XEnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XCancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string chave, [MarshalAs(UnmanagedType.LPStr)]string dadosCancelamento)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int numeroSessaoAConsultar)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XConfiguraRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosConf)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XAtivaSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJ, int cUF)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XBloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XDesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XAtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return System.IntPtr.Zero;
		}

		public virtual System.IntPtr XTrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]string NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]string ConfNovoCodigo)
		{
			return System.IntPtr.Zero;
		}
	}
}
