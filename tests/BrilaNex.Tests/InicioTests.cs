/*
 * Starts the built program under Mono as a separate process in a fresh installed folder. It checks
 * from outside that the main window appears among the X windows and that pending invoice 1001 is
 * issued while the process keeps running.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrilaNex.Tests
{
    [Collection("Programa")]
    public class InicioTests
    {
        private static string Janelas()
        {
            // xwininfo -root -tree lists every window under the X root with its title in quotes,
            // which is what the title check matches.
            var p = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
            string saida = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return saida;
        }

        /// <summary>
        /// The program as the README starts it: the main window opens and its two loops issue the
        /// pending invoice (the ERP loop queues it, the SAT loop runs the end-to-end test and
        /// sends the sale).
        /// </summary>
        [Fact]
        public void ProgramaAbreJanelaPrincipalERodaOsDoisLoops()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(PastaPrograma.Repositorio, "app", "bin", "BrilaNex.exe") + "\"")
                {
                    WorkingDirectory = pasta.Bin, UseShellExecute = false
                };
                // MONO_IOMAP=all lets Mono resolve the program's Windows-style paths, such as
                // ..\parametros.conf, on this file system.
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                info.EnvironmentVariables["LANG"] = "pt_BR.UTF-8";
                using (var programa = Process.Start(info))
                {
                    try
                    {
                        Assert.True(VendaTests.Espera(() => Janelas().Contains("\"BrilaNex - Central SAT\"")), "main window not shown");
                        Assert.True(VendaTests.Espera(() => PastaPrograma.Consulta(
                            "select 1 from NotasFiscais where CodControle = '1001' and StatusImpCupom = 1").Rows.Count == 1, 90), "invoice not issued");
                        // By the time the invoice is issued, the Operacao 13 transaction must have
                        // ended with Status 2.
                        Assert.Equal(2, Convert.ToInt32(PastaPrograma.Consulta("select Status from SatTransacoes where Operacao = 13").Rows[0][0]));
                        Assert.False(programa.HasExited);
                    }
                    finally
                    {
                        // The process is killed and awaited before PastaPrograma deletes the
                        // folder it works in.
                        programa.Kill();
                        programa.WaitForExit();
                    }
                }
            }
        }
    }
}
