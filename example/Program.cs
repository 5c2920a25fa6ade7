/*
 * Runs each library once in a fixed order. It writes and reads back a small binary file, fills a
 * one-table DataSet and exports it as a report, and acquires an image via WIA. It then prints the
 * holidays of the given year, optionally follows a project file on a worker thread, and finally
 * tries to send mail. Files are read from and written to the executable's folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using SelriLin;
using Teldatia.Common.Serialization;
using Teldatia.Common.String;
using Teldatia.Common.Win32.WIA;
using Teldatia.Success.Reporting;

/// <summary>
/// Does a calling program's part for each library: Example.exe YEAR [PROJECTFILE]
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        // args[0] is required; without it this line throws IndexOutOfRangeException. Parsing runs
        // before the culture switch below, so it uses the thread's starting culture.
        int year = int.Parse(args[0]);
        string output = AppDomain.CurrentDomain.BaseDirectory;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

        string dataFile = Path.Combine(output, "Daten.bin");
        using (FileStream stream = File.Create(dataFile))
        {
            DataTypeSerialization.ToStream(stream, new FixedSizeString("Muster GmbH", 20));
            DataTypeSerialization.ToStream(stream, 4711);
        }
        using (FileStream stream = File.OpenRead(dataFile))
        {
            // Reading must repeat the write order and sizes: first a 20-character FixedSizeString,
            // then an Int32.
            Console.WriteLine("Common: {0} {1}", DataTypeSerialization.ToFixedSizeString(stream, new FixedSizeString(20)).Text,
                DataTypeSerialization.ToInt32(stream));
        }

        IDataSet dataSet = new DataSetGenerator().CreateDataSet("Kunden");
        IDataTable table = dataSet.Tables.Add("Kunde");
        table.Columns.Add("Nr", ColumnDataType.Long);
        table.Columns.Add("Name", ColumnDataType.String);
        string[] names = { "Meier", "Huber", "Schulz" };
        for (int i = 0; i < names.Length; i++)
        {
            IDataRow row = table.Rows.Add();
            row.SetLongValue("Nr", i + 1);
            row.SetStringValue("Name", names[i]);
        }
        string report = Path.Combine(output, "Kunden.pdf");
        new ReportGenerator().CreateAndCheckReport(Path.Combine(output, "Hauptbericht.rpt"), dataSet, ExportType.PDF, report,
            "Muster GmbH", "4711");
        Console.WriteLine("Reporting: " + report);
        Console.Write(File.ReadAllText(report));

        WiaAutomation wia = new WiaAutomation();
        // The handler decides where the image is saved: "Scan" plus the extension carried in the
        // event args, in the output folder.
        wia.ImageFileName += (sender, e) => e.ImageFileName = Path.Combine(output, "Scan" + e.ImageExentension);
        Console.WriteLine("WIA: {0} {1}", wia.GetImageFromUI(), Path.Combine(output, "Scan.JPG"));

        CalendarManagement calendars = new CalendarManagement();
        calendars.ReadCalendarFile(Path.Combine(output, "Feiertage.xml"));
        IHolidays holidays = calendars.Countries[0].Calendars[0].Holidays;
        for (int i = 0; i < holidays.Count; i++)
        {
            // GetDate returns a day count from 31.12.1979, so 1 gives 01.01.1980 and 366 gives
            // 31.12.1980.
            DateTime date = new DateTime(1979, 12, 31).AddDays(holidays[i].GetDate(year));
            Console.WriteLine("SelriLin: {0:dd.MM.yyyy} {1}", date, holidays[i].Name);
        }

        if (args.Length > 1)
        {
            ProjectsDetailsThread projects = new ProjectsDetailsThread();
            // The handlers are attached before Start so no event is lost. The event keeps Main
            // waiting until ThreadStopped fires.
            ManualResetEvent stopped = new ManualResetEvent(false);
            projects.ProjectDetail += detail => Console.WriteLine("SelriLin: {0}, {1}, {2}, {3} Positionen",
                detail.Bezeichnung, detail.Gewerk, detail.Status, detail.NumPositionen);
            projects.ThreadStopped += () => stopped.Set();
            projects.AddProject(args[1]);
            projects.Start();
            stopped.WaitOne();
        }

        Teldatia.Common.Mail.SmtpEngine mail = new Teldatia.Common.Mail.SmtpEngine();
        mail.SmtpServer = "localhost";
        // Mail is sent only if localhost passes the server check; otherwise a notice is printed.
        if (mail.IsValidSmtpServer("localhost"))
        {
            Console.WriteLine("Mail: {0}", mail.SendMail("absender@example.com", "empfaenger@example.com", "Beispiel",
                "Bericht: " + report, Teldatia.Common.Mail.SmtpEngineMailBodyFormat.Text));
        }
        else
        {
            Console.WriteLine("Mail: kein SMTP-Server auf localhost");
        }
    }
}
