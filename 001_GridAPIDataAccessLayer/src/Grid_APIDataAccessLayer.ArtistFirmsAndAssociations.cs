/*
 * Maps artist, sales associate, editor, agent and artist firm operations onto SQL Server stored
 * procedures, as part of a partial data-access class that holds a shared sqlCon connection field
 * and a commonUtilityDal helper. Each method builds a new StoredProcedure SqlCommand and fills its
 * named parameters from a DTO or from plain string arguments. It then passes the command and a
 * procedure name to commonUtilityDal.AddUpdateData for writes, or to FetchData for reads. Write
 * results are copied from the helper's ResponseDTO into a CustomResponse, and read results are
 * turned row by row from DataSet tables into DTOs. Failures are rewrapped as
 * CustomApplicationException under the key GenericException, and most methods end in a finally
 * block that closes and disposes the shared sqlCon.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Brarolio.Service_DataAccessLayer;
using System.Data;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Association

        ////‘ <summary>
        ////‘ Procedure to associate artist to areas
        ////‘ </summary>
        public CustomResponse<string> AssociateArtistToArea(ArtistDTO artist, string areaXml)
        {
            // The response starts empty and its fields are filled only after the procedure call
            // returns. Every failure path throws instead of returning it.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                // A new command per call keeps the parameters of one request out of the next.
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ for which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                // Null or empty XML leaves the areaIDs parameter off the command altogether rather
                // than sending an empty string.
                if (!string.IsNullOrEmpty(areaXml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "areaIDs", Value = areaXml, DbType = DbType.String });
                }
                // DbType.String sends the ID as Unicode text, whatever its type is in the DTO.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistId", Value = artist.ArtistId, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = artist.UserID, DbType = DbType.String });
                // This call passes isTransactional: true, as every association method does. The
                // artist firm add, update and delete methods pass false.
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_AssociateArea", sqlCommand, isSqlCommand: true, isTransactional: true);
                // Status is converted to a string before parsing. If that string is not an integer
                // (for example an empty string), int.Parse throws a FormatException, which the
                // general catch wraps as GenericException.
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                // RData and RCode both receive the helper's RCode as text, so callers can read the
                // return code from either field. For example, an RCode of 1 yields "1" in both.
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                // An exception from the helper that is already a CustomApplicationException is
                // logged before wrapping. The log therefore keeps the original, while callers see
                // only the GenericException wrapper.
                LogHelper.LogException(ex);
                // The caught exception becomes the inner exception. The new one is flagged as not
                // an application error and not yet handled.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                // Other exceptions, such as SqlException or the FormatException from int.Parse,
                // are wrapped the same way but are not logged here.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // The finally block runs both on success and on every rethrow, so the shared
                // connection is closed even when the procedure fails.
                if (sqlCon != null)
                {
                    // This test is true for any state other than Closed, because Open and Broken
                    // are themselves not Closed. A Connecting or Executing state also passes.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        // Close returns the connection to the ADO.NET pool when pooling is on, and
                        // Dispose then releases the object.
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when nothing escaped the try block, so callers never receive a
            // half-filled response.
            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to associate sales associates to areas
        ////‘ </summary>
        public CustomResponse<string> AssociateSalesAssociateToArea(SalesAssociateDTO saleAssociate, string areaXml)
        {
            // Uses the same build, call, copy and close steps as AssociateArtistToArea, but takes
            // the IDs from a SalesAssociateDTO.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ For which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(areaXml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "areaIDs", Value = areaXml, DbType = DbType.String });
                }
                // The sales associate's ID is sent under the parameter name artistId to the same
                // Proc_Grid_Artist_AssociateArea procedure the artist method uses. The procedure
                // gets it in the slot it reads for the person being linked.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistId", Value = saleAssociate.SalesAssociateID, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = saleAssociate.UserID, DbType = DbType.String });
                // The procedure name, flags and user parameter match the artist version exactly.
                // Only the DTO the values come from differs.
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_AssociateArea", sqlCommand, isSqlCommand: true, isTransactional: true);

                // As in the artist method, a Status that does not parse as an integer throws and
                // ends up wrapped as GenericException.
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                // The log entry is written before wrapping, so the helper's own exception is
                // recorded.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // This applies the same close-unless-Closed rule as the other methods, since
                    // all of them share sqlCon.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return retHolder;
        }

        //‘ <summary>
        //‘ Procedure to associate editors to areas
        //‘ </summary>
        public CustomResponse<string> AssociateEditorToArea(EditorsDTO editor, string areaXml)
        {
            // Repeats the area association steps with an EditorsDTO as the source.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ for which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(areaXml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "areaIDs", Value = areaXml, DbType = DbType.String });
                }
                // EditorID goes into the artistId parameter of the shared area procedure, exactly
                // as the artist and sales associate methods do.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistId", Value = editor.EditorID, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = editor.UserID, DbType = DbType.String });
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_AssociateArea", sqlCommand, isSqlCommand: true, isTransactional: true);
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                // As with the other area methods, only exceptions that are already application
                // exceptions are logged.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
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
            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to associate agents to areas
        ////‘ </summary>
        public CustomResponse<string> AssociateAgentToArea(CustomerDTO customer, string areaXml)
        {
            // Repeats the area association steps with a CustomerDTO as the source.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ for which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(areaXml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "areaIDs", Value = areaXml, DbType = DbType.String });
                }
                // The ID comes from CustomerDTO.AgentId, not from a customer ID field, and is sent
                // as artistId to the same area procedure.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistId", Value = customer.AgentId, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = customer.UserID, DbType = DbType.String });
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_AssociateArea", sqlCommand, isSqlCommand: true, isTransactional: true);
                // Status and return code are copied the same way as in the other three area
                // methods.
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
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
            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to associate a product type to one or many artists
        ////‘ </summary>
        public CustomResponse<string> AssociateArtistsToProducts(ArtistDTO artist, string productXml)
        {
            // Differs from the area methods in three ways: it calls
            // Proc_Grid_Artist_AssociateProduct, adds a clientID parameter, and logs in both catch
            // branches.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ for which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                // An empty productXml leaves productIDs off the command, the same way the area
                // methods treat areaXml.
                if (!string.IsNullOrEmpty(productXml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "productIDs", Value = productXml, DbType = DbType.String });
                }
                // The parameter name here is artistID with a capital D, unlike artistId in the
                // area methods.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artist.ArtistId, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = artist.UserID, DbType = DbType.String });
                // clientID is sent only by this association method.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = artist.ClientID, DbType = DbType.String });
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_AssociateProduct", sqlCommand, isSqlCommand: true, isTransactional: true);
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                 retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                // Unlike the area association methods, the general catch here also logs before
                // wrapping.
                LogHelper.LogException(ex);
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
            return retHolder;
        }

        #endregion Association

        #region ' Artist Firm Management '

        ////‘ <summary>
        ////‘ Procedure to fetch all artists based on the artist firm ID
        ////‘ </summary>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArtistFirm(string artistFirmID, string searchText)
        {
            // The list is created up front, so a result with no tables still returns a non-null
            // empty list in RData.
            var retHolder = new CustomResponse<List<ArtistDTO>>();
            var returnDs = new DataSet();
            var returnList = new List<ArtistDTO>();

            try
            {
                // No Connection is set on this command, and both helper flags are false, unlike
                // the association calls.
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;

                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artistFirmID, DbType = DbType.String });
                if (!string.IsNullOrEmpty(searchText))
                {
                    // For example, "ann" becomes "%ann%", the SQL LIKE wildcard form for matching
                    // anywhere in a value. Reassigning the argument does not change the caller's
                    // string.
                    searchText = "%" + searchText + "%";
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "searchText", Value = searchText, DbType = DbType.String });
                }

                // Only the DataSet is taken from the helper's response. Its status and code are
                // not copied, so retHolder.Status keeps its default.
                returnDs = commonUtilityDal.FetchData("Proc_Grid_Artist_FetchArtistByArtistFirm", sqlCommand, false, false).RData;
                // Only the first table is read, and any further tables the procedure returns are
                // ignored.
                if (returnDs.Tables.Count > 0)
                {
                    var dt = returnDs.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var artistDTO = new ArtistDTO();
                        var dr = dt.Rows[i];
                        // Convert.ToString turns DBNull into an empty string, so NULL columns
                        // become "" rather than null. A column missing from the result throws
                        // ArgumentException, which the general catch wraps.
                        artistDTO.ArtistId = Convert.ToString(dr["ArtistID"]);
                        artistDTO.UserID = Convert.ToString(dr["UserID"]);
                        artistDTO.ArtistType = Convert.ToString(dr["ArtistType"]);
                        artistDTO.PrimaryContactNumber = Convert.ToString(dr["PrimaryContactNumber"]);
                        // The result column AlternativeContactNumber fills the DTO's
                        // AlternateContactNumber; the two names differ.
                        artistDTO.AlternateContactNumber = Convert.ToString(dr["AlternativeContactNumber"]);
                        artistDTO.Description = Convert.ToString(dr["Description"]);
                        artistDTO.CoverImageURL = Convert.ToString(dr["CoverImageURL"]);
                        artistDTO.BioVideoURL = Convert.ToString(dr["BioVideoUrl"]);
                        // MinimumPrice is kept as text in MinRate, formatted by Convert.ToString
                        // for the column's type under the current culture.
                        artistDTO.MinRate = Convert.ToString(dr["MinimumPrice"]);
                        artistDTO.UserName = Convert.ToString(dr["UserName"]);
                        artistDTO.FirstName = Convert.ToString(dr["FirstName"]);
                        artistDTO.LastName = Convert.ToString(dr["LastName"]);
                        artistDTO.DisplayName = Convert.ToString(dr["DisplayName"]);
                        artistDTO.EmailID = Convert.ToString(dr["EmailID"]);
                        artistDTO.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                        // Rows are added in the order the procedure returns them.
                        returnList.Add(artistDTO);
                    }
                }
            }
            catch (CustomApplicationException ce)
            {
                // This method logs in both catch branches, like the product association.
                LogHelper.LogException(ce);
                throw new CustomApplicationException("GenericException", ce) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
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

            // This is set after the finally block, so it runs only when no exception was thrown.
            retHolder.RData = returnList;
            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to fetch all artists based on area ID
        ////‘ </summary>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArea(string areaID, string searchText)
        {
            // Same shape as the firm lookup, but filtered by area and mapping a smaller set of
            // columns.
            var retHolder = new CustomResponse<List<ArtistDTO>>();
            var returnDs = new DataSet();
            var returnList = new List<ArtistDTO>();

            try
            {
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;

                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "areaID", Value = areaID, DbType = DbType.String });
                if (!string.IsNullOrEmpty(searchText))
                {
                    // The same wildcard wrapping applies, and an empty search text again leaves
                    // the parameter off.
                    searchText = "%" + searchText + "%";
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "searchText", Value = searchText, DbType = DbType.String });
                }

                // As in the firm lookup, the command has no connection and the helper flags are
                // false.
                returnDs = commonUtilityDal.FetchData("Proc_Grid_Artist_FetchArtistByArea", sqlCommand, false, false).RData;
                if (returnDs.Tables.Count > 0)
                {
                    var dt = returnDs.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var artistDTO = new ArtistDTO();
                        var dr = dt.Rows[i];
                        artistDTO.ArtistId = Convert.ToString(dr["ArtistID"]);
                        artistDTO.UserID = Convert.ToString(dr["UserID"]);
                        artistDTO.ArtistType = Convert.ToString(dr["ArtistType"]);
                        // This result includes ArtistFirmID for each row, which the firm lookup
                        // does not map.
                        artistDTO.ArtistFirmID = Convert.ToString(dr["ArtistFirmID"]);
                        artistDTO.UserName = Convert.ToString(dr["UserName"]);
                        artistDTO.DisplayName = Convert.ToString(dr["DisplayName"]);
                        artistDTO.EmailID = Convert.ToString(dr["EmailID"]);
                        artistDTO.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                        returnList.Add(artistDTO);
                    }
                }
            }
            catch (CustomApplicationException ce)
            {
                // Neither catch here logs, so the original exception survives only as the inner
                // exception.
                throw new CustomApplicationException("GenericException", ce) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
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

            retHolder.RData = returnList;
            return retHolder;
        }

        //‘ <summary>
        //‘ Procedure to add a artist firm
        //‘ </summary>
        public CustomResponse<string> AddArtistFirm(ArtistFirmDTO artistFirm)
        {
            // Only RCode is set, so Status and RData keep their defaults.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {

                //‘ Create a command object
                SqlCommand sqlCmd = new SqlCommand();
                // No connection is assigned and there is no finally block, so this method leaves
                // sqlCon as it is.
                sqlCmd.CommandType = CommandType.StoredProcedure;

                //''Set the parameters
                sqlCmd.Parameters.AddWithValue("@artistFirmName", artistFirm.ArtistFirmName);
                // AddWithValue infers each SQL type from the runtime type of the value, unlike the
                // explicit DbType.String used in the association and fetch methods.
                sqlCmd.Parameters.AddWithValue("@userID", artistFirm.UserID);
                sqlCmd.Parameters.AddWithValue("@description", artistFirm.Description);
                sqlCmd.Parameters.AddWithValue("@hasEditor", artistFirm.HasEditor);
                sqlCmd.Parameters.AddWithValue("@hasQC", artistFirm.HasQC);
                // Initialised before the inner try so the variable is definitely assigned where
                // RCode is read afterwards.
                ResponseDTO<int> retHolderExec = new ResponseDTO<int>();
                try
                {

                    // isTransactional is false for the add, update and delete methods.
                    retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_ArtistFirm_AddRecord", sqlCmd, isSqlCommand: true, isTransactional: false);
                }
                catch (SqlException sqlException)
                {
                    // A SqlException becomes a SQLException-keyed error flagged as an application
                    // error. The outer catch then wraps it again as GenericException, so callers
                    // see the SQLException wrapper only as the inner exception.
                    throw new CustomApplicationException("SQLException", sqlException) { IsApplicationError = true, IsHandled = false };
                }
                // The helper's RCode is the only value copied back.
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }

            return retHolder;
        }
        /// <summary>
        /// Updates a firm's name, description, editor flag and QC flag, recorded against
        /// ModifiedBy. The helper's result is discarded, so the returned response holds only
        /// defaults, and success shows only as the absence of an exception.
        /// </summary>
        public CustomResponse<string> UpdateArtistFirm(ArtistFirmDTO artistFirm)
        {
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {

                //‘ Create a command object
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;

                //''Set the parameters
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirm.ArtistFirmID);
                sqlCmd.Parameters.AddWithValue("@artistFirmName", artistFirm.ArtistFirmName);
                sqlCmd.Parameters.AddWithValue("@description", artistFirm.Description);
                sqlCmd.Parameters.AddWithValue("@hasEditor", artistFirm.HasEditor);
                sqlCmd.Parameters.AddWithValue("@hasQC", artistFirm.HasQC);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", artistFirm.ModifiedBy);
                try
                {

                    // The return value is not kept, so any return code from the procedure is lost.
                    commonUtilityDal.AddUpdateData("Proc_Grid_ArtistFirm_UpdateRecord", sqlCmd, isSqlCommand: true, isTransactional: false);
                }
                catch (SqlException sqlException)
                {
                    // This goes through the same double wrapping as in AddArtistFirm: SQLException
                    // inside GenericException.
                    throw new CustomApplicationException("SQLException", sqlException) { IsApplicationError = true, IsHandled = false };
                }
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }

            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to fetch a artist firms by passing the artist firm id
        ////‘ </summary>
        public CustomResponse<ArtistFirmDTO> FetchArtistFirmByID(string artistFirmID)
        {
            CustomResponse<ArtistFirmDTO> retHolder = new CustomResponse<ArtistFirmDTO>();
            // The DTO is created before the query, so when the first table has no rows an empty
            // DTO is returned rather than null.
            ArtistFirmDTO artistFirmDTO = new ArtistFirmDTO();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                // Unlike the two artist fetch methods, this one binds sqlCon and passes
                // isTransactional: true.
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artistFirmID, DbType = DbType.String });
                DataSet ret = new DataSet();
                ResponseDTO<DataSet> retHolderFetch = commonUtilityDal.FetchData("Proc_Grid_ArtistFirm_FetchArtistFirmByID", sqlCommand, isSqlCommand: true, isTransactional: true);
                ret = retHolderFetch.RData;
                // Assumes the procedure returns at least one table. With several rows, each pass
                // overwrites the same DTO, so the last row's values win.
                for (int i = 0; i < ret.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ret.Tables[0].Rows[i];
                    artistFirmDTO.Description = Convert.ToString(dr["Description"]);
                    artistFirmDTO.ArtistFirmName = Convert.ToString(dr["ArtistFirmName"]);
                    // Convert.ToBoolean accepts bit values and strings such as "True". A NULL in
                    // HasEditor or HasQC throws InvalidCastException, which the catch wraps.
                    artistFirmDTO.HasEditor = Convert.ToBoolean(dr["HasEditor"]);
                    artistFirmDTO.HasQC = Convert.ToBoolean(dr["HasQC"]);
                    artistFirmDTO.ArtistFirmID = Convert.ToString(dr["ArtistFirmID"]);
                }
                // The second table is optional. Without it, Specialities keeps whatever value a
                // new ArtistFirmDTO has.
                if (ret.Tables.Count > 1)
                {
                    artistFirmDTO.Specialities = new List<SpecialitiesDTO>();
                    for (int i = 0; i < ret.Tables[1].Rows.Count; i++)
                    {
                        DataRow dr = ret.Tables[1].Rows[i];
                        var spec = new SpecialitiesDTO();
                        // Only ProductTypeID is read from each speciality row, giving one
                        // SpecialitiesDTO per row in result order.
                        spec.ProductTypeID = Convert.ToString(dr["ProductTypeID"]);
                        artistFirmDTO.Specialities.Add(spec);
                    }
                }
                retHolder.RData = artistFirmDTO;
                // Unlike the artist fetch methods, status and return code are copied from the
                // fetch response.
                retHolder.Status = int.Parse(Convert.ToString(retHolderFetch.Status));
                retHolder.RCode = Convert.ToString(retHolderFetch.RCode);
            }
            catch (Exception ex)
            {
                // A single catch covers every exception here, and nothing is logged.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        // This runs after a successful read as well, so the DataSet has already
                        // been filled before the connection is closed.
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return retHolder;
        }

        ////‘ <summary>
        ////‘ Procedure to delete a artist firm
        ////‘ </summary>
        public CustomResponse<string> DeleteArtistFirm(string artistFirmID)
        {
            // Nothing is ever assigned to the response, so a successful delete shows only as the
            // absence of an exception.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {

                //‘ Create a command object
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                //'Set the parameters
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirmID);

                try
                {

                    // The helper's return value is discarded, just as in UpdateArtistFirm.
                    commonUtilityDal.AddUpdateData("Proc_Grid_ArtistFirm_DeleteRecord", sqlCmd, isSqlCommand: true, isTransactional: false);
                }
                catch (SqlException sqlException)
                {
                    // This goes through the same double wrapping as the add and update methods.
                    throw new CustomApplicationException("SQLException", sqlException) { IsApplicationError = true, IsHandled = false };
                }


            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }

            return retHolder;
        }

        #endregion ' Artist Firm Management

        ////‘ <summary>
        ////‘ Procedure to associate specialities to artist firm
        ////‘ </summary>
        public CustomResponse<string> AssociateSpecialitiesToArtistFirm(ArtistFirmDTO artistfirm, string specxml)
        {
            // Follows the area association pattern, but calls the speciality procedure for a firm,
            // with the XML sent as specIDs.
            CustomResponse<string> retHolder = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                //‘ Let us bind to usual connection object since there will be other procedures
                //‘ for which the execution will be done as part of this transaction
                sqlCommand.Connection = sqlCon;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                // An empty specxml leaves specIDs off the command rather than sending an empty
                // string.
                if (!string.IsNullOrEmpty(specxml))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "specIDs", Value = specxml, DbType = DbType.String });
                }
                // The parameter names use artistFirmId and userId casing, while the area methods
                // use userID.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistFirmId", Value = artistfirm.ArtistFirmID, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userId", Value = artistfirm.UserID, DbType = DbType.String });
                ResponseDTO<int> retHolderExec = commonUtilityDal.AddUpdateData("Proc_Grid_ArtistFirm_AssociateSpecialities", sqlCommand, isSqlCommand: true, isTransactional: true);
                // Status is parsed from its string form, and a non-integer value throws and ends
                // up wrapped as GenericException.
                retHolder.Status = int.Parse(Convert.ToString(retHolderExec.Status));
                retHolder.RData = Convert.ToString(retHolderExec.RCode);
                retHolder.RCode = Convert.ToString(retHolderExec.RCode);
            }
            catch (CustomApplicationException ex)
            {
                // Only exceptions that are already application exceptions are logged. Others are
                // wrapped without a log entry.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The shared connection is closed on success and on failure, matching the
                    // other association methods.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return retHolder;
        }
    }
}
