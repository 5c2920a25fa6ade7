// Stand-in for the Crystal Reports Windows Forms viewer: shows the report as the engine stand-in
// renders it, as read-only text.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : TextBox
    {
        public CrystalReportViewer()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Both;
        }

        public object ReportSource
        {
            set { Text = ((ReportDocument)value).Render(); }
        }
    }
}
