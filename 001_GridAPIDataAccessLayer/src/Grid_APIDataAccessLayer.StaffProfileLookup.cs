/*
 * Loads one person's record by ID from a stored procedure that returns several result sets, and
 * maps those sets by position onto a DTO. Each method builds a one-parameter stored-procedure
 * SqlCommand and passes it to commonUtilityDal.FetchData. It reads table 0 for core contact
 * fields, table 1 for the main and mailing address, and later tables, when present, for extra
 * details. The FetchData Status and RCode are copied into a CustomResponse, and the artist lookup
 * also merges areas and products from FetchProductsAndAreasBasedOnArtist when Status is 0.
 * Exceptions are rewrapped as a GenericException CustomApplicationException, and each call ends by
 * closing and disposing the shared sqlCon field unless it is null or already Closed.
 */
#region NameSpace & Assembly :

using System;
using System.Data;
using System.Data.SqlClient;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System.Collections.Generic;

#endregion

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Data access layer class Grid_APIDataAccessLayer that uses the Common Data Access Layer CommonDataAccessLayer
    /// </summary>
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Returns an ArtistDTO filled from up to five result sets of
        /// Proc_Grid_Artist_FetchArtistByID. Only table 0 is required; every later table is guarded
        /// by ds.Tables.Count, so a procedure returning two sets leaves Equipment, Ratings and Info
        /// at whatever the DTO constructor gives them.
        /// </summary>
        public CustomResponse<ArtistDTO> FetchArtistByID(string artistID)
        {
            // The DTO exists before the query runs, so an empty table 0 still yields a response
            // whose RData is an object with default fields rather than null.
            CustomResponse<ArtistDTO> finalResult = new CustomResponse<ArtistDTO>();
            ArtistDTO artist = new ArtistDTO();
            DataSet ds = new DataSet();
            ResponseDTO<DataSet> dsResponse = new ResponseDTO<DataSet>();
            try
            {

                // CommandText is left unset on the command; the procedure name travels to
                // FetchData as a separate argument next to it.
                SqlCommand dbQuery = new SqlCommand();
                string procedureName = "Proc_Grid_Artist_FetchArtistByID";
                dbQuery.CommandType = CommandType.StoredProcedure;
                // The ID goes in as a typed parameter instead of being concatenated into SQL text.
                dbQuery.Parameters.Add(new SqlParameter
                {
                    ParameterName = "artistID",
                    Value = artistID,
                    DbType = DbType.String,
                });
                
                // FetchData runs the procedure and returns the DataSet in RData together with
                // Status and RCode, which are copied unchanged below; if RData were null or had no
                // tables, the ds.Tables[0] access would throw and land in the catch block.
                dsResponse = commonUtilityDal.FetchData(procedureName, dbQuery, true, true);

                ds = dsResponse.RData;
                #region Artist
                // Every field is reassigned on each pass, so with several rows the last row wins
                // and with none the DTO keeps its defaults.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Indexing a DataRow by a column name the procedure does not return throws
                    // ArgumentException, so these strings must match the result set exactly;
                    // Convert.ToString turns a database NULL into an empty string.
                    DataRow row = ds.Tables[0].Rows[i];
                    artist.FirstName = Convert.ToString(row["FirstName"]);
                    artist.LastName = Convert.ToString(row["LastName"]);
                    artist.Description = Convert.ToString(row["Description"]);
                    artist.DisplayName = Convert.ToString(row["DisplayName"]);
                    artist.ArtistFirmID = Convert.ToString(row["ArtistFirmID"]);
                    artist.EmailID = Convert.ToString(row["EmailID"]);
                    // The UserType property reads column UserTypeCode here, whereas the sales
                    // associate and editor lookups read a column named UserType.
                    artist.UserType = Convert.ToString(row["UserTypeCode"]);
                    artist.AlternateEmailAddress = Convert.ToString(row["AlternateEmailAddress"]);
                    artist.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    artist.AlternatePhoneNumber = Convert.ToString(row["AlternatePhoneNumber"]);
                    artist.UserPhoto = Convert.ToString(row["UserPhoto"]);
                    // Convert.ToBoolean on a NULL IsStaffArtist throws InvalidCastException, which
                    // the catch block rewraps.
                    artist.IsStaffArtist = Convert.ToBoolean(row["IsStaffArtist"]);
                }
                // Address and MailAddress are allocated as soon as table 1 exists, so with zero
                // address rows both are non-null but empty.
                if (ds.Tables.Count > 1)
                {
                    artist.Address = new AddressDTO();
                    artist.MailAddress = new MailAddressDTO();
                    // breakFlag never ends the loop early; it only makes the remaining rows be
                    // skipped.
                    bool breakFlag = false;
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        // Row 0 is always taken as the main address and each later row goes to
                        // MailAddress, overwriting the one before; with a MailingAddressID of 17
                        // on row 0 and three rows in all, MailAddress ends up holding row 2.
                        if (i == 0)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            // Convert.ToInt32 on a NULL AddressID throws, unlike the string
                            // columns around it.
                            artist.Address.AddressID = Convert.ToInt32(row["AddressID"]);
                            artist.Address.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            artist.Address.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            artist.Address.City = Convert.ToString(row["City"]);
                            artist.Address.State = Convert.ToString(row["State"]);
                            artist.Address.Country = Convert.ToString(row["Country"]);
                            artist.Address.PostalCode = Convert.ToString(row["PostalCode"]);
                            artist.Address.Latitude = Convert.ToString(row["Latitude"]);
                            artist.Address.Longitude = Convert.ToString(row["Longitude"]);
                            artist.Address.SearchText = Convert.ToString(row["searchText"]);
                            // A NULL MailingAddressID converts to an empty string and sets
                            // breakFlag, after which rows 1 onward are ignored and MailAddress
                            // stays an empty MailAddressDTO.
                            if (String.IsNullOrEmpty(Convert.ToString(row["MailingAddressID"])))
                            {
                                breakFlag = true;
                            }
                        }
                        else if (!breakFlag)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            artist.MailAddress.AddressID = Convert.ToInt32(row["AddressID"]);
                            artist.MailAddress.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            artist.MailAddress.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            artist.MailAddress.City = Convert.ToString(row["City"]);
                            artist.MailAddress.State = Convert.ToString(row["State"]);
                            artist.MailAddress.Country = Convert.ToString(row["Country"]);
                            artist.MailAddress.PostalCode = Convert.ToString(row["PostalCode"]);
                            artist.MailAddress.Latitude = Convert.ToString(row["Latitude"]);
                            artist.MailAddress.Longitude = Convert.ToString(row["Longitude"]);
                            artist.MailAddress.SearchText = Convert.ToString(row["searchText"]);
                        }

                    }
                }

                // Equipment is allocated whenever the third result set exists, even when it has no
                // rows; as with table 0, the last row's values win.
                if (ds.Tables.Count > 2)
                {
                    artist.Equipment = new ArtistEquipment();
                    for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[2].Rows[i];
                        artist.Equipment.DslrModelName = Convert.ToString(row["DSLRModelName"]);
                        artist.Equipment.WideAngleLensModelName = Convert.ToString(row["WideAngleLensModelName"]);
                        artist.Equipment.HotShoeFlashModelName = Convert.ToString(row["HotShoeFlashModelName"]);
                        artist.Equipment.StabilizerModelName = Convert.ToString(row["StabilizerModelName"]);
                        // Property and column names differ in places (OtherVideoEquipment feeds
                        // EventTypeVideoEquipment, Is3dCompanyCamera feeds Has3dCompanyCamera), so
                        // renaming either side must keep this mapping in step.
                        artist.Equipment.EventTypeVideoEquipment = Convert.ToString(row["OtherVideoEquipment"]);
                        artist.Equipment.WillingToBuyEquipment = Convert.ToBoolean(row["WillingToBuyEquipment"]);
                        artist.Equipment.Has3DCamera = Convert.ToBoolean(row["Has3dCamera"]);
                        artist.Equipment.Has3dCompanyCamera = Convert.ToBoolean(row["Is3dCompanyCamera"]);

                    }
                }
                // Ratings are copied as strings without parsing, so a NULL rating becomes an empty
                // string rather than failing.
                if (ds.Tables.Count > 3)
                {
                    artist.Ratings = new ArtistRatings();
                    for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[3].Rows[i];
                        artist.Ratings.SteadyCamRating = Convert.ToString(row["SteadyCamRating"]);
                        artist.Ratings.PhotographyRating = Convert.ToString(row["PhotographyRating"]);
                        artist.Ratings.DSLRVideogarohyRating = Convert.ToString(row["DSLRVideogarohyRating"]);
                        artist.Ratings.OtherVideoGraphyRating = Convert.ToString(row["OtherVideoGraphyRating"]);
                        artist.Ratings.CustomerServiceRating = Convert.ToString(row["CustomerServiceRating"]);
                    }
                }
                // In the fifth set, ArtistLevel and the boolean columns throw on NULL, while the
                // text columns become empty strings.
                if (ds.Tables.Count > 4)
                {
                    artist.Info = new ArtistInfo();
                    for (int i = 0; i < ds.Tables[4].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[4].Rows[i];
                        artist.Info.HaveVehicle = Convert.ToBoolean(row["HaveVehicle"]);
                        artist.Info.DrivingLicenseNumber = Convert.ToString(row["DrivingLicenseNumber"]);
                        artist.Info.IsCertified = Convert.ToBoolean(row["IsCertified"]);
                        artist.Info.ArtistLevel = Convert.ToInt32(row["ArtistLevel"]);
                        artist.Info.Isconvicted = Convert.ToBoolean(row["Isconvicted"]);
                        artist.Info.HasPC = Convert.ToBoolean(row["HasPC"]);
                        artist.Info.HasMac = Convert.ToBoolean(row["HasMac"]);
                        artist.Info.PCOSVersion = Convert.ToString(row["PCOSVersion"]);
                        artist.Info.MacOSVersion = Convert.ToString(row["MacOSVersion"]);
                        artist.Info.HasSmartPhone = Convert.ToBoolean(row["HasSmartPhone"]);
                        artist.Info.HasBroadbandConnection = Convert.ToBoolean(row["HasBroadbandConnection"]);
                        artist.Info.InternetDownloadSpeed = Convert.ToString(row["InternetDownloadSpeed"]);
                        artist.Info.InternetUploadSpeed = Convert.ToString(row["InternetUploadSpeed"]);
                        artist.Info.HoursOfAvailabilityPerWeek = Convert.ToString(row["HoursOfAvailabilityPerWeek"]);
                        artist.Info.EmpOrFreelance = Convert.ToString(row["EmpOrFreelance"]);
                        artist.Info.RequireTraining = Convert.ToBoolean(row["RequireTraining"]);
                        artist.Info.SPOSVersion = Convert.ToString(row["SPOSVersion"]);
                        artist.Info.TravelRadius = Convert.ToString(row["TravelRadius"]);
                        artist.Info.GeneralNotes = Convert.ToString(row["GeneralNotes"]);
                    }
                }
                #endregion

                // RData is assigned before the enrichment step, so a non-zero Status still returns
                // the mapped DTO alongside that status.
                finalResult.RData = artist;
                finalResult.Status = dsResponse.Status;
                finalResult.RCode = dsResponse.RCode;
                // Only a Status of 0 triggers the second lookup, and it is called with this
                // response's RCode as its argument, not with artistID.
                if (finalResult.Status == 0)
                {
                    ArtistDTO artistDto = FetchProductsAndAreasBasedOnArtist(finalResult.RCode);
                    // Area and Product are replaced only when the second lookup returns a
                    // non-empty list; a null or empty list leaves the artist's existing value
                    // untouched.
                    if (artistDto.Area != null && artistDto.Area.Count > 0)
                    {
                        artist.Area = artistDto.Area;
                        finalResult.RData = artist;
                    }
                    if (artistDto.Product != null && artistDto.Product.Count > 0)
                    {
                        artist.Product = artistDto.Product;
                        finalResult.RData = artist;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including cast failures from NULL columns and missing-column
                // errors, is rethrown with the key GenericException, the original as inner
                // exception, and IsApplicationError and IsHandled both false.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false

                };
            }
            finally
            {
                // sqlCon is a class field, not a local; this method never opens it, yet closes and
                // disposes it here, which affects any other member relying on the same field.
                if (sqlCon != null)
                {
                    // Open and Broken both differ from Closed, so the whole condition is true
                    // exactly when the state is anything other than Closed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when nothing was thrown; callers must check Status, because a non-zero
            // status still comes back with a populated or default DTO.
            return finalResult;
        }


        /// <summary>
        /// Fetch Sale Associate By ID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<SalesAssociateDTO> FetchSaleAssociateByID(string userID)
        {
            // Follows the same pattern as FetchArtistByID but with four result sets and no second
            // lookup.
            CustomResponse<SalesAssociateDTO> finalResult = new CustomResponse<SalesAssociateDTO>();
            SalesAssociateDTO saleAssociate = new SalesAssociateDTO();
            DataSet ds = new DataSet();
            ResponseDTO<DataSet> dsResponse = new ResponseDTO<DataSet>();
            string procedureName = "Proc_Grid_SA_FetchSaleAssociateByID";
            try
            {

                SqlCommand dbQuery = new SqlCommand();
                dbQuery.CommandType = CommandType.StoredProcedure;
                dbQuery.Parameters.Add(new SqlParameter
                {
                    ParameterName = "userID",
                    Value = userID,
                    DbType = DbType.String,
                });
                // The same FetchData call as the artist lookup; its Status and RCode flow straight
                // into the response.
                dsResponse = commonUtilityDal.FetchData(procedureName, dbQuery, true, true);

                ds = dsResponse.RData;
                #region Artist
                // The last row wins and an empty table leaves defaults; UserID is taken from the
                // result set rather than echoed from the argument.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = ds.Tables[0].Rows[i];
                    saleAssociate.FirstName = Convert.ToString(row["FirstName"]);
                    saleAssociate.LastName = Convert.ToString(row["LastName"]);
                    saleAssociate.DisplayName = Convert.ToString(row["DisplayName"]);
                    saleAssociate.EmailID = Convert.ToString(row["EmailID"]);
                    saleAssociate.UserType = Convert.ToString(row["UserType"]);
                    saleAssociate.AlternateEmailAddress = Convert.ToString(row["AlternateEmailAddress"]);
                    saleAssociate.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    saleAssociate.AlternatePhoneNumber = Convert.ToString(row["AlternatePhoneNumber"]);
                    saleAssociate.UserPhoto = Convert.ToString(row["UserPhoto"]);
                    saleAssociate.UserID = Convert.ToString(row["UserID"]);
                }
                // Same address rule as the artist lookup: row 0 is the main address, later rows
                // overwrite MailAddress only when row 0 has a non-empty MailingAddressID, and both
                // objects exist even with zero rows.
                if (ds.Tables.Count > 1)
                {
                    saleAssociate.Address = new AddressDTO();
                    saleAssociate.MailAddress = new MailAddressDTO();
                    bool breakFlag = false;
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            saleAssociate.Address.AddressID = Convert.ToInt32(row["AddressID"]);
                            saleAssociate.Address.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            saleAssociate.Address.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            saleAssociate.Address.City = Convert.ToString(row["City"]);
                            saleAssociate.Address.State = Convert.ToString(row["State"]);
                            saleAssociate.Address.Country = Convert.ToString(row["Country"]);
                            saleAssociate.Address.PostalCode = Convert.ToString(row["PostalCode"]);
                            saleAssociate.Address.Latitude = Convert.ToString(row["Latitude"]);
                            saleAssociate.Address.Longitude = Convert.ToString(row["Longitude"]);
                            saleAssociate.Address.SearchText = Convert.ToString(row["searchText"]);
                            // A NULL here stops every later row from being copied into
                            // MailAddress.
                            if (String.IsNullOrEmpty(Convert.ToString(row["MailingAddressID"])))
                            {
                                breakFlag = true;
                            }
                        }
                        else if (!breakFlag)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            saleAssociate.MailAddress.AddressID = Convert.ToInt32(row["AddressID"]);
                            saleAssociate.MailAddress.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            saleAssociate.MailAddress.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            saleAssociate.MailAddress.City = Convert.ToString(row["City"]);
                            saleAssociate.MailAddress.State = Convert.ToString(row["State"]);
                            saleAssociate.MailAddress.Country = Convert.ToString(row["Country"]);
                            saleAssociate.MailAddress.PostalCode = Convert.ToString(row["PostalCode"]);
                            saleAssociate.MailAddress.Latitude = Convert.ToString(row["Latitude"]);
                            saleAssociate.MailAddress.Longitude = Convert.ToString(row["Longitude"]);
                            saleAssociate.MailAddress.SearchText = Convert.ToString(row["searchText"]);
                        }

                    }
                }
                // No sub-object is allocated for the third set; its columns go directly onto the
                // DTO, and IsBroker or IsRealtor throw on NULL.
                if (ds.Tables.Count > 2)
                {
                    for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[2].Rows[i];
                        saleAssociate.IsBroker = Convert.ToBoolean(row["IsBroker"]);
                        saleAssociate.IsRealtor = Convert.ToBoolean(row["IsRealtor"]);
                        saleAssociate.RealEstateCompanyName = Convert.ToString(row["RealEstateCompanyName"]);
                        saleAssociate.RealtorExperienceInYears = Convert.ToString(row["RealtorExperienceInYears"]);
                        saleAssociate.BrokerExperienceInYears = Convert.ToString(row["BrokerExperienceInYears"]);
                        saleAssociate.AverageListingsPerMonth = Convert.ToString(row["AverageListingsPerMonth"]);
                        saleAssociate.VideosSoldPerMonth = Convert.ToString(row["VideosSoldPerMonth"]);
                        saleAssociate.HearAboutUs = Convert.ToString(row["HearAboutUs"]);
                        saleAssociate.SalesAssociateID = Convert.ToString(row["SalesAssociateID"]);
                    }
                }
                // Unlike the earlier tables, every row of the fourth set is kept, each becoming
                // its own AreaDTO in order, so three rows give a list of three.
                if (ds.Tables.Count > 3)
                {
                    // A fresh list replaces any existing Area whenever the fourth set exists, so
                    // an empty set yields an empty list rather than the DTO's default.
                    saleAssociate.Area = new List<AreaDTO>();
                    for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
                    {
                        var area = new AreaDTO();
                        DataRow row = ds.Tables[3].Rows[i];
                        area.AreaId = Convert.ToString(row["AreaId"]);
                        // IsHomeLocation throws on NULL, while AreaId becomes an empty string.
                        area.IsHomeLocation = Convert.ToBoolean(row["IsHomeLocation"]);
                        saleAssociate.Area.Add(area);
                    }
                }
                #endregion

                // Status and RCode are copied as returned, with no extra lookup for this role.
                finalResult.RData = saleAssociate;
                finalResult.Status = dsResponse.Status;
                finalResult.RCode = dsResponse.RCode;
                if (finalResult.Status == 0 && saleAssociate.Area != null && saleAssociate.Area.Count > 0)
                {
                    saleAssociate.Area = saleAssociate.Area;
                    finalResult.RData = saleAssociate;
                }
            }
            catch (Exception ex)
            {
                // Rethrown with the same GenericException key and flags as the other lookups,
                // keeping the original as inner exception.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false

                };
            }
            finally
            {
                // Closes the shared sqlCon field under the same condition as in FetchArtistByID.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // A non-zero Status still returns the mapped DTO, so callers must check Status.
            return finalResult;
        }

        /// <summary>
        /// Fetch Editor By ID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<EditorsDTO> FetchEditorByID(string userID)
        {
            // Maps four result sets of Proc_Grid_Editor_FetchEditorByID onto an EditorsDTO,
            // following the same layout as the sales associate lookup.
            CustomResponse<EditorsDTO> finalResult = new CustomResponse<EditorsDTO>();
            EditorsDTO editor = new EditorsDTO();
            DataSet ds = new DataSet();
            ResponseDTO<DataSet> dsResponse = new ResponseDTO<DataSet>();
            string procedureName = "Proc_Grid_Editor_FetchEditorByID";
            try
            {

                SqlCommand dbQuery = new SqlCommand();
                dbQuery.CommandType = CommandType.StoredProcedure;
                dbQuery.Parameters.Add(new SqlParameter
                {
                    ParameterName = "userID",
                    Value = userID,
                    DbType = DbType.String,
                });
                // The same FetchData call as the other lookups; a null RData or zero tables would
                // throw at the first table access and be rewrapped.
                dsResponse = commonUtilityDal.FetchData(procedureName, dbQuery, true, true);

                ds = dsResponse.RData;
                #region Artist
                // The last row wins; this table has no user ID column, so the editor's ID is not
                // copied onto the DTO here.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = ds.Tables[0].Rows[i];
                    editor.FirstName = Convert.ToString(row["FirstName"]);
                    editor.LastName = Convert.ToString(row["LastName"]);
                    editor.DisplayName = Convert.ToString(row["DisplayName"]);
                    editor.EmailID = Convert.ToString(row["EmailID"]);
                    editor.UserType = Convert.ToString(row["UserType"]);
                    editor.AlternateEmailAddress = Convert.ToString(row["AlternateEmailAddress"]);
                    editor.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    editor.AlternatePhoneNumber = Convert.ToString(row["AlternatePhoneNumber"]);
                    editor.UserPhoto = Convert.ToString(row["UserPhoto"]);
                }
                if (ds.Tables.Count > 1)
                {
                    editor.Address = new AddressDTO();
                    editor.MailAddress = new MailAddressDTO();
                    bool breakFlag = false;
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        // Row 0 becomes Address; later rows overwrite MailAddress in turn unless
                        // row 0's MailingAddressID is NULL or empty, in which case MailAddress
                        // stays empty.
                        if (i == 0)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            editor.Address.AddressID = Convert.ToInt32(row["AddressID"]);
                            editor.Address.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            editor.Address.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            editor.Address.City = Convert.ToString(row["City"]);
                            editor.Address.State = Convert.ToString(row["State"]);
                            editor.Address.Country = Convert.ToString(row["Country"]);
                            editor.Address.PostalCode = Convert.ToString(row["PostalCode"]);
                            editor.Address.Latitude = Convert.ToString(row["Latitude"]);
                            editor.Address.Longitude = Convert.ToString(row["Longitude"]);
                            editor.Address.SearchText = Convert.ToString(row["searchText"]);
                            if (String.IsNullOrEmpty(Convert.ToString(row["MailingAddressID"])))
                            {
                                breakFlag = true;
                            }
                        }
                        else if (!breakFlag)
                        {
                            DataRow row = ds.Tables[1].Rows[i];
                            editor.MailAddress.AddressID = Convert.ToInt32(row["AddressID"]);
                            editor.MailAddress.AddressLine1 = Convert.ToString(row["AddressLine1"]);
                            editor.MailAddress.AddressLine2 = Convert.ToString(row["AddressLine2"]);
                            editor.MailAddress.City = Convert.ToString(row["City"]);
                            editor.MailAddress.State = Convert.ToString(row["State"]);
                            editor.MailAddress.Country = Convert.ToString(row["Country"]);
                            editor.MailAddress.PostalCode = Convert.ToString(row["PostalCode"]);
                            editor.MailAddress.Latitude = Convert.ToString(row["Latitude"]);
                            editor.MailAddress.Longitude = Convert.ToString(row["Longitude"]);
                            editor.MailAddress.SearchText = Convert.ToString(row["searchText"]);
                        }
                    }
                }

                // Flags and levels go directly onto the DTO; each Accept flag and
                // TurnOffEditingEmails throws on NULL, while EditorLevel and EmpOrFreelance become
                // empty strings.
                if (ds.Tables.Count > 2)
                {
                    for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[2].Rows[i];
                        editor.AcceptResidential = Convert.ToBoolean(row["AcceptResidential"]);
                        editor.AcceptCommercial = Convert.ToBoolean(row["AcceptCommercial"]);
                        editor.AcceptBusiness = Convert.ToBoolean(row["AcceptBusiness"]);
                        editor.AcceptEvent = Convert.ToBoolean(row["AcceptEvent"]);
                        editor.TurnOffEditingEmails = Convert.ToBoolean(row["TurnOffEditingEmails"]);
                        editor.EditorLevel = Convert.ToString(row["EditorLevel"]);
                        editor.EmpOrFreelance = Convert.ToString(row["EmpOrFreelance"]);
                    }
                }

                // Every row becomes a separate AreaDTO appended in order, and an existing fourth
                // set with no rows produces an empty list.
                if (ds.Tables.Count > 3)
                {
                    editor.Area = new List<AreaDTO>();
                    for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
                    {
                        var area = new AreaDTO();
                        DataRow row = ds.Tables[3].Rows[i];
                        area.AreaId = Convert.ToString(row["AreaId"]);
                        area.IsHomeLocation = Convert.ToBoolean(row["IsHomeLocation"]);
                        editor.Area.Add(area);
                    }
                }
                #endregion

                // RData, Status and RCode are set together, so the DTO is returned whatever the
                // status.
                finalResult.RData = editor;
                finalResult.Status = dsResponse.Status;
                finalResult.RCode = dsResponse.RCode;
                if (finalResult.Status == 0 && editor.Area != null && editor.Area.Count > 0)
                {
                    editor.Area = editor.Area;
                    finalResult.RData = editor;
                }
            }
            catch (Exception ex)
            {
                // Rewrapped the same way as in the other two lookups.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false

                };
            }
            finally
            {
                // Closes and disposes the shared sqlCon field whenever it is not null and its
                // state is not Closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Callers must check Status, since the editor DTO is returned even when it is
            // non-zero.
            return finalResult;
        }
    }
}
