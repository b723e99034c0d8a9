using System;
using System.Threading;
using System.Windows.Forms;

    namespace CentralSAT.Interface
    {
        /// <summary>
        /// Static fields are the mailbox between callers and the alert loop: callers write mensagem
        /// and etapa, the loop drains them every 50 ms.
        /// </summary>
        public class WDAlert
        {
            public static string mensagem      = "";
            public static int    etapa         = 0;
            public static bool   ligado        = false;

            public static bool   ignoreShowing = false;

            /// <summary>
            /// Resets the mailbox and starts the alert loop once, 1 ms later on a thread-pool timer
            /// with period 0, so the caller is not blocked.
            /// </summary>
            public static void Iniciar()
            {
                mensagem        = "";
                etapa           = 0;
                ligado          = true;

                WDAlert alertaExec      = new WDAlert();
                AutoResetEvent autoEvent;
                TimerCallback tcb;
                autoEvent     = new AutoResetEvent(false);
                tcb           = alertaExec.ComecaMensagem;
                System.Threading.Timer stateTimer = new System.Threading.Timer(tcb, autoEvent, 1, 0);

            }

            /// <summary>
            /// Runs until some caller puts "[FIM]" into mensagem.
            /// </summary>
            public void ComecaMensagem(Object stateInfo)
            {
                ligado = true;
                // The form lives on the main window's thread when there is one (JanelaPrincipal),
                // and this loop hands each change to it.
                FormAlertaExec alertaExec = JanelaPrincipal.Executa(() => new FormAlertaExec());

                bool mostrada = false;

                // Without a main window, DoEvents pumps this thread's messages for the form, since
                // the thread has no message loop of its own.
                while (!mensagem.Contains("[FIM]"))
                {
                    // Shown once, by the first message that does not ignore showing: a pass
                    // opened by the status check (ignoreShowing) shows at its next step.
                    if (!ignoreShowing && !mostrada)
                    {
                        JanelaPrincipal.Executa(alertaExec.Show);
                        mostrada = true;
                    }

                    // Taken and emptied in one step, so a message written meanwhile is not lost;
                    // the end marker taken here ends the loop as the check above would.
                    string men = Interlocked.Exchange(ref mensagem, "");
                    if (men.Contains("[FIM]")) break;
                    int     et = etapa;
                    etapa      = 0;


                    // A message holding "[tit]" changes the title instead of the text; the marker
                    // is removed first.
                    if (men.Contains("[tit]"))
                    {
                        men = men.Replace("[tit]", "");
                        JanelaPrincipal.Executa(() => alertaExec.MudaTitulo(men));
                    }
                    else
                    {
                        if(men.Length > 0)
                        {
                            JanelaPrincipal.Executa(() => alertaExec.SetMensagemAlerta(men, et));
                        }
                    }

                    Thread.Sleep(50);
                    if (!JanelaPrincipal.ForaDaJanela) System.Windows.Forms.Application.DoEvents();
                }

                // ligado goes false only after the form is closed, so it reads as "window still
                // running".
                JanelaPrincipal.Executa(() => { alertaExec.Hide(); alertaExec.Close(); });
                alertaExec = null;
                ligado     = false;
            }
        }
    }
