/*
 * Uses the PayPal REST SDK to set up a yearly billing plan and agreement for a PreferredAgent,
 * then to check or execute that agreement later. Credentials and SDK settings come from the SDK
 * configuration dictionary, which is read again on each use. CreateBillingAgreement creates a
 * plan, activates it, creates an agreement on it, and writes the plan id, agreement id, token and
 * approval URL back into the same object. GetStatusOfBillingAgreement takes an agreement id and
 * ExecuteAgreement takes an agreement token. Each of these calls builds a context with a newly
 * requested access token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PayPal.Api;
using Grid_API.DTO;
using System.Data.SqlClient;
using Brarolio.Helper;
namespace Grid_API.DataAccessLayer
{
    public class PreferredAgentPaypal
    {
        public readonly string ClientId;
        public readonly string ClientSecret;

        /// <summary>
        /// Reading the credentials with the dictionary indexer throws KeyNotFoundException if
        /// clientId or clientSecret is missing from the configuration.
        /// </summary>
        public PreferredAgentPaypal()
        {
            var config = GetConfig();
            ClientId = config["clientId"];
            ClientSecret = config["clientSecret"];
        }

        /// <summary>
        /// Returns the SDK's configured properties; every caller here asks again rather than
        /// keeping a copy.
        /// </summary>
        public static Dictionary<string, string> GetConfig()
        {
            return ConfigManager.Instance.GetProperties();
        }
        // Create the access token which will be used to create  
        // the API context.
        private string GetAccessToken()
        {
            // Retrieve the access token from OAuthTokenCredential by passing in ClientID and ClientSecret  
            var clientId = ClientId;
            var clientSecret = ClientSecret;
            // Requests a new token on every call; nothing here caches it.
            return new OAuthTokenCredential(clientId, clientSecret, GetConfig()).GetAccessToken();
        }

        // Create the APIContext using the configuration map.
        public APIContext GetAPIContext(string accessToken = "")
        {
            // A null or empty token makes it fetch a new one; the same configuration is attached
            // to the context.
            var apiContext = new APIContext(string.IsNullOrEmpty(accessToken) ? GetAccessToken() : accessToken) { Config = GetConfig() };
            return apiContext;
        }

        /// <summary>
        /// Every amount is sent in USD, with the string passed through exactly as given.
        /// </summary>
        public Currency GetCurrency(string value)
        {
            return new Currency()
            {
                value = value,
                currency = "USD"
            };
        }

        //Creating Plan Metod
        public PreferredAgent CreateBillingAgreement(PreferredAgent pa)
        {
            // One context, and so one access token, serves all the requests in this method.
            var apiContext = GetAPIContext();

            // The regular charge is pa.amount once a year, with cycles "0" on an infinite plan, so
            // it repeats with no set end.
            List<PaymentDefinition> paymentlist = new List<PaymentDefinition>()
                                                        {
                                                            new PaymentDefinition()
                                                            {
                                                                name = "Standard Plan",
                                                                type = "REGULAR",
                                                                frequency = "YEAR",
                                                                frequency_interval = "1",
                                                                amount = GetCurrency(pa.amount),
                                                                cycles = "0"
                                                            }
                                                        };
            // A trial entry is added only when a discount amount is present: one yearly cycle at
            // that amount.
            if (!string.IsNullOrEmpty(pa.discountAmount))
            {
                paymentlist.Add(new PaymentDefinition()
                {
                    name = "Trial Plan by " + pa.discountCodeName,
                    type = "TRIAL",
                    frequency = "YEAR",
                    frequency_interval = "1",
                    amount = GetCurrency(pa.discountAmount),
                    cycles = "1"
                });
            }

            // Sends the plan to PayPal; the cancel URL is the return URL with "?cancel" appended.
            Plan saveplan = new Plan()
            {
                name = pa.name + " Plan",
                description = "Yearly plan for " + pa.name,
                type = "infinite",
                merchant_preferences = new MerchantPreferences()
                {
                    return_url = pa.returnURL,
                    cancel_url = pa.returnURL + "?cancel",
                    auto_bill_amount = "YES",
                    initial_fail_amount_action = "CANCEL",
                    max_fail_attempts = "1"

                },
                payment_definitions = paymentlist
            }.Create(apiContext);

            // The agreement below refers to this plan, so its state is patched to ACTIVE first.
            var patchRequest = new PatchRequest()
                            {
                                new Patch()
                                {
                                    op = "replace",
                                    path = "/",
                                    value = new Plan() { state = "ACTIVE" }
                                }
                            };

            saveplan.Update(apiContext, patchRequest);

            //real agreement
            Agreement agreement = new Agreement()
            {
                name = pa.name,
                description = "Agreement for " + pa.name,
                start_date = DateTime.Now.AddHours(24).ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'"),
                payer = new Payer() { payment_method = "paypal" },
                plan = new Plan() { id = saveplan.id }
            };

            // The agreement, dated to start 24 hours from now in UTC, is created here; the
            // response supplies its id, token and links.
            var savedagreement = agreement.Create(apiContext);

            pa.ppPlanID = saveplan.id;
            pa.ppAgreementID = savedagreement.id;
            pa.ppToken = savedagreement.token;

            // The approval_url link is matched after lower-casing and trimming; if none matches,
            // ppApprovalURL keeps its previous value, and if several match, the last one is kept.
            foreach (var link in savedagreement.links)
            {
                if (link.rel.ToLower().Trim().Equals("approval_url"))
                {
                    pa.ppApprovalURL = link.href;
                }
            }

            return pa;
        }

        //check status of billing agreement
        public string GetStatusOfBillingAgreement(string agreementID)
        {
            // Returns the state string as PayPal reports it, with no mapping.
            var getAgreement = Agreement.Get(GetAPIContext(), agreementID);
            return getAgreement.state;
        }

        public string ExecuteAgreement(string token)
        {
            // Executes the agreement identified by the token and returns the id from the response.
            var agreement = new Agreement() { token = token };
            var agreement_response = agreement.Execute(GetAPIContext());
            return agreement_response.id;
        }
    }
}
