/*
 * Pairs a connected Stripe account id with a Stripe customer id.
 */
namespace Grid_API.DTO
{
    public class ConnectedAccount
    {
        public ConnectedStripeAccount StripeAccount { get; set; }
        public ConnectedStripeCustomer StripeCustomerDetail { get; set; }
    }
}
