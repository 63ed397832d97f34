/*
 * Exposes a set of service operations, each a thin wrapper that sends its inputs to a data-access
 * or business-layer object and hands the result back. The operations cover upsell invoice items
 * and searches, fetching a page from a configured external host, online package, area and
 * brokerage lookups, customer add and sharing, reminder emails, listing and notification settings,
 * file and credential saving, customer cancellation with refund, and brand ambassador requests.
 * Most operations first pass the caller's token to CommonUtility.IsTokenValid; on rejection they
 * either set HTTP 401 on responseCtx or put the unAuthorized value into the returned object, and
 * skip the lower layer. Each method catches its own errors: CustomApplicationException goes to
 * ExceptionUtility, other exceptions to LogHelper, and many also set the nonstandard HTTP status
 * 454 with description Error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Grid_API.BusinessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using System.ServiceModel.Web;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System.Net.Mail;
using Grid_API.DTO;
using System.Net;
using Grid_API.DataAccessLayer;
using System.Web.Script.Serialization;
using System.Web;
using System.Net.Cache;


namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region Upsell Functionality
        /// <summary>
        /// Saves additional invoice items
        /// </summary>
        /// <param name="invoiceAdditionalItemsObj"></param>
        /// <returns></returns>
        public CustomResponse<string> SaveInvoiceAdditionalItems(InvoiceAdditionalItems invoiceAdditionalItemsObj)
        {

            // The response created here is what the caller gets back when the token is rejected,
            // so a 401 reply carries this freshly constructed object and no data-layer result.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
            try
            {
                // To Check for Valid User
                if (CommonUtility.IsTokenValid(invoiceAdditionalItemsObj.TokenId))
                    response = dbObj.SaveInvoiceAdditionalItems(invoiceAdditionalItemsObj);
                else
                {
                    // A rejected token does not throw; it only marks the outgoing HTTP reply as
                    // 401 and falls through to return the untouched response object.
                    this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                // Status 1 marks failure in the body and RCode carries the message; for
                // application exceptions the HTTP status is left as is, unlike the general catch
                // below.
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
                // 454 is not a standard HTTP code; the cast from int lets the service send it, so
                // any unexpected exception reaches the client as 454 with description Error plus
                // Status 1 in the body.
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }
        #endregion

        #region Implementing Upsell
        /// <summary>
        /// Searches customers for an invoice
        /// </summary>
        /// <param name="invoiceSearchCriteriaObj"></param>
        /// <returns></returns>
        public CustomResponse<List<CustomerDTO>> InvoiceSearchCustomer(InvoiceSearchCriteria invoiceSearchCriteriaObj)
        {

            // Same token gate and error handling as SaveInvoiceAdditionalItems; the criteria
            // object carries both the token and the filters that the data layer receives.
            CustomResponse<List<CustomerDTO>> response = new CustomResponse<List<CustomerDTO>>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
            try
            {
                // To Check for Valid User
                if (CommonUtility.IsTokenValid(invoiceSearchCriteriaObj.TokenId))
                    response = dbObj.InvoiceSearchCustomer(invoiceSearchCriteriaObj);
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }

        /// <summary>
        /// Searches properties for an invoice
        /// </summary>
        /// <param name="invoiceSearchCriteriaObj"></param>
        /// <returns></returns>
        public CustomResponse<List<WorkOrderBasicInfo>> InvoiceSearchProperty(InvoiceSearchCriteria invoiceSearchCriteriaObj)
        {

            // Uses the same criteria type as the customer search but returns WorkOrderBasicInfo
            // rows; on a rejected token only the HTTP status signals the failure, the body stays
            // as constructed.
            CustomResponse<List<WorkOrderBasicInfo>> response = new CustomResponse<List<WorkOrderBasicInfo>>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
            try
            {
                // To Check for Valid User
                if (CommonUtility.IsTokenValid(invoiceSearchCriteriaObj.TokenId))
                    response = dbObj.InvoiceSearchProperty(invoiceSearchCriteriaObj);
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }
        #endregion

        #region Getting Zillow Data
        /// <summary>
        /// Gets Zillow details by address
        /// </summary>
        /// <param name="tokenId"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public CustomResponse<string> GetZillowDetailsByAddress(string tokenId, string url)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string results = string.Empty;
            try
            {
                // RData starts as the sentinel text NOT FOUND, so a rejected token or any failure
                // before the body is read leaves that text in the reply; it is replaced only after
                // the remote body has been read in full.
                response.RData = "NOT FOUND";
                // To Check for Valid User
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // This assignment changes the process-wide ServicePointManager setting, so TLS
                    // 1.2 applies to every later outgoing request in the application domain, not
                    // only this one.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // Only the Zillow host that App.config names is fetched, not any address a caller sends.
                    if (new Uri(url).Host != ConfigurationManager.AppSettings["ZillowHost"])
                    {
                        // Throwing rather than returning sends a rejected host through the general
                        // catch, giving Status 1, this message in RCode and HTTP 454. A relative
                        // or malformed url fails earlier inside new Uri, and a null url throws
                        // ArgumentNullException there; both take the same path.
                        throw new ArgumentException("Only " + ConfigurationManager.AppSettings["ZillowHost"] + " addresses are fetched.");
                    }
                    // The request uses WebRequest defaults, so it is a GET; a 4xx or 5xx reply
                    // from the remote host makes GetResponse throw WebException, which also ends
                    // in the catch with the NOT FOUND text still in RData.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    // The nested using blocks dispose the reader, stream and response in reverse
                    // order even when ReadToEnd throws.
                    using (HttpWebResponse httpresponse = (HttpWebResponse)request.GetResponse())
                    {
                        using (Stream stream = httpresponse.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                // The whole body is read into memory as one string, decoded by
                                // StreamReader's default UTF-8 handling, and returned unparsed for
                                // the caller to interpret.
                                results = reader.ReadToEnd();
                                response.RData = results;
                            }
                        }
                    }
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }
        #endregion

        #region modification for Online


        /// <summary>
        /// Takes no token and returns the DTO itself rather than a CustomResponse; failures are
        /// reported only through its Message property, and no HTTP status is changed.
        /// </summary>
        public OnlinePackageProductDTO FetchOnlinePackagesAndProducts()
        {
            OnlinePackageProductDTO onlineRecordView = new OnlinePackageProductDTO();
            try
            {
                Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
                onlineRecordView = dbObj.FetchOnlinePackagesAndProducts();

            }
            catch (CustomApplicationException ex)
            {
                // Message receives the exception text followed by a newline and the full stack
                // trace, and this text is returned to the caller as is.
                onlineRecordView.Message = ex.Message + Environment.NewLine + ex.StackTrace;
                ExceptionUtility.HandleCustomApplicationException<AreaPackageListDTO>(ex);
            }
            catch (Exception ex)
            {
                onlineRecordView.Message = ex.Message + Environment.NewLine + ex.StackTrace;
                LogHelper.LogException(ex);
            }

            return onlineRecordView;
        }
        /// <summary>
        /// The token check sits outside the try, so only exceptions from the data-layer call are
        /// caught here. After a caught exception the caller gets the AreaPackageListDTO created
        /// below with nothing taken from the exception, and no HTTP status is set.
        /// </summary>
        public AreaPackageListDTO FetchPreferredPackages(string userID, string brokerageID, string artistFirmID, string tokenId)
        {
            AreaPackageListDTO response = new AreaPackageListDTO();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
                    response = dbObj.FetchPreferredPackages(userID, brokerageID, artistFirmID);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<AreaPackageListDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Has no token parameter and passes the three strings to the data layer unchanged; errors
        /// set Status 1 and RCode but never change the HTTP status.
        /// </summary>
        public CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirmWithoutToken(string artistFirmID, string searchText, string artistId)
        {
            CustomResponse<List<AreaDTO>> response = new CustomResponse<List<AreaDTO>>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
            try
            {
                response = dbObj.FetchAreaBasedOnArtistFirmWithoutToken(artistFirmID, searchText, artistId);
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<AreaDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }


        #endregion

        #region New Changes for Artist Schedule for Stored Procedure (FetchBrokerageWithoutToken)

        /// <summary>
        /// Takes no token; error text goes into Message on the WorkOrderResponse, and only the
        /// general catch also sets HTTP 454.
        /// </summary>
        public WorkOrderResponse<List<BrokerageDTO>> SearchBrokerageFirmWithoutToken(string searchText, string firmId)
        {
            WorkOrderResponse<List<BrokerageDTO>> workOrderResponseObject = new WorkOrderResponse<List<BrokerageDTO>>();
            

            try
            {

                Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
                workOrderResponseObject = dbObj.SearchBrokerageFirmWithoutToken(searchText, firmId);

            }
            catch (CustomApplicationException ex)
            {
                workOrderResponseObject.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<ArtistDashboard>(ex);
            }
            catch (Exception ex)
            {
                workOrderResponseObject.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return workOrderResponseObject;
        }
        #endregion


        #region Modifications For Customer

        #region AddCustomer
        /// <summary>
        /// Goes through the business layer rather than the data layer, passing null as the last
        /// argument; operationType is forwarded without any check in this method.
        /// </summary>
        public WorkOrderResponse<CustomerDTO> AddCustomerWithoutToken(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj)
        {
            WorkOrderResponse<CustomerDTO> workOrderResponseObj = new WorkOrderResponse<CustomerDTO>();
            try
            {
                workOrderResponseObj = new Grid_APIBusinessLayer().AddUpdateCustomer(agent, operationType, addressDtoObj, mailaddressDtoObj, null);
            }
            catch (CustomApplicationException ex)
            {
                workOrderResponseObj.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions put their message in Message and also set HTTP 454, while
                // application exceptions only set Message.
                workOrderResponseObj.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return workOrderResponseObj;
        }

        #endregion
        #endregion

        #region SendWorkOrderRemainderEmail
        /// <summary>
        /// Takes no token; timebefore is forwarded as a raw string and this method neither parses
        /// nor checks it. Errors set Status 1 and RCode and leave the HTTP status unchanged.
        /// </summary>
        public CustomResponse<string> SendWorkOrderRemainderEmail(string timebefore)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
            try
            {
                response = dbObj.SendWorkOrderRemainderEmail(timebefore);
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }
        #endregion

        #region Modification for Marketing Opt-in/Opt-out
        public CustomResponse<string> SaveListingStatus(string workorderId, string status, string tokenId)
        {
            CustomResponse<string> objReturn = new CustomResponse<string>();
            Grid_APIDataAccessLayer objSaveWorkOrderDataAccessLayer = new Grid_APIDataAccessLayer();
            // On failure the exception message goes into RData rather than RCode and Status is not
            // set, so RData is the only place where a caller finds the error text.
            if (CommonUtility.IsTokenValid(tokenId))
            {

                try
                {
                    // workorderId and status are both passed as strings, with no conversion or
                    // validation before the data layer.
                    objReturn = new Grid_APIDataAccessLayer().SaveListingStatus(workorderId, status);
                }
                catch (CustomApplicationException exDetails)
                {
                    objReturn.RData = exDetails.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(exDetails);
                }
                catch (Exception exDetails)
                {
                    LogHelper.LogException(exDetails);
                    objReturn.RData = exDetails.Message;
                    LogHelper.LogException(exDetails);
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return objReturn;
        }



        #endregion

        #region Modification for Artist Schedule
        /// <summary>
        /// Reports every outcome in the body rather than through responseCtx. A rejected token puts
        /// the unAuthorized value in RData and the text Requires Authentication in RCode. An
        /// unexpected exception ends with RData holding the text 454 and RCode holding Error, which
        /// overwrites the exception message assigned just before it.
        /// </summary>
        public CustomResponse<string> WorkOrderScheduleEmailNotification(string tokenID, string type,  string AgentUserID, string OperationType, bool EnableNotification)
        {
            CustomResponse<string> objReturn = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The token is not forwarded; type, AgentUserID, OperationType and
                    // EnableNotification go to the data layer in that order.
                    objReturn = new Grid_APIDataAccessLayer().WorkOrderScheduleEmailNotification(type, AgentUserID,OperationType, EnableNotification);
                }
                catch (CustomApplicationException exDetails)
                {
                    objReturn.RData = exDetails.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(exDetails);
                }
                catch (Exception exDetails)
                {
                    LogHelper.LogException(exDetails);
                    objReturn.RData = exDetails.Message;
                    LogHelper.LogException(exDetails);

                    objReturn.RData = "454";
                    objReturn.RCode = "Error";

                }
            }
            else
            {
                objReturn.RData = unAuthorized;
                objReturn.RCode = "Requires Authentication";
            }
            return objReturn;

        }
        public WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDateOnline(ArtistScheduleInputDTO inputObj,string TokenId)
        {

            WorkOrderResponse<List<ArtistScheduleOutputDTO>> workOrderResponse = new WorkOrderResponse<List<ArtistScheduleOutputDTO>>();
            try
            {

                Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
                // A null inputObj skips the data layer, and the freshly constructed response is
                // returned with no Message, so null input is not reported as an error. TokenId is
                // never passed to IsTokenValid in this method.
                if (inputObj != null)
                {
                    workOrderResponse = dbObj.FetchArtistsByScheduleDateOnline(inputObj);
                }
            }
            catch (CustomApplicationException ex)
            {
                workOrderResponse.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
            }
            catch (Exception ex)
            {
                workOrderResponse.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return workOrderResponse;
        }
        #endregion

        /// <summary>
        /// Takes no token. Failures set Status 0, unlike the Status 1 used elsewhere in this class,
        /// put the message in RCode, and neither log the exception nor change the HTTP status.
        /// </summary>
        public CustomResponse<string> SaveUploadedFile(UploadFileInfo uploadFileInfo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();

            try
            {
                response = dbObj.SaveUploadedFile(uploadFileInfo);
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 0;
                response.RCode = ex.Message;
            }
            catch (Exception ex)
            {
                response.Status = 0;
                response.RCode = ex.Message;
            }

            return response;
        }
        
        public CustomResponse<string> SaveUserAuthData(string tokenID, string user, string pass)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                // A rejected token leaves response as constructed, with no 401 and no unAuthorized
                // marker, because this if has no else branch.
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // A null pass makes Encoding.GetBytes throw ArgumentNullException, which the
                    // general catch turns into HTTP 454 with nothing written to the body.
                    Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();

                    // Encrypt password - Start
                    byte[] clearBytes = Encoding.UTF8.GetBytes(pass);
                    // The AES password is derived in two stages: this fixed UTF-8 text is hashed
                    // with SHA-256 to 32 bytes, and those bytes, together with the fixed salt,
                    // feed the key derivation below.
                    byte[] passBytes = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
                    passBytes = System.Security.Cryptography.SHA256.Create().ComputeHash(passBytes);

                    byte[] encryptedBytes = null;
                    byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (RijndaelManaged AES = new RijndaelManaged())
                        {
                            // KeySize and BlockSize must be set before the derivation, because it
                            // reads them to size the key (256 / 8 = 32 bytes) and the IV (128 / 8
                            // = 16 bytes).
                            AES.KeySize = 256;
                            AES.BlockSize = 128;

                            // Rfc2898DeriveBytes with 1000 iterations is PBKDF2, using HMAC-SHA1
                            // by default. Successive GetBytes calls continue one output stream, so
                            // the first 32 bytes become the key and the next 16 the IV. Key and IV
                            // are therefore the same on every call, equal plaintexts give equal
                            // ciphertexts, and any decrypting code must repeat the same inputs,
                            // count and order.
                            var key = new Rfc2898DeriveBytes(passBytes, salt, 1000);
                            AES.Key = key.GetBytes(AES.KeySize / 8);
                            AES.IV = key.GetBytes(AES.BlockSize / 8);

                            // CBC runs with RijndaelManaged's default PKCS7 padding: a 5-byte
                            // password becomes one 16-byte block, and a 16-byte password becomes
                            // two blocks, because padding always adds at least one byte.
                            AES.Mode = CipherMode.CBC;

                            using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                cs.Write(clearBytes, 0, clearBytes.Length);
                                // Closing the CryptoStream writes the final padded block into ms
                                // and also closes ms; MemoryStream.ToArray still works on a closed
                                // stream, which is why the bytes can be read just below.
                                cs.Close();
                            }
                            encryptedBytes = ms.ToArray();
                        }
                    }
                    // The ciphertext is stored as Base64 text of length 4 * ceil(n / 3) for n
                    // cipher bytes, so a 16-byte block becomes 24 characters; the plaintext pass
                    // is replaced before it reaches the data layer.
                    pass = Convert.ToBase64String(encryptedBytes);
                    // Encrypt password - End

                    response = dbObj.SaveUserAuthData(user, pass);
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions are handed to ExceptionUtility without touching response
                // or the HTTP status.
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }


        /// <summary>
        /// Has no try/catch, so any exception from IsTokenValid or the data layer propagates out of
        /// this method to the service host.
        /// </summary>
        public CustomResponse<string> SendEmailToEditorForUneditedPhoto(string tokenID, string title, string fileIds)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                response = dbObj.SendEmailToEditorForUneditedPhoto(title, fileIds);
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        #region Branded Page Setting for Artist order

        public CustomResponse<string> BrandedPageSettingsForAgent(string tokenID, string AgentUserID, string SettingsName, string OperationType, bool Enable)
        {
            CustomResponse<string> objReturn = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The data layer receives OperationType before SettingsName, the reverse of
                    // this method's own parameter order, so the two must not be swapped when this
                    // call is edited.
                    objReturn = new Grid_APIDataAccessLayer().BrandedPageSettingsForAgent(AgentUserID, OperationType, SettingsName, Enable);

                }
                catch (CustomApplicationException exDetails)
                {
                    objReturn.RData = exDetails.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(exDetails);
                }
                catch (Exception exDetails)
                {
                    LogHelper.LogException(exDetails);
                    objReturn.RData = exDetails.Message;
                    LogHelper.LogException(exDetails);

                    // As in WorkOrderScheduleEmailNotification, errors are reported only in the
                    // body: RData ends as the text 454 and RCode as Error, replacing the exception
                    // message set above.
                    objReturn.RData = "454";
                    objReturn.RCode = "Error";

                }
            }
            else
            {
                objReturn.RData = unAuthorized;
                objReturn.RCode = "Requires Authentication";
            }
            return objReturn;

        }
        #endregion

        #region Methods related to shared customer
        public WorkOrderResponse<string> UpdateSharedCustomer(string tokenId, string userId, string sharedCustomerId, bool status)
        {
            WorkOrderResponse< string> response = new WorkOrderResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();
                    // A null or empty userId or sharedCustomerId skips the update without any
                    // error, returning the constructed response with no Message or RCode.
                    if ((!string.IsNullOrEmpty(userId)) && (!string.IsNullOrEmpty(sharedCustomerId)))
                    {
                        response = dbObj.UpdateSharedCustomer(userId, sharedCustomerId, status);
                    }
                }
                else
                {
                    // A rejected token is reported only in the body, with unAuthorized in RCode
                    // and the text in Message; no HTTP status is set.
                    response.RCode = unAuthorized;
                    response.Message = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;

        }

        public CustomResponse<List<CustomerDTO>> FetchSharedCustomer(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<CustomerDTO>> response = new CustomResponse<List<CustomerDTO>>();
            try
            {              
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    Grid_APIDataAccessLayer dbObject = new Grid_APIDataAccessLayer();
                    // searchObj is forwarded without a null check; only the token, not the search
                    // fields, is checked here.
                    response = dbObject.FetchSharedCustomer(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions are passed on without touching response, so the caller
                // gets the constructed response with no error text and an unchanged HTTP status.
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }

        #endregion

        /// <summary>
        /// Writes the caller-supplied message to the error log and returns the constructed
        /// CustomResponse with nothing set, whatever the outcome; a failure while logging is itself
        /// logged through LogException and not reported to the caller.
        /// </summary>
        public CustomResponse<string> PaymentErrorForWorkOrder(string message, string tokenId)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    LogHelper.WriteErrorLog(message);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }


        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromNewYearVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();

            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // Uses the payment data-access layer instead of Grid_APIDataAccessLayer and
                    // forwards the work order fields and the PaymentDto but not the token.
                    response = new Grid_PaymentDataAccessLayer().PaymentEntryForWorkOrderFromNewYearVolume(workOrderId, workOrderTitle, agentUserId, charge);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }

        public CustomResponse<string> AddNotesAndUpdateStatusByCustomer(WorkOrderNotes notes)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer dbObj = new Grid_APIDataAccessLayer();

            try
            {
                // A null notes throws NullReferenceException here, and a null WorkOrderStatus
                // throws at the ToLower call below; both reach the outer general catch and become
                // Status 1 with the message in RCode.
                if (CommonUtility.IsTokenValid(notes.TokenID))
                {
                    // Only a status whose lower-cased text contains cancelled or hold gets saved;
                    // any other status returns the constructed response and nothing is stored.
                    // Contains matches substrings, so On Hold and Cancelled By Agent both qualify.
                    if (notes.WorkOrderStatus.ToLower().Contains("cancelled") || notes.WorkOrderStatus.ToLower().Contains("hold"))
                    {
                        WorkOrderResponse<CustomerDetailForMail> paymentResponse = new WorkOrderResponse<CustomerDetailForMail>();
                        Grid_PaymentDataAccessLayer paymentDbObj = new Grid_PaymentDataAccessLayer();

                        Grid_APIDataAccessLayer objSaveWorkOrderDataAccessLayer = new Grid_APIDataAccessLayer();
                        try
                        {
                            // The cancellation type read from the data layer sets the fee: LT4
                            // leaves the amount empty, LT24 sets 35.00, and any other value, null
                            // included, sets 0.00.
                            notes.CancellationType = dbObj.GetCancellationType(notes.WorkOrderID);

                            if (notes.CancellationType == "LT4")
                            {
                                notes.CancellationAmount = "";
                            }
                            else if (notes.CancellationType == "LT24")
                            {
                                notes.CancellationAmount = "35.00";
                            }
                            else
                            {
                                notes.CancellationAmount = "0.00";
                            }
                            // AddNotesAndUpdateStatus is another operation of this service and
                            // runs before the refund, so a refund exception arrives after it has
                            // returned; its response is then kept but Status becomes 1 and RCode
                            // the exception message.
                            response = AddNotesAndUpdateStatus(notes);

                            //Adding New Payment Refund Methods
                            WorkOrderBasicInfo workOrderObject = new WorkOrderBasicInfo();
                            workOrderObject.WorkOrderId = notes.WorkOrderID;
                            workOrderObject.UserId = notes.UserID;
                            workOrderObject.WorkOrderStatus = notes.CancellationType; //WorkOrderStatus holds the cancellation type
                            workOrderObject.CouponId = "5"; // Hard coded as 5 as for refund
                            workOrderObject.AgentId = notes.UserID;
                            workOrderObject.DiscountApprovedBy = "System";
                            // For example, a status of Cancelled gives the description Agent
                            // Cancelled; AgentId and UserId both take notes.UserID.
                            workOrderObject.DiscountDescription = "Agent " + notes.WorkOrderStatus;
                            // The return value of RefundWorkorderVolume is not inspected, so only
                            // an exception from it changes the response.
                            objSaveWorkOrderDataAccessLayer.RefundWorkorderVolume(workOrderObject);                           

                        }
                        catch (Exception ex)
                        {
                            response.Status = 1;
                            response.RCode = ex.Message;
                            LogHelper.LogException(ex);
                        }
                    }
                }
                else
                {
                    // A rejected token puts unAuthorized in RCode but leaves Status unset and the
                    // HTTP status unchanged.
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        #region Agent Ambassador Details
        /// <summary>
        /// Returns a plain string: the PaymentGateway result when the token is valid, an empty
        /// string when it is rejected, and the exception message plus stack trace on any failure.
        /// </summary>
        public string GenerateAmbassadorAgreementPdf(string userId, string ClientId, string TokenId)
        {
            string result = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    result = new PaymentGateway().GenerateAmbassadorAgreementPdf(userId, ClientId);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message + Environment.NewLine + ex.StackTrace;
            }
            return result;
        }

        public CustomResponse<string> RequestForBrandAmbassador(string userId, string userName, string paymentTypeId, string paypalEmail, string userType, string tokenId)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().RequestForBrandAmbassador(userId, userName, paymentTypeId, paypalEmail, userType);
                }
                else
                {
                    // A rejected token writes unAuthorized into both RCode and RData and sends no
                    // 401; the two payment-request methods below follow the same pattern.
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions leave response and the HTTP status untouched, while other
                // exceptions set HTTP 454; the body never carries the error text in either case.
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }


        public CustomResponse<string> RequestForBrandAmbassadorPayment(string userId, string userType, string tokenId)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // Only userId and userType are forwarded after the token check; rejection and
                    // error handling match RequestForBrandAmbassador.
                    response = new Grid_APIDataAccessLayer().RequestForBrandAmbassadorPayment(userId, userType);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }


        public CustomResponse<string> UpdateRequestForBrandAmbassadorPayment(string userId, bool isProcessed, string tokenId)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // isProcessed is forwarded unchanged together with userId; rejection and error
                    // handling match the two methods above.
                    response = new Grid_APIDataAccessLayer().UpdateRequestForBrandAmbassadorPayment(userId, isProcessed);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }
        #endregion   
    }
}
