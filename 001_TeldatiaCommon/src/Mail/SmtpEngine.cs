using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Teldatia.Common.Mail
{
    /// <summary>SmtpEngineErrorDelegate</summary>
    public delegate void SmtpEngineErrorDelegate(string errorMsg);
    /// <summary>Enum holding all possible mail body formats.</summary>
    public enum SmtpEngineMailBodyFormat
    {
        /// <summary>HTML body</summary>
        Html,
        /// <summary>Plain text body</summary>
        Text
    }
    /// <summary>Enum holding all possible server authentication methods</summary>
    public enum SmtpEngineServerAuthentication
    {
        /// <summary>No server authentication</summary>
        None,
        /// <summary>Use SMTP authentication</summary>
        SMTP,
        /// <summary>Use POP3 authentication</summary>
        POP3
    }

    /// <summary>
    /// Basic SMTP functionality
    /// </summary>
    public class SmtpEngine : ISmtpEngine
    {
        #region Fields
        protected SmtpEngineServerAuthentication _authenticationMethod;
        protected string _smtpServer;
        protected string _pop3Server;
        protected string _userName;
        protected string _password;

        public event SmtpEngineErrorDelegate Error;
        #endregion
        #region Properties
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
        #region Methods
        public SmtpEngine()
        {
            _smtpServer = "";
            _pop3Server = "";
            _userName = "";
            _password = "";
            _authenticationMethod = SmtpEngineServerAuthentication.None;
        }
        /// <summary>Send mail with attachments.</summary>
        /// <param name="from">Sender mail address</param>
        /// <param name="to">Recipient mail address</param>
        /// <param name="subject">Mail subject</param>
        /// <param name="body">Mail body</param>
        /// <param name="bodyFormat">Mail body format</param>
        /// <param name="attachments">Array holding all attachment file paths</param>
        /// <returns>1 on success, 0 if sent unsuccessful,
        /// -2 if sender mail address is incorrect,
        /// -3 if recipient mail address is incorrect</returns>
        public int SendMailWithAttachment(string from, string to, string subject, string body,
            SmtpEngineMailBodyFormat bodyFormat, ref string[] attachments)
        {
            // use .net mail classes
            try
            {
                // This is only a loose check that there is some text, an @, and more text; it does
                // not check address syntax otherwise.
                Regex email = new Regex(@"(?<user>[^@]+)@(?<host>.+)");
                Match m = email.Match(from);
                if (!m.Success)
                    return -2;
                m = email.Match(to);
                if (!m.Success)
                    return -3;
                // MailMessage may still throw on a badly formed address; that is reported through
                // Error and returns 0.
                using (MailMessage mail = new MailMessage(from, to, subject, body))
                {
                    mail.IsBodyHtml = (bodyFormat == SmtpEngineMailBodyFormat.Html);
                    if (attachments != null)
                    {
                        for (int i = 0; i < attachments.Length; i++)
                        {
                            // add attachment
                            mail.Attachments.Add(new Attachment(attachments[i]));
                        }
                    }
                    // Port 25 is fixed; the SmtpServer property supplies only the host.
                    using SmtpClient smtp = new SmtpClient(_smtpServer, 25);
                    switch (_authenticationMethod)
                    {
                        case SmtpEngineServerAuthentication.SMTP:     // SMTP authentication
                            smtp.UseDefaultCredentials = false;
                            smtp.Credentials = new NetworkCredential(_userName, _password);
                            break;
                        case SmtpEngineServerAuthentication.POP3:     // POP3 authentication
                            // POP3 login is done before sending; a failed login returns 0 without
                            // sending, and Error has already been raised by the helper.
                            if (AuthenticateOnPop3Server(_pop3Server, _userName, _password) != 1)
                            {
                                return 0;
                            }
                            // After a successful POP3 login, the mail is sent with the process's
                            // default network credentials.
                            smtp.Credentials = CredentialCache.DefaultNetworkCredentials;
                            break;
                        default:
                            smtp.Credentials = CredentialCache.DefaultNetworkCredentials;
                            break;
                    }
                    // The attachment file handles are released only on success; when Send throws,
                    // the loop below is skipped.
                    smtp.Send(mail);
                    // dispose attachments, otherwise they remain
                    // blocked until .net garbage collected them
                    foreach (Attachment att in mail.Attachments)
                    {
                        att.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {   // mail was not successful 
                if (Error != null)
                {	// fire error event
                    // The inner exception's message is preferred because SmtpException often wraps
                    // the real cause.
                    Error(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                }
                return 0;
            }

            return 1;
        }
        /// <summary>Send mail without attachments.</summary>
        /// <param name="from">Sender mail address</param>
        /// <param name="to">Recipient mail address</param>
        /// <param name="subject">Mail subject</param>
        /// <param name="body">Mail body</param>
        /// <param name="bodyFormat">Mail body format</param>
        /// <returns>1 on success, 0 if sent unsuccessful</returns>
        public int SendMail(string from, string to, string subject, string body, SmtpEngineMailBodyFormat bodyFormat)
        {
            string[] attachments = null;
            return this.SendMailWithAttachment(from, to, subject, body, bodyFormat, ref attachments);
        }
        /// <summary>Checks if connection to SMTP server is possible.</summary>
        /// <param name="smtpServerAddress">IP or host name</param>
        /// <returns>true if connection could be established, false otherwise</returns>
        public bool IsValidSmtpServer(string smtpServerAddress)
        {
            bool success = false;
            try
            {
                // try to resolve host
                IPHostEntry host = Dns.GetHostEntry(smtpServerAddress);
                // The DNS check runs first so that unknown hosts fail before any TCP connect is
                // attempted.
                if (host.AddressList.Length > 0)
                {
                    // host found, now try to connect
                    using TcpClient tcpc = new TcpClient();
                    // A successful connect on port 25 counts as valid; no SMTP greeting is read.
                    tcpc.Connect(smtpServerAddress, 25);
                    tcpc.Close();
                    success = true;
                }
            }
            catch (Exception ex)
            {	// fire error event
                if (Error != null)
                {
                    Error(ex.Message);
                }
                success = false;
            }
            return success;
        }
        #endregion
        #region helpers
        /// <summary>Authenticates a user on a POP3 server.</summary>
        /// <param name="pop3Server">IP or host name</param>
        /// <param name="userName">Login</param>
        /// <param name="password">Password</param>
        /// <returns>1 on success, -1 if authentication fails, 0 if authentication causes an exception</returns>
        protected int AuthenticateOnPop3Server(string pop3Server,
            string userName, string password)
        {
            NetworkStream networkStream = null;
            TcpClient tcpClient = null;
            StreamReader streamReader = null;
            try
            {
                // connect to POP3 server
                tcpClient = new TcpClient(pop3Server, 110);
                networkStream = tcpClient.GetStream();
                streamReader = new StreamReader(networkStream);
                streamReader.ReadLine();          // Read header
                // send user name
                string user = string.Format("user {0}\r\n", userName);
                byte[] ba1 = Encoding.ASCII.GetBytes(user.ToCharArray());
                networkStream.Write(ba1, 0, ba1.Length);
                // check login
                if (streamReader.ReadLine().IndexOf("-ERR") >= 0)
                {	// login failed
                    // fire error event
                    if (Error != null)
                    {
                        Error("POP3-Server login failure.");
                    }
                    return -1;
                }
                // send password
                string pass = string.Format("pass {0}\r\n", password);
                ba1 = Encoding.ASCII.GetBytes(pass.ToCharArray());
                networkStream.Write(ba1, 0, ba1.Length);
                // check pass
                if (streamReader.ReadLine().IndexOf("-ERR") >= 0)
                {   // pass invalid
                    // fire error event
                    if (Error != null)
                    {
                        Error("POP3-Server login failure.");
                    }
                    return -1;
                }
                // all seems fine, figure out how many pending mails there are
                string cmd = string.Format("stat\r\n");
                ba1 = Encoding.ASCII.GetBytes(cmd.ToCharArray());
                networkStream.Write(ba1, 0, ba1.Length);
                streamReader.ReadLine();
            }
            catch (Exception ex)
            {	// fire error event
                if (Error != null)
                {
                    Error("POP3 authentication exception: " + ex.Message);
                }
                return 0;
            }
            finally
            {
                // Everything is closed in the finally block, so the early return -1 paths also
                // release the connection.
                if (streamReader != null)
                    streamReader.Close();
                if (networkStream != null)
                    networkStream.Close();
                if (tcpClient != null)
                    tcpClient.Close();
            }
            return 1;
        }
        #endregion
    }
}
