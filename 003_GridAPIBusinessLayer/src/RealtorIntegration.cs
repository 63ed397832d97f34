/*
 * Checks a property's tour link with a remote tour-submission service and, when the service
 * reports a showcase listing, submits the link there. processURL pulls the street, city, state and
 * zip from the address, validates them and calls isShowcase. isShowcase sends a Check request and
 * turns the reply into one of four fixed strings. processURL matches those exact strings to pick a
 * result code, and only for "showcase" calls addTourURL. Both requests go through
 * callRealtorRequest as form-encoded POSTs, with the XML payload escaped into the xml field.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using Grid_API.DTO;
using LogUtility = Brarolio.Service_DTO;

namespace Grid_API.BusinessLayer
{

    public class RealtorIntegration
    {
        /// <summary>
        /// Returns RCode "200" with the submission reply prefixed by "SHOWCASE: " on success, "400"
        /// with a status word or the service message for rejected input, and "500" with the
        /// exception message for any failure inside the try block.
        /// </summary>
        public LogUtility.CustomResponse<string> processURL(string mlsID, string pageURL, AddressDTO address)
        {
            LogUtility.CustomResponse<string> Result = new LogUtility.CustomResponse<string>();
            // Only the text before the first comma is sent as the street, so "12 Oak St, Apt 4"
            // becomes "12 Oak St". This line runs before the try block, so an exception thrown
            // here is not caught by this method.
            string Street = address.AddressLine1?.Split(',')[0];
            string State = address.State;
            string City = address.City;
            string Zip = address.PostalCode;

            try
            {

                // Only empty strings are rejected here. A null mlsID or Zip passes and is later
                // written as an empty element by XmlValue. A null pageURL throws inside isShowcase
                // and is reported as "500".
                if (mlsID != "" && Zip != "" && pageURL != "")
                {
                    if (!String.IsNullOrEmpty(City) && !String.IsNullOrEmpty(State) && !String.IsNullOrEmpty(Street))
                    {
                        string showcaseThink = isShowcase(mlsID, Street, City, State, Zip, pageURL);

                        // These literals must match the strings returned by isShowcase exactly.
                        // Any other value falls through to NOT_SHOWCASE.
                        if (showcaseThink == "showcase")
                        {
                            string AddTourResult = addTourURL(Street, City, State, Zip, mlsID, pageURL);
                            Result.RData = "SHOWCASE: " + AddTourResult;
                            Result.RCode = "200";
                        }
                        else if (showcaseThink == "ADDRESS information not valid")
                        {
                            Result.RData = "INVALID_ADDRESS_FORMAT";
                            Result.RCode = "400";

                        }
                        else if (showcaseThink == "Provided URL is not permitted. Please contact Customer Support.")
                        {
                            Result.RData = showcaseThink;
                            Result.RCode = "400";
                        }
                        else
                        {
                            Result.RData = "NOT_SHOWCASE";
                            Result.RCode = "400";
                        }

                    }
                    else
                    {
                        Result.RData = "INVALID_ADDRESS_FORMAT";
                        Result.RCode = "400";
                    }
                }
                else
                {
                    Result.RData = "INVALID_PARAMETERS";
                    Result.RCode = "400";
                }

            }
            catch (Exception ex)
            {
                // Network failures from callRealtorRequest end here, as does a failed order-number
                // parse in addTourURL.
                LogHelper.WriteErrorLog("Realtor API request failed: " + ex.Message);
                Result.RData = ex.Message;
                Result.RCode = "500";
            }
            return Result;
        }
        /// <summary>
        /// Submits the tour. If the reply asks to edit an existing order, a second request is built
        /// with that order number and its reply is returned instead of the first.
        /// </summary>
        private string addTourURL(string street, string city, string state, string zip, string mlsID, string url)
        {
            string cred = "username=YOUR_USERNAME&password=YOUR_PASSWORD&client=AUI&version=5.0&action=Submit&xml=";

            string RealtorXmlData = "<?xml version=\"1.0\"?><AUI_SUBMISSION VERSION=\"5.0\"><TOUR>" +
                "<CUSTREFNUM></CUSTREFNUM>" +
                "<ORDERNUM></ORDERNUM>" +
                "<PRODUCT_SKU></PRODUCT_SKU>" +
                "<PRODUCT_LINE>LINK</PRODUCT_LINE>";

            string fullAddress = "<ADDRESS><STREET1>" + XmlValue(street) + "</STREET1>" +
                    "<STREET2/><CITY>" + XmlValue(city) + "</CITY>" +
                    "<STATE>" + XmlValue(state) + "</STATE><COUNTRY CODE=\"USA\"/>" +
                    " <ZIP>" + XmlValue(zip) + "</ZIP></ADDRESS>" +
                                  "<IDENTIFIERS>" +
                                      "<ID1 VALUE=\"" + XmlValue(mlsID) + "\" TYPE=\"MLSID\"/>" +
                                  "</IDENTIFIERS>" +
                                  "<DISTRIBUTION>" +
                                    "<SITE>2845</SITE>" +
                                  "</DISTRIBUTION>" +
                                  "<TOUR_URL>" + XmlValue(url) + "</TOUR_URL>" +
                                "</TOUR></AUI_SUBMISSION>";

            string bodyFirst = RealtorXmlData + fullAddress;

            string data = cred + Uri.EscapeDataString(bodyFirst);

            string RealtorXmlresponse = callRealtorRequest(data);

            if (RealtorXmlresponse.Contains("Please use edit (order number"))
            {
                // The offset of 13 skips "order number" and the following space, then 8 characters
                // are taken. For "order number 12345678)" this gives "12345678". If fewer than 8
                // characters follow, Substring throws.
                string ordNum = RealtorXmlresponse.Substring(RealtorXmlresponse.IndexOf("order number") + 13, 8);

                // The retry header leaves out CUSTREFNUM and fills ORDERNUM. The address,
                // identifier, site and URL block is reused unchanged.
                RealtorXmlData = "<?xml version=\"1.0\"?><AUI_SUBMISSION VERSION=\"5.0\"><TOUR>" +
                                  "<ORDERNUM>" + XmlValue(ordNum) + "</ORDERNUM>" +
                                    "<PRODUCT_SKU></PRODUCT_SKU>" +
                                    "<PRODUCT_LINE>LINK</PRODUCT_LINE>";

                bodyFirst = RealtorXmlData + fullAddress;

                string body = cred + Uri.EscapeDataString(bodyFirst);

                return callRealtorRequest(body);
            }
            else
            {
                return RealtorXmlresponse;
            }

        }
        private string isShowcase(string mlsID, string street, string city, string state, string zip, string url)
        {
            string Result = "";
            if (url.Contains("http://virtualtours.example"))
            {
                url = url.Replace("http://virtualtours.example", "http://www.virtualtours.example");
            }


            string cred = "username=YOUR_USERNAME&password=YOUR_PASSWORD&client=AUI&version=5.0&action=Check&xml=";

            string RealtorXmlDataCheck = "<?xml version=\"1.0\"?><AUI_SUBMISSION VERSION=\"5.0\"><TOUR>" +
                "<CUSTREFNUM></CUSTREFNUM>" +
                "<ORDERNUM></ORDERNUM>" +
                "<PRODUCT_SKU></PRODUCT_SKU>" +
                "<PRODUCT_LINE>LINK</PRODUCT_LINE>";

            string fullAddressCheck = "<ADDRESS><STREET1>" + XmlValue(street) + "</STREET1>" +
                    "<STREET2/><CITY>" + XmlValue(city) + "</CITY>" +
                    "<STATE>" + XmlValue(state) + "</STATE><COUNTRY CODE=\"USA\"/>" +
                    " <ZIP>" + XmlValue(zip) + "</ZIP></ADDRESS>" +
                                  "<IDENTIFIERS>" +
                                      "<ID1 VALUE=\"" + XmlValue(mlsID) + "\" TYPE=\"MLSID\"/>" +
                                  "</IDENTIFIERS>" +
                                  "<DISTRIBUTION>" +
                                    "<SITE>2845</SITE>" +
                                  "</DISTRIBUTION>" +
                                  "<TOUR_URL>" + XmlValue(url) + "</TOUR_URL>" +
                                "</TOUR></AUI_SUBMISSION>";

            string bodyFirstCheck = RealtorXmlDataCheck + fullAddressCheck;

            string dataCheck = cred + Uri.EscapeDataString(bodyFirstCheck);

            string RealtorXmlresponseCheck = callRealtorRequest(dataCheck);
            LogHelper.WriteErrorLog("Realtor API data received: " + bodyFirstCheck + " response from realtor.com " + RealtorXmlresponseCheck);
            // The order of these tests sets precedence. A reply that contains both the
            // not-permitted text and the showcase marker is reported as not permitted.
            if (RealtorXmlresponseCheck.Contains("Provided URL is not permitted. Please contact Customer Support."))
            {
                Result = "Provided URL is not permitted. Please contact Customer Support.";
            }
            else if (RealtorXmlresponseCheck.Contains("REALTOR.com-Showcase"))
            {
                Result = "showcase";
            }
            else if (RealtorXmlresponseCheck.Contains("ADDRESS information not valid"))
            {
                Result = "ADDRESS information not valid";
            }
            else
            {
                Result = "not_showcase";
            }

            return Result;
        }
        /// <summary>
        /// SecurityElement.Escape turns &lt;, &gt;, &amp;, " and ' into XML entities, so values can
        /// sit both in element text and inside the quoted VALUE attribute. Null becomes an empty
        /// string.
        /// </summary>
        private static string XmlValue(string value)
        {
            return value == null ? "" : SecurityElement.Escape(value);
        }
        /// <summary>
        /// Sends the already form-encoded body and returns the whole reply as text. WebRequest
        /// throws on connection errors and on HTTP error statuses, and nothing here catches those
        /// exceptions.
        /// </summary>
        private string callRealtorRequest(string data)
        {
            WebRequest request = WebRequest.Create("http://picturepath.homestore.com/picturepath/cgi-bin/receiver.pl");

            request.Method = "POST";


            string postData = data;


            byte[] byteArray = Encoding.UTF8.GetBytes(postData);


            request.ContentType = "application/x-www-form-urlencoded";


            // ContentLength counts UTF-8 bytes, not characters, and must be set before the request
            // stream is opened.
            request.ContentLength = byteArray.Length;


            Stream dataStream = request.GetRequestStream();


            dataStream.Write(byteArray, 0, byteArray.Length);


            // The request stream must be closed before GetResponse, or the body is not complete
            // when the response is requested.
            dataStream.Close();


            // The cast to HttpWebResponse relies on the endpoint being an http address, so
            // WebRequest.Create returns an HTTP request.
            WebResponse response = request.GetResponse();

            Console.WriteLine(((HttpWebResponse)response).StatusDescription);


            dataStream = response.GetResponseStream();


            StreamReader reader = new StreamReader(dataStream);


            // The reply is read whole and matched by substring search in the callers, not parsed
            // as XML.
            string responseFromServer = reader.ReadToEnd();

            Console.WriteLine(responseFromServer);

            reader.Close();
            dataStream.Close();
            response.Close();


            return responseFromServer;
        }
    }
}
