// Stand-in for DevExpress XtraPrinting's PrintTool (not available here): printing appends the
// report's text lines to ..\Impressoes\<printer>.txt; the settings file keeps the printer name.
using System;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraPrinting
{
    public class PrintTool : IDisposable
    {
        private static readonly string PastaSpool = Path.Combine("..", "Impressoes");

        private readonly XtraReport report;

        /// <summary>
        /// The chosen printer, by name only: Mono's PrinterSettings refuses a name CUPS does not
        /// know, and a spool file needs no more than the name.
        /// </summary>
        public ConfiguracaoImpressora PrinterSettings { get; } = new ConfiguracaoImpressora { PrinterName = new PrinterSettings().PrinterName };

        public PrintTool(XtraReport report)
        {
            this.report = report;
            if (!String.IsNullOrEmpty(report.PrinterName)) PrinterSettings.PrinterName = report.PrinterName;
        }

        /// <summary>
        /// Appends the report's lines to a .txt file under ..\Impressoes, named after the printer
        /// ("padrao" when none), with invalid file-name characters turned into "_". DevExpress's
        /// PrintTool sends the document to the printer instead.
        /// </summary>
        public void Print()
        {
            string impressora = String.IsNullOrEmpty(PrinterSettings.PrinterName) ? "padrao" : PrinterSettings.PrinterName;
            foreach (char c in Path.GetInvalidFileNameChars()) impressora = impressora.Replace(c, '_');
            Directory.CreateDirectory(PastaSpool);
            File.AppendAllText(Path.Combine(PastaSpool, impressora + ".txt"),
                "==== " + report.Name + " " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + Environment.NewLine +
                String.Join(Environment.NewLine, report.Linhas) + Environment.NewLine);
        }

        public bool? PrintDialog()
        {
            using (var dialogo = new PrintDialog { PrinterSettings = new PrinterSettings(), UseEXDialog = true })
            {
                bool escolheu = dialogo.ShowDialog() == DialogResult.OK;
                if (escolheu) PrinterSettings.PrinterName = dialogo.PrinterSettings.PrinterName;
                return escolheu;
            }
        }

        public void LoadPrinterSettings(string path)
        {
            PrinterSettings.PrinterName = File.ReadAllText(path).Trim();
        }

        public void SavePrinterSettings(string path)
        {
            File.WriteAllText(path, PrinterSettings.PrinterName);
        }

        public void ShowRibbonPreviewDialog()
        {
            using (var form = new Form { Text = report.Name, Width = 480, Height = 640 })
            {
                form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                    Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9), Text = String.Join(Environment.NewLine, report.Linhas) });
                form.ShowDialog();
            }
        }

        public void Dispose()
        {
        }
    }

    public class ConfiguracaoImpressora
    {
        public string PrinterName { get; set; }
    }
}
