/*
 * Holds one outgoing mail; BrarolioExt_SendEmail passes ToList and BccList each as a one-element
 * array and drops Bcc when BccList is null or empty.
 */
using System.Collections.Generic;
using Grid_API.DTO;

namespace Brarolio_Email
{
    // ToList (and BccList) hold one address or several separated by commas.
    public class BrarolioExt_EmailDTO
    {
        public string Type { get; set; }
        public string Subject { get; set; }
        public string ToList { get; set; }
        public string BccList { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        /// <summary>
        /// AttachmentsObj reaches the sender only when this is true.
        /// </summary>
        public bool IsAttachment { get; set; }
        public List<FileAttachments> AttachmentsObj { get; set; }
        public string SearchId { get; set; }
        public string SearchType { get; set; }
    }
}
