/*
 * Reads and writes payment data through stored procedures, passing every call to the one shared
 * CommonDataAccessLayer. Read methods put their parameters on a SqlCommand and call
 * FetchPaymentTable, then map only the first row of the result into a DTO. Write methods build
 * their parameter lists with ShootPaymentCommand, AgentPaymentCommand and AddCharge, then hand the
 * command to SavePayment, which runs the procedure and copies its status and result code into the
 * response. Database and mapping errors are rethrown as CustomApplicationException
 * "GenericException", marked as neither an application error nor handled. No method depends on
 * another being called first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Stripe;

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Payment records of the work-order platform: licences, shoot payments (Stripe, PayPal,
    /// free tours, volume credit) and the customer and account data the payment flows read.
    /// Write methods return the procedure's status as Data ("0" on success) and its result
    /// code as Message.
    /// </summary>
    public class Grid_PaymentDataAccessLayer
    {
        /// <summary>
        /// The one data-access helper every read and write goes through. It is created with the
        /// instance and is never replaced.
        /// </summary>
        readonly CommonDataAccessLayer commonUtilityDal = new CommonDataAccessLayer();

        #region Licence and accounts

        /// <summary>
        /// The licence the firm user chose at registration: BASE, PROFFESIONAL or STANDARD.
        /// </summary>
        public string GetFirmLicense(string userId)
        {
            // If the procedure returns several rows, only the first one's LicenseType is used.
            // When there is no row the result is "", not null.
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userId, DbType = DbType.String });
                DataTable dt = FetchPaymentTable("Proc_Grid_ArtistFirm_FetchLicense", sqlCmd);
                return dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0]["LicenseType"]) : "";
            }
            catch (Exception ex)
            {
                // Wraps failures from FetchPaymentTable or from the column lookup, for example
                // when the LicenseType column is missing from the result.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
        }

        /// <summary>
        /// There is no try block here, so a null registrationObj, stripeToken or stripeCustomer
        /// throws NullReferenceException while the parameters are built, without being wrapped.
        /// Only errors raised inside SavePayment are turned into CustomApplicationException.
        /// </summary>
        public WorkOrderResponse<string> BasePackagePurchased(ArtistFirmDTO registrationObj, StripeToken stripeToken, StripeCustomer stripeCustomer)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = registrationObj.UserID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = registrationObj.ArtistFirmID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "licenseType", Value = registrationObj.LicenseType, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "description", Value = registrationObj.Description, DbType = DbType.String });
            // Only the Stripe customer and token ids are stored, never card details. Storing the
            // customer id lets later shoot payments reuse it.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "stripeCustomerID", Value = stripeCustomer.Id, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "stripeTokenID", Value = stripeToken.Id, DbType = DbType.String });
            return SavePayment("Proc_Grid_Payment_BasePackagePurchased", sqlCmd);
        }

        /// <summary>
        /// The Stripe account connected by an artist (StripeAccount) and the user's Stripe
        /// customer (StripeCustomerDetail); either stays null when the user has none.
        /// </summary>
        public WorkOrderResponse<ConnectedAccount> GetConnectedAccount(string clientId, string tokenId, string userId)
        {
            WorkOrderResponse<ConnectedAccount> response = new WorkOrderResponse<ConnectedAccount>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                // AddWithValue takes each parameter's type from the value given, unlike the
                // explicit DbType.String used elsewhere in this class.
                sqlCmd.Parameters.AddWithValue("@clientID", clientId);
                sqlCmd.Parameters.AddWithValue("@tokenID", tokenId);
                sqlCmd.Parameters.AddWithValue("@userID", userId);
                DataTable dt = FetchPaymentTable("Proc_Grid_Payment_FetchConnectedAccount", sqlCmd);
                if (dt.Rows.Count > 0)
                {
                    ConnectedAccount account = new ConnectedAccount();
                    // Convert.ToString turns a database NULL (DBNull) into "", so a NULL column
                    // and an empty string both fail the IsNullOrEmpty checks below.
                    string stripeUserId = Convert.ToString(dt.Rows[0]["StripeUserId"]);
                    string customerId = Convert.ToString(dt.Rows[0]["CustomerId"]);
                    if (!string.IsNullOrEmpty(stripeUserId))
                    {
                        account.StripeAccount = new ConnectedStripeAccount { StripeUserId = stripeUserId };
                    }
                    if (!string.IsNullOrEmpty(customerId))
                    {
                        account.StripeCustomerDetail = new ConnectedStripeCustomer { CustomerId = customerId };
                    }
                    // Data is set whenever a row exists, even if both ids are empty. In that case
                    // Data is a ConnectedAccount whose two properties are null. Data stays null
                    // only when no row comes back.
                    response.Data = account;
                }
                // The message is the same whether or not a row was found, so callers must check
                // Data for null.
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }

        /// <summary>
        /// The user's Stripe customer id as Data, null when the user has none.
        /// </summary>
        public WorkOrderResponse<string> GetCustomerId(string userId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userId, DbType = DbType.String });
                DataTable dt = FetchPaymentTable("Proc_Grid_Payment_FetchCustomerID", sqlCmd);
                if (dt.Rows.Count > 0)
                {
                    // Data stays null only when no row comes back. A row whose CustomerId is NULL
                    // gives "", so callers testing for a missing customer should use
                    // string.IsNullOrEmpty.
                    response.Data = Convert.ToString(dt.Rows[0]["CustomerId"]);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }

        /// <summary>
        /// The person to mail about a work order: userType "CUST" gives its customer (agent),
        /// "ARTS" the artist firm's admin, and a userId gives that user.
        /// </summary>
        public WorkOrderResponse<CustomerDetailForMail> FetchCustomerByWorkOrderId(string workOrderId, string userId, string userType)
        {
            WorkOrderResponse<CustomerDetailForMail> response = new WorkOrderResponse<CustomerDetailForMail>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Parameters.AddWithValue("@workOrderID", workOrderId);
                sqlCmd.Parameters.AddWithValue("@userID", userId);
                sqlCmd.Parameters.AddWithValue("@userType", userType);
                // Only the first row is mapped, so when the procedure matches several people, the
                // one listed first gets the mail.
                DataTable dt = FetchPaymentTable("Proc_Grid_Payment_FetchCustomerByWorkOrderID", sqlCmd);
                if (dt.Rows.Count > 0)
                {
                    CustomerDetailForMail customer = new CustomerDetailForMail();
                    customer.UserId = Convert.ToString(dt.Rows[0]["UserID"]);
                    customer.UserName = Convert.ToString(dt.Rows[0]["UserName"]);
                    customer.DisplayName = Convert.ToString(dt.Rows[0]["DisplayName"]);
                    customer.EmailID = Convert.ToString(dt.Rows[0]["EmailID"]);
                    response.Data = customer;
                    response.Message = "Fetched Succesfully";
                }
                else
                {
                    // Unlike the other reads in this class, this one reports the empty case in
                    // Message. Data stays null either way.
                    response.Message = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }

        /// <summary>
        /// Title, price and the amount already paid (in cents, "" when nothing) of a work order,
        /// and its artist's user id.
        /// </summary>
        public WorkOrderResponse<Payement_WorkOrderDetails> GetWorkOrderDetailsForPayement(string workOrderId)
        {
            WorkOrderResponse<Payement_WorkOrderDetails> response = new WorkOrderResponse<Payement_WorkOrderDetails>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderId, DbType = DbType.String });
                DataTable dt = FetchPaymentTable("Proc_Grid_Payment_FetchWorkOrderDetails", sqlCmd);
                if (dt.Rows.Count > 0)
                {
                    Payement_WorkOrderDetails details = new Payement_WorkOrderDetails();
                    details.WorkorderTitle = Convert.ToString(dt.Rows[0]["WorkorderTitle"]);
                    // The price and the amount paid are kept as strings, straight from the
                    // columns. A NULL AmountPaid becomes "" through Convert.ToString, which is how
                    // "nothing paid" shows up in Data.
                    details.WorkorderPrice = Convert.ToString(dt.Rows[0]["WorkorderPrice"]);
                    details.AmountPaid = Convert.ToString(dt.Rows[0]["AmountPaid"]);
                    details.ArtistUserID = Convert.ToString(dt.Rows[0]["ArtistUserID"]);
                    response.Data = details;
                }
                // The message is set even when no row was found, so a missing work order shows
                // only as a null Data.
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }

        #endregion

        #region Shoot payments

        public WorkOrderResponse<string> NewShootPayement(WorkOrder_Payment workOrderObj, StripeCharge stripeCharge)
        {
            // The card charge's amount and id are written with the work order. A null stripeCharge
            // throws NullReferenceException inside ShootPaymentCommand, before SavePayment's try
            // block.
            return SavePayment("Proc_Grid_Payment_NewShootPayment", ShootPaymentCommand(workOrderObj, stripeCharge));
        }

        /// <summary>
        /// As NewShootPayement, for a card given as a token; the new Stripe customer is kept for
        /// the user's later shoots.
        /// </summary>
        public WorkOrderResponse<string> NewShootPayementFromToken(WorkOrder_Payment workOrderObj, StripeCharge stripeCharge, StripeCustomer stripeCustomer, StripeToken stripeToken)
        {
            SqlCommand sqlCmd = ShootPaymentCommand(workOrderObj, stripeCharge);
            // These two parameters are added to the same command ShootPaymentCommand built, so the
            // same procedure as NewShootPayement receives two extra parameters. This works only if
            // the procedure accepts them.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "stripeCustomerID", Value = stripeCustomer.Id, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "stripeTokenID", Value = stripeToken.Id, DbType = DbType.String });
            return SavePayment("Proc_Grid_Payment_NewShootPayment", sqlCmd);
        }

        /// <summary>
        /// Books the shoot against the firm's free tours.
        /// </summary>
        public WorkOrderResponse<string> FreeShootPayement(WorkOrder_Payment workOrderObj)
        {
            SqlCommand sqlCmd = new SqlCommand();
            // No amount or transaction id is sent, because no charge exists for a free shoot.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderObj.WorkOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = workOrderObj.Userid, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = workOrderObj.ArtistFirmId, DbType = DbType.String });
            return SavePayment("Proc_Grid_Payment_FreeShootPayment", sqlCmd);
        }

        /// <summary>
        /// The agent's card payment for a shoot, charged to the artist's connected account.
        /// </summary>
        public void NewShootAgentPayement(string workOrderId, string workOrderTitle, string agentUserId, StripeCharge charge)
        {
            SqlCommand sqlCmd = AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "Stripe");
            // Stripe charge amounts are in the currency's smallest unit, so a 150.00 charge is
            // sent as 15000 in this Int32 parameter.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "amount", Value = charge.Amount, DbType = DbType.Int32 });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "transactionID", Value = charge.Id, DbType = DbType.String });
            // The status and result code from SavePayment are dropped because the method returns
            // void. Callers learn of a failure only through the wrapped exception, not through a
            // non-zero status.
            SavePayment("Proc_Grid_Payment_NewShootAgentPayment", sqlCmd);
        }

        /// <summary>
        /// The agent's PayPal payment for a shoot; UpdatePaymentStatus marks the work order paid.
        /// </summary>
        public WorkOrderResponse<string> NewShootPayPalAgentPayement(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge)
        {
            // This uses the same procedure as the card payment. Only paymentType "PayPal" and the
            // DTO's TransactionID tell the records apart.
            return SavePayment("Proc_Grid_Payment_NewShootAgentPayment", AddCharge(AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "PayPal"), charge));
        }

        public void UpdateWorkOrderPayementStatus(string workOrderId, string paidBy)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paidBy", Value = paidBy, DbType = DbType.String });
            // The result is dropped here as well. paidBy is passed through unchanged, so its
            // allowed values depend on the procedure.
            SavePayment("Proc_Grid_WorkOrder_UpdatePayementStatus", sqlCmd);
        }

        #endregion

        #region Volume credit

        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge)
        {
            // Each volume source has its own procedure and its own paymentType label, so the same
            // work order and charge can go to four different credit ledgers depending on which of
            // these methods is called.
            return SavePayment("Proc_Grid_Payment_EntryFromVolume", AddCharge(AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "Volume"), charge));
        }

        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromBrokerVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge)
        {
            return SavePayment("Proc_Grid_Payment_EntryFromBrokerVolume", AddCharge(AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "BrokerVolume"), charge));
        }

        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromNewYearVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge)
        {
            return SavePayment("Proc_Grid_Payment_EntryFromNewYearVolume", AddCharge(AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "NewYearVolume"), charge));
        }

        /// <summary>
        /// The ambassador's own use of earned credit to pay a work order.
        /// </summary>
        public WorkOrderResponse<string> PaymentEntryForWorkOrderFromAmbassadorCredit(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge)
        {
            return SavePayment("Proc_Grid_BrandAmbassador_PaymentFromCredit", AddCharge(AgentPaymentCommand(workOrderId, workOrderTitle, agentUserId, "AmbassadorCredit"), charge));
        }

        public WorkOrderResponse<string> AgentVolumePurchase(string agentUserId, PaymentDto charge)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentUserID", Value = agentUserId, DbType = DbType.String });
            return SavePayment("Proc_Grid_Payment_AgentVolumePurchase", AddCharge(sqlCmd, charge));
        }

        public WorkOrderResponse<string> BrokerVolumePurchase(string agentUserId, PaymentDto charge)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentUserID", Value = agentUserId, DbType = DbType.String });
            return SavePayment("Proc_Grid_Payment_BrokerVolumePurchase", AddCharge(sqlCmd, charge));
        }

        #endregion

        /// <summary>
        /// This is the parameter set shared by both card shoot payments. Callers may add further
        /// parameters to the returned command before saving it.
        /// </summary>
        private static SqlCommand ShootPaymentCommand(WorkOrder_Payment workOrderObj, StripeCharge stripeCharge)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderObj.WorkOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderTitle", Value = workOrderObj.WorkOrderTitle, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = workOrderObj.Userid, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = workOrderObj.ArtistFirmId, DbType = DbType.String });
            // Amount is sent as Int32, so the charge must fit that range. At two decimal places
            // that is about 21.4 million in the major unit.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "amount", Value = stripeCharge.Amount, DbType = DbType.Int32 });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "transactionID", Value = stripeCharge.Id, DbType = DbType.String });
            return sqlCmd;
        }

        /// <summary>
        /// paymentType labels where the money came from. In this class it is one of Stripe, PayPal,
        /// Volume, BrokerVolume, NewYearVolume or AmbassadorCredit.
        /// </summary>
        private static SqlCommand AgentPaymentCommand(string workOrderId, string workOrderTitle, string agentUserId, string paymentType)
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderTitle", Value = workOrderTitle, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentUserID", Value = agentUserId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paymentType", Value = paymentType, DbType = DbType.String });
            return sqlCmd;
        }

        // The amount and transaction id of a payment, as NewShootAgentPayement sends a card charge's.
        private static SqlCommand AddCharge(SqlCommand sqlCmd, PaymentDto charge)
        {
            // The DTO's Amount is sent with the same Int32 type as a Stripe charge amount, so it
            // must be in the same unit for records from different sources to compare.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "amount", Value = charge.Amount, DbType = DbType.Int32 });
            // This adds to the caller's command and returns the same instance, so calls can be
            // nested as AddCharge(AgentPaymentCommand(...), charge).
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "transactionID", Value = charge.TransactionID, DbType = DbType.String });
            return sqlCmd;
        }

        private WorkOrderResponse<string> SavePayment(string procedureName, SqlCommand sqlCmd)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                // The command type is set here, not by the callers, so every write runs as a
                // stored procedure call no matter how its command was built.
                sqlCmd.CommandType = CommandType.StoredProcedure;
                ResponseDTO<int> result = commonUtilityDal.AddUpdateData(procedureName, sqlCmd, true, true);
                // The integer status becomes a string, for example 0 becomes "0" and 2 becomes
                // "2". Message holds the procedure's RCode unchanged.
                response.Data = Convert.ToString(result.Status);
                response.Message = result.RCode;
            }
            catch (Exception ex)
            {
                // Everything thrown while running the procedure, such as a SQL error or a bad
                // parameter value, reaches the caller in this single wrapped form. The inner
                // exception holds the details.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }

        private DataTable FetchPaymentTable(string procedureName, SqlCommand sqlCmd)
        {
            // Every read runs as a stored procedure. The caller only fills in parameters.
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // Only RData, the DataSet, is used from the fetch response; nothing else in it is
            // read.
            DataSet ds = commonUtilityDal.FetchData(procedureName, sqlCmd, true, true).RData;
            // A result with no tables becomes an empty DataTable, so callers can always test
            // Rows.Count without checking for null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }
    }
}
