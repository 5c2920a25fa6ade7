/*
 * Loads a Crystal Reports file and binds it, with all its subreports, to the DataSet inside a
 * DataSetObject, then exports the report to disk or shows it in a modal viewer. Every public
 * method goes through SetUpReport, and the plain variants pass empty strings that skip the footer
 * step. One ReportDocument is created per generator and reloaded on each call, so the fields keep
 * the last report and data set used.
 */
using System;

using Teldatia.Common.Diagnostics;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("739D9398-43A6-414b-9A1D-7FB3021911A8")]
    public class ReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Set by SetUpReport to the data set of the latest call; the report and its subreports are
        /// bound to it.
        /// </summary>
        private System.Data.DataSet _dataSet;
        private ReportDocument _report;

        #region Debugname

        private string _traceName = "ReportGenerator";

        #endregion

        #region Konstruktoren

        public ReportGenerator()
        {
            Tracing.TraceMessage("ReportGenerator()", _traceName, TracingLevel.Methods);
            _report = new ReportDocument();
        }

        #endregion

        #region IReportGenerator Member

        public void CreateReport(string reportPath, IDataSet dataSet, ExportType export, string exportPath)
        {
            // Empty strings make SetUpReport skip the footer text and its check.
            CreateAndCheckReport(reportPath, dataSet, export, exportPath, "", "");
        }


        public void CreateAndCheckReport(string reportPath, IDataSet dataSet, ExportType export, string exportPath, string firmenname, string lizenznummer)
        {
            // Setup runs outside the try below, so load errors surface with their own message and
            // are not wrapped a second time.
            SetUpReport(reportPath, dataSet, firmenname, lizenznummer);
            
            try
            {
                // Each ExportType has its own case; an integer outside the enum, which COM callers
                // can pass, matches none, and nothing is written.
                switch (export)
                {
                    case ExportType.HTML:
                        _report.ExportToDisk(ExportFormatType.HTML40, exportPath);
                        break;
                    case ExportType.PDF:
                        _report.ExportToDisk(ExportFormatType.PortableDocFormat, exportPath);
                        break;
                    case ExportType.RTF:
                        _report.ExportToDisk(ExportFormatType.RichText, exportPath);
                        break;
                    case ExportType.Word:
                        _report.ExportToDisk(ExportFormatType.WordForWindows, exportPath);
                        break;
                    case ExportType.Excel:
                        _report.ExportToDisk(ExportFormatType.Excel, exportPath);
                        break;
                    case ExportType.CrystalReport:
                        _report.ExportToDisk(ExportFormatType.CrystalReport, exportPath);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Traces the call's arguments, then the error, then rethrows as an
                // ApplicationException carrying the original message text.
                Tracing.TraceMessage("CreateAndCheckReport({0}, {1}, {2}, {3})",
                                     _traceName,
                                     TracingLevel.Error,
                                     reportPath,
                                     dataSet.Name,
                                     export.ToString(),
                                     exportPath);
                Tracing.TraceMessage("Fehler beim erstellen der Berichtsdatei: {0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     ex.Message);
                throw new System.ApplicationException("Fehler beim Schreiben der Berichtsdatei - " + ex.Message);
            }
        }

        public void ShowReport(string reportPath, IDataSet dataSet)
        {
            ShowAndCheckReport(reportPath, dataSet, "", "");
        }

        public void ShowAndCheckReport(string reportPath, IDataSet dataSet, string firmenname, string lizenznummer)
        {
            SetUpReport(reportPath, dataSet, firmenname, lizenznummer);
            
            using ReportViewerFrm frm = new ReportViewerFrm(_report);
            // ShowDialog blocks until the viewer closes; the using declaration disposes the form
            // when the method returns.
            frm.ShowDialog();
        }

        #endregion

        #region Hilfsmethoden

        /// <summary>
        /// Bericht vorbereiten -> zuweisung Dataset, optionale Daten
        /// </summary>
        /// <param name="reportPath"></param>
        /// <param name="dataSet"></param>
        /// <param name="firmenname"></param>
        /// <param name="lizenznummer"></param>
        private void SetUpReport(string reportPath, IDataSet dataSet, string firmenname, string lizenznummer)
        {
            // The cast needs the object made by DataSetGenerator; any other IDataSet
            // implementation throws InvalidCastException before the report is touched.
            DataSetObject dataSetObj = (DataSetObject)dataSet;
            _dataSet = dataSetObj.InnerDataSet;

            try
            {
                // A missing or unreadable file fails here and is rethrown as ApplicationException,
                // so nothing gets bound.
                _report.Load(reportPath);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("SetUpReport({0}, {1})",
                                     _traceName,
                                     TracingLevel.Error,
                                     reportPath,
                                     dataSet.Name);
                Tracing.TraceMessage("Fehler beim Laden der Berichtsdatei: {0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     ex.Message);
                throw new System.ApplicationException("Fehler beim Laden der Berichtsdatei - " + ex.Message);
            }

            _report.SetDataSource(_dataSet);

            // alle subreports ne datenquelle geben damit sie auch anzeigen was sie sollen

            Sections sections = _report.ReportDefinition.Sections;
            // Only subreport objects placed directly in a section are found; each is opened by its
            // name and given the same DataSet as the main report.
            foreach (Section section in sections)
            {
                ReportObjects reportObjects = section.ReportObjects;
                foreach (ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject subreportObject = (SubreportObject)reportObject;
                        ReportDocument subReport = subreportObject.OpenSubreport(subreportObject.SubreportName);
                        subReport.SetDataSource(_dataSet);
                    }
                }
            }

            // Footer text is applied only when both values are non-empty; if either is null or
            // empty, the report is used as loaded and no check is made.
            if (!(string.IsNullOrEmpty(firmenname)) && !(string.IsNullOrEmpty(lizenznummer)))
            {

                bool _stop = false;
                foreach (Area _area in _report.ReportDefinition.Areas)
                {
                    // Only page-footer areas are searched, and each one is un-suppressed before
                    // its sections are tried.
                    if (_area.Kind == AreaSectionKind.PageFooter)
                    {
                        _area.AreaFormat.EnableSuppress = false;
                        foreach (Section _section in _area.Sections)
                        {
                            try
                            {
                                // A section with no object named txtLizenz, or where that object
                                // is not a TextObject, throws here; the empty catch swallows the
                                // error so the next section is tried.
                                TextObject _tbLabel = ((TextObject)(_section.ReportObjects["txtLizenz"]));
                                _section.SectionFormat.EnableSuppress = false;
                                _tbLabel.ObjectFormat.EnableSuppress = false;
                                // With firmenname "ABC" and lizenznummer "42", the label reads
                                // "ABC - Lizenz 42".
                                _tbLabel.Text = firmenname + " - Lizenz " + lizenznummer;
                                _tbLabel.Width = 10000;
                                _tbLabel.Height = 200;
                                _tbLabel.Color = System.Drawing.Color.Black;
                                _stop = true;
                                // The break leaves only the section loop, so later page-footer
                                // areas are still visited and may also be filled.
                                break;
                            }
                            catch
                            { }
                        }
                    }
                }

                // If both values are given but no page footer holds txtLizenz, the report is
                // refused with an ApplicationException before export or display.
                if (!(_stop))
                {
                    throw new ApplicationException("Dem Bericht fehlen wichtige Textfelder, ohne die der Bericht nicht angezeigt werden kann.");
                }
            }
        }

        #endregion
    }
}
