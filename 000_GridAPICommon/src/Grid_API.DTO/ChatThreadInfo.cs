/*
 * Summarises one chat thread for a user with a display name, photo, user type and address, a cover
 * image, product XML held as a raw string, and an int unread count.
 */
namespace Grid_API.DTO
{
    public class ChatThreadInfo
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string ChatThreadID { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CoverImageUrl { get; set; }
        public string DisplayName { get; set; }
        public string ID { get; set; }
        public string PostalCode { get; set; }
        public string ProductXml { get; set; }
        public string State { get; set; }
        public int UnreadCount { get; set; }
        public string UserID { get; set; }
        public string UserPhoto { get; set; }
        public string UserType { get; set; }
    }
}
