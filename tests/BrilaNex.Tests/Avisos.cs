/*
 * Polls every 200 ms on a background thread for visible forms whose type name contains MessageBox.
 * For each one it records the caption and private string fields on the box's own thread, then
 * closes it with the chosen answer. Tests wrap the call that may show a box in a using block, and
 * Dispose stops the polling and waits for the thread, so Textos is complete once the block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BrilaNex.Tests
{
    /// <summary>
    /// Answers the program's message boxes during a test that takes an error path: it closes each
    /// one with the given answer and keeps its text.
    /// </summary>
    public sealed class Avisos : IDisposable
    {
        public readonly List<string> Textos = new List<string>();
        /// <summary>
        /// The thread that showed each box.
        /// </summary>
        public readonly List<int> Threads = new List<int>();
        private readonly Thread vigia;
        private volatile bool ativo = true;

        public Avisos(DialogResult resposta = DialogResult.OK)
        {
            vigia = new Thread(() =>
            {
                while (ativo)
                {
                    Thread.Sleep(200);
                    Form[] abertos;
                    // OpenForms can change while it is being copied; a failed copy just waits for
                    // the next round.
                    try { abertos = Application.OpenForms.Cast<Form>().ToArray(); } catch { continue; }
                    foreach (Form f in abertos.Where(f => f.GetType().FullName.Contains("MessageBox") && f.Visible))
                    {
                        try
                        {
                            // BeginInvoke runs the closing on the thread that owns the box, which
                            // is the id Threads records; if the box is gone and the call throws,
                            // that round skips it.
                            f.BeginInvoke((Action)(() =>
                            {
                                string texto = String.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                                    .Where(c => c.FieldType == typeof(string)).Select(c => c.GetValue(f)));
                                lock (Textos) { Textos.Add(f.Text + ": " + texto); Threads.Add(Thread.CurrentThread.ManagedThreadId); }
                                f.DialogResult = resposta;
                                f.Close();
                            }));
                        }
                        catch { }
                    }
                }
            }) { IsBackground = true };
            vigia.Start();
        }

        public void Dispose()
        {
            ativo = false;
            vigia.Join();
        }
    }
}
