/*
 * Runs the admin-side preferred-agent stored procedures against the class's shared sqlCon
 * connection and wraps each outcome in a CustomResponse. Fetch methods fill a DataSet and map the
 * rows of its first table into DTOs. The count report hands its table to CountPreferredAgents, and
 * the sign-up report asks PreferredAgentPaypal for the live status of each billing agreement it
 * finds. The two save methods serialize a pricing list into one XML string, passed as a single
 * procedure parameter. Every method opens sqlCon itself, and any failure is rethrown as a
 * CustomApplicationException, so a response object only reaches the caller on success.
 */
using Brarolio.Helper;
using Grid_API.DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Brarolio_Email;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Web;
using System.Xml.Serialization;
using System.Linq;
using System.Xml.Linq;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Sends the bio video, SD video and hero URLs for one user to the update procedure, along
        /// with the operation string. On success the response carries "Success" in both RData and
        /// RCode, with Status 1.
        /// </summary>
        public CustomResponse<string> UpdatePreferredAgentBioVideo(string userID, string videoUrl, string videoSDUrl, string heroUrl, string operation)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_UpdateBioVideo", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = DbType.String });
                // Each URL is added only when it is non-empty, so a null or "" value means the
                // procedure gets no parameter of that name rather than an empty string. UserID and
                // Operation are always sent.
                if (!string.IsNullOrEmpty(videoUrl))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "VideoUrl", Value = videoUrl, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(videoSDUrl))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "VideoSDUrl", Value = videoSDUrl, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(heroUrl))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "HeroUrl", Value = heroUrl, DbType = DbType.String });
                }
                cmd.Parameters.Add(new SqlParameter { ParameterName = "Operation", Value = operation, DbType = DbType.String });
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                // The connection is closed again right after the fill. On the success path the
                // finally block therefore sees a Closed state and leaves sqlCon undisposed for
                // later calls on this instance.
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                // Setting RCode here has no visible effect because the method rethrows. Callers
                // receive a CustomApplicationException with the message "GenericException" and the
                // original exception as its inner exception, even when the original was already a
                // CustomApplicationException.
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // The state test reduces to State != Closed, since Open and Broken are both not
                // Closed. It is true only when the try block failed after Open and before Close,
                // and in that case the shared connection is both closed and disposed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the count procedure with no parameters and turns its first result table into
        /// per-tier totals. On success RCode is "success" but Status stays 0, unlike the update
        /// methods, which set 1.
        /// </summary>
        public CustomResponse<PreferredAgentCount> FetchPreferredAgentCountReport()
        {
            CustomResponse<PreferredAgentCount> result = new CustomResponse<PreferredAgentCount>();
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchCountReport", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                PreferredAgentPaypal paypal = new PreferredAgentPaypal();

                PreferredAgentCount paCount = new PreferredAgentCount();

                // The counters must start at zero because CountPreferredAgents only increments
                // them.
                paCount.BasicAgentCount = 0;
                paCount.PlusAgentCount = 0;
                paCount.SpecialAgentCount = 0;
                paCount.SuperAgentCount = 0;
                paCount.TotalAgentCount = 0;
                paCount.CurrentWeekAgentCount = 0;
                // Tables[0] is read without checking Tables.Count. A procedure that returns no
                // result set makes this throw, and the catch blocks rethrow it as a
                // CustomApplicationException carrying the same message.
                CountPreferredAgents(dset.Tables[0], paCount);
                result.RCode = "success";
                result.RData = paCount;
                result.Status = 0;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                // Unlike the update methods, the rethrown exception here keeps the original
                // exception's message instead of "GenericException".
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        // Counts the report rows that carry a billing agreement: in total, per tier (type 0 to 3)
        // and those created since the start of the current week.
        private static void CountPreferredAgents(DataTable table, PreferredAgentCount paCount)
        {
            // DayOfWeek numbers Sunday as 0 through Saturday as 6. Adding 6 modulo 7 renumbers
            // Monday as 0 through Sunday as 6, so day is the number of days since Monday. Example:
            // on a Wednesday, (3 + 6) % 7 = 2, and on a Sunday, (0 + 6) % 7 = 6.
            int day = ((int)DateTime.Now.DayOfWeek + 6) % 7;
            // startOfWeek keeps the current local time of day, so on Wednesday at 15:00 it is
            // Monday at 15:00. With the strict comparison below, a row created Monday at 09:00 is
            // not counted in the current week.
            DateTime startOfWeek = DateTime.Now.AddDays(-day);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow dr = table.Rows[i];

                // Convert.ToString turns a DBNull agreement into "", so rows with no billing
                // agreement are skipped entirely and add to no counter, not even the total.
                if (!string.IsNullOrEmpty(Convert.ToString(dr["PPAgreementID"])))
                {
                    paCount.TotalAgentCount++;
                    // A type outside 0 to 3 matches no case and is counted only in
                    // TotalAgentCount, so the tier counts can sum to less than the total. A DBNull
                    // type makes Convert.ToInt32 throw, which ends the count for the whole report.
                    var type = Convert.ToInt32(dr["type"]);
                    switch (type)
                    {
                        case 0:
                            paCount.BasicAgentCount++;
                            break;
                        case 1:
                            paCount.PlusAgentCount++;
                            break;
                        case 2:
                            paCount.SpecialAgentCount++;
                            break;
                        case 3:
                            paCount.SuperAgentCount++;
                            break;
                    }
                    // CreatedOn must hold a convertible date for every row that has an agreement;
                    // a DBNull value makes Convert.ToDateTime throw.
                    if (Convert.ToDateTime(dr["CreatedOn"]) > startOfWeek)
                    {
                        paCount.CurrentWeekAgentCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads every row of the commission procedure's first table into a
        /// PreferredAgentCommissionPricing list, copying each column as text. On success RCode is
        /// "success" and Status stays 0.
        /// </summary>
        public CustomResponse<List<PreferredAgentCommissionPricing>> FetchPreferredAgentSalesCommission()
        {
            CustomResponse<List<PreferredAgentCommissionPricing>> result = new CustomResponse<List<PreferredAgentCommissionPricing>>();
            result.RData = null;
            result.Status = 0;
            List<PreferredAgentCommissionPricing> agentCountList = new List<PreferredAgentCommissionPricing>();
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchSalesCommission", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                // Rows are mapped in the order the procedure returns them. An empty table gives an
                // empty list, still with RCode "success".
                for (int i = 0; i < dset.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dset.Tables[0].Rows[i];
                    PreferredAgentCommissionPricing agentCount = new PreferredAgentCommissionPricing();

                    // ToString on a DBNull column yields "", so null columns become empty strings
                    // rather than null.
                    agentCount.ID = dr["ID"].ToString();
                    agentCount.SALES_ID = dr["SALES_ID"].ToString();
                    agentCount.Name = dr["Name"].ToString();
                    agentCount.Price = dr["Price"].ToString();
                    // The procedure's CommissionPrice column lands in SalesCommission, the same
                    // property that SavePreferredAgentSalesCommission writes back out.
                    agentCount.SalesCommission = dr["CommissionPrice"].ToString();

                    agentCountList.Add(agentCount);
                }
                result.RCode = "success";
                result.RData = agentCountList;
                result.Status = 0;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pages through the sign-up report and attaches a live billing-agreement status to each
        /// row. Paging values arrive as strings: Convert.ToInt32 throws on text that is not a
        /// number and turns null into 0.
        /// </summary>
        public CustomResponse<List<PreferredAgentSignUpDTO>> FetchPreferredAgentSignUpReport(string startDate, string endDate, string searchText, string pageNumber, string pageSize)
        {
            CustomResponse<List<PreferredAgentSignUpDTO>> result = new CustomResponse<List<PreferredAgentSignUpDTO>>();
            result.RData = null;
            result.Status = 0;
            List<PreferredAgentSignUpDTO> preferredAgentList = new List<PreferredAgentSignUpDTO>();
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchSignupReport", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // The two output parameters carry the procedure's message and status code. These
                // become RCode and Status of the response instead of fixed values.
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@statusCode", SqlDbType.Int);
                cmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                cmd.Parameters.AddWithValue("@pageSize", Convert.ToInt32(pageSize));
                cmd.Parameters.AddWithValue("@pageNumber", Convert.ToInt32(pageNumber));
                // searchText must not be null because ToLower is called on it; an empty string is
                // passed through as is.
                cmd.Parameters.AddWithValue("@searchText", searchText.ToLower());
                // The date range is sent only when both ends are present. If either is missing,
                // neither date is sent and the procedure receives no date parameters.
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    cmd.Parameters.AddWithValue("@startDate", startDate);
                    cmd.Parameters.AddWithValue("@endDate", endDate);
                }
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                // Output parameter values are read only after Fill has finished with the result
                // set. The connection is already closed while the per-row billing lookups below
                // run.
                sqlCon.Close();
                PreferredAgentPaypal paypal = new PreferredAgentPaypal();
                for (int i = 0; i < dset.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dset.Tables[0].Rows[i];
                    PreferredAgentSignUpDTO preferredAgent = new PreferredAgentSignUpDTO();

                    // ID takes the procedure's RowNumber column, so it is a position in this
                    // result rather than a stored key.
                    preferredAgent.ID = dr["RowNumber"].ToString();
                    preferredAgent.DisplayName = dr["DisplayName"].ToString();
                    preferredAgent.Preferred_Agent_Level = dr["Preferred_Agent_Level"].ToString();
                    preferredAgent.Referral_Source = dr["Referral_Source"].ToString();
                    preferredAgent.CreatedOn = dr["CreatedOn"].ToString();
                    var PPAgreementID = dr["PPAgreementID"].ToString();
                    // Status defaults to "Inactive" and is replaced only for rows whose agreement
                    // ID is non-empty.
                    preferredAgent.Status = "Inactive";
                    if (!string.IsNullOrEmpty(PPAgreementID))
                    {
                        // Each row with an agreement costs one GetStatusOfBillingAgreement call. A
                        // failed lookup is logged and leaves that row "Inactive" instead of
                        // failing the report, so one bad agreement does not stop the remaining
                        // rows.
                        try
                        {
                            preferredAgent.Status = paypal.GetStatusOfBillingAgreement(PPAgreementID);
                        }
                        catch (Exception statusEx)
                        {
                            preferredAgent.Status = "Inactive";
                            LogHelper.WriteErrorLog(statusEx);
                        }
                    }

                    preferredAgentList.Add(preferredAgent);
                }
                // RCode and Status come from the two output parameters; a DBNull message becomes
                // "" through ToString.
                result.RCode = cmd.Parameters["@returnMessage"].Value.ToString();
                result.RData = preferredAgentList;
                result.Status = Convert.ToInt32(cmd.Parameters["@statusCode"].Value);
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException(ex.Message, ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }




        public CustomResponse<string> SavePreferredAgentPricing(List<PreferredAgentCommissionPricing> price)
        {
            string _strPro = "";
            CustomResponse<string> resp = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.Proc_Grid_PreferredAgent_UpdatePricing";
                cmd.Connection = sqlCon;
                // A null list throws here before anything runs. XAttribute rejects a null value,
                // so any item with a null ID or Price throws ArgumentNullException while the
                // document is built.
                if (price.Count > 0)
                {
                    _strPro = new XDocument(
                       new XElement("Root",
                       from item in price
                       select new XElement("Pricing",
                                          new XAttribute("ID", item.ID),
                                            new XAttribute("Price", item.Price)

                                              )
                                 )
                           ).ToString();
                }

                // An empty list leaves _strPro as "", and the procedure then runs without any
                // @pricingXml parameter.
                if (_strPro != "")
                {
                    cmd.Parameters.AddWithValue("@pricingXml", _strPro);
                }
                // RData briefly holds the XML but is overwritten with "success", and Status is set
                // to 1 before the procedure runs. A failing call still throws, so these values are
                // returned only when ExecuteScalar succeeds. RCode is never set on success.
                resp.RData = _strPro;
                resp.RData = "success";
                resp.Status = 1;
                sqlCon.Open();
                // ExecuteScalar's return value is not read. No Close follows it, so the connection
                // is still Open when finally runs, and this method leaves sqlCon closed and
                // disposed even on success.
                cmd.ExecuteScalar();
            }
            catch (CustomApplicationException ex)
            {
                // The wrapping exception's message is the inner exception's stack trace rather
                // than its message.
                resp.RCode = ex.StackTrace + _strPro;
                throw new CustomApplicationException(ex.StackTrace, ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                resp.RCode = ex.StackTrace + _strPro;
                throw new CustomApplicationException(ex.StackTrace, ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return resp;
        }

        // Save Preferred Agent SalesCommission 

        public CustomResponse<string> SavePreferredAgentSalesCommission(List<PreferredAgentCommissionPricing> price)
        {
            // Sends the commission XML to the sales-commission procedure. The empty list, null
            // attribute values, the success values and the closed-and-disposed connection after
            // success all behave exactly as in SavePreferredAgentPricing.
            string _strPro = "";
            CustomResponse<string> resp = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.Proc_Grid_PreferredAgent_UpdateSalesCommission";
                cmd.Connection = sqlCon;
                // The payload format matches SavePreferredAgentPricing: Price carries
                // item.SalesCommission, which the procedure reads as the commission amount.
                if (price.Count > 0)
                {
                    _strPro = new XDocument(
                       new XElement("Root",
                       from item in price
                       select new XElement("Pricing",
                                          new XAttribute("ID", item.ID),
                                            new XAttribute("Price", item.SalesCommission)

                                              )
                                 )
                           ).ToString();
                }

                if (_strPro != "")
                {
                    cmd.Parameters.AddWithValue("@pricingXml", _strPro);
                }
                resp.RData = _strPro;
                resp.RData = "success";
                resp.Status = 1;
                sqlCon.Open();
                // As in the pricing save, no Close follows, so finally disposes sqlCon after a
                // successful call too.
                cmd.ExecuteScalar();
            }
            catch (CustomApplicationException ex)
            {
                resp.RCode = ex.StackTrace + _strPro;
                throw new CustomApplicationException(ex.StackTrace, ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                resp.RCode = ex.StackTrace + _strPro;
                // The message of the rethrown exception is again the stack trace, and RCode
                // appends the XML that was being sent.
                throw new CustomApplicationException(ex.StackTrace, ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return resp;
        }



        /// <summary>
        /// Saves one workorder's visibility and both order indexes for a preferred agent, returning
        /// "Success" with Status 1. Visible and the indexes use typed Boolean and Int32 parameters,
        /// while both IDs are sent as strings.
        /// </summary>
        public CustomResponse<string> SavePreferredAgentWorkorder(string preferredAgentID, string workorderID, bool visible, int orderIndex, int orderOriginalIndex)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_SaveWorkorder", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "PreferredAgentID", Value = preferredAgentID, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "WorkorderID", Value = workorderID, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "Visible", Value = visible, DbType = DbType.Boolean });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "OrderIndex", Value = orderIndex, DbType = DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "OrderOriginalIndex", Value = orderOriginalIndex, DbType = DbType.Int32 });

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches one page of preferred-agent events. searchObj must not be null, since its
        /// Pagesize and PageNumber are read directly into typed Int32 parameters.
        /// </summary>
        public CustomResponse<List<PreferredAgentEvent>> FetchPreferredAgentEvent(SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentEvent>> result = new CustomResponse<List<PreferredAgentEvent>>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchEvent", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "Pagesize", Value = searchObj.Pagesize, DbType = DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "PageNumber", Value = searchObj.PageNumber, DbType = DbType.Int32 });
                // @RowCount is an output parameter, and its value, as text, is returned in RCode
                // rather than a status message.
                cmd.Parameters.Add("@RowCount", SqlDbType.Int, 8);
                cmd.Parameters["@RowCount"].Direction = ParameterDirection.Output;
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                List<PreferredAgentEvent> dtoData = new List<PreferredAgentEvent>();
                // With no result set the response carries an empty list rather than null.
                if (dset.Tables.Count > 0)
                {
                    for (int i = 0; i < dset.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = dset.Tables[0].Rows[i];
                        PreferredAgentEvent dto = new PreferredAgentEvent();
                        // Convert.ToString turns DBNull into "", so missing text columns become
                        // empty strings.
                        dto.eventID = Convert.ToString(dr["EventID"]);
                        dto.eventName = Convert.ToString(dr["EventName"]);
                        dto.eventStartDate = Convert.ToString(dr["EventStartDate"]);
                        dto.eventEndDate = Convert.ToString(dr["EventEndDate"]);
                        dto.agentName = Convert.ToString(dr["AgentName"]);
                        dto.agentEmailAddress = Convert.ToString(dr["AgentEmailAddress"]);
                        dto.agentPhoto = Convert.ToString(dr["AgentPhoto"]);
                        dto.brokerageName = Convert.ToString(dr["BrokerageName"]);
                        dto.brokerageLogo = Convert.ToString(dr["BrokerageLogo"]);

                        // The flag and the type are assigned only when their column is not DBNull.
                        // Otherwise the DTO keeps whatever default its properties have.
                        if (dr["EventIsEnabled"] != DBNull.Value)
                        {
                            dto.eventIsEnabled = Convert.ToBoolean(dr["EventIsEnabled"]);
                        }
                        if (dr["EventType"] != DBNull.Value)
                        {
                            dto.eventType = Convert.ToInt32(dr["EventType"]);
                        }
                        dtoData.Add(dto);
                    }


                }
                result.RData = dtoData;
                // If the procedure leaves @RowCount unset, its DBNull value becomes "" here.
                result.RCode = cmd.Parameters["@RowCount"].Value.ToString();
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates an event for an agent, a brokerage or both, with a date range and event type.
        /// The start and end dates are passed as strings, so parsing them is left to the procedure.
        /// </summary>
        public CustomResponse<string> CreatePreferredAgentEvent(string eventName, string agentID, string brokerageID, string startDate, string endDate, int paType)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_CreateEvent", sqlCon);
                // 360 seconds is well above SqlCommand's default of 30, so a long-running create
                // is not cut off at the default limit.
                cmd.CommandTimeout = 360;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventName", Value = eventName, DbType = DbType.String });

                // AgentID and BrokerageID are each sent only when non-empty; when both are empty
                // the procedure gets neither.
                if (!string.IsNullOrEmpty(agentID))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "AgentID", Value = agentID, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(brokerageID))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "BrokerageID", Value = brokerageID, DbType = DbType.String });
                }

                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventStartDate", Value = startDate, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventEndDate", Value = endDate, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "PreferredAgentEventType", Value = paType, DbType = DbType.Int32 });

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Changes an existing event's date range and type. The agent and brokerage are not sent,
        /// so they cannot be changed through this method.
        /// </summary>
        public CustomResponse<string> EditPreferredAgentEvent(string eventID, string startDate, string endDate, int paType)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_EditEvent", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventID", Value = eventID, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventStartDate", Value = startDate, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventEndDate", Value = endDate, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "PreferredAgentEventType", Value = paType, DbType = DbType.Int32 });

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets an event's enabled flag. Like the other update methods, it returns "Success" with
        /// Status 1 only when the procedure completes, and throws otherwise.
        /// </summary>
        public CustomResponse<string> EnablePreferredAgentEvent(string eventID, bool isEnabled)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand("Proc_Grid_PreferredAgent_EnableEvent", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventID", Value = eventID, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "EventIsEnabled", Value = isEnabled, DbType = DbType.Boolean });
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet dset = new DataSet();
                sqlCon.Open();
                da.Fill(dset);
                sqlCon.Close();
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                result.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }
            return result;
        }
    }
}
