// Stand-in for the PayPal .NET SDK (PayPal.Api), which no registry serves here. Billing: it answers unpaid,
// sign-in, plan and agreement calls throw, unless a test sets PayPalStandIn.Pays.
using System;
using System.Collections.Generic;
using System.Configuration;

namespace PayPal.Api
{
    public static class PayPalStandIn
    {
        // Set only by tests: when true, calls succeed with objects filled from what they were given.
        public static bool Pays;

        internal static string NewId(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant(); }

        internal static void Refuse(string what)
        {
            if (!Pays) throw new Exception("PayPal " + what + " refused: no PayPal service is reachable here.");
        }
    }

    public class ConfigManager
    {
        public static readonly ConfigManager Instance = new ConfigManager();

        // The SDK settings from App.config appSettings; keys that are not set are left out.
        public Dictionary<string, string> GetProperties()
        {
            var properties = new Dictionary<string, string>();
            foreach (var key in new[] { "clientId", "clientSecret" })
            {
                if (ConfigurationManager.AppSettings[key] != null) properties[key] = ConfigurationManager.AppSettings[key];
            }
            return properties;
        }
    }

    public class OAuthTokenCredential
    {
        private readonly string clientId;

        /// <summary>
        /// The secret and config are ignored here, whereas the SDK's credential uses them to
        /// request a token from PayPal.
        /// </summary>
        public OAuthTokenCredential(string clientId, string clientSecret, Dictionary<string, string> config) { this.clientId = clientId; }

        public string GetAccessToken()
        {
            PayPalStandIn.Refuse("sign-in for client " + clientId);
            return "Bearer " + PayPalStandIn.NewId("A");
        }
    }

    public class APIContext
    {
        public APIContext(string accessToken) { AccessToken = accessToken; }
        public string AccessToken { get; private set; }
        public Dictionary<string, string> Config { get; set; }
    }

    public class Currency
    {
        public string currency { get; set; }
        public string value { get; set; }
    }

    public class Links
    {
        public string href { get; set; }
        public string rel { get; set; }
    }

    public class MerchantPreferences
    {
        public string return_url { get; set; }
        public string cancel_url { get; set; }
        public string auto_bill_amount { get; set; }
        public string initial_fail_amount_action { get; set; }
        public string max_fail_attempts { get; set; }
    }

    public class Payer
    {
        public string payment_method { get; set; }
    }

    public class PaymentDefinition
    {
        public string name { get; set; }
        public string type { get; set; }
        public string frequency { get; set; }
        public string frequency_interval { get; set; }
        public Currency amount { get; set; }
        public string cycles { get; set; }
    }

    public class Patch
    {
        public string op { get; set; }
        public string path { get; set; }
        public Plan value { get; set; }
    }

    public class PatchRequest : List<Patch>
    {
    }

    public class Plan
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string type { get; set; }
        public string state { get; set; }
        public MerchantPreferences merchant_preferences { get; set; }
        public List<PaymentDefinition> payment_definitions { get; set; }

        public Plan Create(APIContext apiContext)
        {
            PayPalStandIn.Refuse("plan creation");
            id = PayPalStandIn.NewId("P-");
            return this;
        }

        public void Update(APIContext apiContext, PatchRequest patchRequest)
        {
            PayPalStandIn.Refuse("plan update");
            foreach (var patch in patchRequest)
            {
                // Only a state found in a patch value is copied onto this plan, while the SDK
                // sends the patch request to PayPal.
                if (patch.value != null && patch.value.state != null) state = patch.value.state;
            }
        }
    }

    public class Agreement
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string start_date { get; set; }
        public string state { get; set; }
        public string token { get; set; }
        public Payer payer { get; set; }
        public Plan plan { get; set; }
        public List<Links> links { get; set; }

        public Agreement Create(APIContext apiContext)
        {
            PayPalStandIn.Refuse("agreement creation");
            id = PayPalStandIn.NewId("I-");
            token = PayPalStandIn.NewId("EC-");
            links = new List<Links>();
            return this;
        }

        public Agreement Execute(APIContext apiContext)
        {
            PayPalStandIn.Refuse("agreement execution");
            // A fresh id and a fixed Active state are returned here, where the SDK returns the
            // agreement PayPal executed.
            return new Agreement { id = PayPalStandIn.NewId("I-"), token = token, state = "Active" };
        }

        public static Agreement Get(APIContext apiContext, string agreementId)
        {
            PayPalStandIn.Refuse("agreement lookup");
            // The given id and a fixed Active state come back here, whereas the SDK returns the
            // agreement as PayPal holds it.
            return new Agreement { id = agreementId, state = "Active" };
        }
    }
}
