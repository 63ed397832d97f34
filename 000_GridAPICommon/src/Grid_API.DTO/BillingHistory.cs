namespace Grid_API.DTO
{
    // One charge of the user's billing history, as the payment methods record it.
    public class BillingHistory
    {
        public string Amount { get; set; }
        public string CreatedOn { get; set; }
        public string Description { get; set; }
        public string TransactionID { get; set; }
    }
}
