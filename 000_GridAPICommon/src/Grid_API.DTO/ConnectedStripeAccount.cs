/*
 * Wraps the Stripe user id of a connected account.
 */
namespace Grid_API.DTO
{
    public class ConnectedStripeAccount
    {
        public string StripeUserId { get; set; }
    }
}
