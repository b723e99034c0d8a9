using System;
using System.IO;
using System.Text;

namespace CentralSAT.Suporte
{
    /// <summary>
    /// Execution log of one pass. Lines are kept in memory and appended to the day's file
    /// (prefix + yyyyMMdd + ".log") when the log is closed; LimparLog drops what was kept, so a
    /// pass with nothing to do leaves nothing in the file.
    /// </summary>
    public class LogFile
    {
        private static readonly object trava = new object();
        private readonly string prefixo;
        private readonly StringBuilder linhas = new StringBuilder();

        public LogFile(string prefixo)
        {
            this.prefixo = prefixo;
        }

        public void Write(string mensagem)
        {
            lock (linhas)
                linhas.Append(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")).Append(" - ").AppendLine(mensagem);
        }

        public void Write(string mensagem, Exception ex)
        {
            Write(mensagem + (ex == null ? "" : " - " + ex.Message + Environment.NewLine + ex.StackTrace));
        }

        public void LimparLog()
        {
            lock (linhas)
                linhas.Clear();
        }

        public void Fechar()
        {
            string texto;
            lock (linhas)
            {
                texto = linhas.ToString();
                linhas.Clear();
            }
            if (texto.Length == 0) return;

            string arquivo = prefixo + DateTime.Now.ToString("yyyyMMdd") + ".log";
            lock (trava)
            {
                string pasta = Path.GetDirectoryName(arquivo);
                if (!String.IsNullOrEmpty(pasta)) Directory.CreateDirectory(pasta);
                File.AppendAllText(arquivo, texto);
            }
        }
    }
}
