/*
 * Reads and writes brokerage firms, marketplace links, user details and agent or brokerage firm
 * links for the partial Grid_APIDataAccessLayer class. Each method builds a stored-procedure
 * SqlCommand, passes it to commonUtilityDal, and maps the returned DataSet tables by position into
 * DTOs wrapped in CustomResponse. ConnectWithMarketPlace first calls FetchUserDetailsByID to fill
 * its registration parameters, then passes the new marketplace user ID to UpdateArtistFirmLicense.
 * ConnectWithMarketPlaceWithExistingUser skips registration and goes straight to that license
 * update. Several methods close the shared sqlCon field in finally blocks, and most failures leave
 * as CustomApplicationException labelled "GenericException" or "SQLException".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Brarolio.Service_DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using System.Web.Script.Serialization;
using System.Web;
using Grid_API.DTO;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Fetch Brokerage details by BrokerageID
        /// </summary>
        /// <param name="brokerageID">string</param>
        /// <returns>CustomResponse<BrokerageDTO></returns>
        /// 
        public CustomResponse<BrokerageDTO> FetchBrokerageFirmByID(string brokerageID)
        {
            // Looks up one firm through Proc_Grid_Brokerage_FetchByID and maps it into a
            // BrokerageDTO. There are three outcomes: data found, with RData filled and Status and
            // RCode taken from the DAL result; no result object or no RData, giving Status -100
            // with a message; or a first table that is absent or empty, where nothing is set and
            // the response returns as constructed.
            var response = new CustomResponse<BrokerageDTO>();
            BrokerageDTO broFirmObj = new BrokerageDTO();
            var dsBroFirm = new DataSet();
            try
            {
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "brokerageFirmID", Value = brokerageID, DbType = DbType.String });
                var brokerageDetails = commonUtilityDal.FetchData("Proc_Grid_Brokerage_FetchByID", sqlCommand, true, true);
                if (brokerageDetails != null && brokerageDetails.RData != null)
                {
                    dsBroFirm = brokerageDetails.RData;
                    // Every table and row count is checked before indexing, so an empty result
                    // falls through without throwing.
                    if (dsBroFirm != null && dsBroFirm.Tables != null && dsBroFirm.Tables.Count > 0 && dsBroFirm.Tables[0].Rows.Count>0)
                    {
                        // Only the first row is read; any further rows in table 0 are ignored.
                        DataRow brokerageData = dsBroFirm.Tables[0].Rows[0];
                        broFirmObj.BrokerageFirmId = Convert.ToString(brokerageData["BrokerageFirmId"]);
                        broFirmObj.BrokerageFirmName = Convert.ToString(brokerageData["BrokerageFirmName"]);
                        // Nullable columns are tested against DBNull, so a database null leaves
                        // the DTO property at its default instead of being converted.
                        if (brokerageData["BrokerageWebsite"] != DBNull.Value)
                        {
                            broFirmObj.BrokerageWebsite = Convert.ToString(brokerageData["BrokerageWebsite"]);
                        }
                        if (brokerageData["BrokerageEmailId"] != DBNull.Value)
                        {
                            broFirmObj.BrokerageEmailId = Convert.ToString(brokerageData["BrokerageEmailId"]);
                        }
                        if (brokerageData["BrokerageContactNumber"] != DBNull.Value)
                        {
                            broFirmObj.BrokerageContactNumber = Convert.ToString(brokerageData["BrokerageContactNumber"]);
                        }
                        if (brokerageData["ArtistFirmID"] != DBNull.Value)
                        {
                            broFirmObj.ArtistFirmID = Convert.ToString(brokerageData["ArtistFirmID"]);
                        }
                        if (brokerageData["BrokerageLogo"] != DBNull.Value)
                        {
                            broFirmObj.AgentBrokerageLogo = Convert.ToString(brokerageData["BrokerageLogo"]);
                        }
                        if (brokerageData["PackageIds"] != DBNull.Value)
                        {
                            broFirmObj.PackageIds = Convert.ToString(brokerageData["PackageIds"]);
                        }
                        if (brokerageData["EditPreference"] != DBNull.Value)
                        {
                            broFirmObj.EditPreference = Convert.ToString(brokerageData["EditPreference"]);
                        }
                        // The two flags are converted without a DBNull test, so the procedure must
                        // return values for them; Convert.ToBoolean on DBNull throws and ends in
                        // the catch below.
                        broFirmObj.LeadGen = Convert.ToBoolean(brokerageData["IsLeadGen"]);
                        broFirmObj.IsPreferredPartner = Convert.ToBoolean(brokerageData["IsPreferredPartner"]);
                        // The list is created before the office check, so a firm with no office
                        // rows gets an empty list rather than none.
                        broFirmObj.BrokerageOffices = new List<BrokerageOffice>();
                        // Offices come from the second result table, one BrokerageOffice per row
                        // in table order; three rows give a three-item list.
                        if (dsBroFirm.Tables.Count > 1 && dsBroFirm.Tables[1].Rows.Count > 0)
                        {
                            for (int j = 0; j < dsBroFirm.Tables[1].Rows.Count; j++)
                            {
                                BrokerageOffice broOfficeobj = new BrokerageOffice();
                                DataRow brokerageOffe = dsBroFirm.Tables[1].Rows[j];
                                broOfficeobj.OfficeID = Convert.ToString(brokerageOffe["OfficeID"]);
                                broOfficeobj.BrokerageFirmID = Convert.ToString(brokerageOffe["BrokerageFirmID"]);
                                broOfficeobj.OfficeName = Convert.ToString(brokerageOffe["OfficeName"]);
                                broOfficeobj.OfficeNumber = Convert.ToString(brokerageOffe["OfficeNumber"]);
                                broFirmObj.BrokerageOffices.Add(broOfficeobj);
                            }
                        }
                        response.RData = broFirmObj;
                        // Status is carried over by formatting the DAL status as text and parsing
                        // it back, so a status that is not an integer throws here.
                        response.Status = Int32.Parse(Convert.ToString(brokerageDetails.Status));
                        response.RCode = Convert.ToString(brokerageDetails.RCode);
                    }
                }
                else
                {
                    // Reached only when the fetch gives no result object or no data set; -100
                    // marks that case for callers.
                    response.Status = -100;
                    response.RCode = "Failed to fetch brokerage data";
                }
            }
            catch (Exception ex)
            {
                // This is the only method in the file that logs the exception before wrapping it.
                LogHelper.WriteErrorLog(ex);
                // The original exception becomes the inner exception, and IsApplicationError false
                // marks it as a generic error.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {

                // The shared sqlCon field is closed and disposed whenever it exists and is in any
                // state other than Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }


            return response;
        }


        /// <summary>
        /// Fetch Brokerage details
        /// </summary>
        /// <param name="artistFirmID">string</param>
        /// <returns>CustomResponse<IList<BrokerageDTO>></returns>
        /// 
        public CustomResponse<IList<BrokerageDTO>> FetchAllBrokerageFirm(string artistFirmID, SearchByQueryDTO broSearchObj )
        {
            // Lists brokerage firms for one artist firm a page at a time through
            // Proc_Grid_Brokerage_FetchAll, one BrokerageDTO per row of the first result table.
            var result = new CustomResponse<IList<BrokerageDTO>>();
            DataSet dsBroFirm = new DataSet();
            try
            {
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artistFirmID, DbType = DbType.String });
                // Page size and page number are both sent with DbType.String, whatever their type
                // on SearchByQueryDTO.
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = broSearchObj.Pagesize, DbType = DbType.String });
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = broSearchObj.PageNumber, DbType = DbType.String });
                // Sort and search parameters are added only when non-empty; a null or empty value
                // leaves the parameter out of the call entirely rather than sending null.
                if (!string.IsNullOrEmpty(broSearchObj.OrderBy))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "orderby", Value = broSearchObj.OrderBy, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(broSearchObj.SearchInput))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "searchInput", Value = broSearchObj.SearchInput, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(broSearchObj.SearchType))
                {
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "searchType", Value = broSearchObj.SearchType, DbType = DbType.String });
                }
                var brokerageDetails = commonUtilityDal.FetchData("Proc_Grid_Brokerage_FetchAll", sqlCommand, true, true);
                // The result and its first table must exist; otherwise the indexing below throws
                // and is wrapped in the catch.
                dsBroFirm = brokerageDetails.RData;
                IList<BrokerageDTO> broFirmList = new List<BrokerageDTO>();
                
                for (int i = 0; i < dsBroFirm.Tables[0].Rows.Count; i++)
                {
                    BrokerageDTO broFirmObj = new BrokerageDTO();
                    DataRow brokerageData = dsBroFirm.Tables[0].Rows[i];
                    broFirmObj.BrokerageFirmId = Convert.ToString(brokerageData["BrokerageFirmId"]);
                    broFirmObj.BrokerageFirmName = Convert.ToString(brokerageData["BrokerageFirmName"]);
                    // Unlike the single-firm fetch, these columns have no DBNull tests.
                    // Convert.ToString turns DBNull into an empty string, so a null website reads
                    // as "" here but stays at the DTO default in FetchBrokerageFirmByID. Offices
                    // and EditPreference are not read in this listing.
                    broFirmObj.BrokerageWebsite = Convert.ToString(brokerageData["BrokerageWebsite"]);
                    broFirmObj.BrokerageEmailId = Convert.ToString(brokerageData["BrokerageEmailId"]);
                    // The boolean columns must be non-null, as Convert.ToBoolean throws on DBNull.
                    broFirmObj.LeadGen = Convert.ToBoolean(brokerageData["IsLeadGen"]);
                    broFirmObj.BrokerageContactNumber = Convert.ToString(brokerageData["BrokerageContactNumber"]);
                    broFirmObj.ArtistFirmID = Convert.ToString(brokerageData["ArtistFirmID"]);
                    broFirmObj.AgentBrokerageLogo = Convert.ToString(brokerageData["BrokerageLogo"]);
                    broFirmObj.IsPreferredPartner = Convert.ToBoolean(brokerageData["IsPreferredPartner"]);
                    broFirmObj.PackageIds = Convert.ToString(brokerageData["PackageIds"]);
                    broFirmList.Add(broFirmObj);
                }
                result.RData = broFirmList;
                // An empty page still returns an empty list together with the DAL's Status and
                // RCode.
                result.Status = Int32.Parse(Convert.ToString(brokerageDetails.Status));
                result.RCode = Convert.ToString(brokerageDetails.RCode);

            }
            catch (Exception ex)
            {

                // Any failure, including an absent first table, leaves the method as a
                // GenericException with no logging.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Same cleanup as the single-firm fetch: dispose sqlCon unless it is already
                // Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Deletes Brokerage 
        /// </summary>
        /// <param name="brokerageId">string</param>
        /// <returns>CustomResponse<string></returns>
        /// 
        public CustomResponse<string> DeleteBrokerageHouse(string brokerageId)
        {
            // Deletes a brokerage through Proc_Grid_Brokerage_DeleteRecord and copies the DAL
            // result's RCode into both RCode and RData.
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue("@brokerageId", brokerageId);
                ResponseDTO<Int32> resDTO = new ResponseDTO<Int32>();
                // The inner catch wraps a SqlException as "SQLException" with IsApplicationError
                // true. The outer catch for CustomApplicationException then wraps it again as
                // "GenericException" with IsApplicationError false, so callers see a
                // GenericException whose inner exception is the SQLException one.
                try
                {
                    resDTO = this.commonUtilityDal.AddUpdateData("Proc_Grid_Brokerage_DeleteRecord", sqlCommand, true, true);
                }
                catch (SqlException se)
                {
                    throw new CustomApplicationException("SQLException", se) { IsApplicationError = true, IsHandled = false };
                }

                response.RCode = Convert.ToString(resDTO.RCode);
                response.RData = Convert.ToString(resDTO.RCode);
                // Status is parsed from text; a non-integer status throws and is wrapped by the
                // outer catch.
                response.Status = Int32.Parse(Convert.ToString(resDTO.Status));
            }
            catch (CustomApplicationException cae)
            {
                throw new CustomApplicationException("GenericException", cae) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            // There is no finally block here, so this method does not close the shared sqlCon.
            return response;
        }


        /// <summary>
        /// To Create Connect With MarketPlace
        /// </summary>
        /// <param name="artist">ArtistDTO</param>
        /// <returns>CustomResponse<string></returns>
        /// 
        public CustomResponse<string> ConnectWithMarketPlace(ArtistDTO artist)
        {
            // Registers the artist as a marketplace user, then ties the artist firm license to the
            // new marketplace user ID. The stored user record supplies email, user name, photo,
            // contacts, profile fields and address. First, last and display names, client ID and
            // password come from the artist argument.
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                var userResponse = new CustomResponse<ArtistDTO>();

                // With no UserID the lookup is skipped, and the test below runs against a freshly
                // constructed response.
                if (!string.IsNullOrEmpty(artist.UserID))
                {
                    userResponse = FetchUserDetailsByID(artist.UserID);
                }

                // If the lookup does not give Status 0 with data, nothing is written and the
                // response returns as constructed.
                if (userResponse.Status == 0 && userResponse.RData != null)
                {
                    // This command gets its own connection from the MarketPlaceConnection setting
                    // before going to the DAL, unlike the other commands here. If that entry is
                    // absent, ToString throws and the catch below wraps it as GenericException.
                    SqlConnection mCon = new SqlConnection(ConfigurationManager.ConnectionStrings["MarketPlaceConnection"].ToString());
                    SqlCommand sqlCommand = new SqlCommand();
                    sqlCommand.Connection = mCon;
                    sqlCommand.CommandType = CommandType.StoredProcedure;
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "firstName", Value = artist.FirstName, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "lastName", Value = artist.LastName, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "displayName", Value = artist.DisplayName, DbType = DbType.String });
                    // Email comes from the stored user record, not from the artist argument.
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "emailID", Value = userResponse.RData.EmailID, DbType = DbType.String });
                    sqlCommand.Parameters.Add("@artistProUserID", artist.UserID);

                    // The marketplace user name falls back to the email address when the stored
                    // user name is empty.
                    if (!string.IsNullOrEmpty(userResponse.RData.UserName))
                    {
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userName", Value = userResponse.RData.UserName, DbType = DbType.String });
                    }

                    else
                    {
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userName", Value = userResponse.RData.EmailID, DbType = DbType.String });
                    }

                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userPhoto", Value = userResponse.RData.UserPhoto, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "loginSource", Value = userResponse.RData.LoginSource, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "pcNumber", Value = userResponse.RData.PrimaryContactNumber, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "acNumber", Value = userResponse.RData.AlternateContactNumber, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "description", Value = userResponse.RData.Description, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "coverImage", Value = userResponse.RData.CoverImageURL, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "bioVideo", Value = userResponse.RData.BioVideoURL, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "minPrice", Value = userResponse.RData.MinRate, DbType = DbType.String });
                    // Address parameters are sent only when the lookup produced an Address;
                    // FetchUserDetailsByID creates one whenever a third result table exists, even
                    // one with no rows.
                    if (userResponse.RData.Address != null)
                    {
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "addressID", Value = userResponse.RData.Address.AddressID, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "adLine1", Value = userResponse.RData.Address.AddressLine1, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "adLine2", Value = userResponse.RData.Address.AddressLine2, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "city", Value = userResponse.RData.Address.City, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "state", Value = userResponse.RData.Address.State, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "country", Value = userResponse.RData.Address.Country, DbType = DbType.String });
                        sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "postalCode", Value = userResponse.RData.Address.PostalCode, DbType = DbType.String });
                    }
                    // The caller's UserID is recorded as the creator as well as the linked user
                    // ID.
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "createdBy", Value = artist.UserID, DbType = DbType.String });
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = artist.ClientID, DbType = DbType.String });
                    var userBusinessLayer = new Brarolio.UserManagement_BusinessLayer.UserManagementBusinessLayer();
                    // The password is passed through UserManagementBusinessLayer.EncryptText
                    // before it goes to the procedure.
                    string encryptedPassword = userBusinessLayer.EncryptText(artist.Password);
                    sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "password", Value = encryptedPassword, DbType = DbType.String });
                    // This write uses AddUpdateDataOld, whereas the other writes in this file use
                    // AddUpdateData.
                    ResponseDTO<Int32> resDTO = this.commonUtilityDal.AddUpdateDataOld("Proc_Grid_ConnectWithMarketPlace", sqlCommand, true, true);
                    // RData and RCode both hold the procedure's RCode, which on success is read as
                    // the new marketplace user ID.
                    response.RData = Convert.ToString(resDTO.RCode);
                    response.Status = Int32.Parse(Convert.ToString(resDTO.Status));
                    response.RCode = Convert.ToString(resDTO.RCode);
                    // The license update runs only on Status 0, and its response is not kept, so
                    // the caller sees the registration result. If registration returns Status 0
                    // with RCode "M1", UpdateArtistFirmLicense receives "M1", ArtistFirmID and
                    // UserID.
                    if (response.Status == 0)
                    {
                        string mpUserId = response.RData;
                        UpdateArtistFirmLicense(mpUserId, artist.ArtistFirmID, artist.UserID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // Same sqlCon cleanup as the fetch methods.
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// To Create Connect With MarketPlace With an existing user
        /// </summary>
        /// <param name="artist">ArtistDTO</param>
        /// <returns>CustomResponse<string></returns>
        /// 
        public CustomResponse<string> ConnectWithMarketPlaceWithExistingUser(ArtistDTO artist, string MarketplaceUserID)
        {
            // Links a marketplace user that already exists instead of registering one.
            // Proc_Grid_ConnectWithMarketPlaceExistingUser records the pairing, then the license
            // update supplies the whole response.
            CustomResponse<string> response = new CustomResponse<string>();
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@mpUserID", MarketplaceUserID);
            sqlCommand.Parameters.AddWithValue("@ArtistProUserID", artist.UserID);
            try
            {
                // The result of the linking call is discarded; Status, RCode and RData come only
                // from UpdateArtistFirmLicense.
                commonUtilityDal.AddUpdateData("Proc_Grid_ConnectWithMarketPlaceExistingUser", sqlCommand, true, true);
                response = UpdateArtistFirmLicense(MarketplaceUserID, artist.ArtistFirmID, artist.UserID);
            }
            catch (SqlException se)
            {
                // Only SqlException is wrapped here. Other exceptions pass through unchanged,
                // including the CustomApplicationException that UpdateArtistFirmLicense throws for
                // SQL errors, and this method closes no connection.
                throw new CustomApplicationException("SQLException", se) { IsApplicationError = true, IsHandled = false };
            }
            return response;


        }


        /// <summary>
        /// To Update Artist Firm License
        /// </summary>
        /// <param name="mpUserID">userid from market place</param>
        /// <param name="artistFirmID">artist firm id</param>
        /// <returns>CustomResponse<string></returns>
        /// 
        public CustomResponse<string> UpdateArtistFirmLicense(string mpUserID, string artistFirmID, string ArtistProUserID)
        {
            // Sends the marketplace user ID, artist firm ID and user ID to
            // Proc_Grid_License_UpdateWithMPUserID and maps the DAL result, putting RCode into
            // both RData and RCode.
            CustomResponse<string> response = new CustomResponse<string>();
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@mpUserID", mpUserID);
            sqlCommand.Parameters.AddWithValue("@artistFirmID", artistFirmID);
            sqlCommand.Parameters.AddWithValue("@ArtistProUserID", ArtistProUserID);
            ResponseDTO<Int32> resDTO = new ResponseDTO<Int32>();
            try
            {

                resDTO = this.commonUtilityDal.AddUpdateData("Proc_Grid_License_UpdateWithMPUserID", sqlCommand, true, true);
            }
            catch (SqlException se)
            {
                throw new CustomApplicationException("SQLException", se) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                // Here the shared sqlCon is closed only when Open and is not disposed, unlike the
                // methods above, which dispose it.
                if (sqlCon.State == ConnectionState.Open)
                {
                    sqlCon.Close();
                }
            }

            response.RData = Convert.ToString(resDTO.RCode);
            response.RCode = Convert.ToString(resDTO.RCode);
            // Status is parsed after the try block, so a non-integer status throws here without
            // being wrapped.
            response.Status = Int32.Parse(Convert.ToString(resDTO.Status));
            return response;

        }



        public CustomResponse<ArtistDTO> FetchUserDetailsByID(string userID)
        {
            // Builds one ArtistDTO from up to four result tables of
            // Proc_Grid_FetchUserDetailsByID, read by position: table 0 holds identity, 1 contact
            // and profile, 2 address, and 3 license. Tables after the first are read only if
            // present.
            CustomResponse<ArtistDTO> result = new CustomResponse<ArtistDTO>();
            ArtistDTO artist = new ArtistDTO();
            DataSet ds = new DataSet();
            try
            {
                var sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userID, DbType = DbType.String });
                var ret = commonUtilityDal.FetchData("Proc_Grid_FetchUserDetailsByID", sqlCommand, true, true);
                // The result and its first table must exist; otherwise the indexing below throws
                // and ends as a GenericException.
                ds = ret.RData;
                // Each loop overwrites the same object, so with several rows the last one wins:
                // two rows in table 0 leave the second row's names. No rows leaves the fields at
                // their defaults.
                for (int userCount = 0; userCount < ds.Tables[0].Rows.Count; userCount++)
                {
                    DataRow dr = ds.Tables[0].Rows[userCount];
                    artist.FirstName = Convert.ToString(dr["FirstName"]);
                    artist.LastName = Convert.ToString(dr["LastName"]);
                    artist.UserName = Convert.ToString(dr["UserName"]);
                    artist.DisplayName = Convert.ToString(dr["DisplayName"]);
                    artist.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                    artist.EmailID = Convert.ToString(dr["EmailID"]);
                    artist.LoginSource = Convert.ToString(dr["LoginSource"]);
                    artist.UserType = Convert.ToString(dr["UserType"]);
                }
                if (ds.Tables.Count > 1)
                {
                    for (int detailCount = 0; detailCount < ds.Tables[1].Rows.Count; detailCount++)
                    {
                        DataRow dr = ds.Tables[1].Rows[detailCount];
                        artist.PrimaryContactNumber = Convert.ToString(dr["PrimaryContactNumber"]);
                        // The column is AlternativeContactNumber while the property is
                        // AlternateContactNumber.
                        artist.AlternateContactNumber = Convert.ToString(dr["AlternativeContactNumber"]);
                        artist.Description = Convert.ToString(dr["Description"]);
                        artist.CoverImageURL = Convert.ToString(dr["CoverImageURL"]);
                        artist.BioVideoURL = Convert.ToString(dr["BioVideoUrl"]);
                        artist.MinRate = Convert.ToString(dr["MinimumPrice"]);
                    }
                }
                if (ds.Tables.Count > 2)
                {
                    // Address is created as soon as a third table exists, even with no rows, which
                    // leaves AddressID at its default; ConnectWithMarketPlace still sends that
                    // address.
                    artist.Address = new AddressDTO();
                    for (int addressCount = 0; addressCount < ds.Tables[2].Rows.Count; addressCount++)
                    {
                        DataRow dr = ds.Tables[2].Rows[addressCount];
                        // AddressID is converted to an integer, so a DBNull value throws.
                        artist.Address.AddressID = Convert.ToInt32(dr["AddressID"]);
                        artist.Address.AddressLine1 = Convert.ToString(dr["AddressLine1"]);
                        artist.Address.AddressLine2 = Convert.ToString(dr["AddressLine2"]);
                        artist.Address.City = Convert.ToString(dr["City"]);
                        artist.Address.State = Convert.ToString(dr["State"]);
                        artist.Address.Country = Convert.ToString(dr["Country"]);
                        artist.Address.PostalCode = Convert.ToString(dr["PostalCode"]);
                        artist.Address.Latitude = Convert.ToString(dr["Latitude"]);
                        artist.Address.Longitude = Convert.ToString(dr["Longitude"]);
                    }
                }
                if (ds.Tables.Count > 3)
                {
                    for (int licenseCount = 0; licenseCount < ds.Tables[3].Rows.Count; licenseCount++)
                    {
                        DataRow dr = ds.Tables[3].Rows[licenseCount];
                        // With several license rows, only the last name is kept.
                        artist.LicenseName = Convert.ToString(dr["LicenseName"]);
                    }
                }
                result.RData = artist;
                // Status and RCode come from the DAL result, with Status parsed from text.
                result.Status = Int32.Parse(Convert.ToString(ret.Status));
                result.RCode = Convert.ToString(ret.RCode);
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {

                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return result;

        }


        /// <summary>
        /// To Create Customer for ArtistFirm
        /// </summary>
        /// <param name="agent">CustomerDTO</param>
        /// <returns>WorkOrderResponse<CustomerDTO></returns>
        /// 
        public WorkOrderResponse<CustomerDTO> AssociateArtistFirmCustomers(CustomerDTO agent, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj , UserDTO user)
        {
            // Adds a customer for the given user and, when an address is supplied, updates that
            // user's address under the role string "Agent". With a null user nothing runs and the
            // constructed response is returned.
            WorkOrderResponse<CustomerDTO> response = new WorkOrderResponse<CustomerDTO>();

            try
            {
                if (user != null)
                {
                    // AddCustomer supplies the returned response; the address step below does not
                    // change it.
                    response = AddCustomer(user, agent);

                    if (addressDtoObj != null)
                    {
                        WorkOrderResponse<string> respAddr = new WorkOrderResponse<string>();
                        // The address is stamped with the user's ID before the update so it is
                        // stored against that user. UpdateUserAddress's result is not checked, so
                        // a failure there surfaces only if it throws.
                        addressDtoObj.UserID = user.UserID;
                        UpdateUserAddress(addressDtoObj, agent.TokenID, "Agent", mailaddressDtoObj,null);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return response;
        }



        public CustomResponse<CustomerArtistFirm> FetchAgentArtistFirms(string userID)
        {
            // Loads the agent record and the artist firms linked to a user through
            // Proc_Grid_Agent_FetchArtistFirms. Status 0 and "success" are set here, not taken
            // from the DAL result.
            CustomResponse<CustomerArtistFirm> response = new CustomResponse<CustomerArtistFirm>();
            SqlCommand sqlCommand = new SqlCommand();

            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@userID", userID);
            DataSet dsCustomer = new DataSet();
            try
            {
                // This method and FetchBrokerageArtistFirms call FetchData with both flags false,
                // unlike the other fetches here. Only SqlException is wrapped; other errors pass
                // out unchanged.
                dsCustomer = this.commonUtilityDal.FetchData("Proc_Grid_Agent_FetchArtistFirms", sqlCommand, false, false).RData;
            }

            catch (SqlException se)
            {
                throw new CustomApplicationException("SQLException", se) { IsApplicationError = true, IsHandled = false };
            }

            // With no data set or no tables, the response returns as constructed, without the
            // success values.
            if (dsCustomer != null && dsCustomer.Tables.Count > 0)
            {
                CustomerArtistFirm customer = new CustomerArtistFirm();
                DataTable data = dsCustomer.Tables[0];

                if (data != null && data.Rows.Count > 0)
                {
                    // Every row rewrites the same three agent fields, so the last row wins.
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        customer.AgentId = Convert.ToString(data.Rows[i]["AgentID"]);
                        customer.UserID = Convert.ToString(data.Rows[i]["UserID"]);
                        customer.IsZillowPremierAgent = Convert.ToBoolean(data.Rows[i]["IsZillowPremierAgent"]);
                    }
                }

                // The ArtistFirm list is created only when a second table is returned; otherwise
                // the property keeps its default. Each row adds one firm with its ID, artist ID
                // and name.
                if (dsCustomer.Tables.Count > 1)
                {
                    customer.ArtistFirm = new List<ArtistFirmDTO>();
                    DataTable artistFirmDetails = dsCustomer.Tables[1];
                    for (int j = 0; j < artistFirmDetails.Rows.Count; j++)
                    {
                        ArtistFirmDTO firmObj = new ArtistFirmDTO();

                        firmObj.ArtistFirmID = Convert.ToString(artistFirmDetails.Rows[j]["ArtistFirmID"]);
                        firmObj.ArtistId = Convert.ToString(artistFirmDetails.Rows[j]["ArtistId"]);
                        firmObj.ArtistFirmName = Convert.ToString(artistFirmDetails.Rows[j]["ArtistFirmName"]);

                        customer.ArtistFirm.Add(firmObj);

                    }
                }

                response.RData = customer;
                response.RCode = "success";
                response.Status = 0;
            }

            return response;
        }

        public CustomResponse<CustomerArtistFirm> FetchBrokerageArtistFirms(string userID, string firmID)
        {
            // Follows the same pattern for brokerages via Proc_Grid_ArtistFirm_FetchBrokerages,
            // with user and firm IDs. Agent and user ID come from the last row of table 0, and
            // each row of table 1 gives a BrokerageDTO holding only ID and name.
            CustomResponse<CustomerArtistFirm> response = new CustomResponse<CustomerArtistFirm>();
            SqlCommand sqlCommand = new SqlCommand();

            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@userID", userID);
            sqlCommand.Parameters.AddWithValue("@firmID", firmID);
            DataSet dsCustomer = new DataSet();
            ResponseDTO<DataSet> ret = new ResponseDTO<DataSet>();
            try
            {
                dsCustomer = this.commonUtilityDal.FetchData("Proc_Grid_ArtistFirm_FetchBrokerages", sqlCommand, false, false).RData;
            }

            catch (SqlException se)
            {
                throw new CustomApplicationException("SQLException", se) { IsApplicationError = true, IsHandled = false };
            }

            // Success values are set only when at least one table comes back; otherwise the
            // constructed response is returned.
            if (dsCustomer != null && dsCustomer.Tables.Count > 0)
            {
                CustomerArtistFirm customer = new CustomerArtistFirm();
                DataTable data = dsCustomer.Tables[0];

                if (data != null && data.Rows.Count > 0)
                {
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        customer.AgentId = Convert.ToString(data.Rows[i]["AgentID"]);
                        customer.UserID = Convert.ToString(data.Rows[i]["UserID"]);
                    }
                }

                if (dsCustomer.Tables.Count > 1)
                {
                    // The Brokerage list exists only when a second table is returned.
                    customer.Brokerage = new List<BrokerageDTO>();
                    DataTable artistFirmDetails = dsCustomer.Tables[1];
                    for (int j = 0; j < artistFirmDetails.Rows.Count; j++)
                    {
                        BrokerageDTO broObj = new BrokerageDTO();

                        broObj.BrokerageFirmId = Convert.ToString(artistFirmDetails.Rows[j]["BrokerageFirmId"]);
                        broObj.BrokerageFirmName = Convert.ToString(artistFirmDetails.Rows[j]["BrokerageFirmName"]);

                        customer.Brokerage.Add(broObj);

                    }
                }

                response.RData = customer;
                response.RCode = "success";
                response.Status = 0;
            }

            return response;
        }
    }
}
