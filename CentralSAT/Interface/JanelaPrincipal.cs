using System;
using System.Windows.Forms;

namespace CentralSAT.Interface
{
    /// <summary>
    /// The windows that the processing loops open (message boxes, the progress window, the print
    /// preview) are shown by the main window's thread: under Mono one X connection serves every
    /// thread, and a loop thread pumping its own messages can leave the main thread waiting for an
    /// X event forever. Without an open main window (the start, the parameters form) a call runs
    /// on the caller's thread, as before.
    /// </summary>
    public static class JanelaPrincipal
    {
        /// <summary>
        /// The main window while its handle exists; set and cleared by the main window itself.
        /// </summary>
        public static Form Janela;

        /// <summary>
        /// True on a thread other than that of an open main window.
        /// </summary>
        public static bool ForaDaJanela => Fora(Janela);

        private static bool Fora(Form janela)
        {
            return janela != null && !janela.IsDisposed && janela.IsHandleCreated && janela.Visible && janela.InvokeRequired;
        }

        /// <summary>
        /// Runs acao on the main window's thread and waits for its answer.
        /// </summary>
        public static T Executa<T>(Func<T> acao)
        {
            Form janela = Janela;
            return Fora(janela) ? (T)janela.Invoke(acao) : acao();
        }

        public static void Executa(Action acao)
        {
            Executa(() => { acao(); return true; });
        }
    }
}
