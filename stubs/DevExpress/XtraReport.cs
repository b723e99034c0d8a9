// Stand-in for DevExpress XtraReports (not available here). It draws nothing: the report turns
// the DataSet bound to it into text lines, and printing appends those lines to a spool file named
// after the printer in ..\Impressoes\ (see PrintTool).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public enum ReportUnit
    {
        HundredthsOfAnInch,
        TenthsOfAMillimeter,
    }

    public class XtraReport
    {
        public string Name { get; private set; }
        public bool ShowPrintStatusDialog { get; set; }
        public bool ShowPrintMarginsWarning { get; set; }
        public bool RollPaper { get; set; }
        public object DataSource { get; set; }
        public ReportUnit ReportUnit { get; set; }
        public PaperKind PaperKind { get; set; }
        public int PageHeight { get; set; }
        public string PrinterName { get; set; }
        public List<string> Linhas { get; } = new List<string>();

        /// <summary>
        /// Loads a layout file: an XML whose root carries the report's Name. A missing or
        /// malformed file throws, as the real loader does.
        /// </summary>
        public static XtraReport FromFile(string path, bool loadState)
        {
            var raiz = XDocument.Load(path).Root;
            return new XtraReport { Name = (string)raiz.Attribute("Name") ?? Path.GetFileNameWithoutExtension(path) };
        }

        /// <summary>
        /// One line per row of every table of the bound DataSet: its non-empty values joined by
        /// " | ".
        /// </summary>
        public void CreateDocument()
        {
            Linhas.Clear();
            var ds = DataSource as DataSet;
            if (ds == null) return;
            foreach (DataTable tabela in ds.Tables)
            {
                Linhas.Add("[" + tabela.TableName + "]");
                foreach (DataRow linha in tabela.Rows)
                    Linhas.Add(String.Join(" | ", linha.ItemArray.Select(Convert.ToString).Where(v => v.Trim().Length > 0)));
            }
        }
    }

    public static class XtraReportPreviewExtensions
    {
        public static void Print(this XtraReport report, string printerName = "")
        {
            using (var tool = new ReportPrintTool(report))
            {
                if (!String.IsNullOrEmpty(printerName)) tool.PrinterSettings.PrinterName = printerName;
                tool.Print();
            }
        }
    }

    public class ReportPrintTool : PrintTool
    {
        public ReportPrintTool(XtraReport report) : base(report)
        {
        }
    }
}
