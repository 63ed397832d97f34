/*
 * Describes a custom payment to an artist for one work order. Price, CustomPrice, TotalPrice and
 * WorkorderPrice are strings that need parsing, and WorkOrderIdentity is an int beside the string
 * WorkOrderID.
 */
namespace Grid_API.DTO
{
    public class CustomArtistPay
    {
        public string ArtistID { get; set; }
        public string ArtistName { get; set; }
        public string CustomPrice { get; set; }
        public string PaymentNotes { get; set; }
        public string Price { get; set; }
        public string ProductTypes { get; set; }
        public string StartDate { get; set; }
        public string TotalPrice { get; set; }
        public string WorkOrderID { get; set; }
        public int WorkOrderIdentity { get; set; }
        public string WorkorderName { get; set; }
        public string WorkorderPrice { get; set; }
    }
}
