/*
 * Names a thread and a page of it; PageNumber is a string while PageSize is an int.
 */
namespace Grid_API.DTO
{
    public class ChatThread
    {
        public string ChatThreadID { get; set; }
        public string ClientID { get; set; }
        public string PageNumber { get; set; }
        public int PageSize { get; set; }
        public string UserID { get; set; }
    }
}
