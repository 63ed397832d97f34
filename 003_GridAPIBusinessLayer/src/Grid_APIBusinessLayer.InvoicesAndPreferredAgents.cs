/*
 * Business-layer entry points for invoices, preferred-agent signup, discount codes, compensation
 * settings and area assignments pass requests to a newly created Grid_APIDataAccessLayer and hand
 * back its response. Most of them share one shape. A fresh response object is made before the try
 * block and is replaced by the data layer's return value on success. If the call throws, that
 * fresh object is kept, its Status is set to 1 and the exception message goes into RCode, and also
 * into RData when the payload type is string. The two AddUpdate methods first call
 * UserManagementDataAccessLayer and then the Grid_API data layer, and they rethrow failures
 * instead of filling a response. No fields are read or written, and the data-layer objects are
 * created per call.
 */
using System;
using System.Collections.Generic;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;

namespace Grid_API.BusinessLayer
{
    public partial class Grid_APIBusinessLayer
    {
        /// <summary>
        /// Passes userID and invoiceNo unchanged to the data layer's AcceptInvoice. On success,
        /// whatever Status, RCode and RData that call sets reach the caller as they are, because
        /// this method adds nothing to a successful response.
        /// </summary>
        public CustomResponse<string> AcceptInvoice(string userID, string invoiceNo)
        {
            // Created before the try so that a throw from the data layer still leaves an object to
            // fill and return. On success this instance is discarded in favour of the one the data
            // layer returns.
            CustomResponse<string> result = new CustomResponse<string>();
            // A new data-layer instance is made for each call, so no state carries over between
            // requests through this object.
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                // The assignment happens only if AcceptInvoice returns. If it throws, result is
                // still the empty instance from above, and the catch blocks fill that one.
                result = gridApiLayer.AcceptInvoice(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                // For example, if the data layer throws a CustomApplicationException with message
                // "M", the caller gets RData "M", RCode "M" and Status 1. Because RData also holds
                // the message here, a caller must check Status before treating RData as a real
                // answer.
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                // The exception goes to the shared handler typed to the string payload. This
                // method itself does not rethrow, so the caller receives the filled response, not
                // an exception.
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                // Any exception type other than CustomApplicationException lands here. It is
                // filled in the same way but is sent to LogException, not to the custom handler.
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Forwards the discounts twice, as the typed ListBrokerageAgentDiscount and as an XML
        /// string. Both go through unchanged, and nothing here checks that they describe the same
        /// rows.
        /// </summary>
        public CustomResponse<string> AddCustomerDiscounts(ListBrokerageAgentDiscount custDiscounts, string discountsXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                // On failure the response carries the exception message in both RData and RCode
                // with Status 1, the same as in AcceptInvoice.
                result = gridApiLayer.AddCustomerDiscounts(custDiscounts, discountsXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Records a page visitor against a work order together with contact details. userID,
        /// workorderID, emailAddress and phoneNumber are forwarded without any checks here, whether
        /// empty or null.
        /// </summary>
        public CustomResponse<string> AddWebPageVisitor(string userID, string workorderID, string emailAddress, string phoneNumber)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AddWebPageVisitor(userID, workorderID, emailAddress, phoneNumber);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Admin counterpart to AcceptInvoice: it takes the same two arguments but calls the data
        /// layer's ApproveInvoiceByAdmin, so any difference in behaviour lies there.
        /// </summary>
        public CustomResponse<string> ApproveInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.ApproveInvoiceByAdmin(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Links the customer to the areas listed in areaXml. The XML string is passed through
        /// without parsing, so a malformed document can only fail inside the data layer, and that
        /// failure comes back as Status 1 with the message.
        /// </summary>
        public CustomResponse<string> AssociateAgentToArea(CustomerDTO customer, string areaXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AssociateAgentToArea(customer, areaXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Same shape as AssociateAgentToArea, but for an EditorsDTO and the data layer's
        /// AssociateEditorToArea.
        /// </summary>
        public CustomResponse<string> AssociateEditorToArea(EditorsDTO editor, string areaXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AssociateEditorToArea(editor, areaXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Same shape as AssociateAgentToArea, but for a SalesAssociateDTO and the data layer's
        /// AssociateSalesAssociateToArea.
        /// </summary>
        public CustomResponse<string> AssociateSalesAssociateToArea(SalesAssociateDTO saleAssociate, string areaXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AssociateSalesAssociateToArea(saleAssociate, areaXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Cancels a preferred-agent signup identified by userID and token. Like the two
        /// CompleteSignup calls, it forwards the token unchanged and does no checking of its own.
        /// </summary>
        public CustomResponse<string> CancelSignupPreferredAgent(string userID, string token)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CancelSignupPreferredAgent(userID, token);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// First completion step of a preferred-agent signup. It shares userID and token with
        /// CancelSignupPreferredAgent and CompleteSignup2PreferredAgent.
        /// </summary>
        public CustomResponse<string> CompleteSignup1PreferredAgent(string userID, string token)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CompleteSignup1PreferredAgent(userID, token);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Second completion step. It also forwards hearFrom and the list of friend emails; the
        /// list is passed as is, so a null or empty list reaches the data layer unchanged.
        /// </summary>
        public CustomResponse<string> CompleteSignup2PreferredAgent(string userID, string token, string hearFrom, List<string> friendEmails)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CompleteSignup2PreferredAgent(userID, token, hearFrom, friendEmails);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Creates invoices for one user with no date range. CreateInvoices2 and CreateInvoices3
        /// take a start and an end date.
        /// </summary>
        public CustomResponse<string> CreateInvoices(string userID)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CreateInvoices(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// startDate and endDate stay strings and are not parsed here, so their format and order
        /// are checked, if at all, only by the data layer's CreateInvoices2.
        /// </summary>
        public CustomResponse<string> CreateInvoices2(string userID, string startDate, string endDate)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CreateInvoices2(userID, startDate, endDate);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Takes the same arguments as CreateInvoices2 but calls the data layer's CreateInvoices3.
        /// The two are separate data-layer methods, and this layer does not choose between them.
        /// </summary>
        public CustomResponse<string> CreateInvoices3(string userID, string startDate, string endDate)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.CreateInvoices3(userID, startDate, endDate);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Deletes a brokerage house by id only. The id string is forwarded without a check for
        /// empty or null.
        /// </summary>
        public CustomResponse<string> DeleteBrokerageHouse(string brokerageId)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.DeleteBrokerageHouse(brokerageId);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Admin delete of one invoice. UndeleteInvoiceByAdmin takes the same userID and invoiceNo
        /// pair and calls its own data-layer method.
        /// </summary>
        public CustomResponse<string> DeleteInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.DeleteInvoiceByAdmin(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Saves changes to an existing discount code passed in as a whole object. The string
        /// response carries the data layer's answer, or the exception message on failure.
        /// </summary>
        public CustomResponse<string> EditPreferredAgentDiscountCode(PreferredAgentDiscountCode discountCode)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.EditPreferredAgentDiscountCode(discountCode);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Sends raw HTML and QR-code content to the data layer's ExportDigitalFlyerPDF. The string
        /// result on success is whatever that call puts in the response; on failure RData holds the
        /// exception message instead.
        /// </summary>
        public CustomResponse<string> ExportDigitalFlyerPDF(string html, string qrcodeContent)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.ExportDigitalFlyerPDF(html, qrcodeContent);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns one agent as a CustomerDTO. Because the payload is not a string, the catch
        /// blocks below set only Status and RCode.
        /// </summary>
        public CustomResponse<CustomerDTO> FetchAgentByID(string userID)
        {
            // On failure this instance is the one returned, so RData keeps whatever a new
            // CustomResponse<CustomerDTO> starts with.
            CustomResponse<CustomerDTO> result = new CustomResponse<CustomerDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchAgentByID(userID);
            }
            catch (CustomApplicationException custom)
            {
                // The message cannot go into RData, whose type is CustomerDTO, so RCode is the
                // only place the caller finds it.
                result.Status = 1;
                result.RCode = custom.Message;
                // The handler is typed to CustomerDTO here to match the response's payload type.
                ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Takes no arguments and returns every digital flyer the data layer gives back. On failure
        /// the list payload is left as the new response had it, with Status 1 and the message in
        /// RCode.
        /// </summary>
        public CustomResponse<List<PreferredAgentDigitalFlyer>> FetchDigitalFlyers()
        {
            CustomResponse<List<PreferredAgentDigitalFlyer>> result = new CustomResponse<List<PreferredAgentDigitalFlyer>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchDigitalFlyers();
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<PreferredAgentDigitalFlyer>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Same shape as FetchAgentByID, returning an EditorsDTO from the data layer's
        /// FetchEditorByID.
        /// </summary>
        public CustomResponse<EditorsDTO> FetchEditorByID(string userID)
        {
            CustomResponse<EditorsDTO> result = new CustomResponse<EditorsDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchEditorByID(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<EditorsDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the detail of one invoice for a user. This is the same InvoiceDetailDTO type
        /// that SaveInvoiceDetail and the two reject methods take as input.
        /// </summary>
        public CustomResponse<InvoiceDetailDTO> FetchInvoiceDetail(string userID, string invoiceNo)
        {
            CustomResponse<InvoiceDetailDTO> result = new CustomResponse<InvoiceDetailDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchInvoiceDetail(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<InvoiceDetailDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Lists invoices filtered by statusID and ordered by sortColumn, with searchObj passed
        /// along. None of the three is checked here, so an unknown status or column is handled only
        /// by the data layer.
        /// </summary>
        public CustomResponse<List<InvoiceDTO>> FetchInvoices(string userID, string statusID, string sortColumn, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<InvoiceDTO>> result = new CustomResponse<List<InvoiceDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchInvoices(userID, statusID, sortColumn, searchObj);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<InvoiceDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Although it fetches, this returns a string payload. On failure, therefore, RData is also
        /// set to the exception message, and the caller must read Status to tell that message apart
        /// from a real status result.
        /// </summary>
        public CustomResponse<string> FetchInvoiceStatus(string userID, SearchByQueryDTO searchObj)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchInvoiceStatus(userID, searchObj);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the preferred-agent lead report using its own search type,
        /// PreferredAgentLeadSearchByQueryDTO, not the shared SearchByQueryDTO.
        /// </summary>
        public CustomResponse<List<PreferredAgentLead>> FetchLeadReport(string userID, PreferredAgentLeadSearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentLead>> result = new CustomResponse<List<PreferredAgentLead>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchLeadReport(userID, searchObj);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<PreferredAgentLead>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Reads package compensation for an area and artist pair. SetPackageCompensation writes a
        /// list of the same DTO type for the same pair plus a userID.
        /// </summary>
        public CustomResponse<List<PackageCompensationDTO>> FetchPackageCompensation(string areaID, string artistID)
        {
            CustomResponse<List<PackageCompensationDTO>> result = new CustomResponse<List<PackageCompensationDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPackageCompensation(areaID, artistID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<PackageCompensationDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Pages or filters discount codes with the shared SearchByQueryDTO. On failure the list
        /// payload is not touched.
        /// </summary>
        public CustomResponse<List<PreferredAgentDiscountCode>> FetchPreferredAgentDiscountCodes(SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentDiscountCode>> result = new CustomResponse<List<PreferredAgentDiscountCode>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPreferredAgentDiscountCodes(searchObj);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<PreferredAgentDiscountCode>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Looks up one discount code by its code string. Whether an unknown code comes back as
        /// null data or as a status is decided in the data layer; this method only passes the
        /// response on.
        /// </summary>
        public CustomResponse<PreferredAgentDiscountCode> FetchPreferredAgentDiscountInfoForCode(string code)
        {
            CustomResponse<PreferredAgentDiscountCode> result = new CustomResponse<PreferredAgentDiscountCode>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPreferredAgentDiscountInfoForCode(code);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<PreferredAgentDiscountCode>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetches the preferred agent for a user, with a nickname passed alongside.
        /// UpdatePreferredAgentNickname writes that same nickname value.
        /// </summary>
        public CustomResponse<PreferredAgent> FetchPreferredAgentForUser(string userID, string nickname)
        {
            CustomResponse<PreferredAgent> result = new CustomResponse<PreferredAgent>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPreferredAgentForUser(userID, nickname);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<PreferredAgent>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetches preferred-agent information keyed by both a client id and a preferred-agent id,
        /// forwarded in that order.
        /// </summary>
        public CustomResponse<PreferredAgentInfo> FetchPreferredAgentInfo(string clientID, string paID)
        {
            CustomResponse<PreferredAgentInfo> result = new CustomResponse<PreferredAgentInfo>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPreferredAgentInfo(clientID, paID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<PreferredAgentInfo>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Product counterpart to FetchPackageCompensation. It takes the same area and artist pair
        /// and returns ProductCompensationDTO rows.
        /// </summary>
        public CustomResponse<List<ProductCompensationDTO>> FetchProductCompensation(string areaID, string artistID)
        {
            CustomResponse<List<ProductCompensationDTO>> result = new CustomResponse<List<ProductCompensationDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchProductCompensation(areaID, artistID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ProductCompensationDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Same shape as FetchAgentByID, returning a SalesAssociateDTO from FetchSaleAssociateByID.
        /// </summary>
        public CustomResponse<SalesAssociateDTO> FetchSaleAssociateByID(string userID)
        {
            CustomResponse<SalesAssociateDTO> result = new CustomResponse<SalesAssociateDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchSaleAssociateByID(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<SalesAssociateDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Takes no arguments and returns the sales-person list. On failure, Status 1 and the
        /// message in RCode are the only signals.
        /// </summary>
        public CustomResponse<List<PreferredAgentSalesPerson>> FetchSalesPersons()
        {
            CustomResponse<List<PreferredAgentSalesPerson>> result = new CustomResponse<List<PreferredAgentSalesPerson>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchSalesPersons();
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<PreferredAgentSalesPerson>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Stores one customer survey object as given. Because the payload is a string, a failure
        /// message appears in RData as well as RCode.
        /// </summary>
        public CustomResponse<string> InsertCustomerSurvey(CustomerSurvey CustomerSurveyAction)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.InsertCustomerSurvey(CustomerSurveyAction);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Rejects an invoice, sending the edited detail and a free-text reason along with it.
        /// RejectInvoiceByAdmin has the identical signature but calls its own data-layer method.
        /// </summary>
        public CustomResponse<string> RejectInvoice(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.RejectInvoice(userID, invoiceNo, invoiceDetails, rejectDescription);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Admin form of RejectInvoice. It forwards the same four arguments to
        /// RejectInvoiceByAdmin.
        /// </summary>
        public CustomResponse<string> RejectInvoiceByAdmin(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.RejectInvoiceByAdmin(userID, invoiceNo, invoiceDetails, rejectDescription);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Saves invoice detail without changing its status through this call. Accept, reject, send
        /// and the admin methods are separate calls.
        /// </summary>
        public CustomResponse<string> SaveInvoiceDetail(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SaveInvoiceDetail(userID, invoiceNo, invoiceDetails);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Saves four lead-setting flags for one user. Each bool is forwarded as is, so a caller
        /// must pass all four even when changing only one.
        /// </summary>
        public CustomResponse<string> SaveLightBoxLeadSetting(string userID, bool brandedWebPage, bool preferredAgentPage, bool isForced, bool leadNotification)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SaveLightBoxLeadSetting(userID, brandedWebPage, preferredAgentPage, isForced, leadNotification);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Sends one invoice. SendInvoices, below, takes only a userID and calls a separate
        /// data-layer method.
        /// </summary>
        public CustomResponse<string> SendInvoice(string userID, string invoiceNo)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SendInvoice(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Takes only a userID, with no invoice number, and calls the data layer's SendInvoices.
        /// Which invoices it covers is decided there.
        /// </summary>
        public CustomResponse<string> SendInvoices(string userID)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SendInvoices(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Like AddCustomerDiscounts, it sends the list both typed and as XML. The two arguments
        /// are forwarded side by side without being compared.
        /// </summary>
        public CustomResponse<string> SetCustomArtistPay(ListCustomArtistPay artList, string artistPayXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetCustomArtistPay(artList, artistPayXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Sends region-package compensation defaults both as the typed list and as XML to
        /// SetDefaultCompensationForUsers.
        /// </summary>
        public CustomResponse<string> SetDefaultCompensationForUsers(ListRegionPackageCompensation rpComp, string regionPackageXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetDefaultCompensationForUsers(rpComp, regionPackageXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Sets package compensation defaults from the typed list plus its XML form.
        /// SetPackageCompensation, below, instead takes a per-user list for one area and artist.
        /// </summary>
        public CustomResponse<string> SetDefaultPackageCompensation(ListPackageCompensation packComp, string packageXml)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetDefaultPackageCompensation(packComp, packageXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Writes package compensation for one user, area and artist. The list goes through
        /// unchanged, so an empty list reaches the data layer as empty.
        /// </summary>
        public CustomResponse<string> SetPackageCompensation(string userID, string areaID, string artistID, List<PackageCompensationDTO> packageComp)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetPackageCompensation(userID, areaID, artistID, packageComp);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Admin step that marks an invoice as paid. It uses the same userID and invoiceNo pair as
        /// the other admin invoice calls.
        /// </summary>
        public CustomResponse<string> SetPaidInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetPaidInvoiceByAdmin(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Product counterpart to SetPackageCompensation, taking the same user, area and artist
        /// keys.
        /// </summary>
        public CustomResponse<string> SetProductCompensation(string userID, string areaID, string artistID, List<ProductCompensationDTO> productComp)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.SetProductCompensation(userID, areaID, artistID, productComp);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Starts a preferred-agent signup. It forwards type, codeID, the current URL and hearFrom;
        /// the returned string response is what the caller gets, since this method does not read
        /// it.
        /// </summary>
        public CustomResponse<string> StartSignupPreferredAgent(string userID, string type, string codeID, string curURL, string hearFrom)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.StartSignupPreferredAgent(userID, type, codeID, curURL, hearFrom);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Reverses DeleteInvoiceByAdmin through the data layer's UndeleteInvoiceByAdmin, using the
        /// same arguments.
        /// </summary>
        public CustomResponse<string> UndeleteInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.UndeleteInvoiceByAdmin(userID, invoiceNo);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Writes a new nickname for the user. It is not checked here, so an empty or duplicate
        /// nickname is accepted or rejected only by the data layer.
        /// </summary>
        public CustomResponse<string> UpdatePreferredAgentNickname(string userID, string nickname)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.UpdatePreferredAgentNickname(userID, nickname);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }


        /// <summary>
        /// Saves the work order basicWorkOrderInfo.WorkOrderId names and makes its calendar entries, as AddWorkOrder does.
        /// </summary>
        public WorkOrderResponse<string> EditWorkOrder(AddWorkOrderDTO workOrderObj)
        {
            // Passes true as AddWorkOrder's second argument and returns that call's response
            // unchanged, so any error handling is whatever AddWorkOrder does.
            return AddWorkOrder(workOrderObj, true);
        }

        /// <summary>
        /// Add: creates the user, then the sales associate row. Edit: updates the user, then saves the row again.
        /// </summary>
        public WorkOrderResponse<SalesAssociateDTO> AddUpdateSalesAssociate(SalesAssociateDTO saleAssociate, string operationType)
        {
            // Returned as is when operationType is neither "Add" nor "Edit", or when the Add path
            // gets no UserData back. In those cases no Message is set.
            WorkOrderResponse<SalesAssociateDTO> result = new WorkOrderResponse<SalesAssociateDTO>();
            // The user store takes the person's user fields.
            UserDTO user = new UserDTO { UserID = saleAssociate.UserID, FirstName = saleAssociate.FirstName, DisplayName = saleAssociate.DisplayName, EmailID = saleAssociate.EmailID, UserType = saleAssociate.UserType, UserPhoto = saleAssociate.UserPhoto, CreatedBy = saleAssociate.CreatedBy, TokenID = saleAssociate.TokenID };
            // Only CustomApplicationException is caught below. Any other exception from either
            // data layer leaves this method uncaught and reaches the caller.
            try
            {
                // The test is exact and case-sensitive. For example, "add" or "Add " matches
                // neither branch, and the empty result is returned.
                if (operationType == "Add")
                {
                    // The user record is created first, because the sales associate row needs the
                    // UserID the user store assigns.
                    UserResponse<UserDTO> userResult = new UserManagementDataAccessLayer().AddUserInformation(user);
                    // If UserData is null, no sales associate row is written, and the caller
                    // cannot tell this from an unknown operationType except by the empty result.
                    if (userResult.UserData != null)
                    {
                        // This writes the new id into the caller's own DTO, so after the call the
                        // passed-in object carries the generated UserID.
                        saleAssociate.UserID = userResult.UserData.UserID;
                        // The data layer's response replaces result entirely, so whatever
                        // AddSalesAssociate returns is what the caller sees.
                        result = new Grid_APIDataAccessLayer().AddSalesAssociate(saleAssociate);
                    }
                }
                else if (operationType == "Edit")
                {
                    // The update's message is stored first so that it is returned as is if the
                    // success check below fails.
                    result.Message = new UserManagementDataAccessLayer().UpdateUserInformation(user);
                    // The check is an exact string match. Any other text, including one that
                    // differs only in case or punctuation, skips the row save and comes back in
                    // Message.
                    if (result.Message == "User Updated Successfully")
                    {
                        // The Edit path also calls AddSalesAssociate. Replacing result discards
                        // the "User Updated Successfully" message, and the returned Message is
                        // whatever this call sets.
                        result = new Grid_APIDataAccessLayer().AddSalesAssociate(saleAssociate);
                    }
                }
            }
            catch (CustomApplicationException custApp)
            {
                // Wraps the caught exception in a new one with message "SQLException",
                // IsApplicationError true and IsHandled false, passing the original to its
                // constructor. The caller must catch it, because no response is returned.
                throw new CustomApplicationException("SQLException", custApp) { IsApplicationError = true, IsHandled = false };
            }
            return result;
        }

        /// <summary>
        /// Add: creates the user, then the editor row. Edit: updates the user, then saves the row again.
        /// </summary>
        public WorkOrderResponse<EditorsDTO> AddUpdateEditors(EditorsDTO editor, string operationType)
        {
            // Same rules as in AddUpdateSalesAssociate: the result is returned empty for an
            // unmatched operationType or when the Add path gets no UserData.
            WorkOrderResponse<EditorsDTO> result = new WorkOrderResponse<EditorsDTO>();
            // The user store takes the person's user fields.
            UserDTO user = new UserDTO { UserID = editor.UserID, FirstName = editor.FirstName, DisplayName = editor.DisplayName, EmailID = editor.EmailID, UserType = editor.UserType, UserPhoto = editor.UserPhoto, CreatedBy = editor.CreatedBy, TokenID = editor.TokenID };
            // Only CustomApplicationException is caught. Other exceptions propagate.
            try
            {
                // The comparison is exact and case-sensitive, as in AddUpdateSalesAssociate.
                if (operationType == "Add")
                {
                    // The user is created first so the editor row can use the UserID assigned by
                    // the user store.
                    UserResponse<UserDTO> userResult = new UserManagementDataAccessLayer().AddUserInformation(user);
                    // A null UserData stops the Add path before any editor row is written.
                    if (userResult.UserData != null)
                    {
                        // The caller's EditorsDTO is changed in place to hold the new UserID.
                        editor.UserID = userResult.UserData.UserID;
                        // The data layer's response becomes the method's whole result.
                        result = new Grid_APIDataAccessLayer().AddEditors(editor);
                    }
                }
                else if (operationType == "Edit")
                {
                    // Kept in Message so that a failed update is reported with the user store's
                    // own text.
                    result.Message = new UserManagementDataAccessLayer().UpdateUserInformation(user);
                    // The text must equal "User Updated Successfully" exactly for the editor row
                    // to be saved.
                    if (result.Message == "User Updated Successfully")
                    {
                        // Saving again through AddEditors replaces result, so the update message
                        // no longer appears in the response.
                        result = new Grid_APIDataAccessLayer().AddEditors(editor);
                    }
                }
            }
            catch (CustomApplicationException custApp)
            {
                // Rethrown wrapped, with the same message and flags as in AddUpdateSalesAssociate,
                // instead of being turned into a response.
                throw new CustomApplicationException("SQLException", custApp) { IsApplicationError = true, IsHandled = false };
            }
            return result;
        }

        /// <summary>
        /// Saves a new code; the data layer checks it as the edit does and answers with the procedure's result.
        /// </summary>
        public CustomResponse<PreferredAgentDiscountCode> AddPreferredAgentDiscountCode(PreferredAgentDiscountCode discountCode)
        {
            // Returned only if the data layer throws, carrying Status 1 and the message in RCode.
            // Its PreferredAgentDiscountCode payload is left as a new response has it.
            CustomResponse<PreferredAgentDiscountCode> result = new CustomResponse<PreferredAgentDiscountCode>();
            try
            {
                // The data-layer object is created inline; the response it returns replaces result
                // entirely.
                result = new Grid_APIDataAccessLayer().AddPreferredAgentDiscountCode(discountCode);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                // The handler is typed to PreferredAgentDiscountCode to match the payload; as in
                // the other wrappers, this method itself does not rethrow.
                ExceptionUtility.HandleCustomApplicationException<PreferredAgentDiscountCode>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                // An unexpected exception is reported the same way and sent to LogException
                // instead of the custom handler.
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Pages through the customers with their sales associates.
        /// </summary>
        public WorkOrderResponse<List<CustomerSalesAssociateInfo>> FetchCustSaleInfo(SearchByQueryDTO customerSearchObj)
        {
            // WorkOrderResponse is used here instead of CustomResponse. On failure only Message is
            // set, with no Status code, so callers tell success from failure by other means.
            WorkOrderResponse<List<CustomerSalesAssociateInfo>> result = new WorkOrderResponse<List<CustomerSalesAssociateInfo>>();
            try
            {
                // On success the data layer's response, including its Message, replaces the empty
                // one.
                result = new Grid_APIDataAccessLayer().FetchCustSaleInfo(customerSearchObj);
            }
            catch (CustomApplicationException custom)
            {
                // The exception text goes into Message, the only error field this response type
                // gets in this method.
                result.Message = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CustomerSalesAssociateInfo>>(custom);
            }
            catch (Exception ex)
            {
                // Other exception types are also reported through Message and sent to
                // LogException.
                result.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Writes a message sent by the mobile app to the error log.
        /// </summary>
        public CustomResponse<string> LogExceptionFromMobile(string message)
        {
            // No try block wraps this method, so an exception from WriteErrorLog propagates to the
            // caller instead of becoming a response.
            CustomResponse<string> result = new CustomResponse<string>();
            // The message is written as given, with no length or content checks. A null or empty
            // message is passed straight to the log helper.
            LogHelper.WriteErrorLog(message);
            // RData and RCode both read "Success" whenever the log write returns; Status is never
            // set here, so it keeps the value a new response starts with.
            result.RData = "Success";
            result.RCode = "Success";
            return result;
        }
    }
}
