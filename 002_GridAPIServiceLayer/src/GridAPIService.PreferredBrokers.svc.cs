/*
 * Exposes the preferred-agent and preferred-broker operations of the service as thin wrappers over
 * the data access layers. Each method checks the caller's token with CommonUtility.IsTokenValid,
 * then passes its arguments unchanged to a new Grid_APIDataAccessLayer, or to a
 * Grid_PaymentDataAccessLayer for the broker-volume work-order payment. It returns whatever
 * response object that call builds. Exceptions raised inside the guarded calls are caught and
 * recorded in the returned object's RCode or Message instead of being rethrown. Most methods also
 * write an HTTP status onto the shared responseCtx: 401 for a rejected token and 454 for an
 * unexpected exception. FetchBrokerVolumeBuyTransactionReport works differently: it reads its
 * token from the search object and reports every failure only through the response Status and
 * RCode.
 */
using Grid_API.BusinessLayer;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region Preferred Agent Requests
        /// <summary>
        /// this method returns list of PreferredAgentSignUpDTO
        /// </summary>
        /// <param name = "startDate"></param>
        /// <param name = "endDate"></param>
        /// <param name = "searchText"></param>
        /// <param name = "pageNumber"></param>
        /// <param name = "pageSize"></param>
        /// <returns>List of PreferredAgentSignUpDTO</returns>
        public CustomResponse<List<PreferredAgentSignUpDTO>> FetchPreferredAgentSignUpReport(string startDate, string endDate, string searchText, string pageNumber, string pageSize, string tokenID)
        {
            // An empty response is created first so that the catch blocks below have an object to
            // write RCode and RData into when the data layer throws before returning its own
            // response. It is also what the caller gets back, with no data, when the token is
            // rejected.
            CustomResponse<List<PreferredAgentSignUpDTO>> serviceResponse = new CustomResponse<List<PreferredAgentSignUpDTO>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                // Only the token-valid path is inside the try. The token check above runs outside
                // it, so an exception from IsTokenValid itself is not caught by this method.
                try
                {
                    // The date range, search text and paging values are forwarded as the raw
                    // strings received, so any parsing or defaulting of empty values happens in
                    // the data layer. The response it returns replaces the one created above.
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredAgentSignUpReport(startDate, endDate, searchText, pageNumber, pageSize);
                }
                catch (CustomApplicationException cae)
                {
                    // An application-level failure puts the exception message into RCode and
                    // clears RData. Unlike the general catch below, this branch leaves the
                    // outgoing status code untouched.
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    // ExceptionUtility receives the exception only after RCode and RData are
                    // filled, so the response body is already set whatever that helper then does.
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    // Any other exception is reported the same way in the body. It is also logged
                    // and marked on the HTTP response, so a client can tell it apart from an
                    // authentication failure.
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    // The numeric status 454 is cast to HttpStatusCode because it is not one of
                    // the enum's named values. Clients must look for this code to detect an
                    // unexpected server-side failure in these methods.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // A rejected token returns 401 with this description and the empty response from
                // the top. Nothing is written to RCode or RData on this path.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            // Every path reaches this single return. Exceptions from the data-layer call never
            // leave the method, so callers must inspect RCode and the HTTP status to know whether
            // RData is meaningful.
            return serviceResponse;
        }

        /// <summary>
        /// Saves a list of commission pricing entries by passing the list unchanged to the data
        /// layer. The token check and error handling follow the same pattern as
        /// FetchPreferredAgentSignUpReport, except that the token comes first in the parameters.
        /// </summary>
        public CustomResponse<string> SavePreferredAgentPricing(string tokenID, List<PreferredAgentCommissionPricing> price)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // A null or empty price list is not checked here; whatever the data layer does
                    // with it decides the result.
                    serviceResponse = new Grid_APIDataAccessLayer().SavePreferredAgentPricing(price);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // The token check runs before any data access, so with an invalid token the price
                // list is never sent to the data layer.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Takes the same PreferredAgentCommissionPricing list type as SavePreferredAgentPricing
        /// but calls the data layer's SavePreferredAgentSalesCommission instead. At this level the
        /// two endpoints differ only in which data-layer method they call.
        /// </summary>
        public CustomResponse<string> SavePreferredAgentSalesCommission(string tokenID, List<PreferredAgentCommissionPricing> price)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The same list instance the caller sent is handed over. This method keeps no
                    // copy and does not reorder or filter the entries.
                    serviceResponse = new Grid_APIDataAccessLayer().SavePreferredAgentSalesCommission(price);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards one work order's visibility flag and two position indexes for a preferred
        /// agent, keyed by the agent and work order IDs.
        /// </summary>
        public CustomResponse<string> SavePreferredAgentWorkorder(string tokenID, string preferredAgentID, string workorderID, bool visible, int orderIndex, int orderOriginalIndex)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // A call with orderIndex 5 and orderOriginalIndex 2 reaches the data layer
                    // with exactly those values. No range check is done here, and no check that
                    // the two indexes differ.
                    serviceResponse = new Grid_APIDataAccessLayer().SavePreferredAgentWorkorder(preferredAgentID, workorderID, visible, orderIndex, orderOriginalIndex);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // With a rejected token, no position or visibility change is forwarded, so this
                // call sends nothing to the data layer.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Returns a list of events filtered by a SearchByQueryDTO. Here the token is a separate
        /// argument rather than being read from the search object, unlike
        /// FetchBrokerVolumeBuyTransactionReport.
        /// </summary>
        public CustomResponse<List<PreferredAgentEvent>> FetchPreferredAgentEvent(string tokenID, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentEvent>> serviceResponse = new CustomResponse<List<PreferredAgentEvent>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // searchObj is not null-checked before the call. If it is null, the data layer
                    // decides the outcome, and any exception it raises lands in the catch blocks
                    // below.
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredAgentEvent(searchObj);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Creates an event from a name, an agent ID, a brokerage ID, a date range and a numeric
        /// type. The dates stay strings and paType is an int, and neither is validated at this
        /// level.
        /// </summary>
        public CustomResponse<string> CreatePreferredAgentEvent(string tokenID, string eventName, string agentID, string brokerageID, string startDate, string endDate, int paType)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The data layer's response replaces the empty one. What RData holds on
                    // success is decided there; this method only forwards it.
                    serviceResponse = new Grid_APIDataAccessLayer().CreatePreferredAgentEvent(eventName, agentID, brokerageID, startDate, endDate, paType);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Edits an event by its ID using the same date strings and paType as
        /// CreatePreferredAgentEvent. It sends no name, agent or brokerage to the data layer.
        /// </summary>
        public CustomResponse<string> EditPreferredAgentEvent(string tokenID, string eventID, string startDate, string endDate, int paType)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().EditPreferredAgentEvent(eventID, startDate, endDate, paType);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards a single enable flag for an event. False and true go through the same path, so
        /// the data layer alone decides what each value does.
        /// </summary>
        public CustomResponse<string> EnablePreferredAgentEvent(string tokenID, string eventID, bool isEnabled)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().EnablePreferredAgentEvent(eventID, isEnabled);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // When the token is rejected, isEnabled is ignored and no change is requested.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards an event ID for deletion. An empty or unknown eventID is not rejected here and
        /// is passed on as given.
        /// </summary>
        public CustomResponse<string> DeletePreferredAgentEvent(string tokenID, string eventID)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().DeletePreferredAgentEvent(eventID);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // A rejected token means no delete request reaches the data layer.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }
        #endregion

        #region Preferred Broker Volume Buy
        /// <summary>
        /// Lists volume transactions filtered by broker ID, agent user ID, the isCharged and isUsed
        /// flags, and a PreferredBrokerSearchByQueryDTO. Most other list methods here take the
        /// plain SearchByQueryDTO instead.
        /// </summary>
        public CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactionsMultiple(string tokenID, string brokerID, string agentUserID, bool isCharged,
                                                                                                                        bool isUsed, PreferredBrokerSearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerVolumeTransaction>> serviceResponse = new CustomResponse<List<PreferredBrokerVolumeTransaction>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // Both boolean filters are always sent, so each call fixes a value for
                    // isCharged and for isUsed. A caller cannot leave either one unspecified
                    // through this method.
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredBrokerVolumeTransactionsMultiple(brokerID, agentUserID, isCharged, isUsed, searchObj);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Builds the broker volume-buy transaction report. Unlike the other methods here, it has
        /// no tokenID parameter and reads the token from searchObj.TokenId. It reports every
        /// failure through Status and RCode without touching the HTTP response.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchBrokerVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<ShootReport>> serviceResponse = new CustomResponse<List<ShootReport>>();
            // The data layer object is created before the try, so an exception from its
            // construction is not caught by this method.
            Grid_APIDataAccessLayer objApiDataMethod = new Grid_APIDataAccessLayer();

            try
            {
                // The token is read inside the try. A null searchObj therefore raises an exception
                // that the general catch below turns into an Error status, with the exception
                // message in RCode.
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    {
                        // On success the data layer's response replaces the local one, including
                        // its Status, which this method leaves as returned.
                        serviceResponse = objApiDataMethod.FetchBrokerVolumeBuyTransactionReport(startDate, endDate, searchObj, speciality, areaid, customerid);
                    }
                }
                else
                {
                    // A rejected token is reported only in the body: Status becomes Error and
                    // RCode takes the class-level unAuthorized value, while the HTTP status code
                    // is left unchanged.
                    serviceResponse.Status = ResponseStatus.Error;
                    serviceResponse.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException cae)
            {
                // Neither catch here clears RData. Because the exception stops the assignment
                // above, RData still holds what the newly created response held.
                serviceResponse.Status = ResponseStatus.Error;
                serviceResponse.RCode = cae.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(cae);
            }
            catch (Exception ex)
            {
                serviceResponse.Status = ResponseStatus.Error;
                serviceResponse.RCode = ex.Message;
                // This branch logs through LogHelper.LogException and sets no 454 status, so
                // callers of this report must read Status to detect failure.
                LogHelper.LogException(ex);
            }
            return serviceResponse;
        }
        #endregion

        #region Preferred Broker
        /// <summary>
        /// Lists brokers filtered by ID, nickname and the isPreferredBroker flag. This method and
        /// every one after it in the file log unexpected exceptions with LogHelper.WriteErrorLog
        /// instead of LogException, while the 454 status marking stays the same.
        /// </summary>
        public CustomResponse<List<PreferredBroker>> FetchPreferredBrokers(string tokenID, string brokerID, string brokerNickname, bool isPreferredBroker, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBroker>> serviceResponse = new CustomResponse<List<PreferredBroker>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredBrokers(brokerID, brokerNickname, isPreferredBroker, searchObj);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards a credit entry for a broker made of a payment type, a transaction ID and an
        /// amount.
        /// </summary>
        public CustomResponse<string> AddPreferredBrokerVolumeBuyCredit(string tokenID, string brokerID, string paymentType, string transactionID, float paymentAmount)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // paymentAmount is a float and is forwarded without rounding or a sign check.
                    // A value such as 99.99 reaches the data layer as the nearest float, about
                    // 99.98999786, and a zero or negative amount is not rejected here.
                    serviceResponse = new Grid_APIDataAccessLayer().AddPreferredBrokerVolumeBuyCredit(brokerID, paymentType, transactionID, paymentAmount);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                // With a rejected token no credit is forwarded, and the response carries only the
                // 401 status.
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Updates a broker's settings in one call: an enable flag, lists of admin agent IDs and
        /// notification IDs, the volume-buy discount and percent, two further flags, and
        /// changeForAll.
        /// </summary>
        public CustomResponse<string> EditPreferredBrokerSettings(string tokenID, string brokerID, bool isEnabled, List<string> adminAgentIDs, List<string> notificationIDs,
                                                                    float volumeBuyDiscount, float volumeBuyPercent, bool payableAuthorized, bool hideAmountPaidConfirmation, bool changeForAll)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // All nine values are forwarded in the order they arrive. The two lists are
                    // passed as references with no null or duplicate checks, so an ID listed twice
                    // is still listed twice when it reaches the data layer.
                    serviceResponse = new Grid_APIDataAccessLayer().EditPreferredBrokerSettings(brokerID, isEnabled, adminAgentIDs, notificationIDs, volumeBuyDiscount, volumeBuyPercent,
                                                                                                payableAuthorized, hideAmountPaidConfirmation, changeForAll);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Records a payment entry for a work order through Grid_PaymentDataAccessLayer. It is the
        /// only method in this file that uses that layer and returns a WorkOrderResponse, and, as
        /// in FetchPreferredAgentSignUpReport, the token comes last in its parameters.
        /// </summary>
        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromBrokerVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> serviceResponse = new WorkOrderResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // A new payment data layer object is created for each call, as with the API
                    // data layer elsewhere, so requests share nothing through these instances.
                    serviceResponse = new Grid_PaymentDataAccessLayer().PaymentEntryForWorkOrderFromBrokerVolume(workOrderId, workOrderTitle, agentUserId, charge);
                }
                catch (CustomApplicationException cae)
                {
                    // Errors here go into Message only. Every other field of the empty response
                    // created above keeps its initial value.
                    serviceResponse.Message = cae.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.Message = ex.Message;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Looks up a single PreferredBroker by user ID rather than returning a list. On an
        /// exception RData is null, so RCode and the HTTP status are what tell a failure apart.
        /// </summary>
        public CustomResponse<PreferredBroker> FetchPreferredBrokerByUserID(string tokenID, string userID)
        {
            CustomResponse<PreferredBroker> serviceResponse = new CustomResponse<PreferredBroker>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredBrokerByUserID(userID);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards a broker's theme color together with an operationType string. The method does
        /// not check operationType against any set of values, so the data layer decides which
        /// operation runs.
        /// </summary>
        public CustomResponse<string> PreferredBrokerThemeColor(string tokenID, string brokerID, string themeColor, string operationType)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().PreferredBrokerThemeColor(brokerID, themeColor, operationType);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Lists agents filtered by broker ID, office ID and the search object, all forwarded
        /// unchanged.
        /// </summary>
        public CustomResponse<List<PreferredBrokerAgent>> FetchPreferredBrokerAgents(string tokenID, string brokerID, string officeID, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerAgent>> serviceResponse = new CustomResponse<List<PreferredBrokerAgent>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredBrokerAgents(brokerID, officeID, searchObj);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Sets an enable flag and a volume-buy discount and percent for one agent, keyed by
        /// agentUserID. These are the same kinds of values that EditPreferredBrokerSettings takes
        /// for a broker.
        /// </summary>
        public CustomResponse<string> EditPreferredBrokerAgentSettings(string tokenID, string agentUserID, bool isEnabled, float volumeBuyDiscount, float volumeBuyPercent)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // volumeBuyDiscount and volumeBuyPercent are not range-checked here, so a
                    // percent of 150 or a discount of -5 is forwarded as given.
                    serviceResponse = new Grid_APIDataAccessLayer().EditPreferredBrokerAgentSettings(agentUserID, isEnabled, volumeBuyDiscount, volumeBuyPercent);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }

        /// <summary>
        /// Forwards three media URLs and an operation string for a broker. None of the URLs is
        /// validated or normalized here, and an empty string is passed on as-is rather than treated
        /// as absent.
        /// </summary>
        public CustomResponse<string> UpdatePreferredBrokerBioVideo(string tokenID, string brokerID, string videoUrl, string videoSDUrl, string heroUrl, string operation)
        {
            CustomResponse<string> serviceResponse = new CustomResponse<string>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().UpdatePreferredBrokerBioVideo(brokerID, videoUrl, videoSDUrl, heroUrl, operation);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return serviceResponse;
        }
        #endregion

        #region Preferred Broker Listings
        /// <summary>
        /// Searches listings with a PropertySearchDTO, the only method here that takes that search
        /// type. The token is a separate argument and is not read from searchObj.
        /// </summary>
        public CustomResponse<List<PreferredBrokerListing>> FetchPreferredBrokerListings(string tokenID, PropertySearchDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerListing>> serviceResponse = new CustomResponse<List<PreferredBrokerListing>>();
            //call method to check whether given tokenId is valid. Proceed if true else give UnAuthorized Status 
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    serviceResponse = new Grid_APIDataAccessLayer().FetchPreferredBrokerListings(searchObj);
                }
                catch (CustomApplicationException cae)
                {
                    serviceResponse.RCode = cae.Message;
                    serviceResponse.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cae);
                }
                catch (Exception ex)
                {
                    serviceResponse.RCode = ex.Message;
                    serviceResponse.RData = null;
                    LogHelper.WriteErrorLog(ex);

                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                //set unauthorized status
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            // As in the other token-first methods, a rejected token returns the empty response
            // with HTTP 401. An unexpected error returns it with RData null and status 454.
            return serviceResponse;
        }
        #endregion
    }
}
