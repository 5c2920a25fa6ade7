/*
 * Sends mail over SMTP on port 25, and checks whether a host accepts connections there. COM
 * clients first set the server, account and authentication mode through properties. SendMail
 * forwards to SendMailWithAttachment with no attachments; that method checks both addresses,
 * applies the chosen authentication and sends. In POP3 mode it first logs in to the POP3 server on
 * port 110 through AuthenticateOnPop3Server. Failures come back as return codes and, when a
 * handler is attached, through the Error event, which COM clients receive via ISmtpEngineEvents.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.Net.Sockets;
using System.Text;
using System.IO;

namespace SelriLin
{
  [Guid("2dc3353d-9db1-4e28-8aad-650f31656b38"),
  ComVisible(true)]
  public enum SmtpEngineServerAuthentication
  {
    None,
    SMTP,
    POP3
  }

  [Guid("48d0b34e-ec97-4bf4-b1d6-f96c6f175ace"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ISmtpEngine
  {
    /// <summary>
    /// Returns 1 on success and 0 on any failure. It returns -2 for a malformed sender and -3 for a
    /// malformed recipient.
    /// </summary>
    int SendMailWithAttachment(string from, string to, string subject, string body, SmtpEngineMailBodyFormat bodyFormat, ref string[] attachments);
    int SendMail(string from, string to, string subject, string body, SmtpEngineMailBodyFormat bodyFormat);
    bool IsValidSmtpServer(string smtpServerAddress);
    string SmtpServer { get; set; }
    string Pop3Server { get; set; }
    string UserName { get; set; }
    string Password { get; set; }
    SmtpEngineServerAuthentication AuthenticationMethod { get; set; }
  }

  [Guid("33075122-1f4e-4b35-97fa-646085b415c2"),
  ComVisible(true)]
  public enum SmtpEngineMailBodyFormat
  {
    Html,
    Text
  }

  [Guid("644ae840-71e7-4197-a21e-c85804556dd1"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface ISmtpEngineEvents
  {
    void Error(string errorMsg);
  }

  public delegate void SmtpEngineErrorDelegate(string errorMsg);

  /// <summary>
  /// Settings start as empty strings with authentication None, and they persist across sends.
  /// </summary>
  [Guid("d622a236-b3d1-452a-9de0-b37c3e827728"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(ISmtpEngineEvents))]
  public class SmtpEngine : ISmtpEngine
  {
    protected SmtpEngineServerAuthentication _authenticationMethod;
    protected string _smtpServer;
    protected string _pop3Server;
    protected string _userName;
    protected string _password;

    public event SmtpEngineErrorDelegate Error;

    public SmtpEngine()
    {
      _smtpServer = "";
      _pop3Server = "";
      _userName = "";
      _password = "";
      _authenticationMethod = SmtpEngineServerAuthentication.None;
     }

    #region ISmtpEngine Members

    /// <summary>
    /// The attachments array is only read, never replaced, even though it is passed by ref; null
    /// means no attachments.
    /// </summary>
    public int SendMailWithAttachment(string from, string to, string subject, string body, 
      SmtpEngineMailBodyFormat bodyFormat, ref string[] attachments)
    {
      try
      {
        // Requires at least one character other than @, then an @, then at least one more
        // character. The pattern is not anchored, so a@b inside longer text also passes.
        Regex checkSender = new Regex("(?<user>[^@]+)@(?<host>.+)");
        // Sender valid ?
        Match match = checkSender.Match(from);
        if (!match.Success)
        {
          // User name and/or host name not found, there fore the sender ID is invalid
          return -2;
        }
        // Receipient valid ?
        match = checkSender.Match(to);
        if (!match.Success)
        {
          // User name and/or host name not found, there fore the recipient ID is invalid
          return -3;
        }

        using MailMessage mail = new MailMessage(from, to, subject, body);
        mail.IsBodyHtml = (bodyFormat == SmtpEngineMailBodyFormat.Html);
        using SmtpClient client = new SmtpClient(_smtpServer, 25);
        
        switch (_authenticationMethod)
        {
          case SmtpEngineServerAuthentication.SMTP:
            client.Credentials = new NetworkCredential(_userName, _password);
            break;
          // Only a successful login (return 1) lets the send go ahead, with no SMTP credentials
          // set. On failure the method returns 0, and the POP3 step has already raised Error.
          case SmtpEngineServerAuthentication.POP3:
            if (AuthenticateOnPop3Server(_pop3Server, _userName, _password) != 1)
            {
              // POP3 authentication failed
              return 0;
            }
            break;
          // None, and any value outside the enum, sends with the credentials of the account the
          // process runs under.
          default:
            client.Credentials = CredentialCache.DefaultNetworkCredentials;
            break;
        }
        // Add attachments
        if (attachments != null)
        {
          for (int i = 0; i < attachments.Length; i++)
          {
            // Each entry is a file path. A missing or unreadable file throws, and the whole send
            // returns 0.
            mail.Attachments.Add(new Attachment(attachments[i]));
          }
        }
        client.Send(mail);
        // Clean up
        mail.Dispose();
      }
      catch (Exception ex)
      {
        // Reporting is optional; with no handler attached, the caller only sees the 0 return.
        if (this.Error != null)
        {
          this.Error.Invoke((ex.InnerException != null) ? ex.InnerException.Message : ex.Message);
        }
        return 0;
      }
      return 1;
    }

    public int SendMail(string from, string to, string subject, string body, SmtpEngineMailBodyFormat bodyFormat)
    {
      string[] attachments = null;
      return this.SendMailWithAttachment(from, to, subject, body, bodyFormat, ref attachments);
    }

    /// <summary>
    /// Returns true only when the name resolves to at least one address and a TCP connection to
    /// port 25 succeeds; no SMTP dialogue takes place. Any exception raises Error and returns
    /// false.
    /// </summary>
    public bool IsValidSmtpServer(string smtpServerAddress)
    {
      bool result = false;
      try
      {
        IPHostEntry ipInfo = Dns.GetHostEntry(smtpServerAddress);
        if (ipInfo.AddressList.Length > 0)
        {
          using TcpClient tClient = new TcpClient();
          tClient.Connect(smtpServerAddress, 25);
          tClient.Close();
          result = true;
        }
      }
      catch (Exception ex)
      {
        if (this.Error != null)
        {
          this.Error.Invoke(ex.Message);
        }
        result = false;
      }
      return result;
    }
    public string SmtpServer
    {
      get { return _smtpServer; }
      set { _smtpServer = value; }
    }
    public string Pop3Server
    {
      get { return _pop3Server; }
      set { _pop3Server = value; }
    }
    public string UserName
    {
      get { return _userName; }
      set { _userName = value; }
    }
    public string Password
    {
      get { return _password; }
      set { _password = value; }
    }
    public SmtpEngineServerAuthentication AuthenticationMethod
    {
      get { return _authenticationMethod; }
      set { _authenticationMethod = value; }
    }
    #endregion
    /// <summary>
    /// Performs a plain-text POP3 login: read the greeting, send USER, then PASS, then STAT. It
    /// returns 1 on success, -1 when the server answers USER or PASS with -ERR, and 0 on any
    /// exception. Every path closes the reader, stream and client in the finally block.
    /// </summary>
    protected int AuthenticateOnPop3Server(string pop3Server, string userName, string password)
    {
      NetworkStream stream = null;
      StreamReader reader = null;
      TcpClient client = null;
      try
      {
        client = new TcpClient(pop3Server, 110);
        stream = client.GetStream();
        reader = new StreamReader(stream);
        // The greeting is read so that the next ReadLine returns the reply to USER; its content is
        // not checked.
        string res = reader.ReadLine();

        // Authentication for USER
        string cmd = string.Format("user {0}\r\n", userName);
        Byte[] msg = Encoding.ASCII.GetBytes(cmd.ToCharArray());
        stream.Write(msg, 0, msg.Length);
        // Any -ERR in the reply line counts as rejection. If the connection closes, ReadLine
        // returns null and IndexOf throws, which is reported as an exception and returns 0.
        if (reader.ReadLine().IndexOf("-ERR") >= 0)
        {
          // User name rejected
          if (this.Error != null)
          {
            this.Error.Invoke("POP3-Server login failure.");
          }
          return -1;
        }

        // Authentication for PASSWORD
        cmd = string.Format("pass {0}\r\n", password);
        msg = Encoding.ASCII.GetBytes(cmd.ToCharArray());
        stream.Write(msg, 0, msg.Length);
        if (reader.ReadLine().IndexOf("-ERR") >= 0)
        {
          // User password rejected
          if (this.Error != null)
          {
            this.Error.Invoke("POP3-Server login failure.");
          }
          return -1;
        }

        // This is just to know how many messages are in the mailbox, it doesn't matter if your mailbox have no
        // messages.
        cmd = string.Format("stat\r\n");
        msg = Encoding.ASCII.GetBytes(cmd.ToCharArray());
        stream.Write(msg, 0, msg.Length);
        // Reading this reply is all that is needed; its content is never inspected.
        res = reader.ReadLine();
      }
      catch (Exception ex)
      {
        if (this.Error != null)
        {
          this.Error.Invoke("POP3 authentication exception: " + ex.Message);
        }
        return 0;
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (stream != null)
        {
          stream.Close();
        }
        if (client != null)
        {
          client.Close();
        }
      }
      return 1;
    }
  }
}
