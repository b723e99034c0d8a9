/*
 * Binds the Tanca vendor DLL's SAT commands through P/Invoke and exposes them as overrides of the
 * X* methods inherited from DllPadraoSAT. Because of this, the Get* wrappers in FactoryComSAT
 * reach this device without knowing which vendor is in use. Each override forwards its arguments
 * unchanged and in the same order to one native entry point, then returns the raw pointer the DLL
 * gives back. FactoryComSAT.GetInstancia creates this class when the configured system code is 1.
 * Strings cross into native code as NUL-terminated ANSI copies, and the Get* wrappers read the
 * returned pointer back as text.
 */
using System.Runtime.InteropServices;

namespace CentralSAT.SAT.Comunicadores
{
	public class ComunicadorTancaSAT : FactoryComSAT
	{
		/// <summary>
		/// The DLL is loaded on the first call to any of these entry points, not when the class is
		/// created. A missing DLL or export therefore surfaces at call time as DllNotFoundException
		/// or EntryPointNotFoundException, which the Get* wrappers catch and log. Cdecl must match
		/// how the DLL exports its functions, or the stack is left unbalanced after each call.
		/// </summary>
		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern System.IntPtr ConsultarSAT(int sessao);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern System.IntPtr TesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern System.IntPtr ConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern System.IntPtr AssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJvalue, [MarshalAs(UnmanagedType.LPStr)]string assinaturaCNPJs);

		/// <summary>
		/// From here on the imports are private, so outside code reaches them only through the X*
		/// overrides. The four imports above are public, so they can also be called directly,
		/// skipping the wrappers' logging and decoding.
		/// </summary>
		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr EnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string chave, [MarshalAs(UnmanagedType.LPStr)]string dadosCancelamento);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr ConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int numeroSessaoAConsultar);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr ExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr ConfigurarInterfaceDeRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda);

		/// <summary>
		/// SubComando comes before the activation code here, and cUF travels as an int; XAtivaSAT
		/// keeps exactly this order.
		/// </summary>
		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr AtivarSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJ, int cUF);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr BloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr DesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao);

		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr AtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao);

		/// <summary>
		/// Opcao, the new code and its confirmation are passed as given; nothing on this side
		/// compares NovoCodigo with ConfNovoCodigo.
		/// </summary>
		[DllImport("SAT\\DLLFabricante\\Tanca_SAT.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr TrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]string NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]string ConfNovoCodigo);
		
		/// <summary>
		/// Only forwards the log; the base constructor reads the activation number and application
		/// name from the configuration once, at this point.
		/// </summary>
		public ComunicadorTancaSAT(CentralSAT.Suporte.LogFile log) : base(log) { }

		/// <summary>
		/// Takes only the session number: no activation code is sent, unlike every other command in
		/// this class.
		/// </summary>
		public override System.IntPtr XConsultarSAT(int sessao)
		{
			return ConsultarSAT(sessao);
		}

		public override System.IntPtr XTesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda)
		{
			return TesteFimAFim(numeroSessao, codigoDeAtivacao,dadosVenda);
		}

		public override System.IntPtr XConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao);
		}

		public override System.IntPtr XAssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJvalue, [MarshalAs(UnmanagedType.LPStr)]string assinaturaCNPJs)
		{
			return AssociarAssinatura(numeroSessao, codigoDeAtivacao, CNPJvalue, assinaturaCNPJs);
		}

		/// <summary>
		/// The sale XML goes through verbatim; LPStr marshaling converts it to the system ANSI code
		/// page, so characters that page lacks can be replaced on the way.
		/// </summary>
		public override System.IntPtr XEnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosVenda)
		{
			return EnviarDadosVenda(numeroSessao, codigoDeAtivacao, dadosVenda);
		}

		public override System.IntPtr XCancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string chave, [MarshalAs(UnmanagedType.LPStr)]string dadosCancelamento)
		{
			return CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento);
		}

		/// <summary>
		/// numeroSessao identifies this call and numeroSessaoAConsultar the earlier one being asked
		/// about; GetConsultarNumeroSessao returns before reaching here when the latter is 0.
		/// </summary>
		public override System.IntPtr XConsultarNumeroSessao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int numeroSessaoAConsultar)
		{
			return ConsultarNumeroSessao(numeroSessao, codigoDeAtivacao, numeroSessaoAConsultar);
		}

		public override System.IntPtr XExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return ExtrairLogs(numeroSessao, codigoDeAtivacao);
		}

		/// <summary>
		/// Routes to ConfigurarInterfaceDeRede; dadosConf fills the third slot, which that import
		/// declares as dadosVenda.
		/// </summary>
		public override System.IntPtr XConfiguraRede(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string dadosConf)
		{
			return ConfigurarInterfaceDeRede(numeroSessao, codigoDeAtivacao, dadosConf);
		}

		public override System.IntPtr XAtivaSAT(int numeroSessao, int SubComando, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)]string CNPJ, int cUF)
		{
			return AtivarSAT(numeroSessao, SubComando, codigoDeAtivacao, CNPJ, cUF);
		}

		public override System.IntPtr XBloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return BloquearSAT(numeroSessao, codigoDeAtivacao);
		}

		public override System.IntPtr XDesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return DesbloquearSAT(numeroSessao, codigoDeAtivacao);
		}

		public override System.IntPtr XAtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao)
		{
			return AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao);
		}

		public override System.IntPtr XTrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)]string codigoDeAtivacao, int Opcao, [MarshalAs(UnmanagedType.LPStr)]string NovoCodigo, [MarshalAs(UnmanagedType.LPStr)]string ConfNovoCodigo)
		{
			return TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, Opcao, NovoCodigo, ConfNovoCodigo);
		}
	}
}
