using System;
using System.Net.Sockets;
using System.Net.Mail;

namespace Teldatia.Common.Mail
{
    /// <summary>
    /// Interface for SMTP functionality.  Defines SMTP properties and basic
    /// send mail methods.
    /// </summary>
    public interface ISmtpEngine
    {
        #region Methods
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
        int SendMailWithAttachment(string from, string to, string subject, string body,
            SmtpEngineMailBodyFormat bodyFormat, ref string[] attachments);
        /// <summary>Send mail without attachments.</summary>
        /// <param name="from">Sender mail address</param>
        /// <param name="to">Recipient mail address</param>
        /// <param name="subject">Mail subject</param>
        /// <param name="body">Mail body</param>
        /// <param name="bodyFormat">Mail body format</param>
        /// <returns>1 on success, 0 if sent unsuccessful</returns>
        int SendMail(string from, string to, string subject, string body,
            SmtpEngineMailBodyFormat bodyFormat);
        /// <summary>Checks if connection to SMTP server is possible.</summary>
        /// <param name="smtpServerAddress">IP or host name</param>
        /// <returns>true if connection could be established, false otherwise</returns>
        bool IsValidSmtpServer(string smtpServerAddress);
        #endregion
        #region Properties
        /// <summary>
        /// Server properties hold host names or IPs; the ports are chosen by the implementation.
        /// </summary>
        string SmtpServer { get; set; }
        string Pop3Server { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        SmtpEngineServerAuthentication AuthenticationMethod { get; set; }
        #endregion
    }

    /// <summary>
    /// Interface for error events
    /// </summary>
    public interface ISmtpEngineEvents
    {
        /// <summary>
        /// Raised if an error occured
        /// </summary>
        /// <param name="errorMsg">The error message</param>
        void Error(string errorMsg);
    }

}
