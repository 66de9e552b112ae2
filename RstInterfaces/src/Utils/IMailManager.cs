/*
 * Sends a prepared MailMessage through a given host and port and reports success, and builds test
 * messages for a list of recipients.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;

namespace RstInterfaces.Utils
{
    public interface IMailManager
    {
        Task<bool> SendMailAsync(MailMessage mail, string hostname, int portNumber);

        MailMessage PrepareTestMail(string senderAddress, IEnumerable<string> recipients, string subject, string body);
    }
}
