/*
 * Funnels every stored procedure call through Execute. The public overloads fill in false for the
 * flags they omit, and the two four-flag methods hand Execute a delegate: SqlDataAdapter.Fill for
 * reads and ExecuteNonQuery for writes. Execute works on the caller's SqlCommand itself, setting
 * its text and type and adding output parameters. Callers therefore read extra outputs such as
 * @assetId or @isValid straight from the same command after the call. A connection Execute creates
 * is disposed and detached again, so the same command can be run a second time.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Brarolio.Helper;
using Brarolio.Service_DTO;

namespace Brarolio.Service_DataAccessLayer
{
    /// <summary>
    /// Runs a named stored procedure with the command's parameters, on the command's own connection
    /// or else on a new one from the "GridConnection" string. With isSqlCommand the procedure reports
    /// through the @returnMessage / @statusCode output parameters, returned as RCode / Status.
    /// With isTransactional the call runs in its own transaction. A SqlException reaches the caller.
    /// </summary>
    public class CommonDataAccessLayer
    {
        /// <summary>
        /// Without isSqlCommand no status outputs are added, so RCode stays null and Status stays
        /// 0.
        /// </summary>
        public ResponseDTO<DataSet> FetchData(string procedureName, SqlCommand command)
        {
            return FetchData(procedureName, command, false, false);
        }

        public ResponseDTO<DataSet> FetchData(string procedureName, SqlCommand command, bool isSqlCommand)
        {
            return FetchData(procedureName, command, isSqlCommand, false);
        }

        /// <summary>
        /// The DataSet is filled inside the delegate; Fill adds one table per result set, so a
        /// procedure returning none gives zero tables.
        /// </summary>
        public ResponseDTO<DataSet> FetchData(string procedureName, SqlCommand command, bool isSqlCommand, bool isTransactional)
        {
            DataSet data = new DataSet();
            ResponseDTO<DataSet> response = Execute<DataSet>(procedureName, command, isSqlCommand, isTransactional, cmd => new SqlDataAdapter(cmd).Fill(data));
            response.RData = data;
            return response;
        }

        public ResponseDTO<int> AddUpdateData(string procedureName, SqlCommand command)
        {
            return AddUpdateData(procedureName, command, false, false);
        }

        /// <summary>
        /// The ref is never reassigned; the caller sees output values because the same command
        /// object is changed.
        /// </summary>
        public ResponseDTO<int> AddUpdateData(string procedureName, ref SqlCommand command)
        {
            return AddUpdateData(procedureName, command, false, false);
        }

        public ResponseDTO<int> AddUpdateData(string procedureName, SqlCommand command, bool isSqlCommand)
        {
            return AddUpdateData(procedureName, command, isSqlCommand, false);
        }

        public ResponseDTO<int> AddUpdateData(string procedureName, ref SqlCommand command, bool isSqlCommand, bool isTransactional)
        {
            return AddUpdateData(procedureName, command, isSqlCommand, isTransactional);
        }

        // RData is the number of rows the procedure affected.
        public ResponseDTO<int> AddUpdateData(string procedureName, SqlCommand command, bool isSqlCommand, bool isTransactional)
        {
            int rowsAffected = 0;
            // ExecuteNonQuery gives -1 when the procedure reports no row counts, for example under
            // SET NOCOUNT ON.
            ResponseDTO<int> response = Execute<int>(procedureName, command, isSqlCommand, isTransactional, cmd => rowsAffected = cmd.ExecuteNonQuery());
            response.RData = rowsAffected;
            return response;
        }

        public ResponseDTO<int> AddUpdateDataOld(string procedureName, SqlCommand command, bool isSqlCommand, bool isTransactional)
        {
            return AddUpdateData(procedureName, command, isSqlCommand, isTransactional);
        }

        /// <summary>
        /// Asks the database whether the token is valid (@isValid output of Proc_BOS_Token_Validate).
        /// Answers false when the database cannot answer.
        /// </summary>
        public bool IsTokenValid(string tokenID)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.Parameters.Add(new SqlParameter { ParameterName = "@tokenID", Value = tokenID, DbType = DbType.String });
                // A plain call: no @returnMessage/@statusCode outputs are added and no transaction
                // is begun.
                command.Parameters.Add("@isValid", SqlDbType.Bit).Direction = ParameterDirection.Output;
                AddUpdateData("Proc_BOS_Token_Validate", command);
                // A NULL @isValid makes Convert.ToBoolean throw InvalidCastException, which the
                // catch turns into false.
                return Convert.ToBoolean(command.Parameters["@isValid"].Value);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                return false;
            }
        }

        private static ResponseDTO<T> Execute<T>(string procedureName, SqlCommand command, bool isSqlCommand, bool isTransactional, Action<SqlCommand> run)
        {
            ResponseDTO<T> response = new ResponseDTO<T>();
            // Any CommandText or CommandType the caller set is replaced.
            command.CommandText = procedureName;
            command.CommandType = CommandType.StoredProcedure;
            if (isSqlCommand)
            {
                // A caller that has already declared these outputs keeps its own declarations.
                if (!command.Parameters.Contains("@returnMessage"))
                {
                    command.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500).Direction = ParameterDirection.Output;
                }
                if (!command.Parameters.Contains("@statusCode"))
                {
                    command.Parameters.Add("@statusCode", SqlDbType.Int).Direction = ParameterDirection.Output;
                }
            }

            bool ownConnection = command.Connection == null;
            if (ownConnection)
            {
                // A missing GridConnection entry fails here, before the try, with a
                // NullReferenceException rather than a SqlException.
                command.Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ConnectionString);
            }
            // opened records that this call opened the connection; only then is it closed again,
            // so a connection the caller opened stays open.
            bool opened = command.Connection.State != ConnectionState.Open;
            SqlTransaction transaction = null;
            try
            {
                if (opened)
                {
                    command.Connection.Open();
                }
                // A command already enlisted in a caller's transaction gets no new one; committing
                // or rolling back stays with that caller.
                if (isTransactional && command.Transaction == null)
                {
                    transaction = command.Connection.BeginTransaction();
                    command.Transaction = transaction;
                }
                run(command);
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
            catch
            {
                // A transaction the server has already ended has no connection left to roll back on.
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }
                // throw; keeps the original stack trace for the callers' SqlException handlers.
                throw;
            }
            finally
            {
                if (transaction != null)
                {
                    // Detaching the finished transaction lets the command be run again.
                    command.Transaction = null;
                    transaction.Dispose();
                }
                if (opened)
                {
                    command.Connection.Close();
                }
                if (ownConnection)
                {
                    command.Connection.Dispose();
                    // Cleared so a later call on this command creates a fresh connection instead
                    // of reusing a disposed one.
                    command.Connection = null;
                }
            }

            // Outputs are read only after a successful run; an exception skips this step.
            if (isSqlCommand)
            {
                object status = command.Parameters["@statusCode"].Value;
                response.RCode = Convert.ToString(command.Parameters["@returnMessage"].Value);
                // A procedure that leaves @statusCode NULL reads as 0, success; one that sets it
                // to 1 gives Status 1, with its message in RCode.
                response.Status = status == null || status == DBNull.Value ? 0 : Convert.ToInt32(status);
            }
            return response;
        }
    }
}
