/*
 * Names a billing operation together with a token id.
 */
namespace Grid_API.DTO
{
    public class Stripe_BillingInput
    {
        public string Operation { get; set; }
        public string TokenID { get; set; }
    }
}
