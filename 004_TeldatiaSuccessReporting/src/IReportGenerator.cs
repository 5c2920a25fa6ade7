/*
 * COM dual interface for rendering a Crystal Reports file against an IDataSet, either exported to
 * a file in an ExportType format or shown in a viewer. The Check variants also take firmenname and
 * lizenznummer for footer text.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("7797C7B2-B630-4fdd-8E11-B427198A6CEE")]
    public interface IReportGenerator
    {
        void CreateReport(string reportPath, IDataSet dataSet, ExportType export, string exportPath);
        void CreateAndCheckReport(string reportPath, IDataSet dataSet, ExportType export, string exportPath, string firmenname, string lizenznummer);
        void ShowReport(string reportPath, IDataSet dataSet);
        void ShowAndCheckReport(string reportPath, IDataSet dataSet, string firmenname, string lizenznummer);
    }
}
