/*
 * Exposes service operations for volume buying, preferred brokers, payment status, reports and
 * invoices. Every method first passes its token to CommonUtility.IsTokenValid and, if it passes,
 * forwards the remaining arguments to a newly created Grid_APIDataAccessLayer,
 * Grid_PaymentDataAccessLayer or PaymentGateway object, returning whatever response object that
 * call builds. The methods share no state with each other except responseCtx, whose outgoing HTTP
 * status many of them set. Rejections and failures are reported in one of two ways: inside the
 * response body (Status 1, RCode or Message, "T401"), or through the HTTP status code (401 for a
 * bad token, 454 for an unexpected exception). Which way a method uses varies from method to
 * method, so check each one before relying on it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Net;
using System.Security.Cryptography;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using System.Net.Mail;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Grid_API.BusinessLayer;
using Brarolio.Service_DTO;
using Brarolio.Service_DataAccessLayer;
namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region Buy Volume

        /// <summary>
        /// Reports failures only through the body: a rejected token leaves the HTTP status
        /// untouched and returns Status 1 with RCode set to unAuthorized. The token check sits
        /// inside the try, so an exception thrown while validating is caught and reported the same
        /// way as a data-layer failure.
        /// </summary>
        public CustomResponse<string> UpdatePropertyVisibilityStatus(string TokenId, string WorkOrderId, bool Status)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            // The data-access object is built outside the try, so an exception from its
            // constructor is not handled here and reaches the caller.
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // The local response is replaced only if the call returns. If the call throws,
                    // the fresh object from the first line is the one that receives Status 1 and
                    // the exception text.
                    response = objDrt.UpdatePropertyVisibilityStatus(WorkOrderId, Status);
                }
                else
                {
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }

            }

            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                // A single catch covers every exception type here, unlike most methods below,
                // which route CustomApplicationException to ExceptionUtility separately.
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// The token check runs before the try, so an exception from IsTokenValid is not caught
        /// here. A bad token sets HTTP 401 and returns the empty default result. Exceptions from
        /// the gateway only set result.Message and change no HTTP status, so callers must read
        /// Message to detect a failure.
        /// </summary>
        public WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderCancellOnHoldInvoiceHtml(string workOrderId, string ClientId, string TokenId)
        {
            WorkOrderResponse<AgentPayementInvoiceDTO> result = new WorkOrderResponse<AgentPayementInvoiceDTO>();
            if (CommonUtility.IsTokenValid(TokenId))
            {
                try
                {
                    // This method goes through the PaymentGateway class from the business layer
                    // rather than calling a data-access class directly as its neighbours do.
                    var objpaymentBussinesslayer = new PaymentGateway();
                    result = objpaymentBussinesslayer.GetWorkOrderCancellOnHoldInvoiceHtml(workOrderId, ClientId);
                }
                catch (CustomApplicationException ex)
                {
                    result.Message = ex.Message;
                    // Application-level exceptions are handed to ExceptionUtility instead of being
                    // logged through LogHelper like the general catch below.
                    ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
                }
                catch (Exception ex)
                {
                    result.Message = ex.Message;
                    LogHelper.LogException(ex);
                }
            }
            else
            {
                // The body stays the empty WorkOrderResponse created above, so the 401 status and
                // this description are the only sign of the rejection.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return result;

        }

        /// <summary>
        /// Records a payment entry for a work order from volume. The token is used only for the
        /// check and is not forwarded. On a CustomApplicationException only Message is set. Any
        /// other exception also sets HTTP 454, so the two failure kinds look different to the
        /// caller.
        /// </summary>
        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The four business arguments are passed in the same order as received. The
                    // result of Grid_PaymentDataAccessLayer becomes the response as it is, with no
                    // further checks here.
                    response = new Grid_PaymentDataAccessLayer().PaymentEntryForWorkOrderFromVolume(workOrderId, workOrderTitle, agentUserId, charge);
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
                    // Both the status code and its description are set on one line. The integer
                    // 454 is cast to HttpStatusCode, and this same pair of values is used in the
                    // other general-exception handlers in this file.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Uses the same control flow as PaymentEntryForWorkOrderFromVolume: token check outside
        /// the try, HTTP 401 on rejection, Message on any exception, and HTTP 454 only for
        /// exceptions that are not CustomApplicationException.
        /// </summary>
        public WorkOrderResponse<string> AgentVolumePurchase(string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // Only agentUserId and the charge reach the payment data layer. Any amount or
                    // payment handling happens there, not in this method.
                    response = new Grid_PaymentDataAccessLayer().AgentVolumePurchase(agentUserId, charge);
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
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Uses CustomResponse, so failures go into RCode instead of Message. Status is never set
        /// in either catch, so it keeps whatever value a new CustomResponse starts with. Callers
        /// should therefore check RCode, RData or the HTTP status rather than Status.
        /// </summary>
        public CustomResponse<PreferredBrokerCount> FetchPreferredBrokerCountReport(string tokenID, string brokerID)
        {
            CustomResponse<PreferredBrokerCount> response = new CustomResponse<PreferredBrokerCount>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FetchPreferredBrokerCountReport(brokerID);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    // When the data call throws, response is still the fresh object. Nulling RData
                    // makes the empty payload explicit whatever CustomResponse's default for RData
                    // is.
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// The isCharged and isUsed flags and searchObj are forwarded unchanged alongside brokerID
        /// and agentUserID. Here the token comes as a separate tokenID argument, not from
        /// searchObj.TokenId as in the report methods further down.
        /// </summary>
        public CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactions(string tokenID, string brokerID, string agentUserID, bool isCharged, bool isUsed, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerVolumeTransaction>> response = new CustomResponse<List<PreferredBrokerVolumeTransaction>>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The list returned by the data layer is passed back without filtering or
                    // paging in this method.
                    response = new Grid_APIDataAccessLayer().FetchPreferredBrokerVolumeTransactions(brokerID, agentUserID, isCharged, isUsed, searchObj);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        #region Preferred Broker


        /// <summary>
        /// Follows the same guard and error pattern as the preferred-broker reads above. The
        /// nickname is passed through with no trimming or validation here.
        /// </summary>
        public CustomResponse<string> UpdatePreferredBrokerNickname(string tokenID, string brokerID, string nickname)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().UpdatePreferredBrokerNickname(brokerID, nickname);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Same pattern as UpdatePreferredBrokerNickname, except that general exceptions are
        /// written with LogHelper.WriteErrorLog instead of LogHelper.LogException.
        /// </summary>
        public CustomResponse<string> UpdateNeighborhoodHero(string tokenID, string neighborhoodID, string heroUrl)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The neighborhood ID and hero URL are forwarded as given. No URL checking
                    // happens in this layer.
                    response = new Grid_APIDataAccessLayer().UpdateNeighborhoodHero(neighborhoodID, heroUrl);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.WriteErrorLog(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Unlike its neighbours, this method takes the brokerage firm ID first and the token
        /// second, so callers must keep that parameter order.
        /// </summary>
        public CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerBioListings(string brokerageFirmId, string tokenID)
        {
            CustomResponse<List<PreferredBrokerNeighborhood>> response = new CustomResponse<List<PreferredBrokerNeighborhood>>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FetchPreferredBrokerBioListings(brokerageFirmId);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Reads the neighborhoods for one broker and uses the same token guard and error handling
        /// as FetchPreferredBrokerBioListings.
        /// </summary>
        public CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerNeighborhoods(string tokenID, string brokerID)
        {
            CustomResponse<List<PreferredBrokerNeighborhood>> response = new CustomResponse<List<PreferredBrokerNeighborhood>>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FetchPreferredBrokerNeighborhoods(brokerID);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Forwards all seven neighborhood fields in their declared order after brokerID. nEnabled
        /// is passed as a bool, and the three URL strings are passed without validation.
        /// </summary>
        public CustomResponse<string> EditPreferredBrokerNeighborhood(string tokenID, string brokerID, string nID, string nTitle, bool nEnabled, string nVideoUrl, string nVideoSDUrl, string nHeroUrl)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // Only tokenID is consumed here; every other parameter goes straight to
                    // EditPreferredBrokerNeighborhood.
                    response = new Grid_APIDataAccessLayer().EditPreferredBrokerNeighborhood(brokerID, nID, nTitle, nEnabled, nVideoUrl, nVideoSDUrl, nHeroUrl);
                }
                catch (CustomApplicationException ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Uses the same shape as AgentVolumePurchase, but calls
        /// Grid_PaymentDataAccessLayer.BrokerVolumePurchase and logs general exceptions with
        /// WriteErrorLog. The first argument is forwarded under the name agentUserId.
        /// </summary>
        public WorkOrderResponse<string> BrokerVolumePurchase(string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    response = new Grid_PaymentDataAccessLayer().BrokerVolumePurchase(agentUserId, charge);
                }
                catch (CustomApplicationException ex)
                {
                    response.Message = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    response.Message = ex.Message;
                    LogHelper.WriteErrorLog(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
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
        /// Reports everything in the body: a bad token yields Message "T401" with Data null, and no
        /// HTTP status is set on any path. Exceptions likewise only fill Message and null Data.
        /// </summary>
        public WorkOrderResponse<BrokerVolume> FetchBrokerVolumePurchaseInfo(string tokenId, string brokerageFirmId)
        {
            WorkOrderResponse<BrokerVolume> response = new WorkOrderResponse<BrokerVolume>();

            // The data-access object is created before the token check, so it is constructed even
            // for rejected calls. Any exception from its constructor escapes this method.
            Grid_APIDataAccessLayer objApiDao = new Grid_APIDataAccessLayer();

            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // On success the data layer's WorkOrderResponse is returned as it is.
                    // brokerageFirmId is the only argument the lookup receives.
                    response = objApiDao.FetchBrokerVolumePurchaseInfo(brokerageFirmId);
                }

                catch (CustomApplicationException ex)
                {
                    response.Message = ex.Message;
                    response.Data = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(ex);
                }
                catch (Exception ex)
                {
                    response.Message = ex.Message; response.Data = null;
                    LogHelper.WriteErrorLog(ex);

                }
            }
            else
            {
                // "T401" is the in-body rejection marker that callers of this method need to
                // check, since the HTTP status is left unchanged.
                response.Message = "T401"; response.Data = null;
            }
            return response;

        }

        /// <summary>
        /// Has a single catch for all exceptions, which sets Status 1, RCode to the message and
        /// RData null. A bad token sets RCode "T401" and nulls RData but leaves Status as
        /// initialized. For example, an invalid token returns RCode "T401" without Status 1, while
        /// a thrown exception returns Status 1.
        /// </summary>
        public CustomResponse<string> UpdateBrokerVolumePurchaseInfo(string tokenId, BrokerVolume brokerVolume)
        {
            CustomResponse<string> objResponse = new CustomResponse<string>();

            Grid_APIDataAccessLayer objApiDao = new Grid_APIDataAccessLayer();

            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The whole BrokerVolume object is passed to the data layer in one call. This
                    // method does no field checks or partial updates.
                    objResponse = objApiDao.UpdateBrokerVolumePurchaseInfo(brokerVolume);


                }
                catch (Exception ex)
                {
                    objResponse.Status = 1;
                    objResponse.RCode = ex.Message;
                    objResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                }
            }
            else
            {
                objResponse.RCode = "T401"; objResponse.RData = null;
            }
            return objResponse;
        }

        /// <summary>
        /// Reads the token from searchObj.TokenId inside the try. A null searchObj therefore throws
        /// a NullReferenceException, which the general catch turns into Status 1 with that
        /// exception's message rather than an unauthorized result.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchCancellationAndOnHoldShoot(string title, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<ShootReport>> objResponse = new CustomResponse<List<ShootReport>>();

            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // Forwards all seven filter arguments in their declared order. Date strings
                    // are passed unparsed, so their format is decided by the data layer.
                    objResponse = objDrt.FetchCancellationAndOnHoldShoot(title, startDate, endDate, searchObj, speciality, areaid, customerid);
                }
                else
                {
                    objResponse.Status = 1;
                    // A rejected token is reported in the body only, with Status 1 and RCode
                    // unAuthorized, and with no HTTP status change.
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }

        /// <summary>
        /// The array of work-order IDs is passed as received. Its contents are not checked for
        /// being empty or for duplicates before SendRemainderEmail is called.
        /// </summary>
        public CustomResponse<string> SendRemainderEmail(string TokenId, string[] WorkOrderId)
        {
            CustomResponse<string> objResponse = new CustomResponse<string>();
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // Whether one or several emails result, and how a partial failure is reported,
                    // depends on the data layer's response, which is returned unchanged.
                    objResponse = objDrt.SendRemainderEmail(WorkOrderId);
                }
                else
                {
                    objResponse.Status = 1;
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }


        /// <summary>
        /// Uses the same body-only reporting as UpdatePropertyVisibilityStatus, with a separate
        /// catch for CustomApplicationException. The bool Status argument is forwarded as the new
        /// payment status for the given work order.
        /// </summary>
        public CustomResponse<string> UpdatePaymentStatus(string TokenId, string WorkOrderId, bool Status)
        {
            CustomResponse<string> objResponse = new CustomResponse<string>();
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // The data layer's response replaces objResponse. Its own Status field is a
                    // separate value from the bool parameter of the same name.
                    objResponse = objDrt.UpdatePaymentStatus(WorkOrderId, Status);
                }
                else
                {
                    objResponse.Status = 1;
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }

        #endregion







        /// <summary>
        /// Like FetchCancellationAndOnHoldShoot, the token is read from searchObj.TokenId inside
        /// the try, so a null searchObj ends in the general catch with Status 1.
        /// </summary>
        public CustomResponse<List<VolumeBuyTransactionReport>> FetchVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<VolumeBuyTransactionReport>> objResponse = new CustomResponse<List<VolumeBuyTransactionReport>>();

            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // All six arguments are forwarded in their declared order, with the dates
                    // still as strings.
                    objResponse = objDrt.FetchVolumeBuyTransactionReport(startDate, endDate, searchObj, speciality, areaid, customerid);
                }
                else
                {
                    objResponse.Status = 1;
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }

        /// <summary>
        /// Uses the same guard and body-only error reporting as FetchVolumeBuyTransactionReport.
        /// Only the data-layer call and the row type differ.
        /// </summary>
        public CustomResponse<List<VolumeBuyAgentReport>> FetchVolumeBuyAgentReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<VolumeBuyAgentReport>> objResponse = new CustomResponse<List<VolumeBuyAgentReport>>();

            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // The data-layer method expects searchObj first, then the dates, area and
                    // customer IDs, which is a different order from this method's own parameters.
                    objResponse = objDrt.FetchVolumeBuyAgentReport(searchObj, startDate, endDate, areaid, customerid);
                }
                else
                {
                    objResponse.Status = 1;
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }

        /// <summary>
        /// The token again comes from searchObj.TokenId inside the try. Only searchObj and
        /// customerid are passed on to the data layer.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchVolumePurchasedByCustomer(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<ShootReport>> objResponse = new CustomResponse<List<ShootReport>>();

            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    objResponse = objDrt.FetchVolumePurchasedByCustomer(searchObj, customerid);
                }
                else
                {
                    objResponse.Status = 1;
                    objResponse.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return objResponse;
        }

        /// <summary>
        /// The token check is inside the try, yet a bad token still sets HTTP 401 instead of a body
        /// code. An exception from validation or search lands in the catches: general exceptions
        /// also set HTTP 454, and application exceptions set only Message.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> SearchProperty(string searchText, string tokenId)
        {
            WorkOrderResponse<List<WorkOrderBasicInfo>> objWorkOrderResponse = new WorkOrderResponse<List<WorkOrderBasicInfo>>();

            Grid_APIDataAccessLayer objApiDao = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // searchText is passed through untouched. An empty or null search string is
                    // handled, or rejected, by SearchProperty in the data layer.
                    objWorkOrderResponse = objApiDao.SearchProperty(searchText);
                }
                else
                {
                    responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                objWorkOrderResponse.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                objWorkOrderResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return objWorkOrderResponse;
        }

        /// <summary>
        /// Mixes both reporting styles: a bad token sets HTTP 401 only, while exceptions set Status
        /// 1 and RCode in the body. General exceptions additionally set HTTP 454.
        /// </summary>
        public CustomResponse<string> GenerateInvoiceByCriteria(string tokenId, string customerId, string propertyId, string regionId, string packageId, bool sendMail)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // The five criteria and the sendMail flag go to the data layer in order.
                    // Whether an email is sent depends only on that flag and the data layer.
                    response = objDrt.GenerateInvoiceByCriteria(customerId, propertyId, regionId, packageId, sendMail);
                }
                else
                {
                    responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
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
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }
        /// <summary>
        /// Takes only the token. After validation it returns the data layer's full package-type
        /// list, using the same 401/454 and Status/RCode handling as GenerateInvoiceByCriteria.
        /// </summary>
        public CustomResponse<List<PackageTypes>> FetchAllPackageType(string tokenId)
        {
            CustomResponse<List<PackageTypes>> objResponse = new CustomResponse<List<PackageTypes>>();
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    objResponse = objDrt.FetchAllPackageType();
                }
                else
                {
                    responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                objResponse.Status = 1;
                objResponse.RCode = ex.Message;
                LogHelper.LogException(ex);
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";

            }
            return objResponse;
        }
        /// <summary>
        /// Validates the token and then hands the recipient, name, work order, property and invoice
        /// strings to SendInvoiceReport. Sending succeeds or fails there, and the result is
        /// reported through the returned response.
        /// </summary>
        public CustomResponse<string> SendInvoiceReport(string tokenId, string emailId, string name, string workorderId, string property, string invoice)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer objDrt = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // The invoice text is forwarded as a plain string. Any building or formatting
                    // of the email body happens in the data layer.
                    response = objDrt.SendInvoiceReport(emailId, name, workorderId, property, invoice);
                }
                else
                {
                    responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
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
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454; responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }
        #endregion
    }
}
