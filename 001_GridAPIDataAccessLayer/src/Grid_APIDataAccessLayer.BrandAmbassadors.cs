/*
 * Brand ambassador data access. Each public method builds a stored-procedure SqlCommand on the
 * class's shared sqlCon connection and opens it only around the single execute or Fill. It then
 * turns the outcome into a CustomResponse. Reads map the first result table row by row into
 * BrandAmbassador or BrandAmbassadorEarning objects, with money as two-decimal strings and dates
 * as MM/dd/yyyy. Status and RCode mostly come from the @statusCode and @returnMessage output
 * parameters. Any exception is logged and becomes Status 0 with RCode "error", and two methods
 * follow their write with a user lookup and a templated email.
 */
using Grid_API.DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Brand Ambassador

        /// <summary>
        /// Requests to brand ambassador for payment.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        /// <param name="UserType">Type of the user.</param>
        /// <returns>CustomResponse&lt;System.String&gt;.</returns>
        public CustomResponse<string> RequestForBrandAmbassadorPayment(string userId,string UserType)
        {
            // Records a payment request for the user, then emails customer support. Success means
            // only that the insert and the user lookup ran: errors inside the email block are
            // caught there and never reach the outer catch. So Status stays 1 and RData "success"
            // even when no mail is sent. RCode is not assigned on success.
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                // Guid.Parse throws FormatException for a malformed userId, or
                // ArgumentNullException for null, before the connection is opened. That lands in
                // the outer catch, with RData holding the exception message.
                command.Parameters.Add(new SqlParameter() { ParameterName = "@userId", Value = (Guid.Parse(userId)), DbType = DbType.Guid });
                command.CommandText = "Proc_Add_Brand_Ambassador_PaymentRequest";
                // The shared connection is open only for this one non-query; if ExecuteNonQuery
                // throws before the Close below, the finally block closes it instead.
                sqlCon.Open();

                command.Connection = sqlCon;
                command.ExecuteNonQuery();
                sqlCon.Close();



                // A fresh command is needed because the first one is bound to sqlCon and already
                // carries @userId. This one holds only @userID and is handed to FetchData together
                // with the procedure name.
                command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@userID", (Guid.Parse(userId)));
                // The lookup sits outside the email try. If it throws, or its RData is null, the
                // whole response becomes Status 0, although the payment request was already
                // written by the call above.
                ResponseDTO<DataSet> ds = new CommonDataAccessLayer().FetchData("Proc_BOS_User_FetchBasicInformation", command);
                // Only the table count is checked; a table with no rows makes Rows[0] below throw,
                // which the surrounding try discards, so no email goes out.
                if (ds.RData.Tables.Count > 0)
                {
                    // Sending Email 
                    try { 
                        string Username = ds.RData.Tables[0].Rows[0]["DisplayName"].ToString();

                        Brarolio.Email_Service.DTO.EmailDTO emailObj = new Brarolio.Email_Service.DTO.EmailDTO();
                        Dictionary<string, string> EmailParameter = new Dictionary<string, string>();
                        EmailParameter.Add("Name", Username);
                        // Normalizes the type for the template: any casing of "agent" becomes
                        // "Agent", and every other value, including an empty string, becomes
                        // "Artist". A null UserType throws here and, like any error in this block,
                        // only skips the email.
                        if(UserType.ToLower() == "agent")
                        {
							UserType = "Agent";
                        }
                        else
                        {
                            UserType = "Artist";

                        }
                        EmailParameter.Add("UserType", UserType);
                        string userdata = string.Empty;
                        emailObj.Type = "BrandAmbassadorRequestPayment";
                        emailObj.Parameters = EmailParameter;
                        // The recipient is the CustomerSupportEmailAddress app setting, not the
                        // user. If that key is absent the indexer returns null and ToString
                        // throws, which is caught by the surrounding try.
                        emailObj.ToList = new List<string>() { ConfigurationManager.AppSettings["CustomerSupportEmailAddress"].ToString() };
                        emailObj.IsAttachment = false;
                        Brarolio.Email_Service.EmailService emailService = new Brarolio.Email_Service.EmailService();
                        // SendEmail failures are logged here, while the outer catch below discards
                        // errors from reading the row or building the message without logging
                        // them.
                        try
                        {
						    emailService.SendEmail(emailObj);
						}
                        catch(Exception e)
                        {
                            Brarolio.Helper.LogHelper.LogException(e);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    // Email end
                }

                response.RData = "success";
                response.Status = 1;


            }

            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 0;
                response.RCode = "error";
                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                // Runs on every path. The first clause alone makes the condition true for every
                // state except Closed, so a connection left open by an exception between Open and
                // Close is closed before returning.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return response;
        }


        /// <summary>
        /// Updates the request for brand ambassador payment.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        /// <param name="isProcessed">if set to <c>true</c> [is processed].</param>
        /// <returns>CustomResponse&lt;System.String&gt;.</returns>
        public CustomResponse<string> UpdateRequestForBrandAmbassadorPayment(string userId, bool isProcessed)
        {
            // Sets the processed flag on the user's payment request. No output parameters are
            // read, so Status 1 is reported whenever ExecuteNonQuery returns without throwing,
            // whatever number of rows it changed.
            CustomResponse<string> response = new CustomResponse<string>();

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                // A malformed or null userId fails here, before the connection opens, and the
                // response carries the exception message with Status 0.
                command.Parameters.Add(new SqlParameter() { ParameterName = "@userId", Value = (Guid.Parse(userId)), DbType = DbType.Guid });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@isProcessed", Value = (isProcessed), DbType = DbType.Boolean });
                command.CommandText = "Proc_Update_Brand_Ambassador_PaymentRequest";
                sqlCon.Open();

                command.Connection = sqlCon;
                command.ExecuteNonQuery();
                sqlCon.Close();
                response.RData = "success";
                response.Status = 1;
            }

            catch (Exception ex)
            {
                response.RData = ex.Message;
                response.Status = 0;
                response.RCode = "error";
                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                // Same close-unless-Closed cleanup as in RequestForBrandAmbassadorPayment.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return response;
        }


        /// <summary>
        /// Fetches the brand ambassador.
        /// </summary>
        /// <param name="searchObj">The search object.</param>
        /// <param name="approved">if set to <c>true</c> [approved].</param>
        /// <returns>CustomResponse&lt;List&lt;BrandAmbassador&gt;&gt;.</returns>
        public CustomResponse<List<BrandAmbassador>> FetchBrandAmbassador(SearchByQueryDTO searchObj, bool approved)
        {

            // Returns one page of ambassadors, approved or pending according to approved. The list
            // is created before the try, so a result with no rows returns an empty list with the
            // procedure's status, while an exception replaces it with null.
            CustomResponse<List<BrandAmbassador>> result = new CustomResponse<List<BrandAmbassador>>();
            List<BrandAmbassador> lstAmbassador = new List<BrandAmbassador>();
            try
            {
                

                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Fetch_Brand_Ambassador";
                // Paging values travel as DbType.String, so the procedure receives whatever text
                // the search object holds.
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = (searchObj.Pagesize), DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = (searchObj.PageNumber), DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "approved", Value = (approved), DbType = DbType.Boolean });

                // The user filter is optional; a non-empty but malformed UserId throws in
                // Guid.Parse and the call returns Status 0 with null RData.
                if (!string.IsNullOrEmpty(searchObj.UserId))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "userId", Value = (Guid.Parse(searchObj.UserId)), DbType = DbType.Guid });
                }
                // Dates are sent only as a pair: if either StartDate or EndDate is empty, neither
                // parameter is added. AddWithValue infers NVarChar from the string values.
                if (!string.IsNullOrEmpty(searchObj.StartDate) && !string.IsNullOrEmpty(searchObj.EndDate))
                {
                    command.Parameters.AddWithValue("@startDate", searchObj.StartDate);
                    command.Parameters.AddWithValue("@endDate", searchObj.EndDate);
                }
                // The outcome comes back through these output parameters. Their values can only be
                // read once Fill has consumed and closed the result set, which is why they are
                // read after the rows are mapped.
                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                // Fill loads every result set the procedure returns into dst; only Tables[0] is
                // mapped below.
                sda.Fill(dst);
                sqlCon.Close();

                if (dst != null && dst.Tables != null && dst.Tables.Count > 0)
                {

                    DataTable dt = dst.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // ApprovalDate is read only for the approved list; for pending ambassadors
                        // the column is never touched and the field is an empty string.
                        // LastModifiedOn is copied as raw text, unlike the formatted RequestDate.
                        lstAmbassador.Add(new BrandAmbassador()
                        {
                            UserId = dt.Rows[i]["UserId"].ToString(),
                            UserName = dt.Rows[i]["UserName"].ToString(),
                            UserType = dt.Rows[i]["UserType"].ToString(),
                            IsApproved = Convert.ToBoolean(dt.Rows[i]["IsApproved"].ToString()),
                            IsActive = Convert.ToBoolean(dt.Rows[i]["IsActive"].ToString()),
                            Email = dt.Rows[i]["Email"].ToString(),
                            PaypalEmail = dt.Rows[i]["PaypalAccount"].ToString(),
                            TotalEarned = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["TotalEarned"].ToString())),
                            PaidAmount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["PaidAmount"].ToString())),
                            DueAmount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["DueAmount"].ToString())),
                            TransactionCount = Convert.ToInt32(dt.Rows[i]["Tr_Count"].ToString()),
                            RequestDate = Convert.ToDateTime(dt.Rows[i]["RequestDate"]).ToString("MM/dd/yyyy"),
                            Agreement = dt.Rows[i]["Agreement"].ToString(),
                            ApprovalDate = approved? Convert.ToDateTime(dt.Rows[i]["ApprovalDate"]).ToString("MM/dd/yyyy") : "",
                            LastModifiedOn = dt.Rows[i]["LastModifiedOn"].ToString()
                        });
                    }
                }

                // A NULL @statusCode comes back as DBNull, whose text is empty. int.Parse then
                // throws, and the method returns Status 0 with null data even though the rows were
                // already read. RCode carries the procedure's message text.
                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                result.RCode = command.Parameters["@returnMessage"].Value.ToString();
                result.RData = lstAmbassador;
            }
            catch (Exception ex)
            {
                result.RData = null;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }

        /// <summary>
        /// Fetches the brand ambassador payment requests.
        /// </summary>
        /// <param name="searchObj">The search object.</param>
        /// <returns>CustomResponse&lt;List&lt;BrandAmbassador&gt;&gt;.</returns>
        public CustomResponse<List<BrandAmbassador>> FetchBrandAmbassadorPaymentRequests(SearchByQueryDTO searchObj)
        {

            // Lists payment requests one page at a time. It is built the same way as
            // FetchBrandAmbassador, but with no approved argument.
            CustomResponse<List<BrandAmbassador>> result = new CustomResponse<List<BrandAmbassador>>();
            List<BrandAmbassador> lstAmbassador = new List<BrandAmbassador>();
            try
            {


                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Fetch_Brand_Ambassador_PaymentRequest";
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = (searchObj.Pagesize), DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = (searchObj.PageNumber), DbType = DbType.String });

                if (!string.IsNullOrEmpty(searchObj.UserId))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "userId", Value = (Guid.Parse(searchObj.UserId)), DbType = DbType.Guid });
                }
                // Both dates are required together, as in FetchBrandAmbassador.
                if (!string.IsNullOrEmpty(searchObj.StartDate) && !string.IsNullOrEmpty(searchObj.EndDate))
                {
                    command.Parameters.AddWithValue("@startDate", searchObj.StartDate);
                    command.Parameters.AddWithValue("@endDate", searchObj.EndDate);
                }
                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                sda.Fill(dst);
                sqlCon.Close();

                if (dst != null && dst.Tables != null && dst.Tables.Count > 0)
                {

                    DataTable dt = dst.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Fields are reused for this view. IsApproved holds the IsProcessed
                        // column, so callers read processing state through IsApproved, and
                        // RequestDate comes from CreatedOn. TransactionCount, Agreement and
                        // ApprovalDate are not set and keep their defaults.
                        lstAmbassador.Add(new BrandAmbassador()
                        {
                            UserId = dt.Rows[i]["UserId"].ToString(),
                            UserName = dt.Rows[i]["UserName"].ToString(),
                            UserType = dt.Rows[i]["UserType"].ToString(),
                            IsApproved = Convert.ToBoolean(dt.Rows[i]["IsProcessed"].ToString()),
                            IsActive = Convert.ToBoolean(dt.Rows[i]["IsActive"].ToString()),
                            Email = dt.Rows[i]["Email"].ToString(),
                            TotalEarned = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["TotalEarned"].ToString())),
                            PaypalEmail = dt.Rows[i]["PaypalAccount"].ToString(),
                            PaidAmount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["PaidAmount"].ToString())),
                            DueAmount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["DueAmount"].ToString())),
                            RequestDate = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]).ToString("MM/dd/yyyy"),
                            LastModifiedOn = dt.Rows[i]["LastModifiedOn"].ToString()

                        });
                    }
                }

                // Status and RCode come from the output parameters, and a NULL status fails the
                // call just as in FetchBrandAmbassador.
                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                result.RCode = command.Parameters["@returnMessage"].Value.ToString();
                result.RData = lstAmbassador;
            }
            catch (Exception ex)
            {
                result.RData = null;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }

        /// <summary>
        /// Approves the brand ambassador.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        /// <param name="approved">if set to <c>true</c> [approved].</param>
        /// <returns>CustomResponse&lt;System.String&gt;.</returns>
        public CustomResponse<string> ApproveBrandAmbassador(string userId, bool approved)
        {

            // Sets the approval flag through the procedure and, only when approving succeeds,
            // emails the ambassador. Status and RCode come from the procedure's output parameters,
            // and RData is not assigned on success.
            CustomResponse<string> result = new CustomResponse<string>();
             List < BrandAmbassador > lstAmbassador = new List<BrandAmbassador>();
            try
            {


                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Approve_Brand_Ambassador";

                command.Parameters.Add(new SqlParameter() { ParameterName = "userId", Value = (Guid.Parse(userId)), DbType = DbType.Guid });
                command.Parameters.Add(new SqlParameter() { ParameterName = "approved", Value = (approved), DbType = DbType.Boolean });
                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                // Fill is used only to run the procedure; the DataSet it fills is not read, only
                // the output parameters.
                sda.Fill(dst);
                sqlCon.Close();


                // The status is captured before the email step because the email condition below
                // depends on it.
                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                result.RCode = command.Parameters["@returnMessage"].Value.ToString();


                // Sending Email 
                command = new SqlCommand();
                // The user lookup runs even when approved is false or the procedure reported
                // failure. It sits outside the inner try, so a lookup error turns an
                // already-applied approval into Status 0 with RCode "error".
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@userID", (Guid.Parse(userId)));
                ResponseDTO<DataSet> ds = new CommonDataAccessLayer().FetchData("Proc_BOS_User_FetchBasicInformation", command);
                // Example: approved true, statusCode 1 and a returned table send the
                // BrandAmbassadorApproved email to the looked-up user's EmailID. Approved false,
                // or any status other than 1, sends nothing.
                if (approved && result.Status == 1 && ds.RData.Tables.Count > 0)
                {
                    try
                    {
                        // Row access throws if the lookup table has no rows. That, and any other
                        // error building the message, is discarded by the outer catch below,
                        // leaving the approval result untouched.
                        string Username = ds.RData.Tables[0].Rows[0]["DisplayName"].ToString();
                        string EmailId = ds.RData.Tables[0].Rows[0]["EmailID"].ToString();

                        Brarolio.Email_Service.DTO.EmailDTO emailObj = new Brarolio.Email_Service.DTO.EmailDTO();
                        Dictionary<string, string> EmailParameter = new Dictionary<string, string>();
                        EmailParameter.Add("Name", Username);
                        string userdata = string.Empty;
                        emailObj.Type = "BrandAmbassadorApproved";
                        emailObj.Parameters = EmailParameter;
                        emailObj.ToList = new List<string>() { EmailId };
                        emailObj.IsAttachment = false;
                        Brarolio.Email_Service.EmailService emailService = new Brarolio.Email_Service.EmailService();
                        try
                        {
                            emailService.SendEmail(emailObj);
                        }
                        catch(Exception e)
                        {
                            Brarolio.Helper.LogHelper.LogException(e);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // Email end
            }
            catch (Exception ex)
            {
                result.RData = null;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }

        /// <summary>
        /// Fetches the brand ambassador earning report.
        /// </summary>
        /// <param name="searchObj">The search object.</param>
        /// <returns>CustomResponse&lt;List&lt;BrandAmbassadorEarning&gt;&gt;.</returns>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorEarningReport(SearchByQueryDTO searchObj)
        {

            // Returns one page of earning entries. Here @returnMessage carries two
            // semicolon-separated due totals, which are attached to the first entry. RCode is set
            // to "success" whenever no exception occurs, instead of the procedure's text.
            CustomResponse<List<BrandAmbassadorEarning>> result = new CustomResponse<List<BrandAmbassadorEarning>>();
            List<BrandAmbassadorEarning> lstAmbassador = new List<BrandAmbassadorEarning>();
            try
            {


                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Fetch_Brand_Ambassador_Earning";
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = (searchObj.Pagesize), DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = (searchObj.PageNumber), DbType = DbType.String });
                // Each filter is optional and sent on its own: SearchType goes in as speciality,
                // and either date can be given without the other, unlike the paired dates in
                // FetchBrandAmbassador.
                if (!string.IsNullOrEmpty(searchObj.SearchType))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "speciality", Value = (searchObj.SearchType), DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String });
                }


                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                sda.Fill(dst);
                sqlCon.Close();

                if (dst != null && dst.Tables != null && dst.Tables.Count > 0)
                {

                    DataTable dt = dst.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row becomes one earning entry, with Amount at two decimals and
                        // CreditedOn as MM/dd/yyyy. A NULL in either column throws and fails the
                        // whole call.
                        lstAmbassador.Add(new BrandAmbassadorEarning()
                        {
                            UserId = dt.Rows[i]["UserId"].ToString(),
                            UserName = dt.Rows[i]["UserName"].ToString(),
                            Type = dt.Rows[i]["Type"].ToString(),
                            IncomeType = dt.Rows[i]["IncomeType"].ToString(),
                            Amount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["Amount"].ToString())),
                            CreditedOn = Convert.ToDateTime(dt.Rows[i]["CreditedOn"]).ToString("MM/dd/yyyy"),

                        });
                    }
                }

                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                // Expected form is agent total, then artist total, separated by a semicolon, e.g.
                // "120.5;80".
                string dueAmounts = command.Parameters["@returnMessage"].Value.ToString();
                result.RCode = "success";
                // The totals go on the first entry only: "120.5;80" gives AgentDueAmount "120.50"
                // and ArtistDueAmount "80.00". With no rows the totals are dropped. With fewer
                // than two segments, Split(';')[1] throws and the whole response becomes an error
                // with null data.
                if(lstAmbassador.Count > 0)
                {
					lstAmbassador[0].AgentDueAmount = string.Format("{0:0.00}", Convert.ToDouble(dueAmounts.Split(';')[0]));
					lstAmbassador[0].ArtistDueAmount = string.Format("{0:0.00}", Convert.ToDouble(dueAmounts.Split(';')[1]));
				}
                result.RData = lstAmbassador;
            }
            catch (Exception ex)
            {
                result.RData = null;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }

        /// <summary>
        /// Adds the brand ambassador sales.
        /// </summary>
        /// <param name="ambassadorUserId">The ambassador user ID.</param>
        /// <param name="agentUserId">The agent user ID.</param>
        /// <returns>CustomResponse&lt;System.String&gt;.</returns>
        public CustomResponse<string> AddBrandAmbassadorSales(string ambassadorUserId, string agentUserId)
        {

            // Runs the sales procedure with the ambassador's and the agent's ids, both of which
            // must parse as Guids. On success Status and RCode are the procedure's output values
            // and RData is not assigned. On failure RData holds the exception message.
            CustomResponse<string> result = new CustomResponse<string>();
            List<BrandAmbassador> lstAmbassador = new List<BrandAmbassador>();
            try
            {

                
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Add_Brand_Ambassador_Sales";

                command.Parameters.Add(new SqlParameter() { ParameterName = "ambassadorUserId", Value = (Guid.Parse(ambassadorUserId)), DbType = DbType.Guid });
                command.Parameters.Add(new SqlParameter() { ParameterName = "agentUserId", Value = (Guid.Parse(agentUserId)), DbType = DbType.Guid });
                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                // The DataSet filled here is not inspected; only the output parameters decide the
                // result.
                sda.Fill(dst);
                sqlCon.Close();


                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                result.RCode = command.Parameters["@returnMessage"].Value.ToString();
                
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }

        /// <summary>
        /// Fetches the brand ambassador report by user ID.
        /// </summary>
        /// <param name="searchObj">The search object.</param>
        /// <returns>CustomResponse&lt;List&lt;BrandAmbassadorEarning&gt;&gt;.</returns>
        public CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorReportByUserId(SearchByQueryDTO searchObj)
        {

            // Same earning query as the report above, but for one ambassador. userId is mandatory,
            // so an empty or malformed UserId throws in Guid.Parse and the call returns Status 0
            // with null data. The totals in @returnMessage are returned, reformatted, in RCode
            // instead of on a list entry.
            CustomResponse<List<BrandAmbassadorEarning>> result = new CustomResponse<List<BrandAmbassadorEarning>>();
            List<BrandAmbassadorEarning> lstAmbassador = new List<BrandAmbassadorEarning>();
            try
            {


                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Fetch_Brand_Ambassador_Report_By_User";
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = (searchObj.Pagesize), DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = (searchObj.PageNumber), DbType = DbType.String });
                // Unlike the other fetch methods, UserId is parsed unconditionally here, so a
                // search object without a user cannot reach the procedure.
                command.Parameters.Add(new SqlParameter() { ParameterName = "userId", Value = (Guid.Parse(searchObj.UserId)), DbType = DbType.Guid });
                if (!string.IsNullOrEmpty(searchObj.SearchType))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "speciality", Value = (searchObj.SearchType), DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String });
                }
                command.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                command.Connection = sqlCon;
                DataSet dst = new DataSet();
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sqlCon.Open();
                sda.Fill(dst);
                sqlCon.Close();

                if (dst != null && dst.Tables != null && dst.Tables.Count > 0)
                {

                    DataTable dt = dst.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstAmbassador.Add(new BrandAmbassadorEarning()
                        {
                            UserId = dt.Rows[i]["UserId"].ToString(),
                            UserName = dt.Rows[i]["UserName"].ToString(),
                            Type = dt.Rows[i]["Type"].ToString(),
                            IncomeType = dt.Rows[i]["IncomeType"].ToString(),
                            Amount = string.Format("{0:0.00}", Convert.ToDouble(dt.Rows[i]["Amount"].ToString())),
                            CreditedOn = Convert.ToDateTime(dt.Rows[i]["CreditedOn"]).ToString("MM/dd/yyyy"),

                        });
                    }
                }

                result.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());

                List<string> totalAmountsByType = command.Parameters["@returnMessage"].Value.ToString().Split(';').ToList();

                for(int i=0;i < totalAmountsByType.Count;i++)
                {
					totalAmountsByType[i] = string.Format("{0:0.00}", Convert.ToDouble(totalAmountsByType[i]));
				}
                result.RCode = string.Join(";",totalAmountsByType.ToArray());
                result.RData = lstAmbassador;
            }
            catch (Exception ex)
            {
                result.RData = null;
                result.Status = 0;
                result.RCode = "error";

                Brarolio.Helper.LogHelper.LogException(ex);
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }

            }
            return result;

        }
        #endregion
    }
}
