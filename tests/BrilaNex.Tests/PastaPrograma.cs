/*
 * Creates a unique temporary root per test and makes its bin folder the working directory, so the
 * program's relative paths fall inside it. When installed, it adds the settings file, the receipt
 * layout and a new database built by a shell script, then loads Parametros and clears the
 * end-to-end test state. The static Consulta and Comando run SQL on the database named by Banco,
 * and Dispose restores the old directory and deletes the root.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using CentralSAT.Suporte;
using FirebirdSql.Data.FirebirdClient;

namespace BrilaNex.Tests
{
    /// <summary>
    /// Runs a test from a fresh install root: a temporary folder with bin/ as the working
    /// directory, so the program's relative paths (..\parametros.conf, ..\Log\, ..\Impressoes\)
    /// land inside it. Installed, it also gets app/parametros.conf and app/Modelos, a new database
    /// from db/setup.sh and the settings read as Program.Main reads them.
    /// </summary>
    public sealed class PastaPrograma : IDisposable
    {
        /// <summary>
        /// Found once by walking up from the test binaries to the folder that holds
        /// BrilaNex.csproj; scripts and copied files are taken from there.
        /// </summary>
        public static readonly string Repositorio = AcharRepositorio();
        private readonly string anterior = Directory.GetCurrentDirectory();
        public readonly string Raiz = Path.Combine(Path.GetTempPath(), "brilanex-" + Guid.NewGuid().ToString("N"));
        public string Bin => Path.Combine(Raiz, "bin");

        /// <summary>
        /// The database the test reads: the ERP stand-in's, or the web stand-in's in web mode.
        /// </summary>
        public static string Banco = "/var/lib/firebird/3.0/data/brilanex.fdb";

        public PastaPrograma(bool instalada = false, bool web = false)
        {
            Directory.CreateDirectory(Bin);
            Directory.SetCurrentDirectory(Bin);
            if (!instalada) return;

            File.Copy(Path.Combine(Repositorio, "app", web ? "parametros-web.conf" : "parametros.conf"), Path.Combine(Raiz, "parametros.conf"));
            Directory.CreateDirectory(Path.Combine(Raiz, "Modelos"));
            File.Copy(Path.Combine(Repositorio, "app", "Modelos", "CupomFiscal.repx"), Path.Combine(Raiz, "Modelos", "CupomFiscal.repx"));
            // Banco is static, so every later Consulta and Comando goes to the database of the
            // last installed folder, web or not.
            Banco = "/var/lib/firebird/3.0/data/brilanex" + (web ? "-web" : "") + ".fdb";
            Executa("bash", web ? "stubs/ixviniaweb/iniciar.sh" : "db/setup.sh");
            // Parametros and TesteFimAFim are static, so they are reloaded and reset here;
            // otherwise one test's end-to-end result and SAT lock would carry into the next.
            new Parametros();
            TesteFimAFim.IdTeste = 0;
            TesteFimAFim.Status = EnumStatusTeste.NaoExiste;
            TesteFimAFim.SatBloqueado = false;
            Parametros.ExibirMensagemTesteFimAFim = false;
        }

        private static string AcharRepositorio()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "BrilaNex.csproj"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static void Executa(string programa, string argumentos)
        {
            // Runs from the repository root, so script paths are relative to it; a nonzero exit
            // throws with the command and the exit code.
            var p = Process.Start(new ProcessStartInfo(programa, argumentos) { WorkingDirectory = Repositorio, UseShellExecute = false });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException(programa + " " + argumentos + ": " + p.ExitCode);
        }

        private static FbConnection Conexao()
        {
            // Pooling is off, so each connection really closes when the caller disposes it.
            var cn = new FbConnection("User=BRILANEX;Password=brilanex;Database=" + Banco + ";DataSource=127.0.0.1;Port=3050;Charset=NONE;Pooling=false");
            cn.Open();
            return cn;
        }

        public static DataTable Consulta(string sql)
        {
            using (var cn = Conexao())
            using (var da = new FbDataAdapter(sql, cn))
            {
                var dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        public static void Comando(string sql)
        {
            using (var cn = Conexao())
            using (var cmd = new FbCommand(sql, cn))
                cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads what printing has appended under Impressoes in the root for that printer name; a
        /// printer never used gives an empty string.
        /// </summary>
        public string Impressao(string impressora = "padrao")
        {
            string arquivo = Path.Combine(Raiz, "Impressoes", impressora + ".txt");
            return File.Exists(arquivo) ? File.ReadAllText(arquivo) : "";
        }

        public void Dispose()
        {
            // The old directory is restored first, and a failed delete is ignored.
            Directory.SetCurrentDirectory(anterior);
            try { Directory.Delete(Raiz, true); } catch { }
        }
    }
}
