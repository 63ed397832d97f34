/*
 * Reports whether a mail went out as an int IsMailSent, with a message.
 */
namespace Grid_API.DTO
{
    public class SentMailStatus
    {
        public int IsMailSent { get; set; }
        public string Message { get; set; }
    }
}
