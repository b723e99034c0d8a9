/*
 * Picks a vendor communicator from a numeric system code and wraps each SAT command in a method
 * that sends it, turns the native reply into text and hands it to a shared RetornoSAT for
 * decoding. The Get* methods all follow one path: call the matching X* override with the session
 * number and the activation number captured at construction, then read the pointer through
 * GetMensagemPTR. They return true only when DecodificaRetorno accepts the reply. Exceptions on
 * that path are logged and turned into false, so callers see failure only as a false result plus a
 * log line.
 */
using static CentralSAT.Suporte.Parametros;

namespace CentralSAT.SAT.Comunicadores
{
	public abstract class FactoryComSAT : DllPadraoSAT
	{
		/// <summary>
		/// Values of SistemaComunicador in the SAT configuration, starting at 1; GetInstancia picks
		/// the driver by them.
		/// </summary>
		public enum CodSistema
		{
			SISTEMA_TANCA = 1,
			SISTEMA_GERTEC,
			SISTEMA_BEMATECH,
			SISTEMA_HOMOLOGACAOSEFAZSP
		}

		/// <summary>
		/// Read once in the constructor and sent as the activation code with every command except
		/// ConsultarSAT.
		/// </summary>
		private readonly string NumeroAtivacao;
		/// <summary>
		/// Null when reading NomeAplicativo from the configuration throws.
		/// </summary>
		private readonly string constNomeAplicativo;
		/// <summary>
		/// Public and shared by every Get* call on this instance; each reply is handed to this same
		/// object in turn.
		/// </summary>
		public RetornoSAT retornoSAT;
		protected CentralSAT.Suporte.LogFile log;

		protected FactoryComSAT(CentralSAT.Suporte.LogFile log)
		{
			string nomeAplicativo = null;
			// Only the application-name read is guarded, so its failure leaves the name null. A
			// failure reading NumeroAtivacao is not caught and escapes the constructor, and with
			// it GetInstancia.
			try
			{
				nomeAplicativo = ConfiguracaoSAT.NomeAplicativo;
			}
			catch { }

			NumeroAtivacao = ConfiguracaoSAT.NumeroAtivacao;
			constNomeAplicativo = nomeAplicativo;
			retornoSAT = new RetornoSAT();
			this.log = log;
		}

		/// <summary>
		/// Maps the configured code to a vendor class: 1 Tanca, 2 Gertec, 3 Bematech, 4 SEFAZ-SP
		/// homologation. For example, 3 logs the BEMATECH line and returns a new
		/// ComunicadorBematechSAT. Any other value, such as 0, is logged and raises
		/// ArgumentException, which the caller must handle. Each call builds a fresh instance.
		/// </summary>
		public static FactoryComSAT GetInstancia(int idSistema, CentralSAT.Suporte.LogFile log)
		{
			switch (idSistema)
			{
				case (int)CodSistema.SISTEMA_TANCA:
					log.Write("UTILIZANDO SISTEMA [TANCA]");
					return new ComunicadorTancaSAT(log);

				case (int)CodSistema.SISTEMA_GERTEC:
					log.Write("UTILIZANDO SISTEMA [GERTEC]");
					return new ComunicadorGertecSAT(log);

				case (int)CodSistema.SISTEMA_BEMATECH:
					log.Write("UTILIZANDO SISTEMA [BEMATECH]");
					return new ComunicadorBematechSAT(log);

				case (int)CodSistema.SISTEMA_HOMOLOGACAOSEFAZSP:
					log.Write("UTILIZANDO SISTEMA [HOMOLOGACAOSEFAZSP]");
					return new ComunicadorHomologacaoSefazSP_SAT(log);

				default:
					log.Write("SISTEMA NAO REGISTRADO: " + idSistema.ToString());
					throw new System.ArgumentException("Não foi informado o sistema corretamete (Gertec/Tanca/Bematech/HomologacaoSefazSP). Realize a configuração!");
			}
		}

		public virtual bool GetAssociarAssinatura(int NumSessao, string CnpjSH, string CnpjCli)
		{
			bool flag = false;
			try
			{
				string assinaturaCNPJs;
				// The two CNPJs are joined with no separator, e.g. "111" + "222" gives "111222".
				assinaturaCNPJs = CnpjSH + CnpjCli;
				System.IntPtr ptr = XAssociarAssinatura(NumSessao, NumeroAtivacao, assinaturaCNPJs, constNomeAplicativo);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					flag = true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [AssociarAssinatura]", exception);
			}
			return flag;
		}

		public virtual bool GetStatusOperacional(int NumSessao)
		{
			try
			{
				// Here and in every Get* below, a rejected reply and a caught exception both end
				// in false; only the log tells them apart.
				System.IntPtr ptr = XConsultarStatusOperacional(NumSessao, NumeroAtivacao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getStatusOperacional]", exception);
			}
			return false;
		}

		public virtual bool GetTesteFimAFim(int NumSessao, string XMLEnvio)
		{
			try
			{
				System.IntPtr ptr = XTesteFimAFim(NumSessao, NumeroAtivacao, XMLEnvio);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getTesteFimAFim]", exception);
			}
			return false;
		}

		public virtual bool GetConsultarSAT(int NumSessao)
		{
			try
			{
				System.IntPtr ptr = XConsultarSAT(NumSessao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getConsultarSAT]", exception);
			}
			return false;
		}

		/// <summary>
		/// XmlCupom is sent as-is; no validation happens at this level.
		/// </summary>
		public virtual bool GetEnviarDadosVenda(int NumSessao, string XmlCupom)
		{
			try
			{
				System.IntPtr ptr = XEnviarDadosVenda(NumSessao, NumeroAtivacao, XmlCupom);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getEnviarDadosVenda]", exception);
			}
			return false;
		}

		public virtual bool GetCancelarUltimaVenda(int NumSessao, string chave, string XmlCancelamento)
		{
			try
			{
				System.IntPtr ptr = XCancelarUltimaVenda(NumSessao, NumeroAtivacao, chave, XmlCancelamento);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getCancelarUltimaVenda]", exception);
			}
			return false;
		}

		public virtual bool GetConsultarNumeroSessao(int NumSessao, int UltimaSessao)
		{
			// Session 0 means there is no earlier session to ask about, so this returns false
			// without touching the device or retornoSAT.
			if (UltimaSessao == 0)
			{
				log.Write("Ainda não existe ultima sessao. Envie uma venda primeiro");
				return false;
			}

			try
			{
				System.IntPtr ptr = XConsultarNumeroSessao(NumSessao, NumeroAtivacao, UltimaSessao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getConsultarNumeroSessao]", exception);
			}
			return false;
		}

		public virtual bool GetExtrairLogs(int NumSessao)
		{
			try
			{
				System.IntPtr ptr = XExtrairLogs(NumSessao, NumeroAtivacao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getExtrairLogs]", exception);
			}
			return false;
		}

		public virtual bool GetConfiguracaoRede(int NumSessao, string XmlConfiguração)
		{
			try
			{
				System.IntPtr ptr = XConfiguraRede(NumSessao, NumeroAtivacao, XmlConfiguração);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getConfiguracaoRede]", exception);
			}
			return false;
		}

		public virtual bool GetAtivaSAT(int numeroSessao, int SubComando, string CNPJ, int cUF)
		{
			try
			{
				// SubComando, CNPJ and cUF pass through unchanged, with the stored activation
				// number inserted between them.
				System.IntPtr ptr = XAtivaSAT(numeroSessao, SubComando, NumeroAtivacao, CNPJ, cUF);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getAtivaSAT]", exception);
			}
			return false;
		}

		public virtual bool GetBloquearSAT(int numeroSessao)
		{
			try
			{
				System.IntPtr ptr = XBloquearSAT(numeroSessao, NumeroAtivacao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getBloquearSAT]", exception);
			}
			return false;
		}

		public virtual bool GetDesbloquearSAT(int numeroSessao)
		{
			try
			{
				System.IntPtr ptr = XDesbloquearSAT(numeroSessao, NumeroAtivacao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getDesbloquearSAT]", exception);
			}
			return false;
		}

		public virtual bool GetAtualizarSoftwareSAT(int numeroSessao)
		{
			try
			{
				System.IntPtr ptr = XAtualizarSoftwareSAT(numeroSessao, NumeroAtivacao);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getAtualizarSoftwareSAT]", exception);
			}
			return false;
		}

		public virtual bool GetTrocarCodigoDeAtivacao(int numeroSessao, int Opcao, string NovoCodigo, string ConfNovoCodigo)
		{
			try
			{
				// NumeroAtivacao keeps its constructor value after this call even if the device
				// accepts the new code, so later commands still send the old one.
				System.IntPtr ptr = XTrocarCodigoDeAtivacao(numeroSessao, NumeroAtivacao, Opcao, NovoCodigo, ConfNovoCodigo);
				if (retornoSAT.DecodificaRetorno(GetMensagemPTR(ptr), log))
					return true;
			}
			catch (System.Exception exception)
			{
				log.Write("Falha [getTrocarCodigoDeAtivacao]", exception);
			}
			return false;
		}

		/// <summary>
		/// Reads the reply as UTF-8 instead of ANSI: the copy takes the reply's bytes up to and
		/// including its terminating NUL, and no byte past it.
		/// </summary>
		private string GetMensagemPTR(System.IntPtr ptr)
		{
			// Kept as the fallback that is returned when the UTF-8 read below fails.
			string text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);

			try
			{
				// num ends as the byte count including the NUL. For the reply "abc\0", the loop
				// reads offsets 0 to 3 and stops with num at 4, so 4 bytes are copied.
				int num = 1;
				while (System.Runtime.InteropServices.Marshal.ReadByte(ptr, num - 1) != 0) num++;
				byte[] array = new byte[num];
				System.Runtime.InteropServices.Marshal.Copy(ptr, array, 0, num);
				// The copy ends at the first NUL, which the text keeps as its last character.
				return System.Text.Encoding.UTF8.GetString(array);
			}
			catch (System.Exception exception)
			{
				// Only the message and stack trace are logged, and the ANSI text read above is
				// returned in place of the UTF-8 one.
				log.Write("[FactoryComSAT - getMensagemPTR]: [" + exception.Message + "] " + exception.StackTrace);
			}

			return text;
		}
	}
}
