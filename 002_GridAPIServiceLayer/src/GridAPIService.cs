/*
 * Exposes the IGridAPIService operations for work orders, lookups, calendar events, packages,
 * coupons, listing updates and products. Each one passes the request to Grid_APIBusinessLayer or
 * directly to Grid_APIDataAccessLayer and returns that layer's response object. Most methods
 * follow one shape: create an empty response, optionally check the token with
 * CommonUtility.IsTokenValid, forward non-null input, then log any exception and return its text
 * in the response's Message or RData. The unAuthorized text and responseCtx are members of this
 * partial class declared elsewhere, and only FetchWorkOrdersBySearchString sets HTTP status
 * through responseCtx. A successful package update triggers a customer and work order fetch, an
 * invoice PDF build and an email, and a successful product add may go on to associate areas and
 * create a matching package.
 */
using Grid_API.BusinessLayer;
using Grid_API.DTO;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Web;
using Grid_API.DataAccessLayer;
using Brarolio.Service_DataAccessLayer;
namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        /// <summary>
        /// Adds the work order.
        /// </summary>
        /// <param name="workOrderObj">The work order object.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> AddWorkOrder(AddWorkOrderDTO workOrderObj)
        {
            // The response is created first so that a null body, or an exception before the
            // business call returns, still gives the caller a non-null object.
            var response = new WorkOrderResponse<string>();
            try
            {
                var operation = new Grid_APIBusinessLayer();
                // A null workOrderObj is not reported as an error: the empty response above is
                // returned with no Message and no Data.
                if (workOrderObj != null)
                {
                    // The business layer's response replaces the empty one entirely, so whatever
                    // Message and Data it sets are what the client receives.
                    response = operation.AddWorkOrder(workOrderObj);
                }
            }
            catch (CustomApplicationException ex)
            {
                // The exception's message goes onto the response before ExceptionUtility handles
                // it; this method does not rethrow, so the caller gets a normal return.
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and its raw message returned, so both catch paths
                // give the client the same kind of text.
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Same flow as AddWorkOrder, taking the same AddWorkOrderDTO but calling the business
        /// layer's EditWorkOrder; like the add and update methods it checks no token.
        /// </summary>
        public WorkOrderResponse<string> EditWorkOrder(AddWorkOrderDTO workOrderObj)
        {
            var response = new WorkOrderResponse<string>();
            try
            {
                var operation = new Grid_APIBusinessLayer();
                if (workOrderObj != null)
                {
                    response = operation.EditWorkOrder(workOrderObj);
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
            }
            return response;
        }

        /// <summary>
        /// Updates the work order.
        /// </summary>
        /// <param name="workOrderObj">The work order object.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateWorkOrder(WorkOrderDTO workOrderObj)
        {
            var response = new WorkOrderResponse<string>();
            try
            {
                var operation = new Grid_APIBusinessLayer();
                if (workOrderObj != null)
                {
                    // Unlike the add and edit paths this receives a full WorkOrderDTO; a null body
                    // again returns the empty response with no Message.
                    response = operation.UpdateWorkOrder(workOrderObj);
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
            }
            return response;
        }

        /// <summary>
        /// Fetches the work order details.
        /// </summary>
        /// <param name="workOrderId">The work order identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderDetails(string workOrderId, string tokenId, string clientId, string operation)
        {
            var response = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                // The token is checked first, so a bad token reports unAuthorized even when
                // workOrderId is null; a valid token with a null workOrderId falls through both
                // branches and returns an empty response with no Message.
                if (!CommonUtility.IsTokenValid(tokenId))
                {
                    response.Message = unAuthorized;
                }
                else if (workOrderId != null)
                {
                    // Only workOrderId is required to be non-null; clientId and operation are
                    // forwarded as given and interpreted by the business layer.
                    response = businessObj.FetchWorkOrderDetails(workOrderId, clientId, operation);
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Fetches the area details.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<AreaDTO>> FetchAreaDetails(string clientId, string tokenId)
        {
            var response = new WorkOrderResponse<List<AreaDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                // tokenId is not consulted in this method; the lookup runs whenever clientId is
                // non-null, and a null clientId returns an empty response.
                if (clientId != null)
                {
                    response = businessObj.FetchAreaDetails((clientId));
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

        /// <summary>
        /// Fetches the property types.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<PropertyTypeDTO>> FetchPropertyTypes(string clientId, string tokenId, string parentId,string artistFirmId)
        {
            var response = new WorkOrderResponse<List<PropertyTypeDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                if (clientId != null)
                {
                    // Only clientId gates the call; parentId and artistFirmId are forwarded as
                    // given, possibly null, and tokenId is not consulted.
                    response = businessObj.FetchPropertyTypes(clientId, parentId, artistFirmId);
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

        /// <summary>
        /// Searches the user.
        /// </summary>
        /// <param name="userSearchObj">The user search object.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<UsersDetailsDTO>> SearchUser(UserSearchDTO userSearchObj)
        {
            var response = new WorkOrderResponse<List<UsersDetailsDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                if (userSearchObj != null)
                {
                    // This lookup goes directly to Grid_APIDataAccessLayer.SearchUser, so no
                    // business-layer step runs between the service and the data layer.
                    response = new Grid_APIDataAccessLayer().SearchUser(userSearchObj);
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
        public WorkOrderResponse<List<AgentDTO>> SearchAgent(UserSearchDTO userAgentObj)
        {
            var response = new WorkOrderResponse<List<AgentDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                if (userAgentObj != null)
                {
                    // Takes the same UserSearchDTO shape as SearchUser but goes through the
                    // business layer and returns AgentDTO items; no token is checked.
                    response = businessObj.SearchAgent(userAgentObj);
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
        /// <summary>
        /// Fetches the artist work order details.
        /// </summary>
        /// <param name="artistId">The artist identifier.</param>
        /// <param name="workorderId">The workorder identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistWorkOderDTO>> FetchArtistWorkOrderDetailsById(string artistId, string workorderId, string tokenId, string clientId)
        {
            var response = new WorkOrderResponse<List<ArtistWorkOderDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                // Token first, then clientId; artistId and workorderId are passed on unchecked, so
                // a null in either reaches the business layer.
                if (!CommonUtility.IsTokenValid(tokenId))
                {
                    response.Message = unAuthorized;
                }
                else if (clientId != null)
                {
                    response = businessObj.FetchArtistWorkOrderDetailsById(artistId, workorderId, clientId);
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

        /// <summary>
        /// Fetches all artist work orders.
        /// </summary>
        /// <param name="artistId">The artist identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchAllArtistWorkOrders(string artistId, string tokenId, string clientId)
        {
            var response = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                if (!CommonUtility.IsTokenValid(tokenId))
                {
                    response.Message = unAuthorized;
                }
                else if (clientId != null)
                {
                    // Same gating as the by-id fetch: invalid token yields the unAuthorized
                    // message, a null clientId yields an empty response, and artistId is forwarded
                    // as given.
                    response = businessObj.FetchAllArtistWorkOrders(artistId, clientId);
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


 /// <summary>
        /// Fetches the work orders by search string.
        /// </summary>
        /// <param name="workOrderSearchObj">The work order search object.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrdersBySearchString(SearchByQueryDTO workOrderSearchObj)
        {
            var response = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            // The token is read before the try block, so a null workOrderSearchObj raises an
            // exception that leaves this method instead of becoming a response message.
            if (CommonUtility.IsTokenValid(workOrderSearchObj.TokenId))
            {
                try
                {
                    // The search goes directly to the data access layer, with the whole search
                    // object passed through.
                    var businessObj = new Grid_APIDataAccessLayer();
                    // A valid token with a null ClientId returns an empty response and leaves the
                    // outgoing status untouched.
                    if (workOrderSearchObj.ClientId != null)
                    {
                        response = businessObj.FetchWorkOrdersBySearchString(workOrderSearchObj);
                    }
                }
                catch (CustomApplicationException ex)
                {
                    // A CustomApplicationException only sets Message here; unlike the general
                    // catch below, it does not change the HTTP status.
                    response.Message = ex.Message;
                    Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    response.Message = ex.Message;
                    LogHelper.LogException(ex);
                    // Besides the message, this path sets the outgoing status code and description
                    // through responseCtx, so the client sees the failure in the HTTP status as
                    // well as the body.
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // A bad token here gives a 401 status with an empty body, whereas the other
                // token-checked methods in this class report unAuthorized inside the response
                // object.
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }

        /// <summary>
        /// Fetches the artists by schedule date.
        /// </summary>
        /// <param name="inputObj">The input object.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDate(ArtistScheduleInputDTO inputObj,String TokenId)
        {
            var response = new WorkOrderResponse<List<ArtistScheduleOutputDTO>>();
            try
            {
                var businessObj = new Grid_APIBusinessLayer();
                // The token is checked before inputObj, so a null inputObj with a valid token
                // returns an empty response with no Message.
                if (!CommonUtility.IsTokenValid(TokenId))
                {
                    response.Message = unAuthorized;
                }
                else if (inputObj != null)
                {
                    response = businessObj.FetchArtistsByScheduleDate(inputObj);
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

        /// <summary>
        /// Fetches the calendar details.
        /// </summary>
        /// <param name="appointments">The appointments.</param>
        /// <returns></returns>
        public WorkOrderResponse<List<CalendarDTO>> FetchCalendarDetails(CalendarDTO appointments)
        {
            var response = new WorkOrderResponse<List<CalendarDTO>>();
            // The business object is created before the try, and the token is read inside it, so a
            // null appointments argument becomes a caught exception whose message is returned.
            Grid_APIBusinessLayer grid = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(appointments.TokenID))
                {
                    // Calendar fetch, insert, update and delete all read the token from the
                    // CalendarDTO itself rather than from a separate parameter.
                    response = grid.FetchCalendarDetails(appointments);
                }
                else
                {
                    response.Message = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        /// <summary>
        /// Inserts the calendar details.
        /// </summary>
        /// <param name="appointments">The appointments.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> InsertCalendarDetails(CalendarDTO appointments)
        {
            var response = new WorkOrderResponse<string>();
            Grid_APIBusinessLayer grid = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(appointments.TokenID))
                {
                    // The insert result, including its Message, comes wholly from the business
                    // layer; an invalid token leaves only the unAuthorized text.
                    response= grid.InsertCalendarDetails(appointments);
                }
                else
                {
                    response.Message=unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Updates the calendar details.
        /// </summary>
        /// <param name="appointments">The appointments.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateCalendarDetails(CalendarDTO appointments)
        {
            var response = new WorkOrderResponse<string>();
            Grid_APIBusinessLayer grid = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(appointments.TokenID))
                {
                    // Same gating as insert: TokenID on the DTO decides between the business call
                    // and the unAuthorized message.
                    response = grid.UpdateCalendarDetails(appointments);
                }
                else
                {
                    response.Message = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Deletes the calendar events.
        /// </summary>
        /// <param name="appointments">The appointments.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> DeleteCalendarEvents(CalendarDTO appointments)
        {
            var response = new WorkOrderResponse<string>();
            Grid_APIBusinessLayer grid = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(appointments.TokenID))
                {
                    // Delete follows the same token rule; exceptions from any of the calendar
                    // calls are reported in Message rather than thrown.
                    response = grid.DeleteCalendarEvents(appointments);
                }
                else
                {
                    response.Message = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return response;

        }

        /// <summary>
        /// Updates the work order property details.
        /// </summary>
        /// <param name="propertyObj">The property object.</param>
        /// <param name="workorderId">The workorder identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateWorkOrderPropertyDetails(PropertyDTO propertyObj, string workorderId, string userId, string tokenId)
        {
            var response = new WorkOrderResponse<string>();
            try
            {
                // This update goes directly to the data access layer; propertyObj, workorderId and
                // userId are forwarded without null checks.
                var dataObj = new Grid_APIDataAccessLayer();
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = dataObj.UpdateWorkOrderPropertyDetails(propertyObj, workorderId, userId);
                }
                else
                {
                    response.Message = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }

        /// <summary>
        /// Updates the package details.
        /// </summary>
        /// <param name="packageObj">The package object.</param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdatePackageDetails(UpdatePackageDTO packageObj)
        {
            var response = new WorkOrderResponse<string>();
            try
            {
                var dataObj = new Grid_APIDataAccessLayer();
                // packageObj.TokenId is read inside the try, so a null packageObj ends up as a
                // caught exception message in the response.
                if (CommonUtility.IsTokenValid(packageObj.TokenId))
                {
                    response = dataObj.UpdatePackageDetails(packageObj);
                    // The mail step runs only when the data layer's message equals this exact
                    // text; any other wording, even a successful one, skips it.
                    if (response.Message == "Updated Package Details Succesfully")
                    {
                        // Its boolean result is not read. If it throws, the catch below replaces
                        // the success Message with the exception text even though the package
                        // update already happened.
                        HandleWorkOrderPackageSuccess(packageObj);

                    }
                }
                else
                {
                    response.Message = unAuthorized;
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
            }

            return response;
        }


        /// <summary>
        /// Runs after a successful package update: fetches the customer record, fetches the work
        /// order view, builds an invoice PDF when both fetches succeed, then hands all three to
        /// SendMailToAgentForUpdatePackage and returns its result.
        /// </summary>
        public bool HandleWorkOrderPackageSuccess(UpdatePackageDTO packageObj)
        {
            var userResponse = new WorkOrderResponse<CustomerDetailForMail>();
            // Stays empty unless the PDF is built, and is then passed unchanged to the mail step.
            var pdfPath = "";


            var dataObj = new Grid_PaymentDataAccessLayer();
            try
            {
                // The customer fetch uses the "CUST" argument; a failure here is logged and
                // rethrown as a generic CustomApplicationException, so no work order fetch or mail
                // happens.
                userResponse = dataObj.FetchCustomerByWorkOrderId(packageObj.WorkOrderId, null, "CUST");
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }

            var workorder = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            var workOrdersDataObj = new Grid_APIDataAccessLayer();
            var paymentBusinessObj = new PaymentGateway();
            // Exceptions from the work order fetch or the PDF build are discarded by the empty
            // catch below, so the mail step is still attempted.
            try
            {
                workorder = workOrdersDataObj.FetchWorkOrderDetails(packageObj.WorkOrderId, null, "VIEW");
                // The PDF is built only when both fetches report these exact success messages and
                // at least one work order came back; the first item is used.
                if (workorder.Message == "WorkOrder details fetched succesfully" && userResponse.Message == "Fetched Succesfully")
                {
                    if (workorder.Data.Count > 0)
                    {
                        pdfPath = paymentBusinessObj.PrepareInvoicePDF(userResponse.Data, workorder.Data[0]);
                    }


                }
            }
            catch (Exception)
            {

            }
            // The first work order view and whatever pdfPath holds go to the mail step, and its
            // boolean becomes this method's result.
            return SendMailToAgentForUpdatePackage(userResponse.Data, workorder.Data[0], pdfPath);

        }

        /// <summary>
        /// Builds an HTML message from the customer's DisplayName and the work order's name, price
        /// and payment state, then sends it to cusObj.EmailID through the data access layer with
        /// pdfPath; returns the send result or throws a CustomApplicationException.
        /// </summary>
        public bool SendMailToAgentForUpdatePackage(CustomerDetailForMail cusObj, WorkOrderViewDTO workorderObj, String pdfPath)
        {
            bool UserDetailsResponse = false;
            try
            {
                // A missing webUrl setting makes ToString throw, which the outer catch turns into
                // a CustomApplicationException.
                string emailbaseUrl = ConfigurationManager.AppSettings["webUrl"].ToString();
                // The subject is the EmailSentBy setting followed by " : Payment"; if the key is
                // absent, concatenation treats null as empty and the subject is just " : Payment".
                string subjectTo = ConfigurationManager.AppSettings["EmailSentBy"] + " : Payment";

                // The header image, greeting, work order name and price are concatenated as given;
                // the price is prefixed with a dollar sign.
                string message = "<div style='width:100%; background-color:#1f8acb; padding:5px'><img src='" + emailbaseUrl + "/images/artistportal_mailer_logo_white.png' height='75px'/></div><div style='width:98%; background-color:#fff; padding:5px; margin:0 auto'><h1 style='color:#868686; font-size:22px; font-weight:bold; font-family:Questrial, sans-serif;'>Hi <span style='color:#1f8acb;'>" + cusObj.DisplayName + ",</span> Your package has been updated for shoot <span style='color:#1f8acb;'>" + workorderObj.WorkorderInfo.WorkOrderName + "</span> succesfully </h1><p style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif;'>Shoot Price: <span style='color:#1f8acb;'>$" + workorderObj.WorkOrderObj.WorkOrderPrice + "</span>";

                // The payment link is appended only while IsAgentPayed is false; it points at the
                // payment page under webUrl with the work order id in the w query parameter.
                if (!workorderObj.WorkorderInfo.IsAgentPayed)
                {
                    var link = "<h2 style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif;'>Please go ahead and make the payment by clicking <a href=" + emailbaseUrl + "/Payement.aspx?w=" + workorderObj.WorkorderInfo.WorkOrderId + " style='color:#1f8acb'>here</a></h2>";
                    message = message + link;
                }


                // The closing thanks, footer logo and no-reply notice are always appended, after
                // the optional payment link.
                message = message + "<h2 style='color:#868686; font-size:16px; font-weight:bold; font-family: Questrial, sans-serif; margin-top:50px;'>Thanks,<br />The " + ConfigurationManager.AppSettings["EmailSentBy"] + " Team </h2><h2 style='margin-top:10px;'><img src=" + emailbaseUrl + "/images/artistportal_mailer_logo_blue.png></h2><br /><h5 style ='color:#868686; font-size:12px; font-weight:bold; font-family: Questrial, sans-serif;'>This email was sent from an unmonitored address. Please do not reply directly. If you have any questions, please contact your artist directly.</h5>";

                var dataObj = new Grid_APIDataAccessLayer();
                try
                {
                    // The last argument is an empty string; pdfPath may also be empty when no
                    // invoice was built.
                    UserDetailsResponse = dataObj.SendEmail(cusObj.EmailID, message, subjectTo, pdfPath, "");
                }
                catch (Exception ex)
                {
                    UserDetailsResponse = false;
                    LogHelper.LogException(ex);
                    // The wrapper thrown here is caught by the outer catch, which logs again and
                    // wraps it once more, so callers receive a CustomApplicationException whose
                    // inner exception is another CustomApplicationException.
                    throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
                }

            }
            catch (Exception ex)
            {
                UserDetailsResponse = false;
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            // Reached only when SendEmail returned normally; its boolean is the result.
            return UserDetailsResponse;
        }
        /// <summary>
        /// Fetches the firm free tours.
        /// </summary>
        /// <param name="artistFirmId">The artist firm identifier.</param>
        /// <param name="TokenId">The token identifier.</param>
        /// <returns></returns>
        public WorkOrderResponse<FreeToursDTO> FetchFirmFreeTours(String artistFirmId, String TokenId)
        {
            WorkOrderResponse<FreeToursDTO> Response = new WorkOrderResponse<FreeToursDTO>();
            try
            {
                var dataObj = new Grid_APIDataAccessLayer();
                // Goes straight to the data access layer; artistFirmId is forwarded without a null
                // check.
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    Response = dataObj.FetchFirmFreeTours(artistFirmId);
                }
                else
                {
                    Response.Message = unAuthorized;
                }
            }

            catch (CustomApplicationException ex)
            {
                Response.Message = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<FreeToursDTO>(ex);
            }
            catch (Exception ex)
            {
                Response.Message = ex.Message;
                LogHelper.LogException(ex);
            }
            return Response;
        }

        /// <summary>
        /// Uses CustomResponse, so both the unauthorized text and exception messages go into RData
        /// rather than a Message field.
        /// </summary>
        public CustomResponse<string> ValidateCoupon(string artistFirmId, string userId,String TokenId,String couponCode)
        {
            CustomResponse<string> Response = new CustomResponse<string>();
            try
            {
                var dataObj = new Grid_APIDataAccessLayer();
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // The data layer's CustomResponse replaces the empty one, so RCode and RData
                    // are whatever ValidateCoupon sets.
                    Response = dataObj.ValidateCoupon(artistFirmId,userId,couponCode);
                }
                else
                {
                    // RCode is left unset on this path, so RData text is what distinguishes a
                    // rejected token.
                    Response.RData = unAuthorized;
                }
            }

            catch (CustomApplicationException ex)
            {
                Response.RData = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<FreeToursDTO>(ex);
            }
            catch (Exception ex)
            {
                Response.RData = ex.Message;
                LogHelper.LogException(ex);
            }
            return Response;
        }

        public CustomResponse<string> UpdateMRIS(string mlsnumber, string userId, String BrandedWebPageUrl, String TokenId)
        {
            CustomResponse<string> Response = new CustomResponse<string>();
            try
            {
                var dataObj = new Grid_APIDataAccessLayer();
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    var BrightSrvc = new BrightMLSIntegration();
                    // A true result sets RCode "200" and RData "success"; a false result puts the
                    // same unAuthorized text in RData that a bad token does, with RCode unset in
                    // both cases.
                    if (BrightSrvc.saveListingTour(mlsnumber, BrandedWebPageUrl))
                    {
                        Response.RCode = "200";
                        Response.RData = "success";
                    }
                    else
                    {
                        Response.RData = unAuthorized;
                    }
                }
                else
                {
                    Response.RData = unAuthorized;
                }
            }

            catch (CustomApplicationException ex)
            {
                Response.RData = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<FreeToursDTO>(ex);
            }
            catch (Exception ex)
            {
                Response.RData = ex.Message;
                LogHelper.LogException(ex);
            }
            return Response;
        }
         

        //Realtor Integration
        public CustomResponse<String> UpdateRealtor(string mlsnumber, string userId, string BrandedWebPageUrl, string TokenId,AddressDTO Address)
        {
            CustomResponse<String> Response = new CustomResponse<string>();
            try
            {
                var dataObj = new Grid_APIDataAccessLayer();
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    var RealtorSrvc = new RealtorIntegration();
                    // The whole CustomResponse comes from processURL, which receives the MLS
                    // number, branded page URL and address.
                    Response = RealtorSrvc.processURL(mlsnumber, BrandedWebPageUrl, Address);
                }

                else
                {
                    Response.RData = unAuthorized;
                }
            }

            catch (CustomApplicationException ex)
            {
                Response.RData = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<FreeToursDTO>(ex);
            }
            catch (Exception ex)
            {
                Response.RData = ex.Message;
                LogHelper.LogException(ex);
            }
            return Response;
        }

        //Products
        public ProductInfo<ProductDetailsDTO> AddProduct(ProductDTO product,String tokenID)
        {
            ProductInfo<ProductDetailsDTO> productInfo = new ProductInfo<ProductDetailsDTO>();
            // The token check is outside the try; a bad token returns productInfo with the
            // unAuthorized message and null ProductData.
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    Grid_APIBusinessLayer businessObj = new Grid_APIBusinessLayer();
                    productInfo = businessObj.AddProduct(product);
                    // The follow-up steps run only when the add reports this exact message text.
                    if (productInfo.Message == "Product added Successfully")
                    {
                        // The new ID is copied onto the input product so that the area association
                        // and the package built below refer to the stored product.
                        product.ProductID = productInfo.ProductData.ProductID;

                        // An empty Area list skips association; a null Area throws, which the
                        // catch below only logs, so the caller still gets the successful
                        // productInfo and no package is created.
                        if (product.Area.Count > 0)
                        {
                            CustomResponse<String> response = new CustomResponse<String>();
                            businessObj.AssociateProductToArea(product);
                            
                        }

                        if(product.IsPackage) //if this product is package then insert this as package also irrespective of it is hour or shoot based on the object send
                        {
                            // The package copies name, description, client, firm, price, time and
                            // modifier from the product, carries the caller's token, lists this
                            // product as its only member and reuses the same Area list.
                            PackageDTO packageObj = new PackageDTO();
                            packageObj.PackageName = product.ProductName;
                            packageObj.PackageDescription = product.ProductDescription;
                            packageObj.ClientID = product.ClientID;
                            packageObj.ArtistFirmID = product.ArtistFirmID;
                            packageObj.PackagePrice = product.ProductPrice;
                            packageObj.PackageTime = product.ProductTime;
                            packageObj.ModifiedBy = product.ModifiedBy;
                            packageObj.TokenID = tokenID;
                            List<ProductDTO> producList = new List<ProductDTO>();
                            producList.Add(product);
                            packageObj.Product = producList;
                            packageObj.Area = product.Area;


                            PackageInfo<PackageDetailsDTO> pcktinfo = new PackageInfo<PackageDetailsDTO>();
                            // AddPackage's result is not read, so the returned productInfo
                            // reflects only the product add.
                            pcktinfo =  AddPackage(packageObj);
                        }



                    }
                }
                catch (CustomApplicationException ex)
                {
                    // Neither catch touches productInfo, so a failure after a successful add still
                    // returns the add's message and data.
                    ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                }
            }
            else
            {
                productInfo.Message = unAuthorized;
                productInfo.ProductData = null;
            }
            return productInfo;
        }


        /// <summary>
        /// Returns a plain string from the business layer rather than a response object; tokenID is
        /// also passed down to it.
        /// </summary>
        public string UpdateProduct(ProductDTO product,String tokenID)
        {
            string strProduct = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    Grid_APIBusinessLayer businessObj = new Grid_APIBusinessLayer();
                    strProduct = businessObj.UpdateProduct(product,tokenID);
                }
                else
                {
                    // The unauthorized text is returned as the whole result string.
                    strProduct = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // On either exception strProduct stays empty, so an empty string is how a failure
                // reaches the caller.
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return strProduct;
        }
    }

}
