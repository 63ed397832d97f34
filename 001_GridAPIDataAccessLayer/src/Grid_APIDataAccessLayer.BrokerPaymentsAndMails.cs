/*
 * Reads and writes preferred-broker, work-order payment, coupon, white-label and billing data
 * through stored procedures, and sends notification mails through EmailService. Each public
 * database method gets a command from ProcCommand and adds named parameters. It then runs the
 * command through FetchProc when rows come back, or through AddUpdateProc otherwise, and maps the
 * rows of the table FirstTable extracts into DTOs or reads output parameters once the command has
 * run. Results are wrapped in CustomResponse, and every caught exception is rethrown as whatever
 * GenericException builds, so a failure never comes back as a response object. The mail methods
 * fill an EmailDTO with a template type, recipients and a parameter dictionary before handing it
 * to EmailService.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Grid_API.DTO;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;
using Brarolio.Service_DTO;
using Newtonsoft.Json;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Preferred Broker

        /// <summary>
        /// Maps rows exactly as FetchPreferredBrokerNeighborhoods does. Only the procedure and its
        /// BrokerageFirmId key differ, so both feed the same FetchNeighborhoodList helper.
        /// </summary>
        public CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerBioListings(string brokerageFirmId)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerageFirmId", Value = brokerageFirmId, DbType = DbType.String });
            return FetchNeighborhoodList("Proc_Grid_PreferredBroker_FetchBioListings", sqlCmd);
        }

        /// <summary>
        /// The key parameter must be on the command before FetchNeighborhoodList runs it, because
        /// that helper adds no parameters of its own.
        /// </summary>
        public CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerNeighborhoods(string brokerID)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerID", Value = brokerID, DbType = DbType.String });
            return FetchNeighborhoodList("Proc_Grid_PreferredBroker_FetchNeighborhoods", sqlCmd);
        }

        // One PreferredBrokerNeighborhood per row of the first table.
        private CustomResponse<List<PreferredBrokerNeighborhood>> FetchNeighborhoodList(string procedureName, SqlCommand sqlCmd)
        {
            CustomResponse<List<PreferredBrokerNeighborhood>> response = new CustomResponse<List<PreferredBrokerNeighborhood>>();
            try
            {
                List<PreferredBrokerNeighborhood> neighborhoods = new List<PreferredBrokerNeighborhood>();
                // Convert.ToString turns a NULL column into an empty string. Convert.ToBoolean
                // throws on a NULL IsEnabled, and that exception ends in GenericException.
                foreach (DataRow row in FirstTable(FetchProc(procedureName, sqlCmd)).Rows)
                {
                    PreferredBrokerNeighborhood neighborhood = new PreferredBrokerNeighborhood();
                    neighborhood.NeighborhoodID = Convert.ToString(row["NeighborhoodID"]);
                    neighborhood.Title = Convert.ToString(row["Title"]);
                    neighborhood.IsEnabled = Convert.ToBoolean(row["IsEnabled"]);
                    neighborhood.VideoUrl = Convert.ToString(row["VideoUrl"]);
                    neighborhood.VideoSDUrl = Convert.ToString(row["VideoSDUrl"]);
                    neighborhood.HeroUrl = Convert.ToString(row["HeroUrl"]);
                    neighborhoods.Add(neighborhood);
                }
                // RData is assigned only after every row has mapped, so a row that fails to
                // convert yields an exception rather than a partial list.
                response.RData = neighborhoods;
                response.RCode = "Success";
                response.Status = 1;
            }
            catch (Exception ex)
            {
                // The exception is rethrown rather than returned. A caller therefore gets either a
                // full list with Status 1 or an exception from this method.
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<PreferredBrokerCount> FetchPreferredBrokerCountReport(string brokerID)
        {
            CustomResponse<PreferredBrokerCount> response = new CustomResponse<PreferredBrokerCount>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerID", Value = brokerID, DbType = DbType.String });
                PreferredBrokerCount brokerCount = new PreferredBrokerCount();
                // brokerCount is handed to CountPreferredAgents and then returned as RData.
                // Whatever that call sets on it is the report the caller sees.
                CountPreferredAgents(FirstTable(FetchProc("Proc_Grid_PreferredBroker_FetchCountReport", sqlCmd)), brokerCount);
                response.RData = brokerCount;
                // Here RCode is lowercase "success" and Status is 0, while the list fetches set
                // "Success" and 1. A caller comparing these values across methods has to allow for
                // both.
                response.RCode = "success";
                response.Status = 0;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactions(string brokerID, string agentUserID, bool isCharged, bool isUsed, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerVolumeTransaction>> result = new CustomResponse<List<PreferredBrokerVolumeTransaction>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The broker, agent and text filters are added only when non-empty, so an empty
                // filter is left out of the call entirely. The two flags and both paging values
                // are always sent.
                if (!string.IsNullOrEmpty(brokerID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerID", Value = brokerID, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(agentUserID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "AgentUserID", Value = agentUserID, DbType = DbType.String });
                }
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "IsCharged", Value = isCharged, DbType = DbType.Boolean });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "IsUsed", Value = isUsed, DbType = DbType.Boolean });
                // searchObj must not be null, since its properties are read here without a check.
                if (!string.IsNullOrEmpty(searchObj.SearchInput))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "SearchInput", Value = searchObj.SearchInput, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "StartDate", Value = searchObj.StartDate, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "EndDate", Value = searchObj.EndDate, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.OrderBy))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "OrderBy", Value = searchObj.OrderBy, DbType = DbType.String });
                }
                // Pagesize and PageNumber are passed as given. Nothing here checks that they are
                // positive.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PageSize", Value = searchObj.Pagesize, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PageNumber", Value = searchObj.PageNumber, DbType = DbType.Int32 });
                // An output parameter only receives its value when the command executes. For that
                // reason @RowCount is read only after FetchProc has run below.
                sqlCmd.Parameters.Add("@RowCount", SqlDbType.Int, 4);
                sqlCmd.Parameters["@RowCount"].Direction = ParameterDirection.Output;

                List<PreferredBrokerVolumeTransaction> transactions = new List<PreferredBrokerVolumeTransaction>();
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_PreferredBroker_FetchVolumeTransactions", sqlCmd)).Rows)
                {
                    PreferredBrokerVolumeTransaction transaction = new PreferredBrokerVolumeTransaction();
                    transaction.VolumeTransactionID = row["VolumeTransactionID"].ToString();
                    transaction.BrokerageFirmID = row["BrokerageFirmID"].ToString();
                    transaction.BrokerageFirmName = row["BrokerageFirmName"].ToString();
                    transaction.TransactionID = row["TransactionID"].ToString();
                    transaction.Description = row["Description"].ToString();
                    transaction.Amount = string.Format("{0:0.00}", Convert.ToDouble(row["Amount"].ToString()));
                    transaction.Discount = string.Format("{0:0.00}", Convert.ToDouble(row["Discount"].ToString()));
                    transaction.AgentID = row["AgentID"].ToString();
                    transaction.AgentName = row["AgentName"].ToString();
                    transaction.AgentPhotoUrl = row["AgentPhotoUrl"].ToString();
                    transaction.WorkorderID = row["WorkorderID"].ToString();
                    transaction.WorkorderIdentity = row["WorkorderIdentity"].ToString();
                    transaction.WorkorderName = row["WorkorderName"].ToString();
                    // CreatedOn is turned into text with the server's current culture, so its date
                    // format follows that culture.
                    transaction.CreatedOn = row["CreatedOn"].ToString();
                    transaction.OfficeName = row["OfficeName"].ToString();
                    transactions.Add(transaction);
                }
                result.RData = transactions;
                // RCode carries the @RowCount output as text. A caller paging the list takes the
                // count from RCode and the page rows from RData.
                result.RCode = sqlCmd.Parameters["@RowCount"].Value.ToString();
                result.Status = 1;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return result;
        }

        public CustomResponse<string> UpdatePreferredBrokerNickname(string brokerID, string nickname)
        {
            CustomResponse<string> returnData = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerID", Value = brokerID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "Nickname", Value = nickname, DbType = DbType.String });
                // @returnMessage is an NVarChar output of up to 100 characters. It is read only
                // after AddUpdateProc has executed the command.
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                AddUpdateProc("Proc_Grid_PreferredBroker_UpdateNickname", sqlCmd);
                // RData is the procedure's message, and RCode is "Success" whenever no exception
                // occurs. Status is left at its default here.
                returnData.RData = sqlCmd.Parameters["@returnMessage"].Value.ToString();
                returnData.RCode = "Success";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return returnData;
        }

        public CustomResponse<string> UpdateNeighborhoodHero(string neighborhoodID, string heroUrl)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "NeighborhoodID", Value = neighborhoodID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "HeroUrl", Value = heroUrl, DbType = DbType.String });
            // Runs through ExecuteUpdateProcedure, so the response is whatever RCodeResponse makes
            // of AddUpdateProc's result.
            return ExecuteUpdateProcedure("Proc_Grid_PreferredBroker_UpdateNeighborhoodHero", sqlCmd);
        }

        public CustomResponse<string> UpdateBrokerVolumePurchaseInfo(BrokerVolume brokerVolume)
        {
            SqlCommand sqlCmd = ProcCommand();
            // brokerVolume must not be null, as each property is read directly. The three volume
            // figures go in as Double and the authorization flag as Boolean.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerageFirmId", Value = brokerVolume.BrokerageFirmId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "VolumeBuyBalance", Value = brokerVolume.VolumeBuyBalance, DbType = DbType.Double });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "VolumeBuyDiscount", Value = brokerVolume.VolumeBuyDiscount, DbType = DbType.Double });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "VolumeBuyPercent", Value = brokerVolume.VolumeBuyPercent, DbType = DbType.Double });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PayableAuthorized", Value = brokerVolume.PayableAuthorized, DbType = DbType.Boolean });
            return ExecuteUpdateProcedure("Proc_Grid_PreferredBroker_UpdateVolumePurchaseInfo", sqlCmd);
        }

        #endregion

        #region Work order payment and visibility

        public CustomResponse<string> UpdatePaymentStatus(string workOrderId, bool status)
        {
            // UpdatePaymentStatus and UpdatePropertyVisibilityStatus send the same two parameters
            // and differ only in the procedure they run.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "status", Value = status, DbType = DbType.Boolean });
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_UpdatePaymentStatus", sqlCmd);
        }

        public CustomResponse<string> UpdatePropertyVisibilityStatus(string workOrderId, bool status)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "status", Value = status, DbType = DbType.Boolean });
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_UpdatePropertyVisibility", sqlCmd);
        }

        /// <summary>
        /// Gives a cancelled or on-hold work order's volume credit back. WorkOrderStatus carries
        /// the cancellation type (LT4, LT24, ...), CouponId the refund coupon.
        /// </summary>
        public CustomResponse<string> RefundWorkorderVolume(WorkOrderBasicInfo refund)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = refund.WorkOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = refund.UserId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentID", Value = refund.AgentId, DbType = DbType.String });
            // The status field supplies the cancellationType value, so a caller sets the
            // cancellation type there, not the work order's status.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "cancellationType", Value = refund.WorkOrderStatus, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "couponID", Value = refund.CouponId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "discountApprovedBy", Value = refund.DiscountApprovedBy, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "discountDescription", Value = refund.DiscountDescription, DbType = DbType.String });
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_RefundVolume", sqlCmd);
        }

        public CustomResponse<string> FetchTourPriceById(string artistFirmId)
        {
            // RCode carries the firm's tour price, or "" when the firm has none.
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = "";
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artistFirmId, DbType = DbType.String });
                DataTable dt = FirstTable(FetchProc("Proc_Grid_ArtistFirm_FetchTourPrice", sqlCmd));
                // Only the first row is read. With no rows, RCode keeps the empty string set above
                // and RData stays null.
                if (dt.Rows.Count > 0)
                {
                    // The price goes into both RCode and RData as text. A NULL TourPrice gives an
                    // empty string.
                    response.RCode = Convert.ToString(dt.Rows[0]["TourPrice"]);
                    response.RData = response.RCode;
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<string> ValidateCoupon(string artistFirmId, string userId, string couponCode)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artistFirmId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "couponCode", Value = couponCode, DbType = DbType.String });
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                // The check runs through AddUpdateProc, and its Status and RCode are passed on
                // unchanged. The outcome text comes from @returnMessage, read after the call.
                ResponseDTO<int> result = AddUpdateProc("Proc_Grid_Coupon_Validate", sqlCmd);
                response.Status = result.Status;
                response.RCode = result.RCode;
                response.RData = sqlCmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<WhiteLabelDTO> FetchWhiteLabelRecord(string searchid, string searchtype)
        {
            // RData stays null when no white-label record exists, so mails keep the default theme.
            CustomResponse<WhiteLabelDTO> response = new CustomResponse<WhiteLabelDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "searchID", Value = searchid, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "searchType", Value = searchtype, DbType = DbType.String });
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_WhiteLabel_FetchRecord", sqlCmd);
                // Both the table count and the row count are checked here, so an empty result
                // leaves RData null instead of throwing. Only the first row is used if several
                // match.
                if (result.RData.Tables.Count > 0 && result.RData.Tables[0].Rows.Count > 0)
                {
                    DataRow row = result.RData.Tables[0].Rows[0];
                    WhiteLabelDTO whiteLabel = new WhiteLabelDTO();
                    whiteLabel.FirmLogo = Convert.ToString(row["FirmLogo"]);
                    whiteLabel.Font_Color = Convert.ToString(row["Font_Color"]);
                    whiteLabel.Template_Color = Convert.ToString(row["Template_Color"]);
                    response.RData = whiteLabel;
                }
                // Status and RCode are copied from the fetch result whether or not a record was
                // found.
                response.Status = result.Status;
                response.RCode = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<BillingHistoryList> FetchServiceCharges(Stripe_BillingInput transaction)
        {
            CustomResponse<BillingHistoryList> response = new CustomResponse<BillingHistoryList>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "tokenID", Value = transaction.TokenID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "operation", Value = transaction.Operation, DbType = DbType.String });
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_Billing_FetchServiceCharges", sqlCmd);
                // BillingHistoryRows builds the BillingHistoryList from the table FirstTable
                // extracts. The fetch result's Status and RCode pass through as they are.
                response.RData = BillingHistoryRows(FirstTable(result));
                response.Status = result.Status;
                response.RCode = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        #endregion

        #region Mails

        /// <summary>
        /// Sends a ready-made HTML message. attachmentPath is a PDF written under the PDFs folder
        /// (empty for none), ccEmail an optional copy address.
        /// </summary>
        public bool SendEmail(string emailTo, string message, string subject, string attachmentPath, string ccEmail)
        {
            EmailDTO emailObj = new EmailDTO();
            emailObj.Type = "GenericEmail";
            emailObj.ToList = new List<string> { emailTo };
            // CcList is set only for a non-empty ccEmail. Otherwise it keeps whatever EmailDTO
            // gives it.
            if (!string.IsNullOrEmpty(ccEmail))
            {
                emailObj.CcList = new List<string> { ccEmail };
            }
            Dictionary<string, string> paramdic = new Dictionary<string, string>();
            // The GenericEmail template receives its subject and body only through these two
            // dictionary keys.
            paramdic.Add("Subject", subject);
            paramdic.Add("Message", message);
            emailObj.Parameters = paramdic;
            if (!string.IsNullOrEmpty(attachmentPath))
            {
                FileAttachments attach = new FileAttachments();
                // Only the file name of attachmentPath is kept, and the folder is always PDFs
                // under the application base directory. For example, "out\inv_7.pdf" becomes
                // FileName "inv_7.pdf" with FilePath BaseDirectory + "PDFs\", so the PDF must
                // already be in that folder.
                attach.FilePath = AppDomain.CurrentDomain.BaseDirectory + "PDFs" + '\\';
                attach.FileName = Path.GetFileName(attachmentPath);
                emailObj.AttachmentsObj = new List<FileAttachments> { attach };
                // IsAttachment is set together with AttachmentsObj, and only when an attachment
                // path was given.
                emailObj.IsAttachment = true;
            }
            // Returns EmailService's result directly. Unlike the database methods, this method has
            // no try/catch, so exceptions reach the caller unchanged.
            return new EmailService().SendEmail(emailObj);
        }

        /// <summary>
        /// Mails the contractor of an invoice; emailType names the template (ArtistInvoiceSent,
        /// FinanceInvoiceAccepted, FinanceInvoiceRejected, FinanceInvoicePaid).
        /// </summary>
        private void SendEmailForArtistInvoice(int invoiceNo, string emailType)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
            // Reads through commonUtilityDal.FetchData rather than FetchProc. Only the first row's
            // EmailAddress and ArtistName are used.
            DataTable dt = FirstTable(commonUtilityDal.FetchData("Proc_Grid_Artist_FetchInvoiceDetail", sqlCmd));
            // When the invoice has no detail row, no mail is sent and nothing signals it, since
            // the method returns void.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                EmailDTO emailObj = new EmailDTO();
                emailObj.Type = emailType;
                emailObj.ToList = new List<string> { Convert.ToString(dr["EmailAddress"]) };
                Dictionary<string, string> paramdic = new Dictionary<string, string>();
                paramdic.Add("Name", Convert.ToString(dr["ArtistName"]));
                // InvoiceNo in the mail comes from the method's argument, not from a column of the
                // row.
                paramdic.Add("InvoiceNo", Convert.ToString(invoiceNo));
                emailObj.Parameters = paramdic;
                // The send result is discarded, so a failed send is not reported to the caller.
                new EmailService().SendEmail(emailObj);
            }
        }

        /// <summary>
        /// Tells the support team which shoot comes up for confirmation. Takes the same schedule
        /// row as SendEmailToAgent and SendEmailToArtist.
        /// </summary>
        private bool SendEmailToConfrimationSupport(DataRow dr, string timebefore)
        {
            EmailDTO emailObj = new EmailDTO();
            emailObj.Type = "BeforeWorkOrderScheduleEmailSupport";
            // The recipient comes from the CustomerSupportEmailAddress app setting. If that key is
            // missing, the indexer returns null and ToString throws a NullReferenceException.
            emailObj.ToList = new List<string> { ConfigurationManager.AppSettings["CustomerSupportEmailAddress"].ToString() };
            Dictionary<string, string> paramdic = new Dictionary<string, string>();
            // The row must carry ArtistName, AgentName, WorkOrderName and ShootTime columns.
            // WorkOrderName fills the template's Address field.
            paramdic.Add("Name", Convert.ToString(dr["ArtistName"]));
            paramdic.Add("AgentName", Convert.ToString(dr["AgentName"]));
            paramdic.Add("Address", Convert.ToString(dr["WorkOrderName"]));
            paramdic.Add("ShootTime", Convert.ToString(dr["ShootTime"]));
            // timebefore goes into the template verbatim, for example "24 hours".
            paramdic.Add("ShootTimeBefore", timebefore);
            emailObj.Parameters = paramdic;
            return new EmailService().SendEmail(emailObj);
        }

        /// <summary>
        /// Sends the shoot reminder to the agent and the artist of each given work order now,
        /// with the 24-hour reminder text.
        /// </summary>
        public CustomResponse<string> SendRemainderEmail(string[] workOrderIds)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The ids are joined into one comma-separated string, so {"W1","W2"} becomes
                // "W1,W2" and an empty array becomes "". A null array makes string.Join throw
                // inside the try, which surfaces through GenericException.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderIDs", Value = string.Join(",", workOrderIds), DbType = DbType.String });
                // For each schedule row the agent is mailed before the artist. An exception on any
                // row stops the loop, leaving earlier rows mailed and later ones not.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_FetchWorkSchedulesByWorkOrderIDs", sqlCmd)).Rows)
                {
                    SendEmailToAgent(row, "24 hours");
                    SendEmailToArtist(row, "24 hours");
                }
                // Success is set once the loop finishes without an exception, whatever the mail
                // helpers returned.
                response.RData = "Success";
                response.Status = 1;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        #endregion

        /// <summary>
        /// Saves the contractor's edits of an invoice. The invoice goes to the procedure as XML,
        /// the shape FetchInvoiceStatus reads back.
        /// </summary>
        private void UpdateInvoiceDetail(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails)
        {
            SqlCommand sqlCmd = ProcCommand();
            // userID is sent only when non-empty. Otherwise the parameter is left off the call.
            if (!string.IsNullOrEmpty(userID))
            {
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userID, DbType = DbType.String });
            }
            // invoiceNo arrives as text but the parameter is typed Int32, so it must hold a whole
            // number such as "1042". Other text fails when the command executes.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
            // The DTO is serialized to JSON and then converted to XML under an Invoice root. A
            // property Amount of 5 becomes <Invoice><Amount>5</Amount></Invoice>, and array items
            // repeat their element name.
            string invoiceXml = JsonConvert.DeserializeXmlNode(JsonConvert.SerializeObject(invoiceDetails), "Invoice").OuterXml;
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "invoiceDetail", Value = invoiceXml, DbType = DbType.String });
            // AddUpdateProc's result is ignored, and there is no try/catch here, so exceptions
            // reach the calling method directly.
            AddUpdateProc("Proc_Grid_Artist_UpdateInvoiceDetail", sqlCmd);
        }

        // A write procedure's result as RCodeResponse gives it; failures become GenericException.
        private CustomResponse<string> ExecuteUpdateProcedure(string procedureName, SqlCommand sqlCmd)
        {
            try
            {
                // The hero, volume-purchase, payment, visibility and refund updates all arrive
                // here with their parameters already added, since this helper adds none.
                return RCodeResponse(AddUpdateProc(procedureName, sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }
    }
}
