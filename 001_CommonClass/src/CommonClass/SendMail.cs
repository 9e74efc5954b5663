/*
 * Sends one plain-text, normal-priority email to a single recipient, adding one Bcc and one Cc
 * address only when those arguments are neither null nor empty.
 */
using System.Linq;
using System.Net.Mail;

namespace CommonClass
{
    public class SendMail
    {
        public static void SendMailMessage(string from, string to, string bcc, string cc,
         string subject, string body)
        {
            using MailMessage message = new MailMessage();
            message.From = new MailAddress(from);
            message.To.Add(new MailAddress(to));
            if (bcc != null && bcc != string.Empty)
                message.Bcc.Add(new MailAddress(bcc));
            if (cc != null && cc != string.Empty)
                message.CC.Add(new MailAddress(cc));
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = false;
            message.Priority = MailPriority.Normal;
            using SmtpClient client = new SmtpClient();
            client.Send(message);
        }
    } 
}
