/*
 * Puts a CrystalReportViewer that fills the client area into a maximized form titled "Bericht",
 * and hands it the report once in the constructor; showing the form is left to the caller.
 */
using System;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace Teldatia.Success.Reporting
{
    /// <summary>
    /// Modal viewer for a loaded report.
    /// </summary>
    public class ReportViewerFrm : Form
    {
        private CrystalReportViewer _crystalReportViewer;

        public ReportViewerFrm(ReportDocument report)
        {
            _crystalReportViewer = new CrystalReportViewer();
            _crystalReportViewer.Dock = DockStyle.Fill;
            _crystalReportViewer.ReportSource = report;
            Controls.Add(_crystalReportViewer);
            Text = "Bericht";
            WindowState = FormWindowState.Maximized;
        }
    }
}
