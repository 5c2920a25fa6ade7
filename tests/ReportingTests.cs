/*
 * Exercises the reporting layer end to end. A data set is built through the COM-style collections,
 * and ReportGenerator renders an XML template file with that data into export files. Kunden
 * supplies a one-row customer data set, and TempFile writes the template to disk because the
 * generator takes file paths. Each export starts with a line naming the format, followed by the
 * rendered texts and rows in order, which the tests compare line by line. ShowReport is tested
 * through ModalWindow, which closes the modal viewer so the call can return.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CrystalDecisions.Shared;
using Teldatia.Success.Reporting;
using Xunit;

public class ReportingTests
{
    /// <summary>
    /// Suppressed texts and the suppressed page footer must stay out of plain exports. txtLizenz is
    /// the field CreateAndCheckReport requires. The subreport sits inside the main detail section,
    /// so it renders along with that section.
    /// </summary>
    const string Template = @"<Report>
  <Area Kind='ReportHeader'><Section Name='ReportHeaderSection1'><Text Name='txtTitel'>Kunden</Text></Section></Area>
  <Area Kind='PageHeader'><Section Name='PageHeaderSection1'><Text Name='txtKopf' Suppress='true'>versteckt</Text></Section></Area>
  <Area Kind='Detail'><Section Name='DetailSection1'>
    <Subreport Name='Positionen'><Report><Area Kind='Detail'><Section Name='DetailSection1'><Text Name='txtPos'>Positionen</Text></Section></Area></Report></Subreport>
  </Section></Area>
  <Area Kind='ReportFooter'><Section Name='ReportFooterSection1'><Text Name='txtEnde'>Ende</Text></Section></Area>
  <Area Kind='PageFooter' Suppress='true'><Section Name='PageFooterSection1' Suppress='true'><Text Name='txtLizenz' Suppress='true' /></Section></Area>
</Report>";

    static string TempFile(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        return file;
    }

    static IDataSet Kunden()
    {
        // One table Kunde with a long and a string column and a single row 7, Meier. Exports
        // render that row as its values joined by a tab, 7\tMeier.
        IDataSet dataSet = new DataSetGenerator().CreateDataSet("Kunden");
        IDataTable table = dataSet.Tables.Add("Kunde");
        table.Columns.Add("Nr", ColumnDataType.Long);
        table.Columns.Add("Name", ColumnDataType.String);
        IDataRow row = table.Rows.Add();
        row.SetLongValue("Nr", 7);
        row.SetStringValue("Name", "Meier");
        return dataSet;
    }

    [Fact]
    public void DataSetIsBuiltAndReadThroughTheComViews()
    {
        IDataSet dataSet = new DataSetGenerator().CreateDataSet("Daten");
        IDataTable table = dataSet.Tables.Add("Artikel");
        DataColumnCollectionObject columns = table.Columns;
        // Each type's name doubles as its column name, so GetItem can find the column by the same
        // text and report the type it was created with.
        foreach (ColumnDataType typ in new[] { ColumnDataType.Long, ColumnDataType.String, ColumnDataType.Double, ColumnDataType.ByteArray, ColumnDataType.Boolean })
        {
            columns.Add(typ.ToString(), typ);
            Assert.Equal(typ, columns.GetItem(typ.ToString()).Typ);
        }
        // A missing column yields null rather than an exception; tables behave the same way below.
        Assert.Null(columns.GetItem("Fehlt"));
        IDataRow row = table.Rows.Add();
        byte[] blob = { 1, 2 };
        row.SetLongValue("Long", 42);
        row.SetStringValue("String", "Text");
        row.SetDoubleValue("Double", 1.5);
        // The blob goes in by ref, and reading it back must yield the same two bytes.
        row.SetBLOBValue("ByteArray", ref blob);
        row.SetBoolValue("Boolean", true);
        // Reads through the data set's own table lookup rather than the local references, so the
        // values must really be stored in the shared table.
        IDataRow read = dataSet.Tables.GetItem("Artikel").Rows.GetAt(0);
        Assert.Equal(42, read.GetLongValue("Long"));
        Assert.Equal("Text", read.GetStringValue("String"));
        Assert.Equal(1.5, read.GetDoubleValue("Double"));
        Assert.Equal(blob, read.GetBLOBValue("ByteArray"));
        Assert.True(read.GetBoolValue("Boolean"));

        // Adding a second, empty row makes two. Removing the read row, which is the first one,
        // leaves one.
        table.Rows.Add();
        Assert.Equal(2, table.Rows.Count);
        table.Rows.Remove(read);
        Assert.Equal(1, table.Rows.Count);
        table.Rows.Clear();
        Assert.Equal(0, table.Rows.Count);
        // Five columns were added, so removing Long leaves four.
        columns.Remove(columns.GetItem("Long"));
        Assert.Equal(4, columns.Count);
        columns.Clear();
        Assert.Equal(0, table.Columns.Count);

        // Table names are unique. Adding Artikel again throws while that table is still present,
        // even though its rows and columns were cleared.
        Assert.Throws<System.Data.DuplicateNameException>(() => dataSet.Tables.Add("Artikel"));
        dataSet.Tables.Add("Zweite");
        // Tables keep insertion order, so the second table added is at index 1.
        Assert.Equal("Zweite", dataSet.Tables.GetAt(1).Name);
        Assert.Null(dataSet.Tables.GetItem("Fehlt"));
        dataSet.Tables.Remove(dataSet.Tables.GetAt(0));
        Assert.Equal(1, dataSet.Tables.Count);
        dataSet.Tables.Clear();
        Assert.Equal(0, dataSet.Tables.Count);
    }

    [Fact]
    public void ExportSchemaNamesTablesAndColumns()
    {
        string file = Path.GetTempFileName();
        Kunden().ExportSchema(file);
        string schema = File.ReadAllText(file);
        // Only the name attributes of the table and one column are checked, not the full schema
        // layout.
        Assert.Contains("name=\"Kunde\"", schema);
        Assert.Contains("name=\"Name\"", schema);
    }

    [Fact]
    public void CreateReportRendersTextsAndRowsOfMainReportAndSubreportInEachFormat()
    {
        string template = TempFile(Template);
        string export = Path.GetTempFileName();
        ReportGenerator generator = new ReportGenerator();
        generator.CreateReport(template, Kunden(), ExportType.PDF, export);
        // The expected lines are the format name, the report title, the subreport text, and the
        // row twice, once for the main detail and once in the subreport. Then come the footer text
        // and the empty piece after the final newline. The suppressed header text and the page
        // footer are absent.
        Assert.Equal(new[] { "PortableDocFormat", "Kunden", "Positionen", "7\tMeier", "7\tMeier", "Ende", "" },
            File.ReadAllText(export).Split(new[] { Environment.NewLine }, StringSplitOptions.None));

        // The two arrays are paired by index: each export type goes with the format name its
        // export starts with. They must stay the same length and order.
        ExportType[] types = { ExportType.HTML, ExportType.RTF, ExportType.Word, ExportType.Excel, ExportType.CrystalReport };
        ExportFormatType[] formats = { ExportFormatType.HTML40, ExportFormatType.RichText, ExportFormatType.WordForWindows, ExportFormatType.Excel, ExportFormatType.CrystalReport };
        for (int i = 0; i < types.Length; i++)
        {
            // The same generator and export path are reused, so each pass overwrites the previous
            // file.
            generator.CreateReport(template, Kunden(), types[i], export);
            Assert.StartsWith(formats[i] + Environment.NewLine, File.ReadAllText(export));
        }
    }

    [Fact]
    public void CreateAndCheckReportStampsTheLicenseeAndRefusesTemplatesWithoutIt()
    {
        string export = Path.GetTempFileName();
        ReportGenerator generator = new ReportGenerator();
        generator.CreateAndCheckReport(TempFile(Template), Kunden(), ExportType.PDF, export, "Muster GmbH", "4711");
        // The licence line follows Ende. So CreateAndCheckReport shows the page footer, which the
        // template suppresses, with the licensee and licence number filled in.
        Assert.EndsWith("Ende" + Environment.NewLine + "Muster GmbH - Lizenz 4711" + Environment.NewLine, File.ReadAllText(export));

        string noLicense = TempFile(Template.Replace("txtLizenz", "txtAnderes"));
        // A path that does not exist yet, so the test can prove that the refused report wrote no
        // file.
        string missing = Path.GetTempFileName() + ".pdf";
        Assert.Throws<ApplicationException>(() => generator.CreateAndCheckReport(noLicense, Kunden(), ExportType.PDF, missing, "Muster GmbH", "4711"));
        Assert.False(File.Exists(missing));

        // A missing template fails while loading, and the message carries the load prefix.
        ApplicationException ex = Assert.Throws<ApplicationException>(() => generator.CreateReport(missing, Kunden(), ExportType.PDF, export));
        Assert.StartsWith("Fehler beim Laden der Berichtsdatei - ", ex.Message);
        // The error trace is on in App.config, so the export's own catch must trace without failing.
        ex = Assert.Throws<ApplicationException>(() => generator.CreateReport(noLicense, Kunden(), ExportType.PDF, Path.Combine(missing, "x.pdf")));
        // This template loads, because CreateReport does not require the licence field. The target
        // lies under a directory that does not exist, so writing fails with the write prefix.
        Assert.StartsWith("Fehler beim Schreiben der Berichtsdatei - ", ex.Message);
    }

    [Fact]
    public void ShowReportOpensTheModalViewerWithTheReportText()
    {
        string shown = null;
        // ShowReport blocks in a modal viewer. ModalWindow copies the text of its first control
        // and then closes it so the call returns.
        Form viewer = ModalWindow.CloseWhenShown(() => new ReportGenerator().ShowReport(TempFile(Template), Kunden()),
            form => shown = form.Controls[0].Text);
        Assert.IsType<ReportViewerFrm>(viewer);
        Assert.Contains("Kunden", shown);
        Assert.Contains("7\tMeier", shown);
    }

    [Fact]
    public void HauptberichtLoadsItsEmbeddedTemplateAndRendersItsData()
    {
        Hauptbericht report = new Hauptbericht();
        // The typed report exposes its sections as members named like the template's sections,
        // with the licence text object inside the page footer.
        Assert.Equal("PageFooterSection1", report.PageFooterSection1.Name);
        Assert.NotNull(report.PageFooterSection1.ReportObjects["txtLizenz"]);
        Assert.Equal("DetailSection1", report.DetailSection1.Name);
        System.Data.DataSet dataSet = new System.Data.DataSet();
        dataSet.Tables.Add("Kunde").Columns.Add("Name");
        dataSet.Tables[0].Rows.Add("Meier");
        // Takes a plain System.Data.DataSet holding a single Kunde table with one Name column.
        report.SetDataSource(dataSet);
        string export = Path.GetTempFileName();
        report.ExportToDisk(ExportFormatType.HTML40, export);
        // The embedded template renders its title and one value per row, after the HTML40 format
        // line.
        Assert.Equal(new[] { "HTML40", "Hauptbericht", "Meier" }, File.ReadAllLines(export));

        // The same template as a file beside the test binaries, run through the licence check with
        // RTF output; its licence field receives the licensee line.
        string copy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Hauptbericht.rpt");
        new ReportGenerator().CreateAndCheckReport(copy, Kunden(), ExportType.RTF, export, "Muster GmbH", "4711");
        Assert.Equal(new[] { "RichText", "Hauptbericht", "7\tMeier", "Muster GmbH - Lizenz 4711" }, File.ReadAllLines(export));
    }
}
