/*
 * One artist invoice summary. BillableAmount is a double and InvoiceNo an int, both zero when
 * unset; the dates and Status are strings that nothing here checks.
 */
namespace Grid_API.DTO
{
    public class InvoiceDTO
    {
        public string ApprovedBy { get; set; }
        public string ArtistID { get; set; }
        public string ArtistName { get; set; }
        public string ArtistRegion { get; set; }
        public double BillableAmount { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public int InvoiceNo { get; set; }
        public string SentDate { get; set; }
        public string Status { get; set; }
        public string StatusDate { get; set; }
    }
}
