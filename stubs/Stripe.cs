// Stand-in for Stripe.net (the old Stripe-prefixed API), which no registry serves here. Billing: it answers unpaid,
// every charge or customer creation is declined as a card error, unless a test sets StripeStandIn.Pays.
using System;

namespace Stripe
{
    public static class StripeStandIn
    {
        // Set only by tests: when true, creations succeed with objects filled from their options.
        public static bool Pays;

        internal static string NewId(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 24); }

        internal static void Refuse()
        {
            if (!Pays) throw new StripeException("Your card was declined.", new StripeError { ErrorType = "StripeCardError", Code = "card_declined" });
        }
    }

    public class StripeError
    {
        public string ErrorType { get; set; }
        public string Code { get; set; }
    }

    public class StripeException : Exception
    {
        public StripeException(string message, StripeError error) : base(message) { StripeError = error; }
        public StripeError StripeError { get; set; }
    }

    public class StripeRequestOptions
    {
        public string StripeConnectAccountId { get; set; }
    }

    public class StripeToken
    {
        public string Id { get; set; }
    }

    public class StripeTokenService
    {
        /// <summary>
        /// Makes no request and returns an object holding just the given id, whereas Stripe.net
        /// fetches the token and throws StripeException for an unknown id. Get on accounts and
        /// customers below does the same.
        /// </summary>
        public StripeToken Get(string tokenId) { return new StripeToken { Id = tokenId }; }
    }

    public class StripeAccount
    {
        public string Id { get; set; }
    }

    public class StripeAccountService
    {
        public StripeAccount Get(string accountId) { return new StripeAccount { Id = accountId }; }
    }

    public class StripeCustomer
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Description { get; set; }
    }

    public class StripeCustomerCreateOptions
    {
        public string Email { get; set; }
        public string Description { get; set; }
        public string SourceToken { get; set; }
        public string PlanId { get; set; }
    }

    public class StripeCustomerService
    {
        public StripeCustomer Create(StripeCustomerCreateOptions options)
        {
            StripeStandIn.Refuse();
            return new StripeCustomer { Id = StripeStandIn.NewId("cus_"), Email = options.Email, Description = options.Description };
        }

        public StripeCustomer Get(string customerId) { return new StripeCustomer { Id = customerId }; }
    }

    public class StripeCharge
    {
        public string Id { get; set; }
        public int Amount { get; set; }
        public string Currency { get; set; }
        public string CustomerId { get; set; }
        public string Description { get; set; }
    }

    public class StripeChargeCreateOptions
    {
        public int Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string CustomerId { get; set; }
        public string SourceTokenOrExistingSourceId { get; set; }
        public string Destination { get; set; }
        public bool Capture { get; set; }
    }

    public class StripeChargeService
    {
        public StripeCharge Create(StripeChargeCreateOptions options) { return Create(options, null); }

        /// <summary>
        /// Ignores requestOptions, Destination, Capture and the source, which Stripe.net sends with
        /// the request.
        /// </summary>
        public StripeCharge Create(StripeChargeCreateOptions options, StripeRequestOptions requestOptions)
        {
            StripeStandIn.Refuse();
            return new StripeCharge { Id = StripeStandIn.NewId("ch_"), Amount = options.Amount, Currency = options.Currency, CustomerId = options.CustomerId, Description = options.Description };
        }
    }
}
