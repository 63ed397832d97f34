/*
 * Builds invoice and agreement documents. The work-order methods fetch the customer and the work
 * order through new data-access objects and carry on only when both fetch messages equal the
 * expected success strings and a work order came back. Their data then goes to PrepareInvoicePDF
 * or PrepareInvoiceTemplate. The cancellation/on-hold variant rewrites the fetched work order in
 * memory, so the same template bills the fee instead of the shoot. The two PDF generators log a
 * failure and rethrow it wrapped in CustomApplicationException, while the other two report failure
 * through the returned response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;

namespace Grid_API.BusinessLayer
{
    public partial class PaymentGateway
    {
        /// <summary>
        /// Writes the work order's invoice (the one the mails attach) as a PDF and returns its path.
        /// </summary>
        public string GenerateWorkOrderInvoicePdf(string workOrderId, string ClientId)
        {
            // Stays empty when either fetch reports anything other than success or no work order
            // comes back, so callers get an empty string rather than an exception in those cases.
            string pdfPath = string.Empty;
            try
            {
                WorkOrderResponse<CustomerDetailForMail> cusResponse = new Grid_PaymentDataAccessLayer().FetchCustomerByWorkOrderId(workOrderId, null, "CUST");
                WorkOrderResponse<List<WorkOrderViewDTO>> workorderResponse = new Grid_APIDataAccessLayer().FetchWorkOrderDetails(workOrderId, ClientId, "VIEW");
                // Success is judged by exact message strings from the data layers, so a change to
                // those strings there makes this return an empty path. The Count check guards the
                // Data[0] read below.
                if (workorderResponse.Message == "WorkOrder details fetched succesfully" && cusResponse.Message == "Fetched Succesfully" && workorderResponse.Data.Count > 0)
                {
                    pdfPath = PrepareInvoicePDF(cusResponse.Data, workorderResponse.Data[0]);
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
                // Logged first, then rethrown with the original exception wrapped inside, so
                // callers see only this exception type.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            return pdfPath;
        }

        /// <summary>
        /// Invoice for a cancelled or on-hold shoot: as GetWorkOrderInvoiceHtml, but billed for the
        /// cancellation / on-hold fee instead of the shoot price.
        /// </summary>
        public WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderCancellOnHoldInvoiceHtml(string workOrderId, string ClientId)
        {
            WorkOrderResponse<AgentPayementInvoiceDTO> response = new WorkOrderResponse<AgentPayementInvoiceDTO>();
            AgentPayementInvoiceDTO resObj = new AgentPayementInvoiceDTO();
            try
            {
                WorkOrderResponse<CustomerDetailForMail> cusResponse = new Grid_PaymentDataAccessLayer().FetchCustomerByWorkOrderId(workOrderId, null, "CUST");
                // The customer is attached even if the work-order fetch then fails, so a response
                // can carry customer details without any invoice HTML.
                if (cusResponse.Message == "Fetched Succesfully")
                {
                    resObj.customerDTO = cusResponse.Data;
                }
                WorkOrderResponse<List<WorkOrderViewDTO>> workorderResponse = new Grid_APIDataAccessLayer().FetchWorkOrderDetails(workOrderId, ClientId, "VIEW");
                if (workorderResponse.Message == "WorkOrder details fetched succesfully" && cusResponse.Message == "Fetched Succesfully" && workorderResponse.Data.Count > 0)
                {
                    WorkOrderViewDTO workOrder = workorderResponse.Data[0];
                    // Example: a status of "On Hold" lowercases to "on hold", contains "hold" and
                    // gives "On hold fee". A null status, or one without "hold" such as
                    // "Cancelled", gives "Cancellation fee".
                    string feeName = workOrder.WorkorderInfo.WorkOrderStatus != null && workOrder.WorkorderInfo.WorkOrderStatus.ToLower().Contains("hold") ? "On hold fee" : "Cancellation fee";
                    // The fetched work order is rewritten so the template bills one package line
                    // priced at CancellationAmount: the products are cleared and the order price
                    // is replaced with the same amount.
                    workOrder.PackageObj = new AreaPackageDTO { PackageName = feeName, Price = workOrder.CancellationAmount };
                    workOrder.ProductList = null;
                    workOrder.WorkOrderObj.WorkOrderPrice = workOrder.CancellationAmount;
                    // The invoice is rendered with the fee's paid flag instead of the shoot's.
                    workOrder.WorkorderInfo.IsAgentPayed = workOrder.WorkorderInfo.IsCancellationOrOnHoldFeesPaid;
                    resObj.InvoiceHtml = PrepareInvoiceTemplate(cusResponse.Data, workOrder);
                    resObj.WorkorderPrice = workOrder.CancellationAmount;
                    resObj.WorkorderTitle = workOrder.WorkorderInfo.WorkOrderName;
                    resObj.IsAgentPayed = workOrder.WorkorderInfo.IsCancellationOrOnHoldFeesPaid;
                }
                // Success is reported even when nothing matched; resObj then holds at most the
                // customer and no InvoiceHtml.
                response.Data = resObj;
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                // Failures are not rethrown: the exception text goes to Message and Data stays
                // null.
                response.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Mails the agent the payment link with the invoice PDF attached.
        /// </summary>
        public WorkOrderResponse<string> SendPaymetMailToAgent(WorkOrder_Payment workOrderObj)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                WorkOrderResponse<CustomerDetailForMail> cusResponse = new Grid_PaymentDataAccessLayer().FetchCustomerByWorkOrderId(workOrderObj.WorkOrderId, null, "CUST");
                WorkOrderResponse<List<WorkOrderViewDTO>> workorderResponse = new Grid_APIDataAccessLayer().FetchWorkOrderDetails(workOrderObj.WorkOrderId, workOrderObj.ClientId, "VIEW");
                if (workorderResponse.Message == "WorkOrder details fetched succesfully" && cusResponse.Message == "Fetched Succesfully" && workorderResponse.Data.Count > 0)
                {
                    // The PDF is written first so its path can be handed to the mail as the
                    // attachment.
                    string pdfPath = PrepareInvoicePDF(cusResponse.Data, workorderResponse.Data[0]);
                    SendMailToAgentForPayement(cusResponse.Data, workorderResponse.Data[0], pdfPath);
                    // Data is a status code: "0" when the mail was sent, and "1" when no details
                    // were found or an exception was caught. Message tells these cases apart.
                    response.Data = "0";
                    response.Message = "Mail has been sent to agent";
                }
                else
                {
                    response.Data = "1";
                    response.Message = "No detail found";
                }
            }
            catch (Exception ex)
            {
                response.Data = "1";
                response.Message = "Exception in sending mail";
                ExceptionUtility.LogException(ex);
            }
            return response;
        }

        /// <summary>
        /// Writes the ambassador's stored agreement as a PDF, under the name RequestForBrandAmbassador
        /// gives it, and returns its file name in the PDFs folder, as ExportDigitalFlyerPDF does.
        /// </summary>
        public string GenerateAmbassadorAgreementPdf(string userId, string ClientId)
        {
            string pdfPath = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridDataAccess = new Grid_APIDataAccessLayer();
                CustomResponse<BrandAmbassador> ambassador = gridDataAccess.FetchBrandAmbassadorByID(userId);
                // Without an ambassador record the empty string is returned.
                if (ambassador.RData != null)
                {
                    string agreement = ambassador.RData.Agreement;
                    // The agreement is copied to a local because it is passed by ref, so any
                    // change the converter makes to it is not written back to the record. Example:
                    // user name agent1 and id ABC123 give the base name
                    // Ambassador_Agreement_agent1_abc123, and only the file name of the returned
                    // path is kept.
                    pdfPath = Path.GetFileName(gridDataAccess.ConvertHtmlContentToPdf(ref agreement, "Ambassador_Agreement_" + ambassador.RData.UserName + "_" + userId.ToLower()));
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            return pdfPath;
        }
    }
}
