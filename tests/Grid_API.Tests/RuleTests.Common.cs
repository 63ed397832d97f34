using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;
using Brarolio.Service_DataAccessLayer;
using Grid_API.DTO;
using Xunit;

namespace Grid_API.Tests
{
    public class CommonRuleTests
    {
        // The layers' catch blocks expect SqlException itself; the token check answers "not valid".
        [Fact]
        public void UnreachableDatabaseRaisesSqlExceptionAndRefusesTokens()
        {
            var dal = new CommonDataAccessLayer();
            Assert.Throws<SqlException>(() => dal.FetchData("Proc_Grid_WorkOrder_FetchWorkOrder", new SqlCommand(), true, true));
            Assert.False(dal.IsTokenValid("any-token"));
        }

        // The callers attach a PDF either as the file itself or as the PDFs folder (trailing backslash) and the file in it.
        [Fact]
        public void MailAttachesFileGivenAsPathOrAsFolderAndName()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFs") + '\\';
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mail")); // as the start makes it
            File.WriteAllText(folder + "rule.pdf", "%PDF-1.4");
            string type = "AttachmentRule" + Guid.NewGuid().ToString("N");
            Assert.True(new EmailService().SendEmail(new EmailDTO
            {
                Type = type,
                ToList = new List<string> { "agent@example.com" },
                IsAttachment = true,
                AttachmentsObj = new List<FileAttachments>
                {
                    new FileAttachments { FilePath = folder + "rule.pdf", FileName = "Invoice_Rule" },
                    new FileAttachments { FilePath = folder, FileName = "rule.pdf" }
                }
            }));
            string mail = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mail")).Select(File.ReadAllText).Single(m => m.Contains(type));
            Assert.Contains("filename=Invoice_Rule", mail);
            Assert.Contains("filename=rule.pdf", mail);
        }
    }
}
