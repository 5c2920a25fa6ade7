using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// The same mail job stands in Teldatia.Common and in SelriLin; each derived class drives its own
/// SmtpEngine against an SMTP server (Debian's aiosmtpd, started here on port 25, storing into a
/// Maildir) and the POP3 server that test.sh starts on 127.0.0.1:110.
/// </summary>
public abstract class MailTests : IDisposable
{
    /// <summary>
    /// Shared by every test instance; the constructor deletes it first, so Received sees only the
    /// mail sent by the current test.
    /// </summary>
    static readonly string Maildir = Path.Combine(Path.GetTempPath(), "smtp-tests");
    /// <summary>
    /// Filled through each engine's Error event and compared by the tests, which is why the
    /// constructor empties it after the start-up probes.
    /// </summary>
    protected List<string> Errors = new List<string>();
    Process _smtpServer;

    protected abstract int Send(string authentication, string password, string from, string to, string[] attachments);
    protected abstract bool IsValidSmtpServer(string host);

    protected MailTests()
    {
        if (Directory.Exists(Maildir))
            Directory.Delete(Maildir, true);
        // The Mailbox handler stores each accepted message as a file under Maildir, and Received
        // reads those files back from its new subfolder.
        _smtpServer = Process.Start("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + Maildir);
        // Polls up to 100 times at 100 ms, about ten seconds, until the server answers. It stops
        // at the first success; if none comes, the loop just ends and the tests run against no
        // server.
        for (int i = 0; i < 100 && !IsValidSmtpServer("localhost"); i++)
            Thread.Sleep(100);
        // A failed server check adds an error, as the no-server test shows, so probes that ran
        // before the server was up would otherwise leak into the test's assertions.
        Errors.Clear();
    }

    public void Dispose()
    {
        StopSmtpServer();
    }

    void StopSmtpServer()
    {
        // The no-server test stops the server itself, so Dispose may find it already exited.
        // WaitForExit makes sure the process is gone before the next fixture starts another one on
        // the same port.
        if (!_smtpServer.HasExited)
            _smtpServer.Kill();
        _smtpServer.WaitForExit();
    }

    static string[] Received()
    {
        string folder = Path.Combine(Maildir, "new");
        // Before the first delivery the new folder may not exist yet, which counts as no mail
        // rather than an error.
        return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : new string[0];
    }

    [Fact]
    public void MailReachesTheServerWithAttachmentOrWithoutAndWithSmtpLogin()
    {
        // The attachment gets its own fresh directory so that its file name is exactly Anhang.txt,
        // which the filename check below looks for.
        string attachment = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "Anhang.txt");
        File.WriteAllText(attachment, "Inhalt");
        // 1 is the success code. The first mail goes without authentication and with an
        // attachment, and the second uses SMTP login without one, so both SendMail and
        // SendMailWithAttachment are covered.
        Assert.Equal(1, Send("None", "", "absender@example.com", "empfaenger@example.com", new[] { attachment }));
        Assert.Equal(1, Send("SMTP", "geheim", "absender@example.com", "empfaenger@example.com", null));
        Assert.Empty(Errors);

        string[] mails = Received();
        Assert.Equal(2, mails.Length);
        // Exactly one of the two stored mails may carry the attachment. The header, subject, HTML
        // body and content checks then run on that mail.
        string mail = Assert.Single(mails, m => m.Contains("filename=Anhang.txt"));
        foreach (string text in new[] { "X-MailFrom: absender@example.com", "X-RcptTo: empfaenger@example.com", "Subject: Betreff", "<b>Text</b>", "SW5oYWx0" /* Inhalt */ })
            Assert.Contains(text, mail);
        // Case is ignored so that only the declared HTML body type matters, not how the header is
        // capitalised.
        Assert.Contains("content-type: text/html", mail, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void Pop3LoginMustSucceedBeforeTheMailIsSent()
    {
        // With POP3 authentication the engine logs into the POP3 server before sending, and the
        // right password lets the mail through with code 1.
        Assert.Equal(1, Send("POP3", "geheim", "absender@example.com", "empfaenger@example.com", null));
        Assert.Empty(Errors);
        // A wrong password gives 0 and exactly this one login error. The single stored mail shows
        // that the failed attempt sent nothing.
        Assert.Equal(0, Send("POP3", "falsch", "absender@example.com", "empfaenger@example.com", null));
        Assert.Equal(new[] { "POP3-Server login failure." }, Errors);
        Assert.Single(Received());
    }

    [Fact]
    public void AddressesWithoutAtAreRefusedBeforeSending()
    {
        // -2 marks a sender without @ and -3 a recipient without @. Both are refused before
        // anything reaches the server, so Received stays empty.
        Assert.Equal(-2, Send("None", "", "absender", "empfaenger@example.com", null));
        Assert.Equal(-3, Send("None", "", "absender@example.com", "empfaenger", null));
        Assert.Empty(Received());
    }

    [Fact]
    public void WithoutSmtpServerTheCheckAndTheSendFailWithError()
    {
        // The check against the running server adds no error, because Single below finds only the
        // error from the failed check.
        Assert.True(IsValidSmtpServer("localhost"));
        // Stops the server early. Dispose still works afterwards, because StopSmtpServer skips
        // Kill once the process has exited.
        StopSmtpServer();
        Assert.False(IsValidSmtpServer("localhost"));
        Assert.Single(Errors);
        // Sending without a server returns 0 and adds a second error, so each failed call reports
        // exactly one error.
        Assert.Equal(0, Send("None", "", "absender@example.com", "empfaenger@example.com", null));
        Assert.Equal(2, Errors.Count);
    }
}

public class CommonSmtpEngineTests : MailTests
{
    /// <summary>
    /// Each call builds a new engine wired to Errors, so no engine settings carry over from one
    /// Send or check to the next.
    /// </summary>
    Teldatia.Common.Mail.SmtpEngine Engine()
    {
        Teldatia.Common.Mail.SmtpEngine engine = new Teldatia.Common.Mail.SmtpEngine();
        engine.Error += Errors.Add;
        return engine;
    }

    protected override int Send(string authentication, string password, string from, string to, string[] attachments)
    {
        Teldatia.Common.Mail.SmtpEngine engine = Engine();
        engine.SmtpServer = "localhost";
        engine.Pop3Server = "localhost";
        engine.UserName = "postfach";
        engine.Password = password;
        // The test passes None, SMTP or POP3 as text, and it is parsed into this engine's own
        // authentication enum; a name the enum lacks would throw here.
        engine.AuthenticationMethod = (Teldatia.Common.Mail.SmtpEngineServerAuthentication)Enum.Parse(typeof(Teldatia.Common.Mail.SmtpEngineServerAuthentication), authentication);
        // A null attachment list selects SendMail. Otherwise the array is passed by ref to
        // SendMailWithAttachment.
        if (attachments == null)
            return engine.SendMail(from, to, "Betreff", "<b>Text</b>", Teldatia.Common.Mail.SmtpEngineMailBodyFormat.Html);
        return engine.SendMailWithAttachment(from, to, "Betreff", "<b>Text</b>", Teldatia.Common.Mail.SmtpEngineMailBodyFormat.Html, ref attachments);
    }

    protected override bool IsValidSmtpServer(string host)
    {
        return Engine().IsValidSmtpServer(host);
    }
}

public class SelriLinSmtpEngineTests : MailTests
{
    SelriLin.SmtpEngine Engine()
    {
        SelriLin.SmtpEngine engine = new SelriLin.SmtpEngine();
        engine.Error += Errors.Add;
        return engine;
    }

    protected override int Send(string authentication, string password, string from, string to, string[] attachments)
    {
        SelriLin.SmtpEngine engine = Engine();
        engine.SmtpServer = "localhost";
        engine.Pop3Server = "localhost";
        engine.UserName = "postfach";
        engine.Password = password;
        // Mirrors the other engine's setup step for step, so both implementations face the same
        // tests under the same settings.
        engine.AuthenticationMethod = (SelriLin.SmtpEngineServerAuthentication)Enum.Parse(typeof(SelriLin.SmtpEngineServerAuthentication), authentication);
        if (attachments == null)
            return engine.SendMail(from, to, "Betreff", "<b>Text</b>", SelriLin.SmtpEngineMailBodyFormat.Html);
        return engine.SendMailWithAttachment(from, to, "Betreff", "<b>Text</b>", SelriLin.SmtpEngineMailBodyFormat.Html, ref attachments);
    }

    protected override bool IsValidSmtpServer(string host)
    {
        return Engine().IsValidSmtpServer(host);
    }
}
