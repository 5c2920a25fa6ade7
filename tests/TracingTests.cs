/*
 * Checks that Tracing.TraceMessage writes only the levels the configured switches let through, by
 * capturing Trace output in a StringWriter. The assembly attribute turns off parallel runs for the
 * whole test assembly, so shared state such as Trace.Listeners, port 25 and the Maildir serves one
 * test at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Teldatia.Common.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TracingTests
{
    [Fact]
    public void TraceMessageWritesOnlyTheLevelsThatTheConfiguredSwitchesLetThrough()
    {
        StringWriter output = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(output);
        // Trace.Listeners is global, so the listener is removed in finally before other tests run.
        Trace.Listeners.Add(listener);
        try
        {
            Tracing.TraceMessage("Fehler", "Kategorie", TracingLevel.Error);
            Tracing.TraceMessage("Warnung", "Kategorie", TracingLevel.Warning);
            Tracing.TraceMessage("Info", "Kategorie", TracingLevel.Info);
            Tracing.TraceMessage("Methode", "Kategorie", TracingLevel.Methods);
            Tracing.TraceMessage("Aus", "Kategorie", TracingLevel.Off);
            Tracing.TraceMessage("Wert {0} von {1}", "Kategorie", TracingLevel.Error, "3", "4");
            Tracing.TraceMessage("Wert {0}", "Kategorie", TracingLevel.Info, "5");
            listener.Flush();
        }
        finally
        {
            Trace.Listeners.Remove(listener);
        }
        string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        // Only the two Error-level messages pass; Warning, Info, Methods and Off are all dropped,
        // and the format arguments fill the placeholders.
        Assert.Equal(2, lines.Length);
        Assert.Matches(@"^.+ \d+ - Kategorie: Fehler$", lines[0]);
        Assert.EndsWith(" - Kategorie: Wert 3 von 4", lines[1]);
    }
}
