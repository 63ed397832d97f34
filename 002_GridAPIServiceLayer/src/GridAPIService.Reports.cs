/*
 * Exposes service operations for reports, branded-page settings, work-order notes, compensation,
 * discounts and artist pay. Most of them check the caller's token through the shared
 * CommonDataAccessLayer, then hand the request to a data-access or business-layer object created
 * for that call. Results return in CustomResponse or WorkOrderResponse wrappers. On rejection or
 * failure, most operations set Status to 1 and put an error text in RCode. The branded-page and
 * colister operations report through RData and RCode instead, and FetchCustomerDiscounts sets the
 * HTTP status on a captured WebOperationContext. The setters first turn their input list into an
 * XML string for the business layer, and AddNotesAndUpdateStatus also builds an invoice and a
 * customer credit before recording the status.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DTO;
using Grid_API.DTO;
using Grid_API.BusinessLayer;
using System.ServiceModel;

using System.ServiceModel.Web;
using Grid_API.DataAccessLayer;
using System.Data.SqlClient;

namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService:IGridAPIService 
    {
        /// <summary>
        /// Token checker shared by every operation on this instance; it is created once in the
        /// constructor and only read afterwards.
        /// </summary>
        CommonDataAccessLayer CommonUtility;
        /// <summary>
        /// Operation context captured when the instance is constructed; only FetchCustomerDiscounts
        /// reads it, to set the outgoing HTTP status code and description.
        /// </summary>
        private readonly WebOperationContext responseCtx;
        /// <summary>
        /// Error text placed in RCode or RData whenever a token check fails, so every rejected call
        /// reports the same value.
        /// </summary>
        private readonly string unAuthorized=Brarolio.Service_Helper.Constant.UnAuthorized;

        public GridAPIService()
        {
            // Must be assigned before any operation runs, because each one calls IsTokenValid on
            // this field first.
            CommonUtility = new CommonDataAccessLayer();
            // Read once here rather than per call, so later uses see the context that was current
            // at construction.
            responseCtx = WebOperationContext.Current;
        }

        #region "Reports"

        #region "FetchCustomerShootReport"
        /// <summary>
        /// Get Customer shoot report
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<List<ShootReport>> FetchCustomerShootReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            // Starts as an empty wrapper. It is returned as-is with Status 1 when the token fails
            // or an exception occurs, and is replaced entirely by the data layer's wrapper on
            // success.
            CustomResponse<List<ShootReport>> response = new CustomResponse<List<ShootReport>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                // searchObj is dereferenced inside the try, so a null search object ends in the
                // general catch: the caller gets Status 1 and the exception message in RCode
                // instead of an unhandled fault.
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // All filter strings, including both dates, pass through unparsed, so their
                    // format and any empty-value handling are decided by the data layer.
                    response = objDal.FetchCustomerShootReport(startDate, endDate, searchObj, speciality, areaid, customerid);
                }
                else
                {
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // The CustomApplicationException clause must come before the general one; it puts
                // the message in RCode and routes the exception to ExceptionUtility instead of the
                // plain logger.
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                // Any other exception is logged but not rethrown, so the caller still receives a
                // normal return carrying the message in RCode.
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;

        }
        #endregion

        #region "FetchCustomerTotalShootReport"

        /// <summary>
        /// Used To Fetch Customer report With total shoot details
        /// </summary>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        
        public CustomResponse<List<CustomerTotalShootReport>> FetchCustomerTotalShootReport(SearchByQueryDTO searchObj)
        {
            // Same wrapper pattern as the shoot report: the data layer's result replaces this
            // instance only when the token is valid and no exception occurs.
            CustomResponse<List<CustomerTotalShootReport>> response = new CustomResponse<List<CustomerTotalShootReport>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                // The token is read from the search object itself, so the search object also
                // carries the whole query; a null one ends in the general catch.
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // Only the search object is forwarded; there are no separate date or id
                    // filters for this report.
                    response = objDal.FetchCustomerTotalShootReport(searchObj);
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

        #region "FetchCustomerReport"
        /// <summary>
        /// Get Customers
        /// </summary>
        /// <param name="firmId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<List<CustomerDTO>> FetchCustomerReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string areaId, string brokerageFirmId)
        {
            // Replaced by the data layer's wrapper on success; otherwise returned with Status 1
            // and an RCode explaining the failure.
            CustomResponse<List<CustomerDTO>> response = new CustomResponse<List<CustomerDTO>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // The seven filters are forwarded in declaration order, so the data-layer
                    // signature must keep the same positional order.
                    response = objDal.FetchCustomerReport(firmId, startDate, endDate, searchObj, customerId, areaId, brokerageFirmId);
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
                ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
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


        #region "FetchWorkOrderReport"
        /// <summary>
        /// Get work order reports
        /// </summary>
        /// <param name="firmId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        public  CustomResponse<List<WorkOrderBasicInfo>> FetchWorkOrderReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string artistId, string propertyTitle)
        {
            // Replaced by the data layer's wrapper on success; otherwise returned with Status 1
            // and an RCode explaining the failure.
            CustomResponse<List<WorkOrderBasicInfo>> response = new CustomResponse<List<WorkOrderBasicInfo>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // The customer, artist and property-title filters are passed as raw strings;
                    // narrowing by them happens in the data layer.
                    response = objDal.FetchWorkOrderReport(firmId, startDate, endDate, searchObj, customerId, artistId, propertyTitle);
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
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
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

        #region "FetchArtistCustomReport"
        /// <summary>
        ///  Report to get artists
        /// </summary>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<ListCustomArtistPay> FetchArtistCustomReport(SearchByQueryDTO searchObj, string startDate, string endDate)
        {
            // The payload type is the same list wrapper that SetCustomArtistPay accepts as input,
            // so fetched results share that shape.
            CustomResponse<ListCustomArtistPay> response = new CustomResponse<ListCustomArtistPay>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {

                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // Argument order here is search object first, then the dates, which differs
                    // from the report methods above.
                    response = objDal.FetchArtistCustomReport(searchObj, startDate, endDate);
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
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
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



        #region "FetchArtistPayrollReport"
        /// <summary>
        ///  Report to get artists payroll
        /// </summary>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<ListCustomArtistPayroll> FetchArtistPayrollReport(SearchByQueryDTO searchObj, string startDate, string endDate)
        {
            // Replaced by the data layer's wrapper on success; otherwise returned with Status 1
            // and an RCode explaining the failure.
            CustomResponse<ListCustomArtistPayroll> response = new CustomResponse<ListCustomArtistPayroll>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {

                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // Payroll rows come back in a ListCustomArtistPayroll wrapper built by the
                    // data layer; nothing is post-processed here.
                    response = objDal.FetchArtistPayrollReport(searchObj, startDate, endDate);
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
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderBasicInfo>>(ex);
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

        #endregion 
        #region "branding and other interest"


        #region "brandPageTheme"
        /// <summary>
        /// set Theme for galler page of agent
        /// </summary>
        /// <param name="ThemeColor"></param>
        /// <param name="tokenID"></param>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageThemeForAgent(string ThemeColor, string tokenID, string AgentUserID, string OperationType)
        {
            // Branded-page operations report errors through RData and RCode and leave Status at
            // its default.
            CustomResponse<string> response = new CustomResponse<string>();
            // The token is checked outside the try, so an exception thrown by IsTokenValid itself
            // propagates to the caller instead of becoming an error response.
            if (CommonUtility.IsTokenValid(tokenID))
            {
                Grid_API.DataAccessLayer.Grid_APIDataAccessLayer dal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                try
                {
                    // The token is not forwarded; the data layer receives only the colour, the
                    // agent id and the operation type.
                    response = dal.BrandedPageThemeForAgent(ThemeColor, AgentUserID, OperationType);
                    // Returns straight away on success, so the final return below is reached only
                    // after a catch.
                    return response;
                }
                catch (CustomApplicationException ex)
                {
                    // Only RData carries the message here; RCode is left unset for application
                    // errors.
                    response.RData = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    response.RData = ex.Message;
                    LogHelper.LogException(ex);
                    // The exception message written to RData above is overwritten by the literal
                    // "454", so callers see that value with RCode "Error" and never the message.
                    response.RData = "454";

                    response.RCode = "Error";
                }
            }
            else
            {
                // A failed token puts the shared unauthorized text in RData and a fixed phrase in
                // RCode, unlike the report methods, which use Status and RCode.
                response.RData = unAuthorized;

                response.RCode = "Requires Authentication";
            }
            return response;
        }
        #endregion

        #region"zillow review"




        /// <summary>
        /// enable or disable zillow review on branded page of agent
        /// </summary>
        /// <param name="tokenID"></param>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <param name="EnableZillowReview"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageZilloReviewForAgent(string tokenID, string AgentUserID, string OperationType,bool EnableZillowReview)
        {
            // Same response conventions as BrandedPageThemeForAgent: errors go to RData and RCode,
            // and Status is not set.
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                Grid_API.DataAccessLayer.Grid_APIDataAccessLayer dal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                try
                {
                    // The token stays here; only the agent id, the operation type and the enable
                    // flag go to the data layer.
                    response = dal.BrandedPageZilloReviewForAgent( AgentUserID, OperationType, EnableZillowReview);
                    return response;
                }
                catch (CustomApplicationException ex)
                {
                    response.RData = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    response.RData = ex.Message;
                    LogHelper.LogException(ex);
                    // As in the theme method, the message in RData is replaced by "454" and RCode
                    // becomes "Error".
                    response.RData = "454";
                    
                        response.RCode = "Error";
                }
            }
            else
            {
                response.RData = unAuthorized;
                
                    response.RCode = "Requires Authentication";               
            }
            return response;
        }

        #endregion


        #region "videoconter"

        /// <summary>
        /// used to enable or disable video counter  at brading
        /// </summary>
        /// <param name="tokenID"></param>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <param name="EnableVideoCounter"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageVideoCounterForAgent(string tokenID, string AgentUserID, string OperationType, bool EnableVideoCounter,string VideoType="BP")
        {
            // VideoType defaults to "BP" when the caller omits it, and is forwarded unchanged with
            // the enable flag.
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                Grid_API.DataAccessLayer.Grid_APIDataAccessLayer dal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                try
                {
                    // Success returns the data layer's wrapper directly; the token never leaves
                    // this method.
                    response = dal.BrandedPageVideoCounterForAgent(AgentUserID, OperationType, EnableVideoCounter, VideoType);
                    return response;
                }
                catch (CustomApplicationException ex)
                {
                    response.RData = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    response.RData = ex.Message;
                    LogHelper.LogException(ex);
                    // The exception message is overwritten by "454" before returning, and RCode is
                    // set to "Error".
                    response.RData = "454";

                    response.RCode = "Error";
                }
            }
            else
            {
                response.RData = unAuthorized;

                response.RCode = "Requires Authentication";
            }
            return response;
        }

        #endregion


        #endregion

        #region"workOrderREquestNotes"+availabilityStatusUpdate
        /// <summary>
        /// Add the workorder notes
        /// </summary>
        /// <param name="notes"></param>
        /// <param name="TokenId"></param>
        /// <returns></returns>
        /// 
        public CustomResponse<string> AddWorkorderNotes(WorkOrderNotes notes,
            string TokenId)
        {
            // Uses the Status and RCode convention of the report methods even though the payload
            // is a plain string.
            CustomResponse<string> response = new CustomResponse<string>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                // The token arrives as a separate argument here, while AddNotesAndUpdateStatus
                // reads it from the notes object.
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // The notes object is passed whole; no field is validated or normalised before
                    // the data layer sees it.
                    response = objDal.AddWorkorderNotes(notes);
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

        #region "FetchworkOrderRequestNotes"
        /// <summary>
        /// classed to fetch the workorder notes
        /// </summary>
        /// <param name="workorderId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CustomResponse<List<WorkOrderNotesAndProductQuantity>> FetchWorkorderNotes(string workorderId, int taskId, string TokenId)
        {
            // Replaced by the data layer's wrapper on success; otherwise returned with Status 1
            // and an RCode explaining the failure.
            CustomResponse<List<WorkOrderNotesAndProductQuantity>> response = new CustomResponse<List<WorkOrderNotesAndProductQuantity>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(TokenId))
                {
                    // taskId is an int, so a non-numeric value fails during request binding before
                    // this method runs, not inside the try.
                    response = objDal.FetchWorkorderNotes(workorderId, taskId);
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
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderNotes>>(ex);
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


        #region "SetDefaultCompensation"
        /// <summary>
        /// Set the default compensation
        /// </summary>
        /// <param name="rpComp"></param>
        /// <returns></returns>
        public CustomResponse<string> SetDefaultCompensationForUsers(ListRegionPackageCompensation rpComp)
        {
            // Failures fill RData, Status and RCode with the same text, so any of the three fields
            // reveals the error.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer objBal = new Grid_APIBusinessLayer();
            // Stays an empty string when CompList is null, and that empty string is still sent to
            // the business layer.
            string resultxml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(rpComp.TokenID))
                {
                    // A non-null but empty list yields "<root></root>", which differs from the
                    // empty string sent for a null list.
                    if (rpComp.CompList != null)
                    {
                        resultxml = "<root>";
                        for (int i = 0; i < rpComp.CompList.Count; i++)
                        {
                            // Each entry becomes one self-closing element; for RegionID 3,
                            // PackageID 7, Compensation 10 and IsPercentage true, the fragment is
                            // <RegionPackages RegionID="3" PackageID="7" Compensation="10"
                            // IsPercentage="True"/>, with the bool written as "True" or "False".
                            resultxml = resultxml + "<RegionPackages RegionID=\"" + rpComp.CompList[i].RegionID + "\" PackageID=\"" + rpComp.CompList[i].PackageID + "\" Compensation=\"" + rpComp.CompList[i].Compensation + "\" IsPercentage=\"" + rpComp.CompList[i].IsPercentage.ToString() + "\"";
                            resultxml += "/>";
                        }

                        resultxml += "</root>";
                    }

                    // Both the original object and the XML string are passed, so the business
                    // layer can read the token or other fields beside the serialised list.
                    response = objBal.SetDefaultCompensationForUsers(rpComp, resultxml);


                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                response.RData = ex.Message;
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 1;

                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        #endregion

        #region "FetchSalesAssociateReport"
        /// <summary>
        /// This method fetch the sales associate report
        /// </summary>
        /// <param name="firmId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        /// <param name="areaid"></param>
        /// <param name="salesId"></param>
        /// <returns></returns>
        public CustomResponse<List<SalesAssociateDTO>> FetchSalesAssociateReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string areaid, string salesId)
        {
            // Replaced by the data layer's wrapper on success; otherwise returned with Status 1
            // and an RCode explaining the failure.
            CustomResponse<List<SalesAssociateDTO>> response = new CustomResponse<List<SalesAssociateDTO>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // The area and sales ids are forwarded as raw strings along with the firm id
                    // and dates.
                    response = objDal.FetchSalesAssociateReport(firmId, startDate, endDate, searchObj, areaid, salesId);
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
                ExceptionUtility.HandleCustomApplicationException<List<SalesAssociateDTO>>(ex);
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

        #region "SetDefaultComp"
        /// <summary>
        /// Set the default compensation
        /// </summary>
        /// <param name="packComp"></param>
        /// <returns></returns>
        public CustomResponse<string> SetDefaultPackageCompensation(ListPackageCompensation packComp)
        {
            // Failures fill RData, Status and RCode with the same text, mirroring
            // SetDefaultCompensationForUsers.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer objBal = new Grid_APIBusinessLayer();
            string resultxml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(packComp.TokenID))
                {
                    // A null list leaves resultxml as an empty string; an empty list produces
                    // "<root></root>".
                    if (packComp.CompList != null)
                    {
                        resultxml = "<root>";
                        for (int i = 0; i < packComp.CompList.Count; i++)
                        {
                            // The entry's DefaultCompensation is written under the attribute name
                            // Compensation; for PackageID 7, DefaultCompensation 15 and
                            // IsPercentage false the element is <Packages PackageID="7"
                            // Compensation="15" IsPercentage="False"/>.
                            resultxml = resultxml + "<Packages PackageID=\"" + packComp.CompList[i].PackageID + "\" Compensation=\"" + packComp.CompList[i].DefaultCompensation + "\" IsPercentage=\"" + packComp.CompList[i].IsPercentage.ToString() + "\"";
                            resultxml += "/>";
                        }

                        resultxml += "</root>";
                    }

                    // The business layer gets the original object alongside the XML built from its
                    // list.
                    response = objBal.SetDefaultPackageCompensation(packComp, resultxml);


                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                response.RData = ex.Message;
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 1;

                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        #endregion

        #region "UpdateColister"
        /// <summary>
        /// updated the colisting status in the workorder colisting
        /// </summary>
        /// <param name="tokenID"></param>
        /// <param name="workorderId"></param>
        /// <param name="colisterId"></param>
        /// <returns></returns>
        public CustomResponse<string> UpdateColister(string tokenID, string workorderId, string colisterId)
        {
            // Same conventions as the branded-page methods: errors go to RData and RCode, and
            // Status is untouched.
            CustomResponse<string> response = new CustomResponse<string>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                Grid_API.DataAccessLayer.Grid_APIDataAccessLayer dal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                try
                {
                    // Only the work order id and the colister id reach the data layer.
                    response = dal.UpdateColister(workorderId, colisterId);
                    return response;
                }
                catch (CustomApplicationException ex)
                {
                    response.RData = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<WorkOrderDTO>(ex);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    response.RData = ex.Message;
                    LogHelper.LogException(ex);
                    // The message stored in RData is replaced by "454" before returning, with
                    // RCode "Error".
                    response.RData = "454";

                    response.RCode = "Error";
                }
            }
            else
            {
                response.RData = unAuthorized;

                response.RCode = "Requires Authentication";
            }
            return response;
        }
        #endregion

        #region "FetchCustomerDiscounts"
        /// <summary>
        /// Get customer discounts based on agent
        /// </summary>
        /// <param name="BrokerageID"></param>
        /// <param name="AgentID"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<BrokerageAgentDiscount>> FetchCustomerDiscounts(string BrokerageID, string AgentID, string tokenId)
        {
            // This is the only operation here returning a WorkOrderResponse; errors go to its
            // Message field and to the HTTP status, not to a Status code.
            WorkOrderResponse<List<BrokerageAgentDiscount>> objCustListDiscount = new WorkOrderResponse<List<BrokerageAgentDiscount>>();

            // The check happens outside the try, so an exception from IsTokenValid escapes instead
            // of being reported.
            if (CommonUtility.IsTokenValid(tokenId))
            {
                Grid_API.DataAccessLayer.Grid_APIDataAccessLayer objDal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                try
                {
                    // The data layer takes the agent id first and the brokerage id second, the
                    // reverse of this method's own parameter order.
                    objCustListDiscount = objDal.FetchCustomerDiscounts(AgentID, BrokerageID);

                }
                catch (CustomApplicationException ex)
                {
                    // Application errors fill Message only; the HTTP status is left unchanged on
                    // this path.
                    objCustListDiscount.Message = ex.Message;
                    ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
                }
                catch (Exception ex)
                {
                    objCustListDiscount.Message = ex.Message;
                    LogHelper.LogException(ex);
                    // The raw value 454 is cast to HttpStatusCode and written to the context
                    // captured in the constructor.
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // An invalid token yields HTTP 401 with an empty result wrapper rather than an
                // RCode value.
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return objCustListDiscount;
        }

        #endregion

        #region "AddCustomerDiscounts"
        /// <summary>
        /// Add Customer discounts for agent
        /// </summary>
        /// <param name="custDiscounts"></param>
        /// <returns></returns>
        public CustomResponse<string> AddCustomerDiscounts(ListBrokerageAgentDiscount custDiscounts)
        {
            // Failures fill RData, Status and RCode with the same text.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer objBal = new Grid_APIBusinessLayer();
            string resultxml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(custDiscounts.TokenID))
                {
                    // A null list sends an empty string to the business layer; an empty list sends
                    // "<root></root>".
                    if (custDiscounts.CompList != null)
                    {
                        resultxml = "<root>";
                        for (int i = 0; i < custDiscounts.CompList.Count; i++)
                        {
                            // Each discount becomes a CustomerDiscounts element carrying
                            // brokerage, agent, package type, amount, the percentage flag as
                            // "True"/"False", and the flat amount, in that order.
                            resultxml = resultxml + "<CustomerDiscounts BrokerageID=\"" + custDiscounts.CompList[i].BrokerageID + "\" AgentID=\"" + custDiscounts.CompList[i].AgentID + "\" PackageTypeID=\"" + custDiscounts.CompList[i].PackageTypeID + "\"  Amount=\"" + custDiscounts.CompList[i].Amount + "\" IsPercentage=\"" + custDiscounts.CompList[i].IsPercentage.ToString() + "\" FlatAmount=\"" + custDiscounts.CompList[i].FlatAmount + "\"";

                            resultxml += "/>";
                        }
                        resultxml += "</root>";
                    }

                    // The business layer receives both the original object and the serialised
                    // list.
                    response = objBal.AddCustomerDiscounts(custDiscounts, resultxml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                response.RData = ex.Message;

                response.Status = 1;

                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 1;

                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        #endregion
        
        #region "FetchWorkorderArtists"
        /// <summary>
        /// get all the artist assigned for a work order
        /// </summary>
        /// <param name="workorderId"></param>
        /// <returns></returns>
        
        public CustomResponse<List<ArtistScheduleDTO>> FetchWorkorderArtists(string workorderId)
        {
            // No token is taken or checked here; the data layer is called for any work order id
            // supplied.
            CustomResponse<List<ArtistScheduleDTO>> response = new CustomResponse<List<ArtistScheduleDTO>>();

            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            try
            {
                    // A failure sets Status 1 and puts the message in RCode, like the report
                    // methods.
                    response = objDal.FetchWorkorderArtists(workorderId);
            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistScheduleDTO>>(ex);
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
        #region "SetCustomArtistPay"
        /// <summary>
        /// Set the artist pay based on customer
        /// </summary>
        /// <param name="artList"></param>
        /// <returns></returns>
        public CustomResponse<string> SetCustomArtistPay(ListCustomArtistPay artList)
        {
            // Failures fill RData, Status and RCode with the same text.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer objBal = new Grid_APIBusinessLayer();
            string resultxml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(artList.TokenID))
                {
                    // A null artistList leaves resultxml empty; an empty list produces
                    // "<root></root>".
                    if (artList.artistList != null)
                    {
                        resultxml = "<root>";
                        for (int i = 0; i < artList.artistList.Count; i++)
                        {
                            // Only PaymentNotes passes through SecurityElement.Escape, which turns
                            // characters like & and " into entities; a note of A & B is written as
                            // Notes="A &amp; B", while the ids and price are concatenated as they
                            // are.
                            resultxml = resultxml + "<ArtistPay WorkOrderID=\"" + artList.artistList[i].WorkOrderID + "\" ArtistID=\"" + artList.artistList[i].ArtistID + "\" Notes=\"" + System.Security.SecurityElement.Escape(artList.artistList[i].PaymentNotes) + "\" Price=\"" + artList.artistList[i].Price + "\"";
                            resultxml += "/>";
                        }

                        resultxml += "</root>";
                    }

                    // The business layer receives both the original object and the XML string.
                    response = objBal.SetCustomArtistPay(artList, resultxml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                response.RData = ex.Message;
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 1;

                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        #endregion
        #region "FetchWorkOrderHistory"
        /// <summary>
        /// This method helps to fetch  the details of workorder history
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <param name="TokenID"></param>
        /// <returns></returns>
        public CustomResponse<List<WorkOrderHistory>> FetchWorkOrderHistory(string WorkOrderID, string TokenID)
        {
            // On an exception this wrapper is returned unchanged, so Status stays at its default
            // and no RCode is set.
            CustomResponse<List<WorkOrderHistory>> response = new CustomResponse<List<WorkOrderHistory>>();
            try
            {
                if (CommonUtility.IsTokenValid(TokenID))
                {
                    Grid_API.DataAccessLayer.Grid_APIDataAccessLayer dal = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                    response = dal.FetchWorkOrderHistory(WorkOrderID);
                }

                else
                {
                    // A rejected token explicitly clears RData and sets Status 1 with the
                    // unauthorized text.
                    response.RData = null;
                    response.Status = 1;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // Application errors are handed to ExceptionUtility only; nothing is written to
                // the response.
                ExceptionUtility.HandleCustomApplicationException<List<WorkOrderHistory>>(ex);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }

            // Callers can distinguish a failure from an empty history only by the fields the data
            // layer fills on success.
            return response;
        }
        #endregion
        #region "AddNotesAndUpdateStatus"
        /// <summary>
        /// Update the notes with Cancelled/Hold Status
        /// </summary>
        /// <param name="notes"></param>
        /// <returns></returns>
        public CustomResponse<string> AddNotesAndUpdateStatus(WorkOrderNotes notes)
        {
            // Records a note and status change, and for cancelled or on-hold work orders first
            // builds an invoice and a customer credit for the data layer.
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer objDal = new Grid_APIDataAccessLayer();
            
            try
            {
                // strXmlResponse receives the invoice built for cancel/hold requests;
                // CustomerCredit receives the computed credit. Both stay empty for other statuses
                // or when the inner block fails early.
                string strXmlResponse = "";
                string CustomerCredit = "";
                // An invalid token returns right away, so nothing below, including the status
                // update, runs.
                if (!CommonUtility.IsTokenValid(notes.TokenID))
                {
                    response.Status = 1;
                    response.RCode = unAuthorized;
                    return response;
                }
               // Matching uses lower-cased substrings, so "Cancelled", "CANCELLED-LATE" or
               // "OnHold" all qualify; a null status throws here, outside the inner try, and ends
               // in the outer catch with Status 1.
               if (notes.WorkOrderStatus.ToLower().Contains("cancelled") || notes.WorkOrderStatus.ToLower().Contains("hold"))
                {
                    WorkOrderResponse<CustomerDetailForMail> custDetails = new WorkOrderResponse<CustomerDetailForMail>();
                    Grid_PaymentDataAccessLayer objzeroPayment = new Grid_PaymentDataAccessLayer();
                    WorkOrderResponse<List<WorkOrderViewDTO>> objorderDetails = new WorkOrderResponse<List<WorkOrderViewDTO>>();
                    Grid_APIDataAccessLayer objorderViewDetails = new Grid_APIDataAccessLayer();
                    string cancellationType = notes.CancellationType;
                    string CancellationAmount = notes.CancellationAmount;

                    // Everything in this inner try is best effort: any failure is logged and
                    // swallowed, and the status update below still runs with whatever invoice and
                    // credit were produced so far.
                    try
                    {
                        // Customer details and full work-order details are loaded separately; both
                        // feed the invoice, and an empty Data list throws at the first Data[0]
                        // access.
                        custDetails = objzeroPayment.FetchCustomerByWorkOrderId(notes.WorkOrderID, null, "CUST");
                       
                          
                        objorderDetails = objorderViewDetails.FetchWorkOrderDetails(notes.WorkOrderID, null, "VIEW");

                        PaymentGateway objPay = new PaymentGateway();
                        // Cancelled is tested first, so a status containing both words is treated
                        // as "Cancelled"; the normalised value changes only the copy used for the
                        // invoice.
                        if (notes.WorkOrderStatus.ToLower().Contains("cancelled"))
                        {
                            objorderDetails.Data[0].WorkorderInfo.WorkOrderStatus = "Cancelled";
                        }
                        else if (notes.WorkOrderStatus.ToLower().Contains("hold"))
                        {
                            objorderDetails.Data[0].WorkorderInfo.WorkOrderStatus = "OnHold";
                        }

                        // The caller's cancellation type is copied onto the invoice copy before
                        // the amount is decided.
                        objorderDetails.Data[0].CancellationType = cancellationType;
                        if (String.IsNullOrEmpty(CancellationAmount) || CancellationAmount == null)
                        {
                            // Only when no amount was supplied and the type is "LT4" is a charge
                            // derived: 35% of the work-order price, formatted to two decimals, so
                            // a price of "200" gives "70.00".
                            if (cancellationType == "LT4")
                            {
                                string CancellationAmounts = "";
                                CancellationAmounts = string.Format("{0:0.00}", Convert.ToDouble(objorderDetails.Data[0].WorkOrderObj.WorkOrderPrice) * 35 / 100);
                                objorderDetails.Data[0].CancellationAmount = CancellationAmounts;
                            }
                            else
                            {
                                // For any other type with no amount supplied, the empty or null
                                // amount is carried into the invoice as is.
                                objorderDetails.Data[0].CancellationAmount = CancellationAmount;
                            }
                        }
                        else
                        {
                            // A caller-supplied amount is used verbatim and is not reformatted.
                            objorderDetails.Data[0].CancellationAmount = CancellationAmount;
                        }
                        // The invoice is built from the customer and the adjusted work-order copy;
                        // its returned string is what the data layer stores with the note.
                        strXmlResponse = objPay.PrepareInvoicePDF(custDetails.Data, objorderDetails.Data[0]);
                        var workOrderAmountPaid = objorderDetails.Data[0].WorkOrderObj.WorkOrderAmountPaid;
                        var CorporateAmountPaid = objorderDetails.Data[0].WorkorderInfo.CorporateAmountPaid;
                        var workpriceamount = objorderDetails.Data[0].WorkOrderObj.WorkOrderPrice;
                        // The credit is computed only after the invoice, so a failure here still
                        // leaves strXmlResponse filled while CustomerCredit stays empty.
                        if (workOrderAmountPaid != "")
                        {
                            // The paid value is divided by 100 before comparison: "5000" becomes
                            // "50".
                            workOrderAmountPaid = (Convert.ToDouble(workOrderAmountPaid) / 100).ToString();
                            if (Convert.ToDouble(workOrderAmountPaid) < Convert.ToDouble(objorderDetails.Data[0].CancellationAmount))
                            {
                                CustomerCredit = Convert.ToString(Convert.ToDouble(objorderDetails.Data[0].CancellationAmount) - Convert.ToDouble(workOrderAmountPaid));
                            }
                        }
                        else if ((!String.IsNullOrEmpty(CorporateAmountPaid) && (Convert.ToDouble(CorporateAmountPaid) != Convert.ToDouble(workpriceamount)) || CorporateAmountPaid == ""))
                        {
                            // Reached when nothing is recorded as paid and the corporate amount is
                            // either empty or differs from the price; the whole cancellation
                            // amount becomes the credit. A null corporate amount matches neither
                            // test and leaves the credit empty.
                            workOrderAmountPaid = "0";
                            CustomerCredit = Convert.ToString(Convert.ToDouble(objorderDetails.Data[0].CancellationAmount));
                        }

                    }
                    catch(Exception ex)
                    {
                        // Inner failures are only logged; they never set Status or RCode and never
                        // stop the status update.
                        LogHelper.LogException(ex);
                    }
                }

                // Runs for every valid-token request, with the invoice and credit empty for
                // statuses other than cancelled or hold.
                response = objDal.AddNotesAndUpdateStatus(notes, strXmlResponse, CustomerCredit);

            }
            catch (CustomApplicationException ex)
            {
                response.Status = 1;
                response.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Failures outside the inner block, including the status update itself, set Status
                // 1 with the exception message in RCode.
                response.Status = 1;
                response.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            return response;
        }
        #endregion

    }
}
