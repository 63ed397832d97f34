/*
 * Describes one mail for EmailService.SendEmail. Its Parameters become the body lines and, under a
 * "Subject" key, the subject. AttachmentsObj is sent only when IsAttachment is true.
 */
using System.Collections.Generic;
using Grid_API.DTO;

namespace Brarolio.Email_Service.DTO
{
    public class EmailDTO
    {
        public string Type { get; set; }
        public List<string> ToList { get; set; }
        public List<string> CcList { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public bool IsAttachment { get; set; }
        public List<FileAttachments> AttachmentsObj { get; set; }
    }
}
