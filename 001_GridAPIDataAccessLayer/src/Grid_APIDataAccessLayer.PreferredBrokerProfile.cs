/*
 * Reads and updates preferred-broker data through stored procedures: the broker profile with its
 * offices and agents, the theme colour, paged agent lists, agent settings, bio video URLs and
 * paged listings. Each public method builds a stored-procedure command on the class's shared
 * sqlCon connection, opens it, fills a DataSet through a SqlDataAdapter and closes it. It then
 * maps result rows into DTOs inside a CustomResponse and reads any output parameter only after
 * Fill has run. Failures are wrapped in CustomApplicationException and rethrown. The finally block
 * in each method closes and disposes sqlCon whenever it is not already Closed.
 */
using Grid_API.DTO;
using Brarolio.Service_DTO;
using Brarolio.Helper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region FetchPreferredBrokerInfo - Get the preferred broker info and the list of preferred agents.
        /// <summary>
        /// Return value of preferred broker with all the preferred agents and defined office
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<PreferredBroker> FetchPreferredBrokerByUserID(string userID)
        {
            // Status starts at 0 but is set to 1 before the only return, and both catch blocks
            // rethrow, so a returned response always carries Status 1.
            CustomResponse<PreferredBroker> response = new CustomResponse<PreferredBroker>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;

            // Stays null unless the first result table has at least one row, so a returned RData
            // of null with Status 1 means no broker matched the user.
            PreferredBroker preferredBroker = null;
            try
            {
                // Runs on the shared sqlCon field, so this method assumes the connection exists
                // and is in the Closed state when it is called.
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_FetchByUserID", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // The name is given without an "@" prefix, while the output parameter below uses
                // one; SqlClient matches stored-procedure parameters either way.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                cmd.Parameters.Add("@ReturnMessage", System.Data.SqlDbType.NVarChar, 100);


                // The procedure fills this output parameter with a message that becomes RCode
                // after Fill.
                cmd.Parameters["@ReturnMessage"].Direction = ParameterDirection.Output;


                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                // The connection is opened explicitly and closed right after Fill. On success it
                // is back in the Closed state, so the finally block leaves it undisposed.
                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();


                #region To get the broker info
                // Result sets are read by position: table 0 holds the broker row, table 1 the
                // offices and table 2 the agents. The procedure must return them in that order.
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        preferredBroker = new PreferredBroker();
                        // Only the first row of table 0 is used; any further rows are ignored.
                        DataRow row = dataSet.Tables[0].Rows[0];
                        // Convert.ToString turns a DBNull column into an empty string, so the
                        // string fields come out as "" rather than null when the database value is
                        // NULL.
                        preferredBroker.BrokerageFirmId = Convert.ToString(row["BrokerageFirmId"]);
                        preferredBroker.BrokerageFirmName = Convert.ToString(row["BrokerageFirmName"]);
                        preferredBroker.BrokerageWebsite = Convert.ToString(row["BrokerageWebsite"]);
                        preferredBroker.BrokerageEmailId = Convert.ToString(row["BrokerageEmailId"]);
                        preferredBroker.BrokerageContactNumber = Convert.ToString(row["BrokerageContactNumber"]);
                        preferredBroker.ArtistFirmID = Convert.ToString(row["ArtistFirmID"]);
                        preferredBroker.AgentBrokerageLogo = Convert.ToString(row["BrokerageLogo"]);
                        // This column is read without a null check, and Convert.ToBoolean throws
                        // on DBNull. A NULL here makes the whole call fail through the catch
                        // blocks.
                        preferredBroker.HideAmountPaidConfirmation = Convert.ToBoolean(row["HideBrokerAmountPaidConfirmation"]);
                            
                        // The flags and volume-buy figures below are guarded, so a NULL column
                        // leaves the DTO's own default value in place instead of throwing.
                        if (!row.IsNull("IsLeadGen"))
                        {
                            preferredBroker.LeadGen = Convert.ToBoolean(row["IsLeadGen"]);
                        }
                        if (!row.IsNull("IsPreferredPartner"))
                        {
                            preferredBroker.IsPreferredPartner = Convert.ToBoolean(row["IsPreferredPartner"]);
                        }
                        if (!row.IsNull("IsEnabled"))
                        {
                            preferredBroker.IsEnabled = Convert.ToBoolean(row["IsEnabled"]);
                        }
                        if (!row.IsNull("VolumeBuyBalance"))
                        {
                            preferredBroker.VolumeBuyBalance = Convert.ToDouble(row["VolumeBuyBalance"]);
                        }
                        if (!row.IsNull("VolumeBuyDiscount"))
                        {
                            preferredBroker.VolumeBuyDiscount = Convert.ToDouble(row["VolumeBuyDiscount"]);
                        }
                        if (!row.IsNull("VolumeBuyPercent"))
                        {
                            preferredBroker.VolumeBuyPercent = Convert.ToDouble(row["VolumeBuyPercent"]);
                        }
                        
                        preferredBroker.ThemeColor = Convert.ToString(row["ThemeColor"]);
                        preferredBroker.Nickname = Convert.ToString(row["Nickname"]);
                        preferredBroker.BioVideoUrl = Convert.ToString(row["BioVideoUrl"]);
                        preferredBroker.BioVideoSDUrl = Convert.ToString(row["BioVideoSDUrl"]);
                        preferredBroker.BioHeroUrl = Convert.ToString(row["BioHeroUrl"]);
                        // Like HideBrokerAmountPaidConfirmation, PayableAuthorized must be
                        // non-null, or the conversion throws.
                        preferredBroker.PayableAuthorized = Convert.ToBoolean(row["PayableAuthorized"]);

                        #region Get the list of preferred broker offices
                        // The list is created before the table check, so a found broker always has
                        // a non-null office list, which is empty when table 1 is missing or has no
                        // rows.
                        preferredBroker.BrokerageOffices = new List<BrokerageOffice>();
                        if (dataSet.Tables.Count > 1)
                        {
                            // Each row of table 1 becomes one BrokerageOffice, kept in the order
                            // the procedure returns them.
                            for (int i = 0; i < dataSet.Tables[1].Rows.Count; i++)
                            {
                                BrokerageOffice brokerageOffice = new BrokerageOffice();
                                DataRow dr = dataSet.Tables[1].Rows[i];
                                brokerageOffice.OfficeID = Convert.ToString(dr["OfficeID"]);
                                brokerageOffice.BrokerageFirmID = Convert.ToString(dr["BrokerageFirmID"]);
                                brokerageOffice.OfficeName = Convert.ToString(dr["OfficeName"]);
                                brokerageOffice.OfficeNumber = Convert.ToString(dr["OfficeNumber"]);
                                preferredBroker.BrokerageOffices.Add(brokerageOffice);
                            }
                        }
                        #endregion

                        #region Get the list of preferred broker Agents
                        // As with offices, a found broker always gets a non-null agent list, even
                        // when the third result set is absent.
                        preferredBroker.AdminAgents = new List<PreferredBrokerAgent>();
                        if (dataSet.Tables.Count > 2)
                        {
                            for (int i = 0; i < dataSet.Tables[2].Rows.Count; i++)
                            {
                                DataRow dr = dataSet.Tables[2].Rows[i];
                                PreferredBrokerAgent item = new PreferredBrokerAgent();
                                // Agent columns use different names from the broker columns. For
                                // example, EmailID maps to AgentEmailAddress and UserPhoto maps to
                                // AgentPhotoUrl.
                                item.UserID = Convert.ToString(dr["UserID"]);
                                item.AgentID = Convert.ToString(dr["AgentID"]);
                                item.AgentName = Convert.ToString(dr["AgentName"]);
                                item.AgentEmailAddress = Convert.ToString(dr["EmailID"]);
                                item.AgentPhoneNumber = Convert.ToString(dr["PhoneNumber"]);
                                item.AgentPhotoUrl = Convert.ToString(dr["UserPhoto"]);
                                item.BioVideoUrl = Convert.ToString(dr["BioVideoUrl"]);
                                item.BioVideoSDUrl = Convert.ToString(dr["BioVideoSDUrl"]);
                                item.BioHeroUrl = Convert.ToString(dr["BioHeroUrl"]);
                                item.PreferredAgentID = Convert.ToString(dr["PreferredAgentID"]);
                                
                                item.Nickname = Convert.ToString(dr["Nickname"]);
                                // IsEnabled, IsAdminNotification and both volume-buy values are
                                // converted without null checks. Each agent row must have them
                                // set, or the call fails.
                                item.IsEnabled = Convert.ToBoolean(dr["IsEnabled"]);
                                item.IsAdminNotification = Convert.ToBoolean(dr["IsAdminNotification"]);
                                item.VolumeBuyDiscount = Convert.ToDouble(dr["VolumeBuyDiscount"]);
                                item.VolumeBuyPercent = Convert.ToDouble(dr["VolumeBuyPercent"]);
                                // An agent whose OfficeID is NULL gets no Office assigned here.
                                // Only agents with an office get one, including its
                                // OfficeIsDeleted flag.
                                if (!dr.IsNull("OfficeID"))
                                {
                                    item.Office = new BrokerageOffice();
                                    item.Office.OfficeID = Convert.ToString(dr["OfficeID"]);
                                    item.Office.OfficeName = Convert.ToString(dr["OfficeName"]);
                                    item.Office.OfficeNumber = Convert.ToString(dr["OfficeNumber"]);
                                    item.Office.IsDeleted = Convert.ToBoolean(dr["OfficeIsDeleted"]);
                                }
                                
                                preferredBroker.AdminAgents.Add(item);
                            }
                        }
                        #endregion
                    }
                }
                #endregion

                // Both output mappings happen only after Fill, because the output parameter value
                // is available only once the procedure has finished returning its results.
                response.RData = preferredBroker;
                // RCode carries the procedure's message text, not a fixed status word as in the
                // update methods.
                response.RCode = cmd.Parameters["@ReturnMessage"].Value.ToString();
                response.Status = 1;



            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                // Any failure, including an existing CustomApplicationException, is rewrapped with
                // the message "GenericException" and the original as the inner exception, marked
                // IsApplicationError false and IsHandled false. The response object is not
                // returned on this path.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Runs on both success and failure. After a success the explicit Close has already
                // left the connection Closed, so disposal happens only when an exception
                // interrupts the open-fill-close sequence.
                if (sqlCon != null)
                {
                    // Taken together, the three tests amount to "state is anything other than
                    // Closed", since Open and Broken are already covered by the first test.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when the try block completes, because both catch blocks throw.
            return response;
        }
        #endregion

        #region Set theme color
        /// <summary>
        /// Set broker's theme color
        /// </summary>
        /// <param name="brokerID"></param>
        /// <param name="themeColor"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public CustomResponse<string> PreferredBrokerThemeColor(string brokerID, string themeColor, string operationType)
        {
            // Follows the same response pattern as the fetch above: Status reaches 1 only on the
            // success path.
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;

            try
            {
                // brokerID, themeColor and operationType are passed through unchanged. What
                // operationType selects is decided inside the procedure.
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_ThemeColor", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BrokerID", Value = brokerID, DbType = System.Data.DbType.String });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "ThemeColor", Value = themeColor, DbType = System.Data.DbType.String });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "OperationType", Value = operationType, DbType = System.Data.DbType.String });
                // This output parameter holds up to 50 characters, half the size used by the
                // broker fetch.
                cmd.Parameters.Add("@ReturnMessage", System.Data.SqlDbType.NVarChar, 50);


                cmd.Parameters["@ReturnMessage"].Direction = ParameterDirection.Output;


                // The adapter is used only to execute the procedure; the filled DataSet is never
                // read.
                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();


                // Here the procedure's message goes into RData and RCode is the fixed word
                // "Success", the reverse of FetchPreferredBrokerByUserID.
                response.RData = cmd.Parameters["@ReturnMessage"].Value.ToString(); ;
                response.RCode = "Success";
                response.Status = 1;



            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Same cleanup rule as the other methods: dispose only when the connection was
                // left in any state other than Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }
        #endregion

        #region FetchAgents
        /// <summary>
        /// Return the list of agents underneath the preferred broker and office
        /// </summary>
        /// <param name="brokerID"></param>
        /// <param name="officeID"></param>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<List<PreferredBrokerAgent>> FetchPreferredBrokerAgents(string brokerID, string officeID, SearchByQueryDTO searchObj)
        {
            // On success RData is the agent page and RCode is the total row count as text, taken
            // from the @RowCount output parameter.
            CustomResponse<List<PreferredBrokerAgent>> response = new CustomResponse<List<PreferredBrokerAgent>>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;

            
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_FetchAgents", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // When brokerID is null or empty the BrokerID parameter is not added, so the
                // procedure's own default for it applies.
                if (!string.IsNullOrEmpty(brokerID))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "BrokerID", Value = brokerID, DbType = System.Data.DbType.String });
                }
                // This test is false only when officeID is null. An empty string is still sent as
                // OfficeID, while null leaves the procedure's default in place.
                if (!string.IsNullOrEmpty(officeID) || officeID == "")
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "OfficeID", Value = officeID, DbType = System.Data.DbType.String });
                }
                // With a null searchObj no paging, search or ordering parameters are sent. Inside
                // it, page size and number are always sent, while the three text filters are sent
                // only when non-empty.
                if (searchObj != null)
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "Pagesize", Value = searchObj.Pagesize, DbType = System.Data.DbType.Int32 });
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "PageNumber", Value = searchObj.PageNumber, DbType = System.Data.DbType.Int32 });
                    if (!string.IsNullOrEmpty(searchObj.SearchType))
                    {
                        cmd.Parameters.Add(new SqlParameter() { ParameterName = "SearchType", Value = searchObj.SearchType, DbType = System.Data.DbType.String });
                    }
                    if (!string.IsNullOrEmpty(searchObj.SearchInput))
                    {
                        cmd.Parameters.Add(new SqlParameter() { ParameterName = "SearchInput", Value = searchObj.SearchInput, DbType = System.Data.DbType.String });
                    }
                    if (!string.IsNullOrEmpty(searchObj.OrderBy))
                    {
                        cmd.Parameters.Add(new SqlParameter() { ParameterName = "OrderBy", Value = searchObj.OrderBy, DbType = System.Data.DbType.String });
                    }
                }
                // @RowCount is an output integer. The procedure is expected to set it to the full
                // match count, independent of the page returned.
                cmd.Parameters.Add("@RowCount", System.Data.SqlDbType.Int, 8);


                cmd.Parameters["@RowCount"].Direction = ParameterDirection.Output;


                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();

                    // Starts empty, so a missing or empty result table yields an empty list rather
                    // than null.
                    List<PreferredBrokerAgent> listAgents = new List<PreferredBrokerAgent>();
                    if (dataSet.Tables.Count > 0)
                    {
                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            DataRow dr = dataSet.Tables[0].Rows[i];
                            PreferredBrokerAgent item = new PreferredBrokerAgent();
                            item.UserID = Convert.ToString(dr["UserID"]);
                            item.AgentID = Convert.ToString(dr["AgentID"]);
                            item.AgentName = Convert.ToString(dr["AgentName"]);
                            // These column names differ from the agent columns in
                            // FetchPreferredBrokerByUserID, for example AgentPhoneNumber here
                            // against PhoneNumber there. Each mapping must follow its own
                            // procedure.
                            item.AgentPhoneNumber = Convert.ToString(dr["AgentPhoneNumber"]);
                            item.AgentEmailAddress = Convert.ToString(dr["AgentEmailAddress"]);
                            item.AgentPhotoUrl = Convert.ToString(dr["AgentPhotoUrl"]);
                            item.AgentAddress = Convert.ToString(dr["AgentAddress"]);
                            item.BrokerageFirmId = Convert.ToString(dr["BrokerageFirmId"]);
                            item.BrokerageFirmName = Convert.ToString(dr["BrokerageFirmName"]);
                            item.BioVideoUrl = Convert.ToString(dr["BioVideoUrl"]);
                            item.BioVideoSDUrl = Convert.ToString(dr["BioVideoSDUrl"]);
                            item.BioHeroUrl = Convert.ToString(dr["BioHeroUrl"]);
                            item.PreferredAgentID = Convert.ToString(dr["PreferredAgentID"]);
                            item.Nickname = Convert.ToString(dr["Nickname"]);
                            // IsEnabled and the volume-buy values are converted without null
                            // checks, so every returned agent row needs them set.
                            item.IsEnabled = Convert.ToBoolean(dr["IsEnabled"]);
                            item.VolumeBuyDiscount = Convert.ToDouble(dr["VolumeBuyDiscount"]);
                            item.VolumeBuyPercent = Convert.ToDouble(dr["VolumeBuyPercent"]);
                            // Unlike the broker fetch, every agent here gets an Office object.
                            // When the office columns are NULL, its fields are empty strings.
                            item.Office = new BrokerageOffice();
                            item.Office.OfficeID = Convert.ToString(dr["OfficeID"]);
                            item.Office.OfficeName = Convert.ToString(dr["OfficeName"]);
                            item.Office.OfficeNumber = Convert.ToString(dr["OfficeNumber"]);
                            listAgents.Add(item);
                        }
                    }
                    response.RData = listAgents;
                    // The count is read after Fill. For example, with 45 matching agents and a
                    // page size of 20, RData holds at most 20 items and RCode is "45".
                    response.RCode = cmd.Parameters["@RowCount"].Value.ToString();
                    response.Status = 1;
                



            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }
        #endregion

        #region EditAgentSettings
        /// <summary>
        /// Allow to edit the preferred agent volumebuyDiscount, volumebuypercent, isEnabled property
        /// </summary>
        /// <param name="agentUserID"></param>
        /// <param name="isEnabled"></param>
        /// <param name="volumeBuyDiscount"></param>
        /// <param name="volumeBuyPercent"></param>
        /// <returns></returns>
        public CustomResponse<string> EditPreferredBrokerAgentSettings(string agentUserID, bool isEnabled
                                                                        , float volumeBuyDiscount, float volumeBuyPercent)
        {
            // Only a successful call returns, with both RData and RCode fixed to "Success". The
            // procedure returns no message or count.
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;


            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_EditAgentSettings", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // All four values are always sent. The float arguments go out typed as Double, so,
                // for example, a 2.5 discount arrives as 2.5.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "AgentUserID", Value = agentUserID, DbType = System.Data.DbType.String });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "IsEnabled", Value = isEnabled, DbType = System.Data.DbType.Boolean });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "VolumeBuyDiscount", Value = volumeBuyDiscount, DbType = System.Data.DbType.Double });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "VolumeBuyPercent", Value = volumeBuyPercent, DbType = System.Data.DbType.Double });
                
                // No output parameter is declared, and the filled DataSet is discarded. The
                // adapter only executes the update.
                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();

                response.RData = "Success";
                response.RCode = "Success";
                response.Status = 1;



            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Same cleanup as the other methods: the shared connection is disposed only if an
                // exception left it in any state other than Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }
        #endregion

        #region Update broker bio video URLs
        /// <summary>
        /// Update broker bio video thumbUrl and videoUrl
        /// </summary>
        /// <param name="brokerID"></param>
        /// <param name="videoUrl"></param>
        /// <param name="videoSDUrl"></param>
        /// <param name="heroUrl"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public CustomResponse<string> UpdatePreferredBrokerBioVideo(string brokerID, string videoUrl
                                                                        , string videoSDUrl, string heroUrl, string operation)
        {
            // Returns fixed "Success" values in RData and RCode when the procedure completes. Any
            // failure surfaces as a rethrown CustomApplicationException instead.
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;


            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_UpdateBioVideo", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // BrokerID and Operation are always sent. Each URL is sent only when it is
                // non-empty.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BrokerID", Value = brokerID, DbType = System.Data.DbType.String });
                // A null or empty URL is left out, so the procedure's default for that parameter
                // applies. An empty string is never passed through as a value here.
                if (!string.IsNullOrEmpty(videoUrl))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "VideoUrl", Value = videoUrl, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(videoSDUrl))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "VideoSDUrl", Value = videoSDUrl, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(heroUrl))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "HeroUrl", Value = heroUrl, DbType = System.Data.DbType.String });    
                }
                // How the supplied URLs are applied depends on the operation value, which the
                // procedure interprets.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "Operation", Value = operation, DbType = System.Data.DbType.String });
                               

                // The DataSet is not read afterwards; Fill is only the means of running the
                // procedure.
                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();

                response.RData = "Success";
                response.RCode = "Success";
                response.Status = 1;



            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }
        #endregion

        #region Fetch Preferred Agent Listings
        /// <summary>
        /// Returns one page of listings for a brokerage firm and, optionally, an office, filtered
        /// by price, bed and bath ranges plus optional text, status and date filters. RCode carries
        /// the total match count as text. searchObj must not be null, because its properties are
        /// read without a check and a NullReferenceException would be rewrapped by the catch.
        /// </summary>
        public CustomResponse<List<PreferredBrokerListing>> FetchPreferredBrokerListings(PropertySearchDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerListing>> response = new CustomResponse<List<PreferredBrokerListing>>();
            response.RCode = null;
            response.RData = null;
            response.Status = 0;

            
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_PreferredBroker_FetchListings", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                //Search parameters
                if (!string.IsNullOrEmpty(searchObj.BrokerageFirmID))
                {
                    // Some names here carry the "@" prefix and others do not; SqlClient treats
                    // both forms the same for stored-procedure parameters.
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@BrokerageFirmID", Value = searchObj.BrokerageFirmID, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.OfficeID))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "OfficeID", Value = searchObj.OfficeID, DbType = System.Data.DbType.String });
                }
                #region filter
                // The price, bed, bath and paging values are always sent, so the procedure
                // receives whatever the DTO holds even when the caller set no filter.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "PriceMin", Value = searchObj.PriceMin, DbType = System.Data.DbType.Double });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "PriceMax", Value = searchObj.PriceMax, DbType = System.Data.DbType.Double });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BedMin", Value = searchObj.BedMin, DbType = System.Data.DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BedMax", Value = searchObj.BedMax, DbType = System.Data.DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BathMin", Value = searchObj.BathMin, DbType = System.Data.DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "BathMax", Value = searchObj.BathMax, DbType = System.Data.DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "PageSize", Value = searchObj.Pagesize, DbType = System.Data.DbType.Int32 });
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "PageNumber", Value = searchObj.PageNumber, DbType = System.Data.DbType.Int32 });
                // The search, order, work-order status and date filters are sent only when
                // non-empty. Otherwise the procedure's defaults apply.
                if (!string.IsNullOrEmpty(searchObj.SearchType))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@SearchType", Value = searchObj.SearchType, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.SearchInput))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@SearchInput", Value = searchObj.SearchInput, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.OrderBy))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@OrderBy", Value = searchObj.OrderBy, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.WorkOrderStatus))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@WorkorderStatus", Value = searchObj.WorkOrderStatus, DbType = System.Data.DbType.String });
                }
                // Start and end dates travel as strings. Their format is whatever the procedure
                // accepts.
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@StartDate", Value = searchObj.StartDate, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    cmd.Parameters.Add(new SqlParameter() { ParameterName = "@EndDate", Value = searchObj.EndDate, DbType = System.Data.DbType.String });
                }
                
                // @RowCount is declared here with size 4, against 8 in FetchPreferredBrokerAgents.
                // For an Int parameter the value comes back as the total match count either way.
                cmd.Parameters.Add("@RowCount", System.Data.SqlDbType.Int, 4);


                cmd.Parameters["@RowCount"].Direction = ParameterDirection.Output;
                #endregion

                var sqlDataAdapter = new SqlDataAdapter(cmd);
                var dataSet = new DataSet();

                sqlCon.Open();
                sqlDataAdapter.Fill(dataSet);
                sqlCon.Close();


                // Starts empty, so no result table or no rows gives an empty list with Status 1.
                List<PreferredBrokerListing> listPayments = new List<PreferredBrokerListing>();
                if (dataSet.Tables.Count > 0)
                {
                    for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                    {

                        DataRow dr = dataSet.Tables[0].Rows[i];
                        PreferredBrokerListing item = new PreferredBrokerListing();
                        item.workorderID = dr["WorkorderID"].ToString();
                        item.workorderName = dr["WorkorderName"].ToString();
                        item.workorderIdentity = dr["WorkorderIdentity"].ToString();
                        item.workorderStatus = dr["WorkorderStatus"].ToString();

                        item.folderID = dr["FolderID"].ToString();

                        item.heroImageUrl = dr["HeroImageUrl"].ToString();
                        item.propertyName = dr["PropertyName"].ToString();
                        // Price, beds and baths are passed on as text, exactly as the database
                        // formats them, not as numbers.
                        item.propertyPrice = dr["PropertyPrice"].ToString();
                        item.propertyBeds = dr["BedNum"].ToString();
                        item.propertyBaths = dr["BathNum"].ToString();
                        item.propertyStatus = dr["PropertyStatus"].ToString();
                        item.agentUserID = dr["AgentUserID"].ToString();
                        item.AgentName = dr["AgentName"].ToString();
                        item.BrokerageFirmName = dr["BrokerageFirmName"].ToString();
                        item.OfficeName = dr["OfficeName"].ToString();
                        // ShootDate is also passed on as its string form. No date parsing or
                        // formatting happens here.
                        item.shootDate = dr["ShootDate"].ToString();
                        item.propertyState = dr["StateName"].ToString();
                        item.propertyCity = dr["CityName"].ToString();




                        listPayments.Add(item);
                    }
                }


                response.RData = listPayments;
                // As in the agent fetch, the output value is read only after Fill. It gives the
                // full count across all pages, not the number of rows in RData.
                response.RCode = cmd.Parameters["@RowCount"].Value.ToString();
                response.Status = 1;

            }
            catch (CustomApplicationException ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Same rule as the other methods: the shared connection is closed and disposed
                // only when an exception left it in any state other than Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }
        #endregion
    }
}
