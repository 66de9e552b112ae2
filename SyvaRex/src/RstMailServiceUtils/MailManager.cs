/*
 * Sends a prepared mail over SMTP to the given host and port, and builds test mails from a sender,
 * recipients, subject and body. Send failures are logged and returned as false rather than thrown.
 */
using NLog;
using RstInterfaces.Utils;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;

namespace RstMailServiceUtils
{
    /// <summary>
    /// Sends mails through the SMTP server of the settings.
    /// </summary>
    public class MailManager : IMailManager
    {
        private readonly ILogger _logger;

        public MailManager(ILogger logger)
        {
            _logger = logger;
        }

        public async Task<bool> SendMailAsync(MailMessage mail, string hostname, int portNumber)
        {
            try
            {
                // A new client is created for each send and disposed afterwards, so no connection
                // is held between mails.
                using (var client = new SmtpClient(hostname, portNumber))
                {
                    await client.SendMailAsync(mail);
                }
                // The To collection's text lists every recipient.
                _logger.Info($"Mail sent to {mail.To}");
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Sending mail failed");
                return false;
            }
        }

        public MailMessage PrepareTestMail(string senderAddress, IEnumerable<string> recipients, string subject, string body)
        {
            // An invalid sender or recipient address throws here from MailAddress, and this method
            // does not catch it.
            var mail = new MailMessage { From = new MailAddress(senderAddress), Subject = subject, Body = body };
            foreach (var recipient in recipients)
            {
                mail.To.Add(new MailAddress(recipient));
            }
            return mail;
        }
    }
}
