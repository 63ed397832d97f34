/*
 * One work-order line of an artist payroll invoice, with decimal amounts and an int InvoiceNo;
 * WorkorderIdentity is a string here, unlike the int on CustomArtistPay.
 */
namespace Grid_API.DTO
{
    public class CustomArtistPayrollWO
    {
        public string AgentName { get; set; }
        public decimal AmountInvoiced { get; set; }
        public decimal ArtistBillable { get; set; }
        public int InvoiceNo { get; set; }
        public string ItemDescription { get; set; }
        public string ShootDate { get; set; }
        public string WorkOrderID { get; set; }
        public string WorkorderIdentity { get; set; }
        public string WorkOrderName { get; set; }
        public string WorkOrderPrice { get; set; }
    }
}
