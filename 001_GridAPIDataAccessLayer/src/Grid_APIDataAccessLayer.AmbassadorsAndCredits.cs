/*
 * Handles data access for brand ambassadors, work order confirmation and completion, reports,
 * credits and refunds. Each method builds a stored-procedure command and turns the result into a
 * response object. Writes fill a ProcCommand with parameters and pass it with a procedure name to
 * AddUpdateProc. They shape the outcome with RCodeResponse, converting it by ToResponseDTO or
 * ToWorkOrderResponse where the return type differs. Reads pass a command to FetchProc, copy
 * Status and RCode, and map the rows of FirstTable into DTOs. Methods with a try block rethrow any
 * exception as the one GenericException returns, so GUID, decimal and date parse errors surface
 * the same way as database errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Grid_API.DTO;

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// The data side of the service operations that no written method served: brand ambassadors,
    /// work order confirmation and completion, credits and refunds.
    /// </summary>
    public partial class Grid_APIDataAccessLayer
    {
        #region Brand Ambassador

        /// <summary>
        /// The three earning reports here differ only in the procedure they name. Paging and
        /// filters come from searchObj through ReportCommand, and FetchAmbassadorEarnings maps the
        /// rows.
        /// </summary>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorPaymentReport(SearchByQueryDTO searchObj)
        {
            return FetchAmbassadorEarnings("Proc_Grid_BrandAmbassador_FetchPaymentReport", searchObj);
        }

        public CustomResponse<List<BrandAmbassadorEarning>> FetchAgentsSignedByBrandAmbassador(SearchByQueryDTO searchObj)
        {
            return FetchAmbassadorEarnings("Proc_Grid_BrandAmbassador_FetchSignedAgents", searchObj);
        }

        public CustomResponse<List<BrandAmbassadorEarning>> FetchAgentListingsSignedByBrandAmbassador(SearchByQueryDTO searchObj)
        {
            return FetchAmbassadorEarnings("Proc_Grid_BrandAmbassador_FetchSignedAgentListings", searchObj);
        }

        /// <summary>
        /// Reads only the first row of the first table. With no rows, RData is still a new
        /// BrandAmbassadorSummary with its amounts unset, so callers get an object, not null.
        /// </summary>
        public CustomResponse<BrandAmbassadorSummary> FetchBrandAmbassadorSummaryReport(SearchByQueryDTO searchObj)
        {
            CustomResponse<BrandAmbassadorSummary> response = new CustomResponse<BrandAmbassadorSummary>();
            try
            {
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_BrandAmbassador_FetchSummaryReport", ReportCommand(searchObj));
                response.Status = result.Status;
                response.RCode = result.RCode;
                response.RData = new BrandAmbassadorSummary();
                DataTable table = FirstTable(result);
                if (table.Rows.Count > 0)
                {
                    // The totals, formatted as the earning rows format their Amount.
                    DataRow row = table.Rows[0];
                    response.RData.Amount = string.Format("{0:0.00}", Convert.ToDouble(row["Amount"].ToString()));
                    response.RData.AgentDueAmount = string.Format("{0:0.00}", Convert.ToDouble(row["AgentDueAmount"].ToString()));
                    response.RData.ArtistDueAmount = string.Format("{0:0.00}", Convert.ToDouble(row["ArtistDueAmount"].ToString()));
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Sets how the ambassador is paid: paymentType and the PayPal address emailId, as RequestForBrandAmbassador stores them.
        /// </summary>
        public CustomResponse<string> BrandAmbassadorPaymentMethod(string userID, string emailId, string operationType, int paymentType)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Guid.Parse throws on a null or malformed userID before the database is reached,
                // and the catch below rethrows that exception.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = Guid.Parse(userID), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paypalEmail", Value = emailId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "operationType", Value = operationType, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paymentTypeId", Value = paymentType, DbType = DbType.Int32 });
                return RCodeResponse(AddUpdateProc("Proc_Grid_BrandAmbassador_PaymentMethod", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// The ambassador of the user, as FetchBrandAmbassador lists it: an approved one, else one
        /// still waiting for approval. RData stays null when the user is neither.
        /// </summary>
        public CustomResponse<BrandAmbassador> FetchBrandAmbassadorByID(string userID)
        {
            // A page size and page number of 1 ask for a single row, and the same searchObj serves
            // both lookups. There is no try block here, so exceptions from FetchBrandAmbassador
            // reach the caller unchanged.
            SearchByQueryDTO searchObj = new SearchByQueryDTO { UserId = userID, Pagesize = "1", PageNumber = "1" };
            // The lookup with true runs first and wins whenever it yields a row. The lookup with
            // false runs only when RData is null or empty, so a user found by both gets the first
            // result.
            CustomResponse<List<BrandAmbassador>> ambassadors = FetchBrandAmbassador(searchObj, true);
            if (ambassadors.RData == null || ambassadors.RData.Count == 0)
            {
                ambassadors = FetchBrandAmbassador(searchObj, false);
            }
            CustomResponse<BrandAmbassador> response = new CustomResponse<BrandAmbassador>();
            // Status and RCode come from whichever lookup ran last, so an empty first lookup
            // reports the second's outcome.
            response.Status = ambassadors.Status;
            response.RCode = ambassadors.RCode;
            if (ambassadors.RData != null && ambassadors.RData.Count > 0)
            {
                response.RData = ambassadors.RData[0];
            }
            return response;
        }

        /// <summary>
        /// Sends the ambassador's id parsed as a GUID, along with the user name, email, PayPal
        /// address and active flag. It returns the RCode result reshaped into a WorkOrderResponse
        /// by ToWorkOrderResponse.
        /// </summary>
        public WorkOrderResponse<string> UpdateBrandAmbassador(BrandAmbassador ambassador)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(ambassador.UserId), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userName", Value = ambassador.UserName, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "email", Value = ambassador.Email, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paypalEmail", Value = ambassador.PaypalEmail, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isActive", Value = ambassador.IsActive, DbType = DbType.Boolean });
                return ToWorkOrderResponse(RCodeResponse(AddUpdateProc("Proc_Grid_BrandAmbassador_Update", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Records a payout to the ambassador: PaidAmount is the amount paid.
        /// </summary>
        public WorkOrderResponse<string> UpdateBrandAmbassadorPayment(BrandAmbassador ambassador)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(ambassador.UserId), DbType = DbType.Guid });
                // Convert.ToDecimal turns PaidAmount into the decimal the procedure takes. A value
                // it cannot convert throws, and the catch rethrows the exception.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paidAmount", Value = Convert.ToDecimal(ambassador.PaidAmount), DbType = DbType.Decimal });
                return ToWorkOrderResponse(RCodeResponse(AddUpdateProc("Proc_Grid_BrandAmbassador_UpdatePayment", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Matches ambassadors by searchText and maps each row of the first result table to a
        /// CustomerDTO holding id, names, email and phone.
        /// </summary>
        public WorkOrderResponse<List<CustomerDTO>> SearchBrandAmbassador(string searchText)
        {
            WorkOrderResponse<List<CustomerDTO>> response = new WorkOrderResponse<List<CustomerDTO>>();
            // Data starts as an empty list, so a search with no match returns an empty list, not
            // null.
            response.Data = new List<CustomerDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "searchText", Value = searchText, DbType = DbType.String });
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_BrandAmbassador_Search", sqlCmd)).Rows)
                {
                    // Convert.ToString turns a DBNull column into an empty string, so null values
                    // never throw here, but a column name absent from the table does.
                    response.Data.Add(new CustomerDTO()
                    {
                        UserID = Convert.ToString(row["UserID"]),
                        FirstName = Convert.ToString(row["FirstName"]),
                        LastName = Convert.ToString(row["LastName"]),
                        DisplayName = Convert.ToString(row["DisplayName"]),
                        EmailID = Convert.ToString(row["EmailID"]),
                        PhoneNumber = Convert.ToString(row["PhoneNumber"])
                    });
                }
                // The message is set only once every row has mapped; RCode is not set on this
                // path.
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // The earning rows as FetchBrandAmbassadorReportByUserId reads them, for one page of searchObj.
        private CustomResponse<List<BrandAmbassadorEarning>> FetchAmbassadorEarnings(string procedureName, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<BrandAmbassadorEarning>> response = new CustomResponse<List<BrandAmbassadorEarning>>();
            List<BrandAmbassadorEarning> earnings = new List<BrandAmbassadorEarning>();
            try
            {
                // The procedure name is the only thing the three public earning reports vary.
                // ReportCommand runs inside the try, so its Guid.Parse failures are rethrown like
                // database errors.
                ResponseDTO<DataSet> result = FetchProc(procedureName, ReportCommand(searchObj));
                foreach (DataRow row in FirstTable(result).Rows)
                {
                    // Amount is fixed to two decimals, so "3" becomes "3.00". CreditedOn is cut to
                    // a date, and the / in MM/dd/yyyy is the current culture's date separator. A
                    // DBNull CreditedOn makes Convert.ToDateTime throw InvalidCastException, and
                    // an empty Amount throws FormatException.
                    earnings.Add(new BrandAmbassadorEarning()
                    {
                        UserId = row["UserId"].ToString(),
                        UserName = row["UserName"].ToString(),
                        Type = row["Type"].ToString(),
                        IncomeType = row["IncomeType"].ToString(),
                        Amount = string.Format("{0:0.00}", Convert.ToDouble(row["Amount"].ToString())),
                        CreditedOn = Convert.ToDateTime(row["CreditedOn"]).ToString("MM/dd/yyyy")
                    });
                }
                // Status, RCode and RData are set only after all rows map. A row that fails to map
                // sends the exception to the catch instead of returning a partial list.
                response.Status = result.Status;
                response.RCode = result.RCode;
                response.RData = earnings;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        #endregion

        #region Work orders

        /// <summary>
        /// The counterpart of MarkWorkOrderAsComplete: the work order goes back to not complete.
        /// </summary>
        public CustomResponse<string> MarkWorkOrderAsInComplete(WorkOrderFolderDetails workOrderForm, string textSent)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Unlike the other methods, this one uses AddWithValue with @-prefixed names, so
                // the SQL types follow the values. WorkOrderId and ClientID go as GUIDs, while
                // UserID goes as the string it holds.
                sqlCmd.Parameters.AddWithValue("@WorkOrderId", Guid.Parse(workOrderForm.WorkOrderId));
                sqlCmd.Parameters.AddWithValue("@ClientID", Guid.Parse(workOrderForm.ClientId));
                sqlCmd.Parameters.AddWithValue("@userId", workOrderForm.UserID);
                // textSent is added only when it has text; otherwise no @textSent parameter is
                // sent at all.
                if (!string.IsNullOrEmpty(textSent))
                    sqlCmd.Parameters.AddWithValue("@textSent", textSent);
                return RCodeResponse(AddUpdateProc("Proc_Grid_WorkOrder_MarkInComplete", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// The artist confirms the scheduled work order (the confirm link of the 48-hour reminder, or the artist portal).
        /// </summary>
        public ResponseDTO<string> ConfirmWorkOrderByArtist(string workOrderID, string artistID)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Both ids must be GUID strings. A bad one throws before the database is called,
                // and the catch rethrows it.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = Guid.Parse(workOrderID), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = Guid.Parse(artistID), DbType = DbType.Guid });
                return ToResponseDTO(RCodeResponse(AddUpdateProc("Proc_Grid_WorkOrder_ConfirmByArtist", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// RData is "true" when a work order of that name exists, else "false".
        /// </summary>
        public CustomResponse<string> HasDuplicateWorkOrder(string woname)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "woname", Value = woname, DbType = DbType.String });
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_WorkOrder_HasDuplicate", sqlCmd);
                response.Status = result.Status;
                response.RCode = result.RCode;
                // Any row in the first table counts as a match, and the row contents are never
                // read. Convert.ToString(true) gives "True", which is lowered to "true"; zero rows
                // give "false".
                response.RData = Convert.ToString(FirstTable(result).Rows.Count > 0).ToLower();
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// The artist has finished uploading the work order's media.
        /// </summary>
        public ResponseDTO<string> FinishArtistUpload(string workOrderId, string userId, string clientId)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // All three ids are parsed as GUIDs in this order, so the first malformed one
                // raises the exception.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderId", Value = Guid.Parse(workOrderId), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(userId), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientId", Value = Guid.Parse(clientId), DbType = DbType.Guid });
                return ToResponseDTO(RCodeResponse(AddUpdateProc("Proc_Grid_WorkOrder_FinishArtistUpload", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Mails the artist the upload status; type names the mail template.
        /// </summary>
        public CustomResponse<bool> SendUploadStatusMailToArtist(string name, string receiverMailId, string ccList, string type, string workorderIdentity, string workorderName)
        {
            CustomResponse<bool> response = new CustomResponse<bool>();
            try
            {
                EmailDTO emailObj = new EmailDTO();
                emailObj.Type = type;
                emailObj.ToList = new List<string>() { receiverMailId };
                // ccList may be split by commas, semicolons or both, and empty pieces are dropped,
                // so "a,,b;" gives two entries. Spaces around an entry are not trimmed.
                emailObj.CcList = string.IsNullOrEmpty(ccList) ? new List<string>() : new List<string>(ccList.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
                // The template receives exactly three values, keyed Name, WorkOrderIdentity and
                // WorkOrderName.
                emailObj.Parameters = new Dictionary<string, string>() { { "Name", name }, { "WorkOrderIdentity", workorderIdentity }, { "WorkOrderName", workorderName } };
                emailObj.IsAttachment = false;
                // No database call is made here. SendEmail's bool becomes RData and also Status,
                // which is 1 when sent and 0 otherwise; RCode is not set.
                response.RData = new EmailService().SendEmail(emailObj);
                response.Status = response.RData ? 1 : 0;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Hides or shows a claimable task of a work order for a user.
        /// </summary>
        public ResponseDTO<string> HideClaimTask(TaskDetailsDTO taskDetails, bool hide)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Unlike most methods, the three ids go as strings without GUID parsing, so
                // malformed ids reach the procedure instead of failing here.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "taskId", Value = taskDetails.TaskId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderId", Value = taskDetails.WorkOrderId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = taskDetails.UserID, DbType = DbType.String });
                // The same procedure handles both directions, chosen by hide.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "hide", Value = hide, DbType = DbType.Boolean });
                return ToResponseDTO(RCodeResponse(AddUpdateProc("Proc_Grid_Task_HideClaim", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        #endregion

        #region Reports, credits and refunds

        public CustomResponse<RevenueShootGraphData> FetchRevenueShootReport(SearchByQueryDTO searchObj)
        {
            CustomResponse<RevenueShootGraphData> response = new CustomResponse<RevenueShootGraphData>();
            try
            {
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_Reports_FetchRevenueShoots", ReportCommand(searchObj));
                response.Status = result.Status;
                response.RCode = result.RCode;
                response.RData = new RevenueShootGraphData();
                // ShootReportsByRegion receives the whole DataSet rather than only its first
                // table.
                response.RData.ShootReportByRegions = ShootReportsByRegion(result.RData);
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<List<CreditRefundReport>> FetchCreditRefundReport(SearchByQueryDTO searchObj)
        {
            CustomResponse<List<CreditRefundReport>> response = new CustomResponse<List<CreditRefundReport>>();
            try
            {
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_Reports_FetchCreditRefunds", ReportCommand(searchObj));
                response.Status = result.Status;
                response.RCode = result.RCode;
                // RData is an empty list before the rows are read, so no rows give an empty list
                // rather than null.
                response.RData = new List<CreditRefundReport>();
                foreach (DataRow row in FirstTable(result).Rows)
                {
                    // The refund columns as FetchWorkOrderDetails reads them.
                    CreditRefundReport refund = new CreditRefundReport();
                    refund.AgentRefund = Convert.ToDouble(row["AgentRefund"]);
                    refund.AgentRefundDiscount = Convert.ToDouble(row["AgentRefundDiscount"]);
                    refund.BrokerRefund = Convert.ToDouble(row["BrokerRefund"]);
                    refund.BrokerRefundDiscount = Convert.ToDouble(row["BrokerRefundDiscount"]);
                    response.RData.Add(refund);
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<FinanceInvoice> FetchWorkOrderCreditInformation(string workorderId)
        {
            CustomResponse<FinanceInvoice> response = new CustomResponse<FinanceInvoice>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workorderId", Value = Guid.Parse(workorderId), DbType = DbType.Guid });
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_WorkOrder_FetchCreditInformation", sqlCmd);
                response.Status = result.Status;
                response.RCode = result.RCode;
                // With no row, RData is a FinanceInvoice whose values are unset, not null.
                response.RData = new FinanceInvoice();
                DataTable table = FirstTable(result);
                if (table.Rows.Count > 0)
                {
                    // The values EditWorkOrderCreditInformation takes, under the same names.
                    DataRow row = table.Rows[0];
                    // The values stay strings via Convert.ToString, so a DBNull reads as an empty
                    // string and numbers take the current culture's text form.
                    response.RData.WorkorderPrice = Convert.ToString(row["WorkorderPrice"]);
                    response.RData.WorkorderDiscount = Convert.ToString(row["WorkorderDiscount"]);
                    response.RData.BrokerVolumeAmount = Convert.ToString(row["BrokerVolumeAmount"]);
                    response.RData.BrokerVolumeDiscount = Convert.ToString(row["BrokerVolumeDiscount"]);
                    response.RData.AgentAmountPaid = Convert.ToString(row["AgentAmountPaid"]);
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// The money values arrive as strings and are sent as decimals.
        /// </summary>
        public CustomResponse<string> EditWorkOrderCreditInformation(string userId, string workorderId, string workorderPrice, string workorderDiscount, string brokerVolumeAmount, string brokerVolumeDiscount, string agentAmountPaid)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(userId), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workorderId", Value = Guid.Parse(workorderId), DbType = DbType.Guid });
                // Convert.ToDecimal of a null string gives 0, so an omitted amount is sent as
                // zero. Empty or non-numeric text throws FormatException, which the catch
                // rethrows. Parsing follows the current culture: in en-US, "1,5" reads as 15
                // because the comma is a group separator.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workorderPrice", Value = Convert.ToDecimal(workorderPrice), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workorderDiscount", Value = Convert.ToDecimal(workorderDiscount), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerVolumeAmount", Value = Convert.ToDecimal(brokerVolumeAmount), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerVolumeDiscount", Value = Convert.ToDecimal(brokerVolumeDiscount), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentAmountPaid", Value = Convert.ToDecimal(agentAmountPaid), DbType = DbType.Decimal });
                return RCodeResponse(AddUpdateProc("Proc_Grid_WorkOrder_EditCreditInformation", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Changes the amount and discount of a broker volume transaction; newAmount and newDiscount are parsed as decimals.
        /// </summary>
        public ResponseDTO<string> FinanceEditBrokerTransactionInvoice(string workOrderId, string userId, string transactionId, string newAmount, string newDiscount, string operationType)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderId", Value = Guid.Parse(workOrderId), DbType = DbType.Guid });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(userId), DbType = DbType.Guid });
                // transactionId is sent as text, unlike the work order and user ids, which are
                // parsed as GUIDs.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "transactionId", Value = transactionId, DbType = DbType.String });
                // newAmount and newDiscount follow the same Convert.ToDecimal rules as the credit
                // edit above: null becomes 0 and text that is not a number throws.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "newAmount", Value = Convert.ToDecimal(newAmount), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "newDiscount", Value = Convert.ToDecimal(newDiscount), DbType = DbType.Decimal });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "operationType", Value = operationType, DbType = DbType.String });
                return ToResponseDTO(RCodeResponse(AddUpdateProc("Proc_Grid_Finance_EditBrokerTransactionInvoice", sqlCmd)));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        #endregion

        #region Helpers of this file

        // Paging, user and date filters of a report, as the brand ambassador reports send them.
        private static SqlCommand ReportCommand(SearchByQueryDTO searchObj)
        {
            SqlCommand sqlCmd = ProcCommand();
            // Page size and page number are always added, as unparsed strings.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.String });
            // The other four filters are added only when not null or empty. UserId is parsed as a
            // GUID and SearchType goes under the name speciality. The dates stay strings, so their
            // format is left to the procedure.
            if (!string.IsNullOrEmpty(searchObj.UserId))
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = Guid.Parse(searchObj.UserId), DbType = DbType.Guid });
            if (!string.IsNullOrEmpty(searchObj.SearchType))
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "speciality", Value = searchObj.SearchType, DbType = DbType.String });
            if (!string.IsNullOrEmpty(searchObj.StartDate))
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String });
            if (!string.IsNullOrEmpty(searchObj.EndDate))
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String });
            return sqlCmd;
        }

        /// <summary>
        /// Copies only Status, RCode and RData from a CustomResponse&lt;string&gt; into a new
        /// ResponseDTO&lt;string&gt;.
        /// </summary>
        private static ResponseDTO<string> ToResponseDTO(CustomResponse<string> result)
        {
            return new ResponseDTO<string> { Status = result.Status, RCode = result.RCode, RData = result.RData };
        }

        #endregion
    }
}
