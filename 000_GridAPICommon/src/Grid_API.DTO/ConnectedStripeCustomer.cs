/*
 * Wraps the Stripe customer id as a plain string.
 */
namespace Grid_API.DTO
{
    public class ConnectedStripeCustomer
    {
        public string CustomerId { get; set; }
    }
}
