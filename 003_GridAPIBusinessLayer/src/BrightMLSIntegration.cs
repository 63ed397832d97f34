/*
 * Looks up a listing's virtual tour on the Bright MLS service and then either creates a tour or
 * updates the existing one with a new URL. saveListingTour drives the flow: it blocks on
 * getListingTours to get a media key and stores it in mkey. It then calls createListingTour when
 * the key is "NO KEY" and updateListingTour otherwise, and returns resultOfupdate. Both write
 * methods clear that flag, post a form-encoded request with Basic authentication, and set the flag
 * again only on a success status.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Net;
using System.Net.Http;
using Brarolio.Service_DTO;
using System.Net.Http.Headers;
using Brarolio.Service_DataAccessLayer;
using Grid_API.BusinessLayer;



namespace Grid_API.BusinessLayer
{
    public class BrightMLSIntegration
    {
        /// <summary>
        /// Holds the media key from the last lookup, or "NO KEY" when the constructor set it or the
        /// lookup returned null.
        /// </summary>
        public string mkey;
        /// <summary>
        /// Outcome of the last create or update; it stays false unless the response has a success
        /// status.
        /// </summary>
        public bool resultOfupdate;
        /// <summary>
        /// These values build the Basic header only for the lookup; create and update encode their
        /// own literal credential string.
        /// </summary>
        public string user = "YOUR_BRIGHTMLS_USER";
        public string pd = "YOUR_BRIGHTMLS_PASSWORD";

        public BrightMLSIntegration()
        {
            mkey = "NO KEY";

            resultOfupdate = false;
        }



        /// <summary>
        /// Returns the trimmed media key text, or null when the status is not a success, the body
        /// lacks "mediaKey", or no terminator follows it.
        /// </summary>
        public async Task<string> getListingTours(string id)
        {
            string URI = "https://services.brightmls.com/virtualTour/getMyTours?ListingId=" + id;
            var _httpClient = new HttpClient(new HttpClientHandler());

            var authToken = Encoding.ASCII.GetBytes(user + ":" + pd);
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
            HttpResponseMessage httpResponse = await _httpClient.GetAsync(URI);



            if (httpResponse.IsSuccessStatusCode)
            {
                var strContent = await httpResponse.Content.ReadAsStringAsync();

                // Checking first keeps IndexOf from returning -1, which would otherwise give a
                // start of 9 and read unrelated text.
                if (strContent.Contains("mediaKey"))
                {


                    // The offset of 10 skips the 8 letters of "mediaKey" plus the 2 characters
                    // that follow it, so the key starts right after them; the key ends at the next
                    // comma, or at the closing brace when it is the last field, and its quotes are trimmed.
                    int start = strContent.IndexOf("mediaKey", 0) + 10;
                    int last = strContent.IndexOf(",", start);
                    if (last < 0)
                    {
                        last = strContent.IndexOf("}", start);
                    }
                    if (last < 0)
                    {
                        return null;
                    }

                    // For a body of {"mediaKey":"abc","x":1}, start lands on the opening quote of
                    // "abc" and last lands on the comma, so the substring "abc" is trimmed to abc.
                    return strContent.Substring(start, last - start).Trim().Trim('"');
                }
            }

            return null;
        }




        public bool saveListingTour(string listingID, string url)
        {

            // Wait blocks this thread until the lookup completes, so Result then holds the key or
            // null.
            var resp = getListingTours(listingID);
            resp.Wait();
            if (resp.Result != null)
            {
                this.mkey = resp.Result;
            }
            else
            {
                this.mkey = "NO KEY";
            }


            // The key is compared to its constructor value, which it is reset to when the lookup
            // finds no tour, so a listing without a tour goes to create.
            if (this.mkey == "NO KEY")
            {
                createListingTour(listingID, url);
            }
            else
            {
                updateListingTour(url, this.mkey);
            }
            return this.resultOfupdate;
        }


        /// <summary>
        /// Null arguments are sent as empty values, and each value is escaped before it is placed
        /// in the form body.
        /// </summary>
        public void createListingTour(string listingID, string url)
        {
            resultOfupdate = false;


            var client = new HttpClient
            {
                BaseAddress = new Uri("https://lmsapi.brightmls.com/virtualTour")
            };
            var byteArray = Encoding.ASCII.GetBytes("YOUR_BRIGHTMLS_USER:YOUR_BRIGHTMLS_PASSWORD");
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            var request = new HttpRequestMessage(HttpMethod.Post, "https://lmsapi.brightmls.com/virtualTour/createTour");
            string content =
                string.Format("ListingId={0}&TourURL={1}", Uri.EscapeDataString(listingID ?? ""), Uri.EscapeDataString(url ?? ""));
            request.Content = new StringContent(content, Encoding.UTF8, "application/x-www-form-urlencoded");

            // Result blocks, and a transport failure surfaces as an exception rather than as a
            // false flag.
            var responses = client.SendAsync(request).Result;


            if (responses.IsSuccessStatusCode)
            {
                resultOfupdate = true;
            }


        }
        /// <summary>
        /// Reached only through saveListingTour, with a key taken from the lookup; only the values
        /// are escaped, so the field name is sent as written.
        /// </summary>
        private void updateListingTour(string url, string mediaKey)
        {

            resultOfupdate = false;

            var client = new HttpClient
            {
                BaseAddress = new Uri("https://lmsapi.brightmls.com/virtualTour")
            };
            var byteArray = Encoding.ASCII.GetBytes("YOUR_BRIGHTMLS_USER:YOUR_BRIGHTMLS_PASSWORD");
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            var request = new HttpRequestMessage(HttpMethod.Post, "https://lmsapi.brightmls.com/virtualTour/updateTour");
            string content =
                string.Format("Media Key={0}&TourURL={1}", Uri.EscapeDataString(mediaKey ?? ""), Uri.EscapeDataString(url ?? ""));
            request.Content = new StringContent(content, Encoding.UTF8, "application/x-www-form-urlencoded");

            var responses = client.SendAsync(request).Result;


            if (responses.IsSuccessStatusCode)
            {
                resultOfupdate = true;
            }



        }


    }
}
