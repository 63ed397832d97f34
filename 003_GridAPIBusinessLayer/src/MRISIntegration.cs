/*
 * Wraps a SOAP service for listing virtual tours. The constructor prepares the credentials, an
 * HTTPS binding with transport security, and the endpoint address. The query, create and update
 * calls each open a fresh client on these and dispose it afterwards. saveListingTour is the upsert
 * path: it first queries a listing's tours, then creates one when none exist or updates the first
 * tour by its media key. deleteListingTour instead builds its client from the application's
 * configuration.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using Grid_API.BusinessLayer.MRISService;
using System.ServiceModel.Configuration;

namespace Grid_API.BusinessLayer
{
    public class MRISIntegration
    {
        private string soapUser;
        private string soapPass;
        private string encryptedPass;
        private string EndPointAddress;
        private MRISVTPortTypeClient client;
        private BasicHttpsBinding binding;
        private EndpointAddress remoteAddress;

        public MRISIntegration()
        {
            soapUser = "YOUR_SOAP_USER";
            soapPass = "YOUR_SOAP_PASSWORD";
            // The password is sent as the Base64 form of its UTF-8 bytes rather than as plain
            // text; for example, abc becomes YWJj.
            var convertedValue = System.Text.Encoding.UTF8.GetBytes(soapPass);
            encryptedPass = System.Convert.ToBase64String(convertedValue);
            EndPointAddress = "https://services.mris.com:443/VTUpload/MRISVTSoapService";

            remoteAddress = new EndpointAddress(EndPointAddress);
            // Transport mode relies on TLS alone, with no SOAP message security. The username and
            // password travel inside each request body.
            binding = new BasicHttpsBinding();
            var securityBinding = new BasicHttpsSecurity();
            securityBinding.Mode = BasicHttpsSecurityMode.Transport;
            binding.Security = securityBinding;
        }

        /// <summary>
        /// Asks the service for the tours on one listing. The reply's VirtualToursMessage drives
        /// saveListingTour's choice between create and update.
        /// </summary>
        public VirtualTourResponseType getListingTours(string id)
        {
            using (var client = new MRISVTPortTypeClient(binding, remoteAddress))
            {
                // 3600 seconds gives this call a one-hour send timeout.
                client.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, 0, 3600);
                var request1 = new GetMyToursRequestType();
                request1.ListingID = id;
                request1.password = this.encryptedPass;
                request1.username = this.soapUser;

                var clientResult = client.getMyVirtualTours(request1);
                return clientResult;
            }
        }

        /// <summary>
        /// Returns the create or update response when one of those runs. If a call throws with
        /// exactly the message 'Listing Not Found', it returns a response carrying only that
        /// message. Every other outcome returns null: an unknown status, a Success reply with an
        /// empty tour array or an empty first MediaKey, or any other exception.
        /// </summary>
        public VirtualTourResponseType saveListingTour(string listingID, string url)
        {

            try
            {
                var result = getListingTours(listingID);

                switch (result.VirtualToursMessage)
                {
                    case "No Records Found":
                        return createListingTour(listingID, url);
                  
                    case "Success":
                        // A Success reply without a tour array throws here. The catch below turns
                        // that into a null return, because its message is not 'Listing Not Found'.
                        if (result.VirtualTour != null) // Virtual Tour Exists
                        {
                            // Only the first tour is updated; any other tours on the listing are
                            // left as they are.
                            if (result.VirtualTour.Length > 0 && !string.IsNullOrEmpty(result.VirtualTour[0].MediaKey))
                                return updateListingTour(listingID, url, result.VirtualTour[0].MediaKey);
                        }
                        else
                            throw new Exception("Invalid Virtual Tour Format");
                        break;
                }
            }
            catch (Exception ex)
            {
                // The match is on exact message text, so this case depends on the service's fault
                // wording.
                if (ex.Message == "Listing Not Found")
                    return new VirtualTourResponseType { VirtualToursMessage = ex.Message };
            }
            return null;
        }

        public VirtualTourResponseType createListingTour(string listingID, string url)
        {
            using (var client = new MRISVTPortTypeClient(binding, remoteAddress))
            {
                client.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, 0, 3600);
                var request1 = new CreateVirtualTourRequestType();
                request1.ListingID = listingID;
                request1.password = this.encryptedPass;
                request1.username = this.soapUser;
                request1.VirtualTourUrl = url;
                var clientResult = client.createVirtualTour(request1);
                return clientResult;
            }
        }

        /// <summary>
        /// The update identifies the tour by media key alone, and listingID is used only in the log
        /// line. Unlike create and query, this call sets no send timeout.
        /// </summary>
        private VirtualTourResponseType updateListingTour(string listingID, string url, string mediaKey)
        {
            VirtualTourResponseType clientResult;
            using (var client = new MRISVTPortTypeClient(binding, remoteAddress))
            {
                var request1 = new UpdateVirtualTourRequestType();
                request1.MediaKey = mediaKey;
                request1.password = this.encryptedPass;
                request1.username = this.soapUser;
                request1.VirtualTourUrl = url;
                clientResult = client.updateVirtualTour(request1);
            }
            // The response is logged through the error log after the client is disposed.
            // Concatenating the object writes its ToString text, which is the type name unless the
            // type overrides it.
            LogHelper.WriteErrorLog("MRIS API data received listingID: " + listingID + ", url: " + url + ", mediakey: " + mediaKey + ".  Response from realtor.com " + clientResult);
            return clientResult;

        }

        /// <summary>
        /// Uses the parameterless client constructor, so the endpoint and binding come from
        /// configuration rather than from the fields set in the constructor. Only mediaKey, url and
        /// the credentials go into the request.
        /// </summary>
        public VirtualTourResponseType deleteListingTour(string listingID, string mediaKey, string url)
        {
            var client = new MRISVTPortTypeClient();
            var deleteRequest = new DeleteVirtualTourRequestType();
            deleteRequest.MediaKey = mediaKey;
            deleteRequest.password = this.encryptedPass;
            deleteRequest.username = this.soapUser;
            deleteRequest.VirtualTourUrl = url;
            return client.deleteVirtualTour(deleteRequest);
        }
    }
}
