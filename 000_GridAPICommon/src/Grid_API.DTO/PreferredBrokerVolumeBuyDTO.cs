/*
 * A brokerage's volume-buy balance, rates and payment figures as doubles, zero until set, with one
 * PayableAuthorized flag.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerVolumeBuyDTO
    {
        public double Balance { get; set; }
        public double Discount { get; set; }
        public bool PayableAuthorized { get; set; }
        public double PaymentAmount { get; set; }
        public double PaymentDiscount { get; set; }
        public double Percent { get; set; }
    }
}
