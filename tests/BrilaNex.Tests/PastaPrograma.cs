using System;
using System.IO;

namespace BrilaNex.Tests
{
    /// <summary>
    /// Runs a test from a fresh install root: a temporary folder with bin/ as the working
    /// directory, so the program's relative paths (..\parametros.conf, ..\Log\) land inside it.
    /// </summary>
    public sealed class PastaPrograma : IDisposable
    {
        private readonly string anterior = Directory.GetCurrentDirectory();
        public readonly string Raiz = Path.Combine(Path.GetTempPath(), "brilanex-" + Guid.NewGuid().ToString("N"));

        public PastaPrograma()
        {
            Directory.CreateDirectory(Path.Combine(Raiz, "bin"));
            Directory.SetCurrentDirectory(Path.Combine(Raiz, "bin"));
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(anterior);
            try { Directory.Delete(Raiz, true); } catch { }
        }
    }
}
