/*
 * Tests two parts. CalendarManagement reads an XML file of countries, calendars and holidays and
 * computes holiday dates per year. ProjectsDetailsThread reads queued project files on a worker,
 * raising a ProjectDetail event for each readable file and then ThreadStopped. ProjectFile writes
 * a fixed-layout header so the worker has real files to read. The thread tests wait on events set
 * from the handlers, which run on the worker, and the second test checks that Stop and a repeated
 * Start end the running worker before another one begins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using SelriLin;
using Xunit;

public class SelriLinTests
{
    /// <summary>
    /// Covers each holiday type the reader handles, plus Weekly, which it maps to HolidayType.None.
    /// Wien has no Holidays element, which must give an empty list.
    /// </summary>
    const string CalendarXml = @"<Countries>
  <Country Id='DE' DisplayName='Deutschland' CountryCode='49'>
    <Calendars>
      <Calendar Id='BY' DisplayName='Bayern'>
        <Holidays>
          <Holiday Type='Fixed'><DisplayName>1. Weihnachtstag</DisplayName><Date>25.12</Date></Holiday>
          <Holiday Type='Flexible'><DisplayName>Ostermontag</DisplayName><Date>EASTER+1</Date></Holiday>
          <Holiday Type='Flexible'><DisplayName>Karfreitag</DisplayName><Date>EASTER-2</Date></Holiday>
          <Holiday Type='SingleDay'><DisplayName>Betriebsruhe</DisplayName><Date>24.12.2024</Date></Holiday>
          <Holiday Type='Weekly'><DisplayName>Unbekannt</DisplayName><Date>1</Date></Holiday>
        </Holidays>
      </Calendar>
    </Calendars>
  </Country>
  <Country Id='AT' DisplayName='Österreich' CountryCode='43'>
    <Calendars><Calendar Id='W' DisplayName='Wien' /></Calendars>
  </Country>
</Countries>";

    [Fact]
    public void CalendarFileGivesCountriesCalendarsAndHolidayDates()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // The culture is switched for the test and restored in finally, so the thread keeps its
        // original culture whatever the assertions do.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, CalendarXml);
            CalendarManagement management = new CalendarManagement();
            Assert.Equal(1, management.ReadCalendarFile(file));
            // A missing file returns -1 and leaves the countries read before in place, as the
            // count of two below shows.
            Assert.Equal(-1, management.ReadCalendarFile(file + ".fehlt"));

            Assert.Equal(2, management.Countries.Count);
            ICountry de = management.Countries[0];
            // CountryCode must come back as the number 49, parsed from the attribute text.
            Assert.Equal(new object[] { "DE", "Deutschland", 49 }, new object[] { de.Id, de.DisplayName, de.CountryCode });
            Assert.Equal("Österreich", management.Countries[1].DisplayName);
            Assert.Equal("Wien", management.Countries[1].Calendars[0].DisplayName);
            Assert.Equal(0, management.Countries[1].Calendars[0].Holidays.Count);
            ICalendar bayern = de.Calendars[0];
            Assert.Equal("BY", bayern.Id);

            IHolidays holidays = bayern.Holidays;
            // All five entries are kept in file order, including the unknown Weekly one.
            Assert.Equal(5, holidays.Count);
            Assert.Equal("1. Weihnachtstag", holidays[0].Name);
            Assert.Equal(HolidayType.Fixed, holidays[0].Type);
            Assert.Equal(16431, holidays[0].GetDate(2024));
            // The EASTER+1 holiday is checked in three years because its date moves with Easter;
            // EASTER-2 is then checked in one year.
            Assert.Equal(16163, holidays[1].GetDate(2024));
            Assert.Equal(16548, holidays[1].GetDate(2025));
            Assert.Equal(7420, holidays[1].GetDate(2000));
            Assert.Equal(16160, holidays[2].GetDate(2024));
            Assert.Equal(HolidayType.SingleDay, holidays[3].Type);
            // A SingleDay holiday exposes Date directly, while reading Date on a Fixed one throws,
            // as the last assertion shows.
            Assert.Equal(16430, holidays[3].Date);
            Assert.Equal(HolidayType.None, holidays[4].Type);
            // The unknown type yields 0 from GetDate.
            Assert.Equal(0, holidays[4].GetDate(2024));
            Assert.Throws<Exception>(() => holidays[0].Date);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    static string ProjectFile(int count, string bezeichnung, string gewerk, string status)
    {
        // A 2048-byte header whose first four bytes hold the count and whose fixed offsets hold
        // three texts; all other bytes stay zero.
        byte[] header = new byte[2048];
        BitConverter.GetBytes(count).CopyTo(header, 0);
        Encoding cp850 = Encoding.GetEncoding(850);
        // Code page 850 uses one byte per character. Padding with spaces to 43, 15 and 25
        // characters therefore fills each field with exactly that many bytes.
        cp850.GetBytes(bezeichnung.PadRight(43)).CopyTo(header, 396);
        cp850.GetBytes(gewerk.PadRight(15)).CopyTo(header, 482);
        cp850.GetBytes(status.PadRight(25)).CopyTo(header, 729);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, header);
        return file;
    }

    [Fact]
    public void ProjectsDetailsThreadReportsEachReadableProjectThenStops()
    {
        ProjectsDetailsThread thread = new ProjectsDetailsThread();
        List<IProjectDetailEventArg> details = new List<IProjectDetailEventArg>();
        ManualResetEvent stopped = new ManualResetEvent(false);
        // The handlers run on the worker thread. details is read only after stopped is set, which
        // orders those reads after the handler's writes.
        thread.ProjectDetail += arg => details.Add(arg);
        thread.ThreadStopped += () => stopped.Set();
        string first = ProjectFile(45, "Neubau Schulstraße", "Elektro", "offen");
        // AddProject returns the index it gives each project: 0, then 1 for the missing file, then
        // 2. An empty path throws at once.
        Assert.Equal(0, thread.AddProject(first));
        Assert.Equal(1, thread.AddProject(first + ".fehlt"));
        Assert.Equal(2, thread.AddProject(ProjectFile(52, "Umbau Halle", "Heizung", "abgeschlossen")));
        Assert.Throws<ArgumentException>(() => thread.AddProject(""));

        thread.Start();
        Assert.True(stopped.WaitOne(10000));
        // The missing file at index 1 is skipped without an event. Only indices 0 and 2 arrive,
        // each carrying its index, path and the texts from its header.
        Assert.Equal(2, details.Count);
        Assert.Equal(new object[] { 0, first, 5, "Neubau Schulstraße", "Elektro", "offen" },
            new object[] { details[0].Index, details[0].Projekt, details[0].NumPositionen, details[0].Bezeichnung, details[0].Gewerk, details[0].Status });
        Assert.Equal(2, details[1].Index);
        Assert.Equal(12, details[1].NumPositionen);
        Assert.Equal("abgeschlossen", details[1].Status);
    }

    [Fact]
    public void StopWaitsForTheWorkerAndARestartRunsOnlyTheNewOne()
    {
        ProjectsDetailsThread thread = new ProjectsDetailsThread();
        string file = ProjectFile(45, "Neubau Schule", "Elektro", "offen");
        for (int i = 0; i < 10; i++)
        {
            thread.AddProject(file);
        }
        int details = 0, stopped = 0;
        AutoResetEvent detail = new AutoResetEvent(false);
        ManualResetEvent finished = new ManualResetEvent(false);
        // Each handler call sleeps 50 ms, so Stop arrives while the worker is still busy with the
        // first of its ten projects.
        thread.ProjectDetail += arg => { Interlocked.Increment(ref details); detail.Set(); Thread.Sleep(50); };
        // Counts ThreadStopped events; the third sets finished, since each of the three runs ends
        // with exactly one.
        thread.ThreadStopped += () => { if (Interlocked.Increment(ref stopped) == 3) finished.Set(); };

        thread.Start();
        Assert.True(detail.WaitOne(10000));
        // After Stop and a pause there is still only one detail and one stop event, so Stop ended
        // the worker before it reached the second project.
        thread.Stop();
        Thread.Sleep(300);
        Assert.Equal(1, details);
        Assert.Equal(1, stopped);

        thread.Start();
        Assert.True(detail.WaitOne(10000));
        // Starting again after the second run has reported one detail ends that run and starts a
        // full new one. That gives 1 + 1 + 10 = 12 details, and three runs give 3 stops.
        thread.Start();
        Assert.True(finished.WaitOne(10000));
        Thread.Sleep(300);
        Assert.Equal(12, details);
        Assert.Equal(3, stopped);
    }
}
