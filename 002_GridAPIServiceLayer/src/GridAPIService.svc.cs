/*
 * Exposes work-order upload logging, report, payment, hero-image, compensation and invoice
 * operations. Each method builds a fresh data-access or business-layer object, passes its
 * arguments through unchanged and returns that object's response. Most methods first check a token
 * with CommonUtility.IsTokenValid; WorkOrderUploadLog and AddHoeWorkOrderActionItems do not.
 * Failures are reported in two styles. The earlier methods put the failure in the body by setting
 * Status to 1 and RCode to the exception text. The later ones put the text in RCode or Message and
 * also change the outgoing HTTP status through responseCtx. Apart from CommonUtility, unAuthorized
 * and responseCtx, no state is shared between calls, because every layer object is created per
 * call.
 */
using Grid_API.BusinessLayer;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Grid_API.ServiceLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using System;
using System.Collections.Generic;
using System.ServiceModel.Web;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System.ServiceModel;
using System.Net;
using System.Web;

namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region Work Order Upload Log Service
        /// <summary>
        /// Records upload progress for one work order: the expected image and video counts, the
        /// counts actually uploaded, the user and a search type. All values go unchanged to the
        /// data layer. No token is checked, so any caller's values reach the data layer as given.
        /// </summary>
        public CustomResponse<string> WorkOrderUploadLog(string workOrderId, int noOfImages,
            int noOfVideos,int ImagesUploaded,int VideosUploaded,string userId,string searchType)
        {
            // This default response is what the catch blocks fill in. If the data layer throws,
            // the assignment inside the try never runs and obj is still this fresh instance.
            CustomResponse<string> obj = new CustomResponse<string>();
            Grid_APIDataAccessLayer grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // On success the data layer's own response object replaces the default, so its
                // Status and RCode are returned exactly as that layer set them.
                obj = grid_APIDataAccessLayer.WorkOrderUploadLog(workOrderId, noOfImages, noOfVideos,
                    ImagesUploaded, VideosUploaded, userId, searchType);
            }
            catch (CustomApplicationException ex)
            {
                // Status 1 marks failure for this group of methods. The HTTP status is left alone
                // and the error travels in the body only.
                obj.Status = 1;
                // The raw exception message becomes the response code, so callers see the same
                // text that was thrown.
                obj.RCode = ex.Message;
                // Application-defined exceptions go to ExceptionUtility. Every other exception is
                // logged through LogHelper in the next catch.
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Any other exception type, including a null-reference from bad input, is turned
                // into the same Status 1 body instead of a transport fault.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            // Exactly one response object comes back on every path: either the data layer's result
            // or the default with failure fields filled in.
            return obj;
        }
        #endregion

        #region Hoe Work Order Upload Service
        /// <summary>
        /// Forwards a single action-item DTO for a work order straight to the data layer, with no
        /// token check. Any null or partly filled DTO is handed over as is.
        /// </summary>
        public CustomResponse<string> AddHoeWorkOrderActionItems(Grid_API.DTO.WorkOrderActionRequired WorkOrderAction)
        {
            // Created before the try so both catch blocks have an object to mark as failed when
            // the data-layer call throws.
            CustomResponse<string> obj = new CustomResponse<string>();
            Grid_APIDataAccessLayer grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // The data layer's response is returned unchanged when no exception occurs.
                obj = grid_APIDataAccessLayer.AddHoeWorkOrderActionItems(WorkOrderAction);
            }
            catch (CustomApplicationException ex)
            {
                // Same body-only failure signalling as the upload log: Status 1 plus the exception
                // text.
                obj.Status = 1;
                obj.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Non-application exceptions are logged and reported the same way, so callers
                // cannot tell the two kinds apart from Status alone.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return obj;
        }
        #endregion

        #region Customer Survey

        /// <summary>
        /// Saves a customer survey through the business layer rather than the data layer. The token
        /// is read from the survey DTO itself, not from a separate parameter.
        /// </summary>
        public CustomResponse<string> InsertCustomerSurvey(Grid_API.DTO.CustomerSurvey CustomerSurveyAction)
        {
            CustomResponse<string> obj = new CustomResponse<string>();
            // The business layer object is built before validation but is only used once the token
            // passes.
            Grid_APIBusinessLayer grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // The token check sits inside the try. A null survey therefore throws when TokenID
                // is read, and that lands in the general catch, giving Status 1 with the
                // null-reference message instead of an unhandled fault.
                if (this.CommonUtility.IsTokenValid(CustomerSurveyAction.TokenID))
                {
                    
                    obj = grid_APIBusinessLayer.InsertCustomerSurvey(CustomerSurveyAction);
                       
                }
                else
                {
                    // A rejected token produces an ordinary response: Status 1 and RCode set to
                    // the class's unAuthorized text. The HTTP status is not touched, unlike the
                    // methods that follow the hero-image pattern.
                    obj.Status = 1;
                    obj.RCode = this.unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions from the business layer come back as Status 1 with their
                // message, the same shape as a rejected token apart from the RCode text.
                obj.Status = 1;
                obj.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(ex);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged and returned in the body, so the HTTP call
                // itself still succeeds.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return obj;
        }

        #endregion

        #region Accounting Report Start

        /// <summary>
        /// To Fetch Paid or Unpaid Work Order based on payment status
        /// </summary>
        public CustomResponse<List<WorkOrderBasicInfo>> FetchPaidUnPaidReport(string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string firmId)
        {
            // Default response returned on a rejected token or on any exception. Its Data is
            // whatever CustomResponse initialises it to.
            CustomResponse<List<WorkOrderBasicInfo>> obj = new CustomResponse<List<DTO.WorkOrderBasicInfo>>();
            Grid_APIDataAccessLayer grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // searchObj supplies both the token and the payment filter. A null searchObj
                // throws here, inside the try, and comes back as Status 1.
                if (this.CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // PaymentStatus is pulled out of searchObj and passed as its own argument
                    // beside the whole searchObj. startDate and endDate stay strings, so any
                    // parsing or validation happens in the data layer.
                    obj = grid_APIDataAccessLayer.FetchPaidUnPaidReport(startDate, endDate, searchObj, customerId, searchObj.PaymentStatus, firmId);
                }
                else
                {
                    // Unauthorized callers get Status 1 with the unAuthorized text, in the body
                    // only.
                    obj.Status = 1;
                    obj.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Failure from the report query is reported in the body: Status 1 with the
                // exception text.
                obj.Status = 1;
                obj.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
            }
            catch (Exception ex)
            {
                // Other exceptions, such as a null-reference from a missing searchObj, are logged
                // and returned the same way.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return obj;
        }

        #endregion

        #region Accounting Report New Start


        /// <summary>
        /// To Shoot Chart Data between two dates
        /// </summary>
        public CustomResponse<ShootGraphData> Report_FetchShootChartByRegion(string startDate, string endDate, SearchByQueryDTO searchObj, string byWeek)
        {
            // Default chart response, kept on every failure path.
            CustomResponse<ShootGraphData> obj = new CustomResponse<ShootGraphData>();
            Grid_APIDataAccessLayer grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // Only TokenId is read from searchObj. None of its other fields reach the chart
                // query.
                if (this.CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // The dates and byWeek are forwarded as raw strings. How byWeek changes the
                    // grouping is decided by the data layer.
                    obj = grid_APIDataAccessLayer.Report_FetchShootChartByRegion(startDate, endDate, byWeek);
                }
                else
                {
                    // Token rejection is reported in the body with Status 1, as in the other
                    // report methods.
                    obj.Status = 1;
                    obj.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions become Status 1 with their message.
                obj.Status = 1;
                obj.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
            }
            catch (Exception ex)
            {
                // All other exceptions are logged and reported the same way.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return obj;
        }


        /// <summary>
        /// To Fetch summary package type vs workorder between two dates
        /// </summary>
        public CustomResponse<SummaryPackageTypeWorkOrderData> Report_FetchSummaryPackageTypeWorkOrder(string startDate, string endDate, SearchByQueryDTO searchObj)
        {
            // Default summary response, returned unchanged whenever the token fails or a call
            // throws.
            CustomResponse<SummaryPackageTypeWorkOrderData> obj = new CustomResponse<SummaryPackageTypeWorkOrderData>();
            Grid_APIDataAccessLayer grid_APIDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // As with the shoot chart, searchObj serves only as the carrier of the token.
                if (this.CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // Only the two date strings reach the data layer. No other filter from
                    // searchObj is applied.
                    obj = grid_APIDataAccessLayer.Report_FetchSummaryPackageTypeWorkOrder(startDate, endDate);
                }
                else
                {
                    // Unauthorized result uses the shared unAuthorized text with Status 1.
                    obj.Status = 1;
                    obj.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application exceptions are reported in the body.
                obj.Status = 1;
                obj.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and reported in the body.
                obj.Status = 1;
                obj.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return obj;
        }

        #endregion

        #region NewService
        /// <summary>
        /// Sends an agent payment for a work order by handing the charge to the payment data layer.
        /// The token check sits outside the try, so an exception thrown by IsTokenValid itself is
        /// not caught by this method. Errors go into WorkOrderResponse.Message rather than a
        /// Status/RCode pair.
        /// </summary>
        public WorkOrderResponse<string> NewShootAgentPayement(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId)
        {
            // Returned as is when the token is rejected, so the body carries no error text and the
            // caller must read the HTTP status.
            WorkOrderResponse<string> obj = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The payment data layer receives the work order id and title, the agent's
                    // user id and the charge DTO unchanged. Its response replaces the default only
                    // when it returns normally.
                    obj = new Grid_PaymentDataAccessLayer().NewShootPayPalAgentPayement(workOrderId, workOrderTitle, agentUserId, charge);
                }
                catch (CustomApplicationException ex)
                {
                    // The exception text goes into Message. No HTTP status is set in this branch,
                    // so the call still completes with the default status.
                    obj.Message = ex.Message;
                    // This branch both writes an error log entry and passes the exception to
                    // ExceptionUtility.
                    LogHelper.WriteErrorLog(ex);
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions also fill Message, but additionally change the HTTP
                    // status below.
                    obj.Message = ex.Message;
                    LogHelper.LogException(ex);
                    // The outgoing status becomes 454 with the description "Error". This is the
                    // numeric value callers check to detect a general failure from this method.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // A rejected token yields HTTP 401 with "Requires Authentication" and an empty
                // WorkOrderResponse body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return obj;
        }
        #endregion

        #region  Hero Image 
        /// <summary>
        /// Looks up the hero image for a work order and returns it as a bare string, with no
        /// response wrapper.
        /// </summary>
        public string GetHeroImageByWID(string workOrderId,string tokenId)
        { 
            // The empty string is what a caller receives when the token is rejected, alongside the
            // 401 status.
            string response = "";
            // Token validation happens before the try, so an exception from the check is not
            // handled here.
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // On success the data layer's string is returned directly.
                    response = new Grid_APIDataAccessLayer().GetHeroImageByWID(workOrderId);
                }
                catch (CustomApplicationException ex)
                {
                    // The exception text replaces the result. The body alone cannot distinguish an
                    // error message from a real value; only the general-exception branch below
                    // also changes the HTTP status.
                    response = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // For unexpected exceptions the message becomes the body and the status is set
                    // to 454 with description "Error".
                    response = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized requests get HTTP 401; the body stays the empty string set above.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        #endregion
        #region Compensation System

        /// <summary>
        /// Returns package compensation rows for an area and artist. tokenID only gates the call
        /// and is not forwarded; areaID and artistID go to the business layer as raw strings.
        /// </summary>
        public CustomResponse<List<PackageCompensationDTO>> FetchPackageCompensation(string tokenID, string areaID, string artistID)
        {

            // Default response returned when the token fails or a call throws. Only RCode is ever
            // filled in by this method.
            CustomResponse<List<PackageCompensationDTO>> packageCompensation = new CustomResponse<List<PackageCompensationDTO>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer's response is returned whole on success.
                    packageCompensation = new Grid_APIBusinessLayer().FetchPackageCompensation(areaID, artistID);

                }
                catch (CustomApplicationException ex)
                {
                    // Only RCode is set; Status is left at its default, unlike the earlier
                    // methods. No HTTP status is set for application exceptions.
                    packageCompensation.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected failures set RCode and the status 454 with description "Error".
                    packageCompensation.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized callers get 401 with "Requires Authentication" and the default body
                // with no RCode.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return packageCompensation;
        }

        /// <summary>
        /// Mirror of FetchPackageCompensation for product compensation: same token gate, same
        /// arguments, same error handling.
        /// </summary>
        public CustomResponse<List<ProductCompensationDTO>> FetchProductCompensation(string tokenID, string areaID, string artistID)
        {

            // Default body, left without data on every failure path.
            CustomResponse<List<ProductCompensationDTO>> productCompensation = new CustomResponse<List<ProductCompensationDTO>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // areaID and artistID are passed through unchanged to the product lookup.
                    productCompensation = new Grid_APIBusinessLayer().FetchProductCompensation(areaID, artistID);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text goes into RCode, with no HTTP status change.
                    productCompensation.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // General exceptions are logged, put in RCode and signalled with status 454.
                    productCompensation.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected token: 401 status and an empty default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return productCompensation;
        }
        /// <summary>
        /// Saves a list of package compensation entries for an area and artist on behalf of userID.
        /// The list goes to the business layer as received, so a null or empty list is that layer's
        /// to handle.
        /// </summary>
        public CustomResponse<string> SetPackageCompensation(string tokenID, string userID, string areaID, string artistID, List<PackageCompensationDTO> packageComp)
        {
            // Default response kept on rejection or failure.
            CustomResponse<string> packageCompensation = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // userID is forwarded alongside the area, artist and list. This method does
                    // not validate any of them.
                    packageCompensation = new Grid_APIBusinessLayer().SetPackageCompensation(userID, areaID, artistID, packageComp);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions set RCode only.
                    packageCompensation.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions set RCode, are logged and change the HTTP status to 454.
                    packageCompensation.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Token rejection returns 401 and leaves the body at its default.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return packageCompensation;
        }

        /// <summary>
        /// Product counterpart of SetPackageCompensation, with the same argument flow and error
        /// handling.
        /// </summary>
        public CustomResponse<string> SetProductCompensation(string tokenID, string userID, string areaID, string artistID, List<ProductCompensationDTO> productComp)
        {
            CustomResponse<string> productCompensation = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The product list is passed through unchanged together with the user, area
                    // and artist ids.
                    productCompensation = new Grid_APIBusinessLayer().SetProductCompensation(userID, areaID, artistID, productComp);

                }
                catch (CustomApplicationException ex)
                {
                    // RCode carries the application exception text; the HTTP status is untouched.
                    productCompensation.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected failure: RCode, log entry and status 454.
                    productCompensation.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected tokens give 401 with "Requires Authentication".
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return productCompensation;
        }

        #endregion

        #region Invoice Service

        /// <summary>
        /// Asks the business layer to create invoices for userID, passing no date range.
        /// </summary>
        public CustomResponse<string> CreateInvoices(string tokenID, string userID)
        {

            // Default result returned when the token is rejected or an exception is thrown.
            CustomResponse<string> serviceResult = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer's string response is returned as is.
                    serviceResult = new Grid_APIBusinessLayer().CreateInvoices(userID);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions only fill RCode.
                    serviceResult.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions fill RCode, are logged and set status 454.
                    serviceResult.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized: 401 and an empty default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return serviceResult;
        }

        /// <summary>
        /// Same as CreateInvoices but with startDate and endDate passed as raw strings to
        /// CreateInvoices2 in the business layer. Date parsing is not done here.
        /// </summary>
        public CustomResponse<string> CreateInvoices2(string tokenID, string userID, string startDate, string endDate)
        {

            CustomResponse<string> serviceResult = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // userID and both date strings are forwarded in the same order.
                    serviceResult = new Grid_APIBusinessLayer().CreateInvoices2(userID, startDate, endDate);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text goes into RCode.
                    serviceResult.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions are logged, stored in RCode and signalled with status
                    // 454.
                    serviceResult.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected token: 401, default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return serviceResult;
        }
        /// <summary>
        /// Same signature and flow as CreateInvoices2, but the business layer's CreateInvoices3 is
        /// called instead.
        /// </summary>
        public CustomResponse<string> CreateInvoices3(string tokenID, string userID, string startDate, string endDate)
        {

            CustomResponse<string> serviceResult = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // Arguments go through unchanged to CreateInvoices3.
                    serviceResult = new Grid_APIBusinessLayer().CreateInvoices3(userID, startDate, endDate);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions fill RCode with no status change.
                    serviceResult.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // General exceptions fill RCode, are logged and set status 454.
                    serviceResult.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized callers receive 401.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return serviceResult;
        }

        /// <summary>
        /// Sends all invoices for userID through the business layer. The single-invoice variant
        /// below adds an invoice number.
        /// </summary>
        public CustomResponse<string> SendInvoices(string tokenID, string userID)
        {

            CustomResponse<string> serviceResult = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer decides which invoices are sent for this user.
                    serviceResult = new Grid_APIBusinessLayer().SendInvoices(userID);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text is returned in RCode.
                    serviceResult.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions set RCode, are logged and produce status 454.
                    serviceResult.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Token rejection returns 401 with an empty body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return serviceResult;
        }

        /// <summary>
        /// Sends one invoice identified by invoiceNo on behalf of userID.
        /// </summary>
        public CustomResponse<string> SendInvoice(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> serviceResult = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // userID and invoiceNo are passed through without checks.
                    serviceResult = new Grid_APIBusinessLayer().SendInvoice(userID, invoiceNo);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions set RCode only.
                    serviceResult.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected errors set RCode, are logged and set status 454.
                    serviceResult.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized: 401 and default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return serviceResult;
        }

        /// <summary>
        /// Lists invoices for a user filtered by statusID and sorted by sortColumn. The token comes
        /// from the tokenID parameter, not from searchObj.TokenId as in the report methods.
        /// </summary>
        public CustomResponse<List<InvoiceDTO>> FetchInvoices(string tokenID, string userID, string statusID, string sortColumn, SearchByQueryDTO searchObj)
        {

            // Default list response returned on rejection or failure.
            CustomResponse<List<InvoiceDTO>> invoiceList = new CustomResponse<List<InvoiceDTO>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // statusID, sortColumn and the whole searchObj go to the business layer
                    // unchanged, so filtering and sorting happen there.
                    invoiceList = new Grid_APIBusinessLayer().FetchInvoices(userID, statusID, sortColumn, searchObj);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text goes into RCode.
                    invoiceList.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // General exceptions set RCode, are logged and set status 454.
                    invoiceList.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected token: 401 with "Requires Authentication".
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoiceList;
        }

        /// <summary>
        /// Fetches the detail of one invoice by invoiceNo for userID.
        /// </summary>
        public CustomResponse<InvoiceDetailDTO> FetchInvoiceDetail(string tokenID, string userID, string invoiceNo)
        {

            CustomResponse<InvoiceDetailDTO> invoiceDetail = new CustomResponse<InvoiceDetailDTO>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer's detail response is returned whole.
                    invoiceDetail = new Grid_APIBusinessLayer().FetchInvoiceDetail(userID, invoiceNo);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions fill RCode with no status change.
                    invoiceDetail.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions fill RCode, are logged and signal status 454.
                    invoiceDetail.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized callers get 401 and an empty detail body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoiceDetail;
        }

        /// <summary>
        /// Saves edited invoice details. invoiceNo and the detail DTO are both passed as given,
        /// alongside userID.
        /// </summary>
        public CustomResponse<string> SaveInvoiceDetail(string tokenID, string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails)
        {
            CustomResponse<string> invoiceDetail = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // No field of invoiceDetails is checked here before it is handed to the
                    // business layer.
                    invoiceDetail = new Grid_APIBusinessLayer().SaveInvoiceDetail(userID, invoiceNo, invoiceDetails);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text is returned in RCode.
                    invoiceDetail.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected errors set RCode, are logged and set status 454.
                    invoiceDetail.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Token rejection: 401, default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoiceDetail;
        }

        /// <summary>
        /// Accepts an invoice identified by invoiceNo on behalf of userID.
        /// </summary>
        public CustomResponse<string> AcceptInvoice(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> invoice = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {

                try
                {
                    // The business layer performs the acceptance and returns the response sent
                    // back here.
                    invoice = new Grid_APIBusinessLayer().AcceptInvoice(userID, invoiceNo);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions set RCode only.
                    invoice.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions set RCode, are logged and produce status 454.
                    invoice.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized: 401 and an empty body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoice;
        }
        /// <summary>
        /// Rejects an invoice and passes along the detail DTO and a free-text rejectDescription,
        /// neither of which is checked here.
        /// </summary>
        public CustomResponse<string> RejectInvoice(string tokenID, string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> invoice = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {

                try
                {
                    // All four values go to the business layer in the order received.
                    invoice = new Grid_APIBusinessLayer().RejectInvoice(userID, invoiceNo, invoiceDetails, rejectDescription);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text goes into RCode.
                    invoice.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // General exceptions set RCode, are logged and set status 454.
                    invoice.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected token: 401 with "Requires Authentication".
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoice;
        }
        /// <summary>
        /// Admin-side approval of an invoice. This method checks only the token and passes userID
        /// along unchanged.
        /// </summary>
        public CustomResponse<string> ApproveInvoiceByAdmin(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> invoice = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer's response is returned on success.
                    invoice = new Grid_APIBusinessLayer().ApproveInvoiceByAdmin(userID, invoiceNo);
                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions fill RCode with no HTTP status change.
                    invoice.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions fill RCode, are logged and set status 454.
                    invoice.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized callers receive 401.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoice;
        }
        /// <summary>
        /// Admin-side rejection, with the same arguments as RejectInvoice: invoice number, detail
        /// DTO and rejection text.
        /// </summary>
        public CustomResponse<string> RejectInvoiceByAdmin(string tokenID, string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> invoice = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {

                try
                {
                    // Arguments are forwarded unchanged to RejectInvoiceByAdmin.
                    invoice = new Grid_APIBusinessLayer().RejectInvoiceByAdmin(userID, invoiceNo, invoiceDetails, rejectDescription);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text is returned in RCode.
                    invoice.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other errors set RCode, are logged and produce status 454.
                    invoice.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Token rejection: 401, default body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoice;
        }
        /// <summary>
        /// Marks an invoice as paid through the admin path, using only userID and invoiceNo.
        /// </summary>
        public CustomResponse<string> SetPaidInvoiceByAdmin(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> invoice = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The business layer's string response is returned whole.
                    invoice = new Grid_APIBusinessLayer().SetPaidInvoiceByAdmin(userID, invoiceNo);
                }
                catch (CustomApplicationException ex)
                {
                    // Application exceptions set RCode only.
                    invoice.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // General exceptions set RCode, are logged and set status 454.
                    invoice.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Unauthorized: 401 with an empty body.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return invoice;
        }
        /// <summary>
        /// Fetches an invoice status string for userID with the search object's filters. The result
        /// variable is named isAdmin, but it simply carries the business layer's response.
        /// </summary>
        public CustomResponse<string> FetchInvoiceStatus(string tokenID, string userID, SearchByQueryDTO searchObj)
        {
            CustomResponse<string> isAdmin = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {

                try
                {
                    // userID and searchObj go through unchanged. The token used is the tokenID
                    // parameter, not searchObj.TokenId.
                    isAdmin = new Grid_APIBusinessLayer().FetchInvoiceStatus(userID, searchObj);

                }
                catch (CustomApplicationException ex)
                {
                    // Application exception text goes into RCode.
                    isAdmin.RCode = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions set RCode, are logged and set status 454.
                    isAdmin.RCode = ex.Message;
                    LogHelper.LogException(ex);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Rejected token: 401 with "Requires Authentication".
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return isAdmin;
        }
        #endregion


    }
}
