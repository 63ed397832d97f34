/*
 * Reads and updates work orders through stored procedures: it looks up an artist's folder mapping,
 * sets a hero image, publishes or completes a work order and sends the related emails, and builds
 * a tour listing with payment totals merged in. Each method builds a stored-procedure SqlCommand
 * and passes it to commonUtilityDal, using either AddUpdateData or FetchData.
 * CheckWorkOrderFolderMappingArtist reports failure through RCode. The other methods log the error
 * and rethrow it wrapped in CustomApplicationException. PublishWorkOrder and
 * MarkWorkOrderAsComplete run their database update before sending any mail, so a mail failure
 * raises an exception after the update has already executed.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using System;
using System.Configuration;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Brarolio.Service_DTO;
using Brarolio_Email;
using System.Web;
using Newtonsoft.Json;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// This will check if a work order folder is mapped with artist.
        /// </summary>
        public CustomResponse<string> CheckWorkOrderFolderMappingArtist(WorkOrderFolderDetails workOrderForm)
        {
            // RCode becomes "success" only after the procedure returns; on any exception it holds
            // the exception message instead, so callers detect failure from RCode rather than from
            // a thrown exception.
            CustomResponse<string> obj = new CustomResponse<string>();

            SqlCommand sqlCmd = new SqlCommand();
            // The connection is opened and bound to the command before the command is handed to
            // commonUtilityDal, and the finally block closes it on every path.
            SqlConnection sqlConn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
            try
            {
                sqlConn.Open();
                sqlCmd.Connection = sqlConn;

                sqlCmd.CommandType = CommandType.StoredProcedure;

                sqlCmd.Parameters.Add("@assetName", SqlDbType.NVarChar).Value = workOrderForm.AssetName;

                // Optional values are added only when non-empty, so the procedure sees them as
                // omitted rather than as empty strings; a non-GUID ParentId or ContextID makes
                // Guid.Parse throw, and that ends up in RCode.
                if (!string.IsNullOrEmpty(workOrderForm.ParentId))
                {
                    sqlCmd.Parameters.Add("@parentId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ParentId);
                }

                if (!string.IsNullOrEmpty(workOrderForm.AssetTypeCode))
                {
                    sqlCmd.Parameters.Add("@typeCode", SqlDbType.NVarChar).Value = workOrderForm.AssetTypeCode;
                }
                if (!string.IsNullOrEmpty(workOrderForm.Thumbnail))
                {
                    sqlCmd.Parameters.Add("@thumbnailUrl", SqlDbType.NVarChar).Value = workOrderForm.Thumbnail;
                }
                if (!string.IsNullOrEmpty(workOrderForm.ContextID))
                {
                    sqlCmd.Parameters.Add("@contextID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ContextID);
                }

                // These four are required: Guid.Parse throws on null or malformed text, which the
                // catch turns into an RCode message.
                sqlCmd.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ClientId);
                sqlCmd.Parameters.Add("@tokenID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.TokenID);
                sqlCmd.Parameters.Add("@userUniqueID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.UserUniqueID);
                sqlCmd.Parameters.Add("@WorkOrderId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.WorkOrderId);
                // Output-only parameter of at most 50 characters; the procedure fills it and its
                // value is read after the call.
                sqlCmd.Parameters.Add("@FolderID", SqlDbType.NVarChar, 50);
                sqlCmd.Parameters["@FolderID"].Direction = ParameterDirection.Output;

                // The command is passed by ref, and the output value is read from sqlCmd
                // afterwards, so the output parameter must still be on the command the callee
                // leaves there.
                commonUtilityDal.AddUpdateData("Proc_CheckWorkOrderFolderMappingArtist", ref sqlCmd);

                // Convert.ToString maps DBNull and null to an empty string, so when no folder is
                // found the result is RData "" with RCode still "success".
                string folderID = Convert.ToString(sqlCmd.Parameters["@FolderID"].Value);
                obj.RData = folderID;
                obj.RCode = "success";

            }
            catch (Exception e)
            {
                obj.RCode = e.Message;
                LogHelper.LogException(e);
            }
            finally
            {
                sqlConn.Close();
            }
            return obj;
        }

        /// <summary>
        /// This will make the selected image file as the hero image of a work order based on the action.
        /// </summary>
        public CustomResponse<string> MakeHeroImage(WorkOrderExtension workOrderExtension)
        {
            // Only SqlException is caught here, so a FormatException from Guid.Parse reaches the
            // caller unwrapped; RData becomes "success" only when the update call returns.
            CustomResponse<string> obj = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkOrderID", Guid.Parse(workOrderExtension.WorkOrderID));
                cmd.Parameters.AddWithValue("@HeroImageUrl", workOrderExtension.HeroImageUrl);
                cmd.Parameters.AddWithValue("@ClientiD", Guid.Parse(workOrderExtension.ClientID));
                cmd.Parameters.AddWithValue("@typeOfAction", workOrderExtension.typeOfAction);
                DataTable dt = new DataTable();

                // This uses the AddUpdateData overload without ref and with no connection set on
                // the command.
                this.commonUtilityDal.AddUpdateData("Proc_Tours_MakeHeroImage", cmd);

                obj.RData = "success";
            }
            catch (SqlException e)
            {
                LogHelper.LogException(e);
                throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
            }
            return obj;
        }


        /// <summary>
        /// This will publish the work order for the end user.
        /// </summary>
        public CustomResponse<string> PublishWorkOrder(WorkOrderFolderDetails workOrderForm)
        {
            // The id is captured up front and reused later for the zip-file lookup on a separate
            // command.
            string workOrderId = workOrderForm.WorkOrderId;
            CustomResponse<string> obj = new CustomResponse<string>();
            SqlCommand cmd = new SqlCommand();

            // The connection stays open for the whole method, including invoice generation and
            // email sending, and is closed in the finally block.
            SqlConnection sqlConn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
            try
            {
                sqlConn.Open();
                cmd.Connection = sqlConn;


                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkOrderId", Guid.Parse(workOrderForm.WorkOrderId));
                cmd.Parameters.AddWithValue("@ClientID", Guid.Parse(workOrderForm.ClientId));
                cmd.Parameters.AddWithValue("@WorkOrderStatus", workOrderForm.WorkOrderStatus);
                cmd.Parameters.AddWithValue("@userId", workOrderForm.UserID);
                cmd.Parameters.AddWithValue("@taskId", workOrderForm.TaskId);
                // Output flag set by the procedure; after the update it decides whether the
                // customer gets a payment email with an invoice or a delivery email with download
                // links.
                cmd.Parameters.Add("@IsAgentPayed", System.Data.SqlDbType.Bit, 500);
                cmd.Parameters["@IsAgentPayed"].Direction = System.Data.ParameterDirection.Output;
                DataTable dt = new DataTable();

                commonUtilityDal.AddUpdateData("Proc_Tours_PublishWorkOrder", ref cmd);
                obj.RData = "success";
                // If the procedure leaves the flag as DBNull, Convert.ToBoolean throws
                // InvalidCastException; that is not a SqlException, so it propagates unwrapped
                // even though RData was already set.
                bool agentPay = Convert.ToBoolean(cmd.Parameters["@IsAgentPayed"].Value);

                // Any failure while reading details, building the invoice or sending mail is
                // logged and rethrown as "SQLException", even when it is not SQL related, and the
                // publish update has already run by then.
                try
                {
                    cmd = new SqlCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@workOrderID", Guid.Parse(workOrderForm.WorkOrderId));
                    dt = new DataTable();
                    DataSet ds = commonUtilityDal.FetchData("Proc_WorkOrder_FetchDetailsByID", cmd, true, true).RData;
                    if (ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }

                    // At least one detail row is required; if the procedure returns no table, dt
                    // stays empty and Rows[0] throws, which surfaces through the inner catch.
                    DataRow row = dt.Rows[0];
                    Dictionary<string, string> mailDictionary = new Dictionary<string, string>();
                    // The property address fills both the PropertyAddress and Location template
                    // keys.
                    string propertyAddress = row["PropertyAddress"].ToString();
                    mailDictionary.Add("Name", row["DisplayName"].ToString());
                    mailDictionary.Add("PropertyAddress", propertyAddress);
                    mailDictionary.Add("Location", propertyAddress);
                    mailDictionary.Add("is", "is");

                    BrarolioExt_EmailDTO email = new BrarolioExt_EmailDTO();
                    // The media type is matched case-insensitively by substring, with photo
                    // checked first: "Photo Package" gives Images, "VIDEO" gives Video, and
                    // anything else gives "3D Content". A null MediaType throws here.
                    if (workOrderForm.MediaType.ToLower().Contains("photo"))
                    {
                        mailDictionary.Add("Speciality", "Images");
                    }
                    else if (workOrderForm.MediaType.ToLower().Contains("video"))
                    {
                        mailDictionary.Add("Speciality", "Video");
                    }
                    else
                    {
                        mailDictionary.Add("Speciality", "3D Content");
                    }


                    // Unpaid work orders get the "WorkOrderDeliveredPay" template with an invoice
                    // PDF attached; paid ones get "WorkOrderDelivered" with zip download links.
                    if (!agentPay)
                    {

                        //attach invoice
                        email.Type = "WorkOrderDeliveredPay";
                        mailDictionary.Add("PaymentLink", System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Scheme + "://" + System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Host + "/Payment?w=" + workOrderForm.WorkOrderId + "&uid=" + workOrderForm.UserID);
                        CustomerDetailForMail objCustomer = new CustomerDetailForMail();
                        objCustomer.DisplayName = row["DisplayName"].ToString();
                        objCustomer.EmailID = row["EmailID"].ToString();
                        // The customer's email address serves as both EmailID and UserName for the
                        // invoice.
                        objCustomer.UserName = row["EmailID"].ToString();
                        objCustomer.UserId = workOrderForm.UserID;

                        WorkOrderResponse<List<WorkOrderViewDTO>> objInvDetail = new WorkOrderResponse<List<WorkOrderViewDTO>>();
                        // Only the first entry of the VIEW result feeds the invoice; if the Data
                        // list is empty, indexing it throws.
                        objInvDetail = FetchWorkOrderDetails(workOrderForm.WorkOrderId, workOrderForm.ClientId, "VIEW");

                        InvoiceGenerator objInv = new InvoiceGenerator();
                        string invoicepath = objInv.PrepareInvoicePDF(objCustomer, objInvDetail.Data[0]);

                        FileAttachments objinvoice = new FileAttachments();
                        objinvoice.FilePath = invoicepath;
                        // Commas, periods and spaces are stripped from the address to build the
                        // attachment name, so "A, B. C" becomes "Invoice_ABC".
                        objinvoice.FileName = "Invoice_" + row["PropertyAddress"].ToString().Replace(",", "").Replace(".", "").Replace(" ", "");
                        email.AttachmentsObj = new List<FileAttachments>();
                        email.AttachmentsObj.Add(objinvoice);
                        email.IsAttachment = true;
                    }
                    else
                    {
                        SqlCommand sqlCmd = new SqlCommand();
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        sqlCmd.Parameters.AddWithValue("@workOrderID", Guid.Parse(workOrderId));
                        DataTable dtHS = new DataTable();
                        DataSet dsHS = commonUtilityDal.FetchData("Proc_Tours_GetZipFiles", sqlCmd, true, true).RData;

                        if (dsHS.Tables.Count > 0)
                        {
                            dtHS = dsHS.Tables[0];
                        }

                        // The zip lookup must return at least one row. A DBNull column becomes "",
                        // which counts as no link.
                        DataRow rowHS = dtHS.Rows[0];
                        string szyHSZip = rowHS["HighRes"].ToString();

                        string szyAgentZip = rowHS["LowRes"].ToString();

                        // A present link adds both its URL key and a "block" display key; an
                        // absent one adds only "none", so the template can hide that section
                        // without a missing URL key.
                        if (szyHSZip.Length > 0)
                        {
                            mailDictionary.Add("HighRes", szyHSZip);
                            mailDictionary.Add("HighDisplay", "block");
                        }
                        else
                        {
                            mailDictionary.Add("HighDisplay", "none");
                        }

                        if (szyAgentZip.Length > 0)
                        {
                            mailDictionary.Add("LowRes", szyAgentZip);
                            mailDictionary.Add("LowDisplay", "block");
                        }
                        else
                        {
                            mailDictionary.Add("LowDisplay", "none");
                        }
                        email.Type = "WorkOrderDelivered";
                    }

                    email.Parameters = mailDictionary;
                    email.ToList = string.Empty;
                    // The earlier empty assignment is overwritten, and the single recipient is the
                    // customer's EmailID from the detail row.
                    email.ToList = row["EmailID"].ToString();

                    BrarolioExt_EmailService_Ent ent = new BrarolioExt_EmailService_Ent();
                    ent.BrarolioExt_SendEmail(email);

                }
                catch (Exception e)
                {
                    LogHelper.LogException(e);
                    throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
                }



            }
            catch (SqlException e)
            {
                LogHelper.LogException(e);
                throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlConn.Close();
            }

            return obj;
        }

        /// <summary>
        /// This will mark a work order as a complete.
        /// </summary>
        public CustomResponse<string> MarkWorkOrderAsComplete(WorkOrderFolderDetails workOrderForm, string textSent)
        {
            // Runs the same Proc_Tours_PublishWorkOrder procedure as publishing, but through
            // FetchData; the output paid flag is declared but this method never reads it.
            CustomResponse<string> obj = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkOrderId", Guid.Parse(workOrderForm.WorkOrderId));
                cmd.Parameters.AddWithValue("@ClientID", Guid.Parse(workOrderForm.ClientId));
                cmd.Parameters.AddWithValue("@WorkOrderStatus", workOrderForm.WorkOrderStatus);
                cmd.Parameters.AddWithValue("@userId", workOrderForm.UserID);
                // textSent and the PayPal confirmation id are sent only when non-empty, so the
                // procedure treats them as omitted otherwise.
                if (!string.IsNullOrEmpty(textSent))
                    cmd.Parameters.AddWithValue("@textSent", textSent);
                // IsAgentPaid is a bool, so its string form is always "True" or "False", and
                // @apaid is always sent.
                if (!string.IsNullOrEmpty(Convert.ToString(workOrderForm.IsAgentPaid)))
                    cmd.Parameters.AddWithValue("@apaid", workOrderForm.IsAgentPaid);
                if (workOrderForm.PayPalConfirmId != "" && workOrderForm.PayPalConfirmId != null)
                    cmd.Parameters.AddWithValue("@paypalid", workOrderForm.PayPalConfirmId);
                cmd.Parameters.Add("@IsAgentPayed", System.Data.SqlDbType.Bit, 500);
                cmd.Parameters["@IsAgentPayed"].Direction = System.Data.ParameterDirection.Output;
                DataTable dt = new DataTable();

                DataSet ds = commonUtilityDal.FetchData("Proc_Tours_PublishWorkOrder", cmd, false, false).RData;
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }

                obj.RData = "success";

                // Mail errors are logged and rethrown as "SQLException" after the status update
                // has already executed.
                try
                {
                    BrarolioExt_EmailDTO email = new BrarolioExt_EmailDTO();

                    // Mail goes out only when no status was supplied and the paid flag is true;
                    // every other combination returns "success" without sending mail.
                    if (workOrderForm.WorkOrderStatus == null && workOrderForm.IsAgentPaid)
                    {
                        cmd = new SqlCommand();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@workOrderID", Guid.Parse(workOrderForm.WorkOrderId));
                        dt = new DataTable();
                        ds = commonUtilityDal.FetchData("Proc_WorkOrder_FetchDetailsByID", cmd, true, true).RData;
                        if (ds.Tables.Count > 0)
                        {
                            dt = ds.Tables[0];
                        }

                        DataRow row = dt.Rows[0];
                        Dictionary<string, string> mailDictionary = new Dictionary<string, string>();
                        mailDictionary.Add("Name", row["DisplayName"].ToString());
                        mailDictionary.Add("PropertyAddress", row["PropertyAddress"].ToString());
                        // The invoice link is built from the webUrl app setting as
                        // <webUrl>/Payement.aspx?w=<WorkOrderId>; a missing setting makes ToString
                        // throw.
                        mailDictionary.Add("ViewInvoice", System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString() + "/Payement.aspx?w=" + workOrderForm.WorkOrderId);


                        email.Parameters = mailDictionary;
                        email.Type = "WorkOrderPayment";
                        email.ToList = string.Empty;
                        email.ToList = row["EmailID"].ToString();
                        // The same email object and sender are reused for the share notifications
                        // below, so each send overwrites Parameters, Type and ToList.
                        BrarolioExt_EmailService_Ent ent = new BrarolioExt_EmailService_Ent();
                        ent.BrarolioExt_SendEmail(email);

                        cmd = new SqlCommand();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@userID", Guid.Parse(workOrderForm.UserID));

                        // HSList is expected to be XML with a root element named root holding User
                        // elements that carry DisplayName and EmailID attributes; DBNull gives "",
                        // which skips the share emails entirely.
                        string hsList = row["HSList"].ToString();
                        if (hsList != "" && hsList != null)
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            // With XmlResolver set to null, LoadXml does not fetch external DTDs
                            // or entities referenced by the XML.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(hsList);
                            // The path is evaluated from the document node, so it matches only
                            // User elements directly under a top-level root element.
                            XmlNodeList userNodes = xmlDoc.SelectNodes("root/User");

                            foreach (XmlNode node in userNodes)
                            {
                                // Each User gets a separate email with a fresh parameter set: key
                                // "3" is the payer's name, "4" the work order price and "5" the
                                // property address. A User node without DisplayName or EmailID
                                // throws a NullReferenceException.
                                Dictionary<string, string> mailDictionaryShare = new Dictionary<string, string>();
                                mailDictionaryShare.Add("Name", node.Attributes["DisplayName"].Value);
                                mailDictionaryShare.Add("3", row["DisplayName"].ToString());
                                mailDictionaryShare.Add("4", row["WorkOrderPrice"].ToString());
                                mailDictionaryShare.Add("5", row["PropertyAddress"].ToString());
                                email.Parameters = mailDictionaryShare;
                                email.Type = "WorkOrderPaymentSuccessHS";
                                email.ToList = string.Empty;
                                email.ToList = node.Attributes["EmailID"].Value;
                                ent.BrarolioExt_SendEmail(email);
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    LogHelper.LogException(e);
                    throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
                }


            }
            catch (SqlException e)
            {
                LogHelper.LogException(e);
                throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
            }

            return obj;
        }

        /// <summary>
        /// Builds the tour listing from Proc_Tours_FetchTourListing: the first result table
        /// supplies one row per work order, and the optional second table supplies per-work-order
        /// Total and PayPal amounts. For unpaid rows those amounts are added to the amount paid,
        /// and the paid flag and remaining price are recomputed. The operation value picks which
        /// extra columns are read.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrderTourDetails(string ClientID, string artitFirmID, string searchInput, string agentID, string operation, string brokerageFirmId, string UserID)
        {
            WorkOrderResponse<List<WorkOrderBasicInfo>> objGridResponse = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            List<WorkOrderBasicInfo> basicDetails = new List<WorkOrderBasicInfo>();

            SqlCommand sqlcmd = new SqlCommand();
            sqlcmd.CommandType = CommandType.StoredProcedure;
            // ClientID is required and is parsed outside any try block, so a malformed value
            // throws FormatException straight to the caller; every other filter is sent only when
            // non-empty.
            sqlcmd.Parameters.AddWithValue("@ClientID", Guid.Parse(ClientID));
            if (!string.IsNullOrEmpty(artitFirmID))
            {
                sqlcmd.Parameters.AddWithValue("@ArtistFirmID", Guid.Parse(artitFirmID));
            }
            if (!string.IsNullOrEmpty(searchInput))
            {
                sqlcmd.Parameters.AddWithValue("@SearchInput", searchInput);
            }
            if (!string.IsNullOrEmpty(agentID))
            {
                sqlcmd.Parameters.AddWithValue("@agentID", Guid.Parse(agentID));
            }
            if (!string.IsNullOrEmpty(operation))
            {
                sqlcmd.Parameters.AddWithValue("@operation", operation);
            }
            if (!string.IsNullOrEmpty(brokerageFirmId))
            {
                sqlcmd.Parameters.AddWithValue("@brokerageFirmId", Guid.Parse(brokerageFirmId));
            }
            if (!string.IsNullOrEmpty(UserID))
            {
                sqlcmd.Parameters.AddWithValue("@userID", Guid.Parse(UserID));
            }

            DataTable dt = new DataTable();
            // Maps each lowercased WorkOrderID to a two-item list: index 0 is Total and index 1 is
            // PayPal.
            Dictionary<string, List<string>> workOrder_PaypalTotalDictionary = new Dictionary<string, List<string>>();
            DataTable dtPaypalTotal = new DataTable();
            try
            {

                DataSet ds = commonUtilityDal.FetchData("Proc_Tours_FetchTourListing", sqlcmd).RData;

                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }

                if (ds.Tables.Count > 1)
                {
                    dtPaypalTotal = ds.Tables[1];
                }

            }
            catch (SqlException e)
            {
                LogHelper.LogException(e);
                objGridResponse.Message = e.Message.ToString();
                throw new CustomApplicationException("SQLException", e) { IsApplicationError = true, IsHandled = false };
            }

            // dtPaypalTotal starts as an empty table, so when only one result table comes back the
            // loop simply runs zero times.
            if (dtPaypalTotal != null)
            {
                if (dtPaypalTotal.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPaypalTotal.Rows.Count; i++)
                    {
                        //work order id -> total, paypal
                        workOrder_PaypalTotalDictionary.Add(dtPaypalTotal.Rows[i]["WorkOrderID"].ToString().ToLower(), new List<string>() { dtPaypalTotal.Rows[i]["Total"].ToString(), dtPaypalTotal.Rows[i]["PayPal"].ToString() });
                    }
                }
            }

            // With no listing rows, Data is left unassigned rather than set to an empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    WorkOrderBasicInfo work = new WorkOrderBasicInfo();
                    work.WorkOrderId = dt.Rows[i]["WorkOrderID"].ToString();
                    work.WorkOrderName = dt.Rows[i]["WorkOrderName"].ToString();
                    work.WorkOrderIdentity = dt.Rows[i]["WorkOrderIdentity"].ToString();
                    work.StartDate = dt.Rows[i]["StartDate"].ToString();
                    work.WorkOrderStatus = dt.Rows[i]["WorkOrderStatus"].ToString();
                    work.EndDate = dt.Rows[i]["EndDate"].ToString();
                    work.StartTime = dt.Rows[i]["StartTime"].ToString();
                    work.EndTime = dt.Rows[i]["EndTime"].ToString();
                    work.HeroImageUrl = dt.Rows[i]["HeroImageUrl"].ToString();
                    work.FolderID = dt.Rows[i]["FolderID"].ToString();
                    work.NotesToArtist = dt.Rows[i]["NoteToArtist"].ToString();
                    work.ProductTypes = dt.Rows[i]["ProductTypes"].ToString();
                    work.AgentId = dt.Rows[i]["AgentID"].ToString();
                    work.AgentName = dt.Rows[i]["AgenName"].ToString();
                    work.AgentEmailAddress = dt.Rows[i]["BrokerageEmailAddress"].ToString();
                    work.WorkOrderIdentity = dt.Rows[i]["WorkOrderIdentity"].ToString();
                    // A DBNull IsAgentPayed value makes Convert.ToBoolean throw, which aborts the
                    // whole listing.
                    work.IsAgentPayed = Convert.ToBoolean(dt.Rows[i]["IsAgentPayed"]);
                    work.CorporateAmountPaid = Convert.ToString(dt.Rows[i]["CorporateAmountPaid"]);
                    work.WorkOrderPrice = Convert.ToString(dt.Rows[i]["WorkOrderPrice"]);
                    work.PackageName = Convert.ToString(dt.Rows[i]["PackageName"]);

                    if (!work.IsAgentPayed)
                    {
                        if (workOrder_PaypalTotalDictionary.ContainsKey(work.WorkOrderId.ToLower()))
                        {
                            if (!string.IsNullOrEmpty(work.CorporateAmountPaid))
                            {
                                work.CorporateAmountPaid = string.Format("{0:0.00}", Convert.ToDouble(work.CorporateAmountPaid) + Convert.ToDouble(workOrder_PaypalTotalDictionary[work.WorkOrderId.ToLower()][1]));
                            }
                            else
                            {
                                work.CorporateAmountPaid = string.Format("{0:0.00}", Convert.ToDouble(workOrder_PaypalTotalDictionary[work.WorkOrderId.ToLower()][0]) + Convert.ToDouble(workOrder_PaypalTotalDictionary[work.WorkOrderId.ToLower()][1]));
                            }

                        }

                        // With price 100, a paid amount of 65 sets WorkOrderPrice to "35" as the
                        // remaining balance; 120 marks the row paid and leaves the price
                        // unchanged; 0 changes nothing. An empty WorkOrderPrice throws here.
                        if (!string.IsNullOrEmpty(work.CorporateAmountPaid))
                        {
                            double amountPaid = Convert.ToDouble(work.CorporateAmountPaid);
                            double workOrderPrice = Convert.ToDouble(work.WorkOrderPrice);

                            if (amountPaid >= workOrderPrice)
                            {
                                work.IsAgentPayed = true;
                            }
                            else if (amountPaid > 0 && workOrderPrice > amountPaid)
                            {
                                work.WorkOrderPrice = Convert.ToString(workOrderPrice - amountPaid);
                                work.IsAgentPayed = false;
                            }
                        }
                    }
                    work.MarketPlaceWorkOrderId = dt.Rows[i]["MarketPlaceWorkOrderID"].ToString();
                    work.PropertyAliasName = dt.Rows[i]["PropertyAliasName"].ToString();
                    // The operation match is exact and case-sensitive: "artist" adds UserID and
                    // ArtistID, "agent" adds artist firm fields, any other non-empty value adds
                    // neither, and only an empty operation reads MrktplcProductTypes.
                    if (!string.IsNullOrEmpty(operation))
                    {
                        if (operation.Equals("artist"))
                        {
                            work.UserId = dt.Rows[i]["UserID"].ToString();
                            work.ArtistId = dt.Rows[i]["ArtistID"].ToString();
                        }
                        if (operation.Equals("agent"))
                        {
                            work.ArtistFirmId = Convert.ToString(dt.Rows[i]["ArtistFirmID"]);
                            work.ArtistFirmName = Convert.ToString(dt.Rows[i]["ArtistFirmName"]);
                        }
                    }
                    else
                    {
                        work.MrktplcProductTypes = dt.Rows[i]["MrktplcProductTypes"].ToString();
                    }
                    basicDetails.Add(work);

                }
                objGridResponse.Data = basicDetails;

            }
            return objGridResponse;

        }
    }
}
