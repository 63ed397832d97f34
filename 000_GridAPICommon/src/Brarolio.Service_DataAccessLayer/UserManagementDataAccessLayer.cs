/*
 * Turns user operations into stored procedure calls on one shared CommonDataAccessLayer. Writes
 * build their parameters from a UserDTO through UserCommand or from the request, then go through
 * Run, which executes one transactional call and wraps a SqlException. The search goes through
 * FetchData and maps each row of the first result table with UserFromRow. Each method reshapes the
 * procedure's message and status code in its own way: a UserResponse with a success flag, the bare
 * message, a CustomResponse, or nothing at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BOS_UserManagementDTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Grid_API.DTO;

namespace Brarolio.Service_DataAccessLayer
{
    /// <summary>
    /// User records of the shared user store (Proc_BOS_User_* procedures). Each procedure reports its
    /// outcome through @returnMessage / @statusCode (0 is success).
    /// </summary>
    public class UserManagementDataAccessLayer
    {
        /// <summary>
        /// Holds no fields of its own, so one instance serves every call.
        /// </summary>
        private readonly CommonDataAccessLayer commonUtilityDal = new CommonDataAccessLayer();

        /// <summary>
        /// Adds the user; on success UserData holds the user with the new UserID (@userID output).
        /// </summary>
        public UserResponse<UserDTO> AddUserInformation(UserDTO user)
        {
            UserResponse<UserDTO> response = new UserResponse<UserDTO>();
            SqlCommand command = UserCommand(user);
            // Declared here rather than in UserCommand because only the add reads an id back; the
            // update sends @userID as an input.
            command.Parameters.Add("@userID", SqlDbType.NVarChar, 50).Direction = ParameterDirection.Output;
            ResponseDTO<int> result = Run("Proc_BOS_User_AddRecord", command);
            response.Message = result.RCode;
            // A NULL @statusCode reads as 0 in Execute and so also sets StatusCode true.
            response.StatusCode = result.Status == 0;
            if (response.StatusCode)
            {
                // A new DTO is built rather than returning the caller's object; UserID is the only
                // value that comes from the database.
                response.UserData = new UserDTO
                {
                    UserID = Convert.ToString(command.Parameters["@userID"].Value),
                    FirstName = user.FirstName,
                    DisplayName = user.DisplayName,
                    EmailID = user.EmailID,
                    UserType = user.UserType,
                    UserPhoto = user.UserPhoto,
                    CreatedBy = user.CreatedBy,
                    TokenID = user.TokenID
                };
            }
            return response;
        }

        // Returns the procedure's message, e.g. "User Updated Successfully".
        public string UpdateUserInformation(UserDTO user)
        {
            SqlCommand command = UserCommand(user);
            command.Parameters.Add(new SqlParameter { ParameterName = "@userID", Value = user.UserID, DbType = DbType.String });
            // Only the message is returned; the status code is not passed on to the caller.
            return Run("Proc_BOS_User_UpdateRecord", command).RCode;
        }

        public void ChangeUserStatus(UserStatus userStatus)
        {
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@userID", Value = userStatus.UserID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@clientID", Value = userStatus.ClientID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@operationType", Value = userStatus.OperationType, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@modifiedBy", Value = userStatus.ModifiedBy, DbType = DbType.String });
            // The outcome is dropped; only a SqlException, wrapped by Run, shows a failure to the
            // caller.
            Run("Proc_BOS_User_ChangeStatus", command);
        }

        public CustomResponse<string> CheckEmailUniqueness(string emailID)
        {
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@emailID", Value = emailID, DbType = DbType.String });
            ResponseDTO<int> result = Run("Proc_BOS_User_CheckEmailUniqueness", command);
            // Both RData and RCode carry the procedure's message, and Status carries its code.
            return new CustomResponse<string> { RData = result.RCode, RCode = result.RCode, Status = result.Status };
        }

        public CustomResponse<List<UserDTO>> SearchUserByUserType(UserSearchDTO userSearch)
        {
            CustomResponse<List<UserDTO>> response = new CustomResponse<List<UserDTO>>();
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@userTypeCode", Value = userSearch.UserTypeCode, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@clientId", Value = userSearch.ClientId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@artistFirmId", Value = userSearch.ArtistFirmId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@userId", Value = userSearch.UserId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@searchTag", Value = userSearch.SearchTag, DbType = DbType.String });
            ResponseDTO<DataSet> result;
            try
            {
                // isSqlCommand adds the status outputs; a read runs without a transaction.
                result = commonUtilityDal.FetchData("Proc_BOS_User_SearchByUserType", command, true, false);
            }
            catch (SqlException ex)
            {
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            List<UserDTO> users = new List<UserDTO>();
            // No result set gives an empty list rather than an error; only the first table is
            // read.
            if (result.RData.Tables.Count > 0)
            {
                foreach (DataRow row in result.RData.Tables[0].Rows)
                {
                    users.Add(UserFromRow<UserDTO>(row));
                }
            }
            response.RData = users;
            response.RCode = result.RCode;
            response.Status = result.Status;
            return response;
        }

        // The profile fields of a user row of the Proc_BOS_User_* procedures.
        public static T UserFromRow<T>(DataRow row) where T : UserDTO, new()
        {
            // The row must have all six columns, or the DataRow indexer throws ArgumentException;
            // CreatedBy and TokenID stay null.
            return new T
            {
                UserID = Convert.ToString(row["UserID"]),
                FirstName = Convert.ToString(row["FirstName"]),
                DisplayName = Convert.ToString(row["DisplayName"]),
                EmailID = Convert.ToString(row["EmailID"]),
                UserType = Convert.ToString(row["UserType"]),
                UserPhoto = Convert.ToString(row["UserPhoto"])
            };
        }

        private static SqlCommand UserCommand(UserDTO user)
        {
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@firstName", Value = user.FirstName, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@displayName", Value = user.DisplayName, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@emailID", Value = user.EmailID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@userType", Value = user.UserType, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@userPhoto", Value = user.UserPhoto, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@createdBy", Value = user.CreatedBy, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@tokenID", Value = user.TokenID, DbType = DbType.String });
            return command;
        }

        private ResponseDTO<int> Run(string procedureName, SqlCommand command)
        {
            try
            {
                // isTransactional makes Execute wrap the call in its own transaction and roll it
                // back on failure.
                return commonUtilityDal.AddUpdateData(procedureName, command, isSqlCommand: true, isTransactional: true);
            }
            catch (SqlException ex)
            {
                // IsHandled false leaves the logging to ExceptionUtility further up.
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
        }
    }
}
