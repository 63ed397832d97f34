/*
 * Carries one chat message in both plain text and RTF, with its thread, sender details, IP address
 * and second participant. Date and time are separate strings.
 */
namespace Grid_API.DTO
{
    public class ChatDTO
    {
        public string ChatDate { get; set; }
        public string ChatThreadID { get; set; }
        public string ChatTime { get; set; }
        public string ChatTokenID { get; set; }
        public string ChatType { get; set; }
        public string ClientID { get; set; }
        public string MessageRTF { get; set; }
        public string MessageText { get; set; }
        public string Participant2 { get; set; }
        public string SenderDisplayName { get; set; }
        public string SenderID { get; set; }
        public string SendersIPAddress { get; set; }
        public string SenderUserPhoto { get; set; }
    }
}
