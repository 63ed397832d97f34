/*
 * Holds the Stripe.net account and customer objects side by side.
 */
namespace Grid_API.DTO
{
    public class ConnectedAccountDetailFromStripe
    {
        public Stripe.StripeAccount account { get; set; }
        public Stripe.StripeCustomer customer { get; set; }
    }
}
