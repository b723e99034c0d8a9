/*
 * Starts the application: it exits with a warning if another BrilaNex process is running, builds
 * Parametros, resets the static TesteFimAFim state to no test and an unblocked SAT, then runs
 * FormBrilaNex on the STA thread.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CentralSAT.Suporte;
using BrilaNex.Interface;

namespace BrilaNex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            if (ExisteProcesso())
            {
                const string msg = "Esse programa já está em execução.";
                MessageBox.Show(msg, "Informação Central SAT", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Environment.Exit(0);
                return;
            }

            var p = new Parametros();

            TesteFimAFim.IdTeste = 0;
            TesteFimAFim.Status = EnumStatusTeste.NaoExiste;
            TesteFimAFim.SatBloqueado = false;
            
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormBrilaNex());
        }

        private static bool ExisteProcesso()
        {
            var list = Process.GetProcessesByName("BrilaNex");
            // The current process also matches its own name, so more than one entry means another
            // copy is running.
            return list.Length > 1;
        }
    }
}
