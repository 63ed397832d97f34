using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Text;
using Brarolio.Email_Service.DTO;
using Brarolio.Helper;
using Grid_API.DTO;

namespace Brarolio.Email_Service
{
    /// <summary>
    /// Sends the application's mails with SmtpClient as the mailSettings of the configuration set it;
    /// the sender is the "EmailSentBy" app setting. The subject is the mail's "Subject" parameter when it has one,
    /// else the mail Type.
    /// </summary>
    public class EmailService
    {
        // Answers false when the mail could not be sent.
        public bool SendEmail(EmailDTO email)
        {
            try
            {
                string subject;
                Send(email.Parameters != null && email.Parameters.TryGetValue("Subject", out subject) ? subject : email.Type, email.ToList, email.CcList, null, email.Parameters, email.IsAttachment ? email.AttachmentsObj : null);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                return false;
            }
        }

        // The body lists the mail's parameters, one "name: value" line each, as the caller gave them.
        internal static void Send(string subject, IEnumerable<string> to, IEnumerable<string> cc, IEnumerable<string> bcc, Dictionary<string, string> parameters, List<FileAttachments> attachments)
        {
            using (MailMessage message = new MailMessage())
            {
                message.From = new MailAddress(ConfigurationManager.AppSettings["EmailSentBy"]);
                foreach (string address in to)
                {
                    message.To.Add(address);
                }
                if (cc != null)
                {
                    foreach (string address in cc)
                    {
                        message.CC.Add(address);
                    }
                }
                if (bcc != null)
                {
                    foreach (string address in bcc)
                    {
                        message.Bcc.Add(address);
                    }
                }
                message.Subject = subject;
                StringBuilder body = new StringBuilder();
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, string> parameter in parameters)
                    {
                        body.AppendFormat("<p>{0}: {1}</p>", parameter.Key, parameter.Value);
                    }
                }
                message.Body = body.ToString();
                message.IsBodyHtml = true;
                if (attachments != null)
                {
                    foreach (FileAttachments file in attachments)
                    {
                        // FilePath is the file itself, or its folder (ending in a backslash) with FileName the file in it.
                        Attachment attachment = new Attachment(file.FilePath.EndsWith("\\") ? file.FilePath + file.FileName : file.FilePath);
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            attachment.Name = file.FileName;
                        }
                        message.Attachments.Add(attachment);
                    }
                }
                using (SmtpClient client = new SmtpClient())
                {
                    // Mono's SmtpClient takes only host and port from mailSettings, so a pickup
                    // directory is applied here; a relative one lies beside the program.
                    SmtpSection settings = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
                    if (settings != null && settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings.SpecifiedPickupDirectory.PickupDirectoryLocation);
                        Directory.CreateDirectory(folder);
                        client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        client.PickupDirectoryLocation = folder;
                    }
                    client.Send(message);
                }
            }
        }
    }
}
