/*
 * Exposes brand-ambassador, work-order and finance operations as thin wrappers: most members check
 * the caller's token with CommonUtility.IsTokenValid and, only when it passes, create a fresh
 * data-access object and return its response unchanged. Calls share no state except responseCtx,
 * which some members use to set the outgoing HTTP status. Failures come back in three styles that
 * a client must tell apart. The CustomResponse and ResponseDTO members put a code in RCode, and
 * for unexpected errors they use HTTP status 454. The WorkOrderResponse members use HTTP 401 or
 * 454 plus Message. The report, credit and refund members set Status 1 with the text in RCode.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DTO;
using Grid_API.BusinessLayer;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;

namespace Grid_API.ServiceLayer
{
    /// <summary>
    /// The operations of IGridAPIService that no other part implements.
    /// </summary>
    public partial class GridAPIService : IGridAPIService
    {
        #region Brand Ambassador

        /// <summary>
        /// Returns the data layer's list of ambassador payment requests for searchObj. The response
        /// is constructed up front so that a refused token or a caught exception still has a body
        /// to fill in. When the token is valid, that instance is replaced wholesale by the object
        /// the data layer returns.
        /// </summary>
        public CustomResponse<List<BrandAmbassador>> FetchBrandAmbassadorPaymentRequests(SearchByQueryDTO searchObj, string tokenId)
        {
            CustomResponse<List<BrandAmbassador>> response = new CustomResponse<List<BrandAmbassador>>();
            try
            {
                // The token is checked before any data-access object is created, so a refused call
                // never reaches the data layer and leaves RData as the constructor set it.
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorPaymentRequests(searchObj);
                }
                else
                {
                    // For list-returning members only RCode carries the refusal. The
                    // string-returning members below also copy the same value into RData.
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // If the data layer throws, the assignment above never completes, so this writes
                // the exception's message into the originally constructed response, which the
                // caller then receives as RCode.
                response.RCode = ex.Message;
                // This runs after RCode is set. The method still returns the local response, and
                // nothing here reads a result from this call.
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassador>>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                // In this group an unexpected exception leaves the body exactly as constructed,
                // with no RCode. The failure shows only as HTTP status 454 with the description
                // Error on responseCtx.
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }

        /// <summary>
        /// Lists ambassadors matching searchObj, with approved passed along as a filter. The data
        /// layer takes the search object first and the flag second, which is the reverse of this
        /// method's parameter order.
        /// </summary>
        public CustomResponse<List<BrandAmbassador>> FetchBrandAmbassador(string tokenId, bool approved, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassador>> response = new CustomResponse<List<BrandAmbassador>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassador(searchObj, approved);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassador>>(ex);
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
        /// Passes userId and approved to the data layer, userId first, the reverse of this
        /// signature. Because the payload is a string, a refused token fills both RCode and RData,
        /// so either field shows the unauthorized value.
        /// </summary>
        public CustomResponse<string> ApproveBrandAmbassador(string tokenId, bool approved, string userId)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().ApproveBrandAmbassador(userId, approved);
                }
                else
                {
                    response.RCode = unAuthorized;
                    // Setting RData as well as RCode is what the string-returning members in this
                    // file do on refusal; the list- and object-returning ones set RCode alone.
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Fetches the ambassador earning report for searchObj. It follows the same token,
        /// replace-on-success and error pattern as FetchBrandAmbassadorPaymentRequests, differing
        /// only in the data-layer method and the element type BrandAmbassadorEarning.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorEarningReport(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorEarningReport(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassadorEarning>>(ex);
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
        /// Passes ambassadorUserId and agentUserId to the data layer unchanged and in that order,
        /// so swapping the two arguments at a call site would swap them in what is stored.
        /// </summary>
        public CustomResponse<string> AddBrandAmbassadorSales(string tokenId, string ambassadorUserId, string agentUserId)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().AddBrandAmbassadorSales(ambassadorUserId, agentUserId);
                }
                else
                {
                    response.RCode = unAuthorized;
                    // A refusal puts the unauthorized value in both fields of the string response,
                    // as in ApproveBrandAmbassador.
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Returns BrandAmbassadorEarning rows for the user selected through searchObj. This method
        /// does not inspect searchObj; choosing the user and filtering happen in the data layer.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorReportByUserId(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorReportByUserId(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassadorEarning>>(ex);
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
        /// Payment report counterpart of the earning report above. It has the same element type and
        /// error handling; only the data-layer method differs.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorPaymentReport(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorPaymentReport(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassadorEarning>>(ex);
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
        /// Forwards userID, emailId, operationType and paymentType to the data layer in that order.
        /// This method does not check operationType or paymentType before passing them on, so a
        /// maintainer adding values for either must look at the data layer's handling.
        /// </summary>
        public CustomResponse<string> BrandAmbassadorPaymentMethod(string tokenId, string userID, string emailId, string operationType, int paymentType)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().BrandAmbassadorPaymentMethod(userID, emailId, operationType, paymentType);
                }
                else
                {
                    response.RCode = unAuthorized;
                    // As with the other string payloads, a refusal fills RCode and RData alike.
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Returns a single BrandAmbassadorSummary rather than a list. The type argument given to
        /// HandleCustomApplicationException below matches that payload type.
        /// </summary>
        public CustomResponse<BrandAmbassadorSummary> FetchBrandAmbassadorSummaryReport(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<BrandAmbassadorSummary> response = new CustomResponse<BrandAmbassadorSummary>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorSummaryReport(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<BrandAmbassadorSummary>(ex);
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
        /// Lists agents linked to an ambassador by the search criteria, returned as
        /// BrandAmbassadorEarning rows. It uses the same pattern as the report methods above.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchAgentsSignedByBrandAmbassador(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchAgentsSignedByBrandAmbassador(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassadorEarning>>(ex);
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
        /// Listing-level counterpart of FetchAgentsSignedByBrandAmbassador. It has the same payload
        /// type and error handling; only the data-layer call differs.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchAgentListingsSignedByBrandAmbassador(string tokenId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchAgentListingsSignedByBrandAmbassador(searchObj);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<BrandAmbassadorEarning>>(ex);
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
        /// Looks up one ambassador by userID. Unlike most members in this region, the token comes
        /// last in the signature, so positional callers must not mix up the two strings.
        /// </summary>
        public CustomResponse<BrandAmbassador> FetchBrandAmbassadorByID(string userID, string tokenID)
        {
            CustomResponse<BrandAmbassador> response = new CustomResponse<BrandAmbassador>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().FetchBrandAmbassadorByID(userID);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<BrandAmbassador>(ex);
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
        /// Passes userID and isAmbassador to the data layer, which returns a string result. The
        /// token is again the last parameter.
        /// </summary>
        public CustomResponse<string> SendVerificationEmail(string userID, bool isAmbassador, string tokenID)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().SendVerificationEmail(userID, isAmbassador);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// The only member in this file that uses Grid_PaymentDataAccessLayer instead of
        /// Grid_APIDataAccessLayer. The work order, title, agent and charge are forwarded
        /// unchanged.
        /// </summary>
        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromAmbassadorCredit(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_PaymentDataAccessLayer().PaymentEntryForWorkOrderFromAmbassadorCredit(workOrderId, workOrderTitle, agentUserId, charge);
                }
                else
                {
                    // WorkOrderResponse members signal a refusal through HTTP 401 and the
                    // description Requires Authentication on responseCtx. The body is returned as
                    // constructed with no Message set.
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                // WorkOrderResponse carries text in Message where the other response types use
                // RCode, so the exception text goes there.
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Unlike the CustomResponse members above, the generic catch here also copies the
                // exception message into the body. The client therefore gets both status 454 and
                // the text.
                response.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }

        /// <summary>
        /// Sends the whole ambassador object to the data layer. It uses the WorkOrderResponse
        /// conventions: 401 on refusal, and Message plus 454 on unexpected errors.
        /// </summary>
        public WorkOrderResponse<string> UpdateBrandAmbassador(string tokenId, BrandAmbassador ambassador)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().UpdateBrandAmbassador(ambassador);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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

        /// <summary>
        /// Forwards searchText unchanged and returns matches as CustomerDTO items. This method does
        /// not trim or check searchText for empty, so that handling, if any, lies in the data
        /// layer.
        /// </summary>
        public WorkOrderResponse<List<CustomerDTO>> SearchBrandAmbassador(string searchText, string tokenId)
        {
            WorkOrderResponse<List<CustomerDTO>> response = new WorkOrderResponse<List<CustomerDTO>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().SearchBrandAmbassador(searchText);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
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

        /// <summary>
        /// Payment-details counterpart of UpdateBrandAmbassador, taking the same ambassador object
        /// and using the same error conventions.
        /// </summary>
        public WorkOrderResponse<string> UpdateBrandAmbassadorPayment(string tokenId, BrandAmbassador ambassador)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().UpdateBrandAmbassadorPayment(ambassador);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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

        // Agents that a brand ambassador can pick, found as SearchAgent finds them.
        public WorkOrderResponse<List<AgentDTO>> SearchAgentByAmbassador(UserSearchDTO userAgentObj)
        {
            // Nothing here wraps the call, so the token check and error handling that apply are
            // whatever SearchAgent does with userAgentObj.
            return SearchAgent(userAgentObj);
        }
        #endregion

        #region Work orders

        /// <summary>
        /// Returns a bool payload. A refusal sets only RCode and leaves RData as constructed. The
        /// mail's recipient, copy list and work-order details are forwarded unchanged in parameter
        /// order.
        /// </summary>
        public CustomResponse<bool> SendUploadStatusMailToArtist(string name, string receiverMailId, string ccList, string type, string workorderIdentity, string workorderName, string tokenId)
        {
            CustomResponse<bool> response = new CustomResponse<bool>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = new Grid_APIDataAccessLayer().SendUploadStatusMailToArtist(name, receiverMailId, ccList, type, workorderIdentity, workorderName);
                }
                else
                {
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<bool>(ex);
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
        /// Uses ResponseDTO rather than CustomResponse but the same RCode and RData refusal
        /// convention. The hide flag decides what the data layer does with taskDetails.
        /// </summary>
        public ResponseDTO<string> HideClaimTask(TaskDetailsDTO taskDetails, bool hide, string TokenId)
        {
            ResponseDTO<string> response = new ResponseDTO<string>();
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    response = new Grid_APIDataAccessLayer().HideClaimTask(taskDetails, hide);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Confirms the work order for the given artist. The data-layer method it calls is also
        /// used by ConfirmWorkOrderByEmail, which skips the token check.
        /// </summary>
        public ResponseDTO<string> ConfirmWorkOrderByArtist(string WorkOrderID, string ArtistID, string TokenID)
        {
            ResponseDTO<string> response = new ResponseDTO<string>();
            try
            {
                if (CommonUtility.IsTokenValid(TokenID))
                {
                    response = new Grid_APIDataAccessLayer().ConfirmWorkOrderByArtist(WorkOrderID, ArtistID);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Passes woname to the data layer and returns its string result. Detecting a duplicate is
        /// decided there; this method only checks the token and maps errors.
        /// </summary>
        public CustomResponse<string> HasDuplicateWorkOrder(string woname, string tokenID)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().HasDuplicateWorkOrder(woname);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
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
        /// Forwards the work order, user and ClientId in that order. Refusals and errors follow the
        /// ResponseDTO convention used by HideClaimTask.
        /// </summary>
        public ResponseDTO<string> FinishArtistUpload(string workOrderId, string userId, string ClientId, string tokenID)
        {
            ResponseDTO<string> response = new ResponseDTO<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().FinishArtistUpload(workOrderId, userId, ClientId);
                }
                else
                {
                    response.RCode = unAuthorized;
                    response.RData = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)(454);
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return response;
        }

        public CustomResponse<string> MarkWorkOrderAsInComplete(WorkOrderFolderDetails WorkOrderFolder, string tokenID, string textSent)
        {
            CustomResponse<string> d = new CustomResponse<string>();
            // The data-access object is created before the token check, so it is built even when
            // the call is refused. This is the only member that holds it in a local.
            Grid_API.DataAccessLayer.Grid_APIDataAccessLayer Grid_APIDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
            // The token check sits outside the try here, so an exception thrown by IsTokenValid
            // itself leaves this method. In the other members it would be caught.
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    d = Grid_APIDataAccessLayer.MarkWorkOrderAsInComplete(WorkOrderFolder, textSent);
                }
                catch (CustomApplicationException cae)
                {
                    // This member reports errors in RData with RCode cleared to null, the reverse
                    // of the other CustomResponse string members. Callers must read RData for the
                    // message.
                    d.RData = cae.Message;
                    d.RCode = null;
                    ExceptionUtility.HandleCustomApplicationException<string>(cae);
                }
                catch (Exception e)
                {
                    // No HTTP status is set for unexpected errors here; the exception text in
                    // RData is the only signal.
                    d.RData = e.Message;
                    d.RCode = null;
                    LogHelper.LogException(e);
                }
            }
            else
            {
                // A refusal also uses RData, not RCode, keeping this member's convention
                // consistent across all its failure paths.
                d.RData = unAuthorized;
                d.RCode = null;
            }
            return d;
        }

        // The confirm link of the 48-hour reminder mail: W is the work order, U the user and A the artist.
        public void ConfirmWorkOrderByEmail(string W, string U, string A)
        {
            // Calls the same data-layer confirmation as ConfirmWorkOrderByArtist, passing W and A.
            // It takes no token argument and returns nothing, so the data layer's response is
            // discarded and the caller never sees a failure.
            try
            {
                new Grid_APIDataAccessLayer().ConfirmWorkOrderByArtist(W, A);
            }
            catch (CustomApplicationException ex)
            {
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Unexpected errors are only logged. No HTTP status is set and nothing is
                // rethrown.
                LogHelper.LogException(ex);
            }
        }

        public CustomResponse<List<WorkOrderBasicInfo>> PreferredBrokerSearchProperty(InvoiceSearchCriteria invoiceSearchCriteria)
        {
            // Returns exactly what InvoiceSearchProperty returns for the same criteria, including
            // its token and error handling.
            return InvoiceSearchProperty(invoiceSearchCriteria);
        }
        #endregion

        #region Reports, credits and refunds

        /// <summary>
        /// Reads the token from searchObj.TokenId instead of a separate parameter. If searchObj is
        /// null, the member access throws a NullReferenceException inside the try, and the generic
        /// catch turns it into Status 1 with that message in RCode.
        /// </summary>
        public CustomResponse<RevenueShootGraphData> FetchRevenueShootReport(SearchByQueryDTO searchObj)
        {
            CustomResponse<RevenueShootGraphData> response = new CustomResponse<RevenueShootGraphData>();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchRevenueShootReport(searchObj);
                }
                else
                {
                    // In this region every failure path sets Status to 1 together with RCode.
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<RevenueShootGraphData>(ex);
            }
            catch (Exception ex)
            {
                // The generic catch here reports the exception message in the body and does not
                // set an HTTP status, unlike the brand-ambassador members.
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Same shape as FetchRevenueShootReport, with the token taken from searchObj and a list of
        /// CreditRefundReport rows as the payload.
        /// </summary>
        public CustomResponse<List<CreditRefundReport>> FetchCreditRefundReport(SearchByQueryDTO searchObj)
        {
            CustomResponse<List<CreditRefundReport>> response = new CustomResponse<List<CreditRefundReport>>();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    response = new Grid_APIDataAccessLayer().FetchCreditRefundReport(searchObj);
                }
                else
                {
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CreditRefundReport>>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Passes the refund object to the data layer unchanged. Status 1 and RCode mark a refusal
        /// or error as elsewhere in this region.
        /// </summary>
        public CustomResponse<string> RefundWorkorderVolume(WorkOrderBasicInfo refund, string tokenID)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().RefundWorkorderVolume(refund);
                }
                else
                {
                    response.Status = 1;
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

        /// <summary>
        /// The amounts, discount and operation type arrive as strings and are forwarded without
        /// parsing, so the data layer decides how malformed numbers are handled. tokenID is dropped
        /// from the forwarded arguments, which changes the positions of the later parameters.
        /// </summary>
        public ResponseDTO<string> FinanceEditBrokerTransactionInvoice(string workOrderId, string userId, string transactionId, string tokenID, string newAmount, string newDiscount, string operationType)
        {
            ResponseDTO<string> response = new ResponseDTO<string>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().FinanceEditBrokerTransactionInvoice(workOrderId, userId, transactionId, newAmount, newDiscount, operationType);
                }
                else
                {
                    response.Status = 1;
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

        /// <summary>
        /// Fetches the credit details of one work order as a FinanceInvoice, using the Status 1
        /// failure convention.
        /// </summary>
        public CustomResponse<FinanceInvoice> FetchWorkOrderCreditInformation(string workorderId, string tokenID)
        {
            CustomResponse<FinanceInvoice> response = new CustomResponse<FinanceInvoice>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().FetchWorkOrderCreditInformation(workorderId);
                }
                else
                {
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<FinanceInvoice>(ex);
            }
            catch (Exception ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Forwards seven string values, from userId to agentAmountPaid, in signature order with
        /// tokenID removed. String and string are the same type, so the string type argument in the
        /// catch below matches the response's payload.
        /// </summary>
        public CustomResponse<String> EditWorkOrderCreditInformation(string userId, string workorderId, string workorderPrice, string workorderDiscount, string brokerVolumeAmount, String brokerVolumeDiscount, string agentAmountPaid, string tokenID)
        {
            CustomResponse<String> response = new CustomResponse<String>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = new Grid_APIDataAccessLayer().EditWorkOrderCreditInformation(userId, workorderId, workorderPrice, workorderDiscount, brokerVolumeAmount, brokerVolumeDiscount, agentAmountPaid);
                }
                else
                {
                    response.Status = 1;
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

        #endregion
    }
}
