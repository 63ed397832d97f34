/*
 * Exposes service operations for registering users, fetching navigation modules, managing work
 * order folders and their lifecycle, taking payments and invoices through PaymentGateway, and
 * managing brokerage firms. Each operation passes its work to a fresh Grid_APIDataAccessLayer,
 * DAMSDataAccessLayer, Grid_APIBusinessLayer or PaymentGateway instance, so calls share no state
 * apart from responseCtx and unAuthorized. All operations except StandardRegisterUser and
 * BasePackagePurchased first check a token with CommonUtility.IsTokenValid and only call further
 * when it passes. A rejected token is reported in one of three ways, depending on the method: the
 * unAuthorized value, the text "T401", or an HTTP 401 on responseCtx. Exceptions are caught inside
 * each method and turned into message fields or log entries rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using Grid_API.DTO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Grid_API.DataAccessLayer;
using Brarolio.Service_DTO;
using System.Collections;
using Grid_API.BusinessLayer;
using System.ServiceModel.Activation;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using System.Configuration;


namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        /// <summary>
        /// Registers the user with license type "Standard" and, only on success with a non-empty
        /// EmailID, emails a verification link. A failure while building or sending the email does
        /// not undo the registration. Instead it replaces Message with the exception text and Data
        /// with "502", so the value BaseRegisterUser put in Data is lost to the caller.
        /// </summary>
        public WorkOrderResponse<string> StandardRegisterUser(ArtistFirmDTO registrationObj)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            Grid_APIDataAccessLayer gridAPIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                string licenseType = "Standard";

                // The returned object replaces the one created above, and its Data is placed as
                // the U query value in the verification link built below.
                response = gridAPIDataAccessLayer.BaseRegisterUser(registrationObj, licenseType);

                // The message test is an exact, case-sensitive match, so any other wording from
                // BaseRegisterUser returns the response without sending an email.
                if (response.Message == "User added Successfully" && registrationObj.EmailID != null && registrationObj.EmailID != "")
                {
                    try
                    {
                        // If the webUrl setting is absent, ToString throws here, and the inner
                        // catch marks the response with "502".
                        string webUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                        string subject = ConfigurationManager.AppSettings["EmailSentBy"] + ": Email Verification";
                        // DisplayName is HTML-encoded and EmailID is URL-escaped before insertion,
                        // while response.Data goes in unchanged. For example, a display name
                        // "<Ann>" appears as "&lt;Ann&gt;" and a space in the email becomes %20 in
                        // the E parameter.
                        string htmlText = "<div style='width:100%; background-color:#1f8acb; padding:5px'><img src=" + webUrl + "/images/artistportal_mailer_logo_white.png></div>" +
                        "<div style='width:98%; background-color:#fff; padding:5px; margin:0 auto'><h1 style='color:#868686; font-size:22px; font-weight:bold; font-family: Questrial, sans-serif;'><span style='color:#1f8acb;'>"+WebUtility.HtmlEncode(registrationObj.DisplayName) +",</span> welcome to the ArtistPro!  </h1><hr style='' />" +
                        "<h1 style='color:#1f8acb; font-size:22px; font-weight:bold; font-family: Questrial, sans-serif;'>Thank you for signing up with BraroLio ArtistPro.  </h1>" +
                        "<h2 style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif;'>You are just one step away from completing your <span style='color:#1f8acb'>registration.</span></h2>" +
                        "<h2 style='color:#868686; font-size:14px; font-weight:bold; font-family: Questrial, sans-serif;'>Once you verify your email address, make sure to complete your profile so you can attract more leads for your business!</h2>" +
                        "<h2 style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif; margin-top:30px'>Please click the button below to verify your email address.</h2>" +
                        "<h2><a style='color white;text-decoration:none;' href=" + webUrl + "/EmailVerification.aspx?E="+ Uri.EscapeDataString(registrationObj.EmailID) + "&U=" + response.Data + "><button style='padding:10px 20px; background:#1f8acb; border-radius:15px; color:#fff; border:none; font-size:22px; cursor:pointer'>Verify email address</button></h2>" +
                        "<h2 style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif; margin-top:50px;'> Happy Selling,<br />The " + System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"] + " Team </h2><h2 style='margin-top:10px;'><img src=" + webUrl + "/images/artistportal_mailer_logo_blue.png></h2><br />" +
                        "<h5 style ='color:#868686; font-size:12px; font-weight:bold; font-family: Questrial, sans-serif;'>This email was sent from an unmonitored address. Please do not reply directly. "+
                        "If you have any questions, please contact <a href='#' style='color:#1f8acb'>artistsupport@portal.example</a> or 555-0100</h5style>";

                        // A second data access instance is created just for sending, separate from
                        // the one that did the registration.
                        Grid_APIDataAccessLayer DAL = new Grid_APIDataAccessLayer();

                        DAL.SendEmail(registrationObj.EmailID, htmlText, subject, "", "");
                    }
                    catch (Exception ex)
                    {
                        // This catch only covers the email step, so the registration result
                        // reaches the caller with its status code unchanged.
                        response.Message = ex.Message;
                        response.Data = "502";
                    }

                }
            }

            catch (CustomApplicationException cae)
            {
                // Application exceptions keep their message and are handed to ExceptionUtility
                // with a UserDTO type argument, and the HTTP status is left untouched.
                response.Message = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
            }
            catch (Exception e)
            {
                response.Message = e.Message;
                LogHelper.LogException(e);

                // Any other exception also sets the outgoing HTTP status to 454 with the
                // description "Error", on top of copying the message and logging.
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                responseCtx.OutgoingResponse.StatusDescription = "Error";


            }
            // The caller gets either the data layer's response or the initial empty one, carrying
            // whatever message the catch blocks set.
            return response;
        }

        /// <summary>
        /// Returns the left navigation modules for a user and user types after a token check. A
        /// rejected token leaves the response empty and sets HTTP 401 with "Requires
        /// Authentication".
        /// </summary>
        public WorkOrderResponse<string> FetchLeftNavigationModule(string userId, string userTypes, string TokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();

            if (CommonUtility.IsTokenValid(TokenId))
            {
                Grid_APIDataAccessLayer gridAPIDataAccessLayer = new Grid_APIDataAccessLayer();
                try
                {

                    response = gridAPIDataAccessLayer.FetchLeftNavigationModule(userId, userTypes);

                }

                catch (CustomApplicationException cae)
                {
                    response.Message = cae.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);

                    // Unexpected failures set status 454, the same as in StandardRegisterUser;
                    // application exceptions do not change the status.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";


                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Returns the folder id linked to a work order, creating the folder if none is mapped.
        /// CheckWorkOrderFolderMapping is asked first. Only when it answers "notfound" is a folder
        /// created through DAMSDataAccessLayer, and a mapping recorded for the new AssetId. When
        /// the folder already exists, its ExistingFolderId is returned but no mapping is added for
        /// it.
        /// </summary>
        public CustomResponse<string> AddWorkOrderFolder(WorkOrderFolderDetails WorkOrderDetails)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
            FolderResponse<FileDetailsDTO> response = new FolderResponse<FileDetailsDTO>();
            FileDetailsDTO asset = new FileDetailsDTO();
            FileDetailsDTO newAsset = new FileDetailsDTO();
            // These fields are copied before the try block, so a null WorkOrderDetails throws out
            // of the method rather than being caught below.
            newAsset.AssetName = WorkOrderDetails.AssetName;
            newAsset.ParentId = WorkOrderDetails.ParentId;
            newAsset.ClientId = WorkOrderDetails.ClientId;
            newAsset.AssetTypeCode = WorkOrderDetails.AssetTypeCode;
            newAsset.UserUniqueID = WorkOrderDetails.UserUniqueID;
            newAsset.TokenID = WorkOrderDetails.TokenID;
            newAsset.ContextID = WorkOrderDetails.ContextID;
            newAsset.Thumbnail = WorkOrderDetails.Thumbnail;
            DAMSDataAccessLayer service = new DAMSDataAccessLayer();
            string clientName = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(WorkOrderDetails.TokenID))
                {
                    
                    CustomResponse<string> data = new CustomResponse<string>();
                    data = Grid_APIDataAccessLayer.CheckWorkOrderFolderMapping(WorkOrderDetails);
                    // RData is set to the lookup result before branching, so if folder creation
                    // fails with any other message, RData stays "notfound" and RCode carries the
                    // error text.
                    d.RData = data.RData;
                    if (data.RData == "notfound")
                    {
                        // NewFolderCreation signals failure through a null RData together with a
                        // Message, not through an exception.
                        response = service.NewFolderCreation(newAsset);
                        asset = response.RData;
                        if (response.RData == null)
                        {
                            // The match is case-insensitive through ToLower. For example, "Folder
                            // Exists" still takes this branch and returns the existing folder's
                            // id.
                            if (response.Message.ToLower().Contains("folder exists"))
                            {
                                d.RData = response.ExistingFolderId;
                            }
                            else
                                d.RCode = response.Message;
                        }
                        else
                        {
                            d.RData = asset.AssetId;
                            // The new AssetId must be written back into WorkOrderDetails before
                            // the mapping call, because AddWorOrderFolderMapping reads it from
                            // that object.
                            WorkOrderDetails.AssetId = asset.AssetId;

                            Grid_APIDataAccessLayer.AddWorOrderFolderMapping(WorkOrderDetails);
                        }
                    }
                    else
                    {
                        d.RData = data.RData;
                    }
                }
                else
                {
                    // A rejected token puts unAuthorized in both RData and RCode and sets Status
                    // to 1, the error marker used throughout the folder and brokerage methods.
                    d.RData = unAuthorized;
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                // Errors mirror the rejected-token shape: the exception text goes in RData and
                // RCode, and Status is set to 1.
                d.RData = cae.Message;
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RData = e.Message;
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;
        }

        /// <summary>
        /// Looks up the artist-side folder mapping for a work order and returns
        /// CheckWorkOrderFolderMappingArtist's RData. Unlike AddWorkOrderFolder, it never creates a
        /// folder or mapping. Status stays at its default on success.
        /// </summary>
        public CustomResponse<string> AddWorkOrderFolderArtist(WorkOrderFolderDetails WorkOrderDetails)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
            FolderResponse<FileDetailsDTO> response = new FolderResponse<FileDetailsDTO>();
            string WorkOrderId = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(WorkOrderDetails.TokenID))
                {
                    CustomResponse<string> data = new CustomResponse<string>();
                    data = Grid_APIDataAccessLayer.CheckWorkOrderFolderMappingArtist(WorkOrderDetails);
                    d.RData = data.RData;
                }
                else
                {
                    // Same rejected-token shape as AddWorkOrderFolder.
                    d.RData = unAuthorized;
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.RData = cae.Message;
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RData = e.Message;
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;
        }
        /// <summary>
        /// Passes the hero image request to the data layer after a token check. Errors and rejected
        /// tokens put text in RData and clear RCode, but leave Status unset, unlike the folder
        /// methods.
        /// </summary>
        public CustomResponse<string> MakeHeroImage(WorkOrderExtension workOrderExtension, string tokenID)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
           
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // On success the data layer's object replaces d entirely; if the call throws,
                    // the catch blocks write into the original empty d.
                    d = Grid_APIDataAccessLayer.MakeHeroImage(workOrderExtension);

                }
                catch (CustomApplicationException cae)
                {
                    d.RData = cae.Message;
                    d.RCode = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    d.RData = e.Message;
                    d.RCode = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                d.RData = unAuthorized;
                d.RCode = null;
            }
            return d;
        }

        /// <summary>
        /// Marks a work order complete after a token check, passing textSent unchanged to the data
        /// layer. Errors follow the same RData and null RCode shape as MakeHeroImage.
        /// </summary>
        public CustomResponse<string> MarkWorkOrderAsComplete(WorkOrderFolderDetails WorkOrderDetails, string tokenID, string textSent)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    d = Grid_APIDataAccessLayer.MarkWorkOrderAsComplete(WorkOrderDetails, textSent);

                }
                catch (CustomApplicationException cae)
                {
                    d.RData = cae.Message;
                    d.RCode = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    d.RData = e.Message;
                    d.RCode = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                d.RData = unAuthorized;
                d.RCode = null;
            }
            return d;
        }

        /// <summary>
        /// Publishes a work order after a token check, with the same result and error shape as
        /// MakeHeroImage.
        /// </summary>
        public CustomResponse<string> PublishWorkOrder(WorkOrderFolderDetails WorkOrderDetails, string tokenID)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    d = Grid_APIDataAccessLayer.PublishWorkOrder(WorkOrderDetails);
                }
                catch (CustomApplicationException cae)
                {
                    d.RData = cae.Message;
                    d.RCode = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    d.RData = e.Message;
                    d.RCode = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                d.RData = unAuthorized;
                d.RCode = null;
            }
            return d;
        }
        /// <summary>
        /// Returns basic work order tour information filtered by the given ids, search text and
        /// operation. tokenID is used only for the check and is not passed on. A rejected token
        /// yields Message "T401" with null Data, not an HTTP status.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrderTourDetails(string ClientID, string artitFirmID, string searchInput, string agentID, string operation, string brokerageFirmId, string tokenID,string UserID)
        {
            WorkOrderResponse<List<WorkOrderBasicInfo>> response = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = Grid_APIDataAccessLayer.FetchWorkOrderTourDetails(ClientID, artitFirmID, searchInput, agentID, operation, brokerageFirmId, UserID);
                }
                catch (CustomApplicationException cae)
                {
                    // Both error paths clear Data, so callers can rely on Data being null whenever
                    // Message carries an error.
                    response.Message = cae.Message;
                    response.Data = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    response.Data = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                response.Message = "T401";
                response.Data = null;
            }
            return response;
        }
        /// <summary>
        /// Artist-side variant that takes every filter and the token from one SearchByQueryDTO. A
        /// null searchDTO throws at the token check, outside the try block.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderTourDetails_forArtist(SearchByQueryDTO searchDTO)
        {
            WorkOrderResponse<List<WorkOrderViewDTO>> response = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            if (CommonUtility.IsTokenValid(searchDTO.TokenId))
            {
                try
                {
                    response = Grid_APIDataAccessLayer.FetchWorkOrderTourDetails_forArtist(searchDTO);
                }
                catch (CustomApplicationException cae)
                {
                    response.Message = cae.Message;
                    response.Data = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    response.Data = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                // The rejected-token marker matches FetchWorkOrderTourDetails, so clients can
                // treat "T401" the same for both.
                response.Message = "T401";
                response.Data = null;
            }
            return response;
        }

        /// <summary>
        /// Pushes a work order to the marketplace, passing the token on to the data layer as well
        /// as checking it. Unlike most methods here, failures go in RCode and RData is set to null.
        /// </summary>
        public CustomResponse<string> PushWorkOrderToMarketplace(WorkOrderBasicInfo WorkOrder, string ClientId, string tokenID)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    d = Grid_APIDataAccessLayer.PushWorkOrderToMarketplace(WorkOrder, ClientId, tokenID);
                }
                else
                {
                    d.RCode = unAuthorized;
                    d.RData = null;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.RCode = cae.Message;
                d.RData = null;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RCode = e.Message;
                d.RData = null;
                LogHelper.LogException(e);
            }
            return d;
        }
        /// <summary>
        /// Fetches a work order property by identity and alias name, with tokenID passed on to the
        /// data layer after the check. A rejected token puts unAuthorized in Message and nulls
        /// Data.
        /// </summary>
        public WorkOrderResponse<WorkOrderProperty> FetchWorkOrderProperty(string ClientID, string tokenID, string workOrderIdentity, string PropertyAliasName)
        {
            WorkOrderResponse<WorkOrderProperty> response = new WorkOrderResponse<WorkOrderProperty>();
            Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = Grid_APIDataAccessLayer.FetchWorkOrderProperty(tokenID, workOrderIdentity, PropertyAliasName);
                }
                else
                {
                    response.Message = unAuthorized;
                    response.Data = null;
                }
            }
            catch (CustomApplicationException cae)
            {
                response.Message = cae.Message;
                response.Data = null;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                response.Message = e.Message;
                response.Data = null;
                LogHelper.LogException(e);
            }
            return response;
        }
        /// <summary>
        /// Returns a plain string instead of a response object: the data layer's result on success,
        /// unAuthorized on a rejected token, and an empty string after any exception. An empty
        /// result therefore cannot be told apart from an empty value returned by
        /// UpdatePropertyAliasName.
        /// </summary>
        public string UpdatePropertyAliasName(WorkOrderBasicInfo workorder, string tokenID)
        {
            string output = string.Empty;
            try
            {
                Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    output = Grid_APIDataAccessLayer.UpdatePropertyAliasName(workorder);
                }
                else
                {
                    output = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                // The exception is only handed to ExceptionUtility; output keeps its initial empty
                // value.
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(cae);
            }
            catch (Exception e)
            {
                LogHelper.LogException(e);
            }
            return output;
        }

        /// <summary>
        /// Records a base package purchase by passing registrationObj.stripetoken and the object
        /// itself to PaymentGateway.BaseSubscription. There is no token check here, and any failure
        /// is returned as Message on an otherwise empty response.
        /// </summary>
        public DTO.WorkOrderResponse<string> BasePackagePurchased(ArtistFirmDTO registrationObj)
        {
            DTO.WorkOrderResponse<string> response = new DTO.WorkOrderResponse<string>();
            try
            {
                response = new PaymentGateway().BaseSubscription(registrationObj.stripetoken, registrationObj);
            }
            catch (Exception e)
            {
                response.Message = e.Message;
                LogHelper.LogException(e);
            }
            return response;
        }

        /// <summary>
        /// Returns PaymentGateway's connected account response directly on success. If it throws, a
        /// fresh response carrying only the message is returned. A rejected token gives an empty
        /// response plus HTTP 401.
        /// </summary>
        public DTO.WorkOrderResponse<ConnectedAccountDetailFromStripe> GetConnectedAccount(string tokenId, string UserId)
        {
            DTO.WorkOrderResponse<ConnectedAccountDetailFromStripe> response = new DTO.WorkOrderResponse<ConnectedAccountDetailFromStripe>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    return new PaymentGateway().GetConnectedAccount(tokenId, UserId);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Answers whether a user may bid: true only when the connected account lookup returns an
        /// account with a non-empty Id. For example, an account whose Id is "" yields false. A
        /// rejected token sets HTTP 401 and also yields false.
        /// </summary>
        public bool CanPlaceBid(string tokenId, string UserId)
        {
            DTO.WorkOrderResponse<ConnectedAccountDetailFromStripe> response = new DTO.WorkOrderResponse<ConnectedAccountDetailFromStripe>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    response= new PaymentGateway().GetConnectedAccount(tokenId, UserId);
                    // If response.Data is null, this line throws, and the catch below leads to the
                    // final false.
                    if (response.Data.account != null && !string.IsNullOrEmpty(response.Data.account.Id))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }                    
                catch (Exception e)
                {
                    // The message is stored in a local response that is never returned; the method
                    // reports the failure only through the log and the false result.
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return false;
        }

        /// <summary>
        /// Takes a work order payment through PaymentGateway, using the token inside workOrderObj
        /// and passing an empty string as the second argument. A rejected token returns an empty
        /// response with no message and no status change.
        /// </summary>
        public WorkOrderResponse<string> WorkOrderPayment(WorkOrder_Payment workOrderObj)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();

            if (CommonUtility.IsTokenValid(workOrderObj.TokenId))
            {
                try
                {
                    response = new PaymentGateway().WorkOrderPayment(workOrderObj, "");
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            return response;
        }

        /// <summary>
        /// Returns invoice data for a work order and client from PaymentGateway. A rejected token
        /// sets HTTP 401, while exceptions only fill Message and are logged.
        /// </summary>
        public WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderInvoiceHtml(string workOrderId, string ClientId, string TokenId)
        {
            WorkOrderResponse<AgentPayementInvoiceDTO> response = new WorkOrderResponse<AgentPayementInvoiceDTO>();

            if (CommonUtility.IsTokenValid(TokenId))
            {
                try
                {
                    response = new PaymentGateway().GetWorkOrderInvoiceHtml(workOrderId, ClientId);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Produces the invoice PDF through PaymentGateway and returns its string result. A
        /// rejected token and any exception both return an empty string, and the exception is
        /// neither logged nor reported.
        /// </summary>
        public string GenerateWorkOrderInvoicePdf(string workOrderId, string ClientId, string TokenId)
        {
            string opResult = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    opResult = new PaymentGateway().GenerateWorkOrderInvoicePdf(workOrderId, ClientId);
                }
            }
            catch (Exception)
            {

            }
            return opResult;
        }
        /// <summary>
        /// Charges a shoot payment for a work order, passing both TokenId and StripeTokenId to
        /// PaymentGateway. A rejected token returns an empty response, as in WorkOrderPayment.
        /// </summary>
        public WorkOrderResponse<string> MakeShootPayment(string workOrderId, string ClientId, string TokenId, string StripeTokenId, string agentUserId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();

            if (CommonUtility.IsTokenValid(TokenId))
            {
                try
                {
                    response = new PaymentGateway().MakeShootPayment(workOrderId, ClientId, TokenId, StripeTokenId, agentUserId);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            return response;
        }
        /// <summary>
        /// The same token value is checked here and then passed to WorkOrderPaymentFromToken along
        /// with email and description. A rejected token returns an empty response.
        /// </summary>
        public WorkOrderResponse<string> WorkOrderPaymentFromToken(WorkOrder_Payment workOrderObj, string token, string email, string description)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(token))
            {
                try
                {
                    response = new PaymentGateway().WorkOrderPaymentFromToken(workOrderObj, token, email, description);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    LogHelper.LogException(e);
                }
            }
            return response;

        }

        /// <summary>
        /// Adds a brokerage firm through Grid_APIBusinessLayer after checking brokerage.TokenID.
        /// Failures and rejected tokens set Status 1 and copy the same text into RData and RCode.
        /// </summary>
        public CustomResponse<string> AddBrokerageFirm(BrokerageDTO brokerage)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_APIBusinessLayer Grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(brokerage.TokenID))
                {
                    d = Grid_APIBusinessLayer.AddBrokerageFirm(brokerage);
                }
                else
                {
                    d.RData = unAuthorized;
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.RData = cae.Message;
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RData = e.Message;
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;

        }

        /// <summary>
        /// Returns one brokerage firm by id. On failure only Status and RCode are set, leaving
        /// RData at its default. Application exceptions here are neither passed to ExceptionUtility
        /// nor logged.
        /// </summary>
        public CustomResponse<BrokerageDTO> FetchBrokerageFirmByID(string brokerageID, string tokenID)
        {
            CustomResponse<BrokerageDTO> d = new CustomResponse<BrokerageDTO>();
            Grid_APIBusinessLayer Grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    d = Grid_APIBusinessLayer.FetchBrokerageFirmByID(brokerageID);
                }
                else
                {
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.Status = 1;
                d.RCode = cae.Message;
            }
            catch (Exception e)
            {
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;
        }

        /// <summary>
        /// Lists brokerage firms for an artist firm using the filters and token in broSearchObj.
        /// Failures set Status 1 and put the text in RCode only, leaving RData at its default.
        /// </summary>
        public CustomResponse<IList<BrokerageDTO>> FetchAllBrokerageFirm(string artistFirmID,SearchByQueryDTO broSearchObj)
        {
            CustomResponse<IList<BrokerageDTO>> d = new CustomResponse<IList<BrokerageDTO>>();
            Grid_APIBusinessLayer Grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(broSearchObj.TokenId))
                {
                    d = Grid_APIBusinessLayer.FetchAllBrokerageFirm(artistFirmID, broSearchObj);
                }
                else
                {
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }

            catch (CustomApplicationException cae)
            {
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;
        }
        /// <summary>
        /// Updates a brokerage firm after checking brokerage.TokenID, with the same Status, RData
        /// and RCode error shape as AddBrokerageFirm.
        /// </summary>
        public CustomResponse<string> UpdateBrokerageFirm(BrokerageDTO brokerage)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_APIBusinessLayer Grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(brokerage.TokenID))
                {
                    d = Grid_APIBusinessLayer.UpdateBrokerageFirm(brokerage);
                }
                else
                {
                    d.RData = unAuthorized;
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.RData = cae.Message;
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RData = e.Message;
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;

        }

        /// <summary>
        /// Deletes a brokerage house by id through the business layer after a token check, with the
        /// same error shape as AddBrokerageFirm.
        /// </summary>
        public CustomResponse<string> DeleteBrokerageHouse(string brokerageId, string tokenId)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            Grid_APIBusinessLayer Grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    d = Grid_APIBusinessLayer.DeleteBrokerageHouse(brokerageId);
                }
                else
                {
                    d.RData = unAuthorized;
                    d.Status = 1;
                    d.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                d.RData = cae.Message;
                d.Status = 1;
                d.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(cae);
            }
            catch (Exception e)
            {
                d.RData = e.Message;
                d.Status = 1;
                d.RCode = e.Message;
                LogHelper.LogException(e);
            }
            return d;

        }
    }
}
