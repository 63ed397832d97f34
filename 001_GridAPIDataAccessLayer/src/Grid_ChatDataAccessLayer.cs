/*
 * Wraps chat stored procedures: saving a message, paging a thread's messages, registering and
 * removing real-time connections, and listing a user's threads. Each method builds a SqlCommand on
 * the one connection the instance owns and adds output parameters for a text message and a bit
 * status. It then either lets SqlDataAdapter.Fill run the command or opens the connection itself
 * for ExecuteNonQuery. Returned rows are copied column by column into DTOs wrapped in Grid_DTO.
 * The two fetch methods also set the HTTP status and description on the web operation context
 * captured when the instance was built.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel.Web;

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Disposable so callers can put it in a using block.
    /// </summary>
    public class Grid_ChatDataAccessLayer : IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) so a second call returns at once; no other member reads it.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// One connection per instance, shared by every method, so calls on one instance must not
        /// overlap. A missing BOSSqlConnection entry makes the indexer return null, and the
        /// constructor then throws a NullReferenceException.
        /// </summary>
        readonly SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["BOSSqlConnection"].ConnectionString);
        /// <summary>
        /// Captured at construction, so the fetch methods write status codes to the response of the
        /// request that was current when the object was created.
        /// </summary>
        readonly WebOperationContext responseCtx = WebOperationContext.Current;
        #region Operations

        /// <summary>
        /// Method used to insert chat message
        /// </summary>
        /// <param name="dtoObj">ChatDTO Instance</param>
        /// <param name="tokenID">Security Token</param>
        /// <returns>Grid_DTO<ChatDTO> Instance</returns>
        public Grid_DTO<ChatDTO> InsertChatMessage(ChatDTO dtoObj, string tokenID)
        {
            // UserData is only filled when the procedure returns rows.
            Grid_DTO<ChatDTO> responseObj = new Grid_DTO<ChatDTO>();

            SqlCommand cmdObj = new SqlCommand("Proc_MrktPlc_InsertChatMessage", sqlCon);
            cmdObj.CommandType = CommandType.StoredProcedure;

            cmdObj.Parameters.AddWithValue("@clientID", dtoObj.ClientID);
            cmdObj.Parameters.AddWithValue("@senderID", dtoObj.SenderID);
            cmdObj.Parameters.AddWithValue("@messageText", dtoObj.MessageText);
            cmdObj.Parameters.AddWithValue("@messageRTF", dtoObj.MessageRTF);
            cmdObj.Parameters.AddWithValue("@senderIpAddress", dtoObj.SendersIPAddress);
            cmdObj.Parameters.AddWithValue("@chatType", dtoObj.ChatType);
            cmdObj.Parameters.AddWithValue("@participant2", dtoObj.Participant2);
            cmdObj.Parameters.AddWithValue("@chatThreadID", dtoObj.ChatThreadID);
            cmdObj.Parameters.AddWithValue("@chatTokenID", dtoObj.ChatTokenID);
            
            // The output message is limited to 50 characters by the declared size.
            cmdObj.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
            cmdObj.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

            cmdObj.Parameters.Add("@statusCode", SqlDbType.Bit);
            cmdObj.Parameters["@statusCode"].Direction = ParameterDirection.Output;

            SqlDataAdapter adp = new SqlDataAdapter(cmdObj);
            DataTable dt = new DataTable();
            try
            {
                // Fill opens the closed connection itself and closes it afterwards, which is why
                // no Open call is needed here. The output parameters are only readable after Fill
                // has consumed the result set.
                adp.Fill(dt);

                responseObj.Message = cmdObj.Parameters["@returnMessage"].Value.ToString();
                // The bit arrives as "True" or "False", which Convert.ToBoolean parses. The
                // procedure must set it, because a NULL becomes an empty string that
                // Convert.ToBoolean rejects with a FormatException.
                responseObj.StatusCode = Convert.ToBoolean(cmdObj.Parameters["@statusCode"].Value.ToString());
            }
            catch (SqlException ex)
            {
                responseObj.StatusCode = false;
                // Only SQL errors are wrapped, with IsHandled false; any other exception from Fill
                // propagates unchanged.
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // A single DTO is reused across the loop, so each row overwrites the previous one.
                // With three rows returned, UserData holds the values of row index 2.
                ChatDTO dtoObj1 = new ChatDTO();
                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    dtoObj1.ChatThreadID = dt.Rows[index]["ChatThreadID"].ToString();
                    dtoObj1.ChatTokenID = dt.Rows[index]["ChatTokenID"].ToString();
                    dtoObj1.SenderID = dt.Rows[index]["SenderID"].ToString();
                    // DataTable column lookup falls back to a case-insensitive match, so
                    // "Messagetext" still finds a column named MessageText.
                    dtoObj1.MessageText = dt.Rows[index]["Messagetext"].ToString();
                    dtoObj1.MessageRTF = dt.Rows[index]["MessageRTF"].ToString();
                    dtoObj1.ChatDate = dt.Rows[index]["ChatDate"].ToString();
                    dtoObj1.ChatTime = dt.Rows[index]["ChatTime"].ToString();
                    dtoObj1.SendersIPAddress = dt.Rows[index]["SendersIPAddress"].ToString();
                    // The insert procedure returns UserPhoto and DisplayName, while the fetch
                    // procedure returns SenderUserPhoto and SenderDisplayName; each method reads
                    // its own procedure's column names.
                    dtoObj1.SenderUserPhoto = dt.Rows[index]["UserPhoto"].ToString();
                    dtoObj1.SenderDisplayName = dt.Rows[index]["DisplayName"].ToString();
                }
                responseObj.UserData = dtoObj1;
            }
            return responseObj;
        }

        /// <summary>
        /// Method used to fetch chat message
        /// </summary>
        /// <param name="chatThread">ChatThread Instance</param>
        /// <param name="tokenID">Security Token</param>
        /// <returns>Grid_DTO<List<ChatDTO>> Instance</returns>
        public Grid_DTO<List<ChatDTO>> FetchChatMessage(ChatThread chatThread, string tokenID)
        {
            // Message, StatusCode and UserData are set only on the branch where rows come back.
            Grid_DTO<List<ChatDTO>> responseObj = new Grid_DTO<List<ChatDTO>>();

            SqlCommand cmdObj = new SqlCommand("Proc_MrktPlc_FetchChatMessage", sqlCon);
            cmdObj.CommandType = CommandType.StoredProcedure;

            cmdObj.Parameters.AddWithValue("@clientID", chatThread.ClientID);
            cmdObj.Parameters.AddWithValue("@userID", chatThread.UserID);            
            cmdObj.Parameters.AddWithValue("@chatThreadID", chatThread.ChatThreadID);
            cmdObj.Parameters.AddWithValue("@pageNumber", chatThread.PageNumber);
            // A zero or negative page size sends no @pageSize parameter at all, rather than a
            // value the procedure would have to reject.
            if(chatThread.PageSize > 0)
            {
                cmdObj.Parameters.AddWithValue("@pageSize", chatThread.PageSize);
            }

            cmdObj.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
            cmdObj.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

            cmdObj.Parameters.Add("@statusCode", SqlDbType.Bit);
            cmdObj.Parameters["@statusCode"].Direction = ParameterDirection.Output;

            SqlDataAdapter adp = new SqlDataAdapter(cmdObj);
            DataTable dt = new DataTable();
            try
            {
                adp.Fill(dt);
            }
            catch (SqlException ex)
            {
                // 453 has no named HttpStatusCode member, but the cast still carries that number
                // to the client. The status is set before the rethrow so the response code
                // reflects the failed query.
                responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                responseObj.StatusCode = false;
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }

            // With no rows, the output parameters are not read at all. The response becomes 204
            // with Message and StatusCode left at their defaults.
            if (dt != null && dt.Rows.Count > 0)
            {
                List<ChatDTO> dtoListObj1 = new List<ChatDTO>();

                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    // A fresh DTO per row, unlike InsertChatMessage, so the list keeps every row
                    // of the page.
                    ChatDTO dtoObj1 = new ChatDTO();
                    dtoObj1.ChatThreadID = dt.Rows[index]["ChatThreadID"].ToString();
                    dtoObj1.ChatTokenID = dt.Rows[index]["ChatTokenID"].ToString();
                    dtoObj1.SenderID = dt.Rows[index]["SenderID"].ToString();
                    dtoObj1.SenderDisplayName = dt.Rows[index]["SenderDisplayName"].ToString();
                    dtoObj1.SenderUserPhoto = dt.Rows[index]["SenderUserPhoto"].ToString();
                    dtoObj1.MessageText = dt.Rows[index]["Messagetext"].ToString();
                    dtoObj1.MessageRTF = dt.Rows[index]["MessageRTF"].ToString();
                    dtoObj1.ChatDate = dt.Rows[index]["ChatDate"].ToString();
                    dtoObj1.ChatTime = dt.Rows[index]["ChatTime"].ToString();
                    dtoObj1.SendersIPAddress = dt.Rows[index]["SendersIPAddress"].ToString();
                    dtoListObj1.Add(dtoObj1);
                    
                }
                responseObj.UserData = dtoListObj1;                
                responseObj.Message = cmdObj.Parameters["@returnMessage"].Value.ToString();
                responseObj.StatusCode = Convert.ToBoolean(cmdObj.Parameters["@statusCode"].Value.ToString());

                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.OK;
                // The procedure's own return message becomes the HTTP status description.
                responseCtx.OutgoingResponse.StatusDescription = cmdObj.Parameters["@returnMessage"].Value.ToString();
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.NoContent;
                responseCtx.OutgoingResponse.StatusDescription = "No Records";
            }
            return responseObj;
        }

        /// <summary>
        /// Method used to insert or update newly logged-in user to table - Grid_Connections
        /// </summary>
        /// <param name="connecteduserDto">Connected User DTO Instance</param>
        /// <returns>Grid_DTO<string> Instance</returns>
        public Grid_DTO<string> InsertUpdateNewUser(ConnectedUserDTO connecteduserDto)
        {
            // Only StatusCode is filled; Message and UserData stay at their defaults.
            Grid_DTO<string> responseObj = new Grid_DTO<string>();

            SqlCommand cmdObj = new SqlCommand("Proc_BOS_RealTime_NewUser", sqlCon);
            cmdObj.CommandType = CommandType.StoredProcedure;

            cmdObj.Parameters.AddWithValue("@connectionID", connecteduserDto.ConnectionId);
            cmdObj.Parameters.AddWithValue("@userID", connecteduserDto.UserId);
            cmdObj.Parameters.AddWithValue("@clientID", connecteduserDto.ClientId);
            cmdObj.Parameters.AddWithValue("@userDisplayName", connecteduserDto.UserDisplayName);
            cmdObj.Parameters.AddWithValue("@userPhoto", connecteduserDto.UserPhoto);

            // Named @status here, not @statusCode as in the chat procedures.
            cmdObj.Parameters.Add("@status", SqlDbType.Bit);
            cmdObj.Parameters["@status"].Direction = ParameterDirection.Output;
            try
            {
                // ExecuteNonQuery needs an open connection, unlike Fill, so the connection is
                // opened and closed explicitly around it.
                sqlCon.Open();
                cmdObj.ExecuteNonQuery();
                sqlCon.Close();
                // Convert.ToBoolean(object) reads the SqlDbType.Bit value directly. A DBNull value
                // here throws InvalidCastException rather than returning false.
                responseObj.StatusCode = Convert.ToBoolean(cmdObj.Parameters["@status"].Value);
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the connection when Open succeeded but ExecuteNonQuery threw, leaving the
                // shared connection usable for the next call on this instance.
                if (sqlCon.State == ConnectionState.Open)
                {
                    sqlCon.Close();
                }
            }
            return responseObj;
        }

        /// <summary>
        /// Method used to remove user from Grid_Connections table corresponds to respective connectionid
        /// </summary>
        /// <param name="userid">User ID</param>
        /// <param name="connectionId">Connection ID</param>
        /// <returns>Grid_DTO<string> Instance</returns>
        public Grid_DTO<string> RemoveConnectedUser(string userid, string connectionId)
        {
            Grid_DTO<string> responseObj = new Grid_DTO<string>();

            SqlCommand cmdObj = new SqlCommand("Proc_BOS_RealTime_RemoveUser", sqlCon);
            cmdObj.CommandType = CommandType.StoredProcedure;

            cmdObj.Parameters.AddWithValue("@connectionID", connectionId);
            cmdObj.Parameters.AddWithValue("@userID", userid);

            cmdObj.Parameters.Add("@status", SqlDbType.Bit);
            cmdObj.Parameters["@status"].Direction = ParameterDirection.Output;

            try
            {
                // Same open, execute, close pattern as InsertUpdateNewUser, with the finally block
                // covering a failure between Open and Close.
                sqlCon.Open();
                cmdObj.ExecuteNonQuery();
                sqlCon.Close();

                // True or false comes straight from the procedure's @status bit; no rows are read.
                responseObj.StatusCode = Convert.ToBoolean(cmdObj.Parameters["@status"].Value);
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlCon.State == ConnectionState.Open)
                {
                    sqlCon.Close();
                }
            }
            return responseObj;
        }

        /// <summary>
        /// Method used to fetch user threads
        /// </summary>
        /// <param name="userID">User ID</param>
        /// <param name="tokenID">Security Token</param>
        /// <param name="clientID">Client ID</param>
        /// <returns>Grid_DTO<List<ChatThreadInfo>> Instance</returns>
        public Grid_DTO<List<ChatThreadInfo>> FetchUserThreads(string userID, string tokenID, string clientID)
        {
            // Follows the same shape as FetchChatMessage: 453 on SQL error, 200 with data, or 204
            // when there are no rows.
            Grid_DTO<List<ChatThreadInfo>> responseObj = new Grid_DTO<List<ChatThreadInfo>>();

            SqlCommand cmdObj = new SqlCommand("Proc_MrktPlc_FetchUserThreads", sqlCon);
            cmdObj.CommandType = CommandType.StoredProcedure;

            // Only user and client IDs are sent; tokenID is not passed to the procedure.
            cmdObj.Parameters.AddWithValue("@userId", userID);
            cmdObj.Parameters.AddWithValue("@clientId", clientID);

            cmdObj.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
            cmdObj.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

            cmdObj.Parameters.Add("@statusCode", SqlDbType.Bit);
            cmdObj.Parameters["@statusCode"].Direction = ParameterDirection.Output;

            SqlDataAdapter adp = new SqlDataAdapter(cmdObj);
            DataTable dt = new DataTable();
            try
            {
                adp.Fill(dt);                
            }
            catch (SqlException ex)
            {
                responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                responseObj.StatusCode = false;
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                List<ChatThreadInfo> dtoListObj1 = new List<ChatThreadInfo>();

                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    ChatThreadInfo dtoObj1 = new ChatThreadInfo();
                    dtoObj1.ChatThreadID = dt.Rows[index]["ChatThreadID"].ToString();
                    dtoObj1.ID = dt.Rows[index]["ID"].ToString();
                    dtoObj1.UserID = dt.Rows[index]["UserID"].ToString();
                    dtoObj1.DisplayName = dt.Rows[index]["DisplayName"].ToString();
                    dtoObj1.UserPhoto = dt.Rows[index]["UserPhoto"].ToString();
                    dtoObj1.CoverImageUrl = dt.Rows[index]["CoverImageURL"].ToString();
                    dtoObj1.AddressLine1 = dt.Rows[index]["AddressLine1"].ToString();
                    dtoObj1.AddressLine2 = dt.Rows[index]["AddressLine2"].ToString();
                    dtoObj1.PostalCode = dt.Rows[index]["PostalCode"].ToString();
                    dtoObj1.City = dt.Rows[index]["City"].ToString();
                    dtoObj1.State = dt.Rows[index]["State"].ToString();
                    dtoObj1.Country = dt.Rows[index]["Country"].ToString();
                    // The Products column is carried through as raw text in ProductXml, without
                    // parsing here.
                    dtoObj1.ProductXml = dt.Rows[index]["Products"].ToString();                   
                    dtoObj1.UserType = dt.Rows[index]["UserType"].ToString();
                    // The count goes through ToString, so a value of 3 becomes "3" and then 3. A
                    // NULL count becomes an empty string and makes Convert.ToInt32 throw a
                    // FormatException, so the procedure must return a number for every thread.
                    dtoObj1.UnreadCount = Convert.ToInt32(dt.Rows[index]["UnReadMessageCount"].ToString());
                    dtoListObj1.Add(dtoObj1);
                }
                responseObj.UserData = dtoListObj1;
                // Output parameters are read after Fill has finished, matching the order used in
                // FetchChatMessage.
                responseObj.Message = cmdObj.Parameters["@returnMessage"].Value.ToString();
                responseObj.StatusCode = Convert.ToBoolean(cmdObj.Parameters["@statusCode"].Value.ToString());


                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.OK;
                responseCtx.OutgoingResponse.StatusDescription = cmdObj.Parameters["@returnMessage"].Value.ToString();
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.NoContent;
                responseCtx.OutgoingResponse.StatusDescription = "No Records";
            }
            return responseObj;
        }
        #endregion

        #region Dispose Object Methods

        /// <summary>
        /// Standard dispose entry point: runs the managed path once, then tells the GC not to
        /// finalize the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual so a derived class can add cleanup. Here it only marks the instance as disposed,
        /// and a repeat call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }

        #endregion
    }
}
