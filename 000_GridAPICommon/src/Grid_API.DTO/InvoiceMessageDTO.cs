/*
 * One note on an invoice: its text, sender and sent date.
 */
namespace Grid_API.DTO
{
    public class InvoiceMessageDTO
    {
        public string Content { get; set; }
        public string Sender { get; set; }
        public string SentDate { get; set; }
    }
}
