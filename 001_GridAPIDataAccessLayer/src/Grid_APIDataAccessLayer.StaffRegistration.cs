/*
 * Registers three kinds of staff profile (artists, sales associates and editors) by sending each
 * request's fields as parameters to a stored procedure through commonUtilityDal.FetchData, then
 * mapping the first result table back into a DTO of the same type. Each public method follows one
 * path: build a StoredProcedure SqlCommand, add parameters, fetch, then merge the returned columns
 * with user-level fields copied from the request. The artist path also calls
 * AddArtistProfileGroups for its optional sub-objects. A SqlException is logged and rethrown
 * wrapped in CustomApplicationException. Otherwise the method returns a WorkOrderResponse whose
 * Message holds the response's RCode and whose Data is set only when rows came back.
 */
using Grid_API.DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Brarolio.Helper;
using System;
using System.Data;
using System.Data.SqlClient;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Inserts an artist profile and returns it as stored. Parameters fall into fixed groups:
        /// core fields that are always sent, profile groups added by AddArtistProfileGroups, and
        /// home and mailing address blocks. Each address block is added only when its object is
        /// non-null, so a request without an address sends none of those parameters at all, rather
        /// than null values.
        /// </summary>
        public WorkOrderResponse<ArtistDTO> AddArtist(ArtistDTO artist)
        {
            WorkOrderResponse<ArtistDTO> output = new WorkOrderResponse<ArtistDTO>();
            ResponseDTO<DataSet> responseData = new ResponseDTO<DataSet>();

            string procName = "Proc_Grid_AddArtist";

            // The command carries only its type and parameters. No CommandText or connection is
            // set here; the procedure name travels separately to FetchData.
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@userId", artist.UserID);
            sqlCommand.Parameters.AddWithValue("@artistFirmID", artist.ArtistFirmID);
            sqlCommand.Parameters.AddWithValue("@artistType", artist.ArtistType);
            sqlCommand.Parameters.AddWithValue("@primaryContactNumber", artist.PrimaryContactNumber);
            sqlCommand.Parameters.AddWithValue("@alternateContactNumber", artist.AlternateContactNumber);
            sqlCommand.Parameters.AddWithValue("@description", artist.Description);
            sqlCommand.Parameters.AddWithValue("@coverImageUrl", artist.CoverImageURL);
            sqlCommand.Parameters.AddWithValue("@bioVideoUrl", artist.BioVideoURL);
            sqlCommand.Parameters.AddWithValue("@minimumRate", artist.MinRate);
            sqlCommand.Parameters.AddWithValue("@tokenID", artist.TokenID);
            sqlCommand.Parameters.AddWithValue("@isStaffArtist", Convert.ToBoolean(artist.IsStaffArtist));

            // SqlClient binds stored-procedure parameters by name, so adding the profile groups
            // before the addresses does not affect how the procedure receives them.
            AddArtistProfileGroups(sqlCommand, artist);

            if (artist.Address != null)
            {
                sqlCommand.Parameters.AddWithValue("@addressLine1", artist.Address.AddressLine1);
                sqlCommand.Parameters.AddWithValue("@addressLine2", artist.Address.AddressLine2);
                sqlCommand.Parameters.AddWithValue("@city", artist.Address.City);
                sqlCommand.Parameters.AddWithValue("@state", artist.Address.State);
                sqlCommand.Parameters.AddWithValue("@country", artist.Address.Country);
                sqlCommand.Parameters.AddWithValue("@postalCode", artist.Address.PostalCode);
                sqlCommand.Parameters.AddWithValue("@latitude", artist.Address.Latitude);
                sqlCommand.Parameters.AddWithValue("@longitude", artist.Address.Longitude);
                sqlCommand.Parameters.AddWithValue("@searchText", artist.Address.SearchText);
                // Only the home address sends @isMailSameAsHome. The mailing block below has no
                // such flag, so the procedure gets this value only when Address is present.
                sqlCommand.Parameters.AddWithValue("@isMailSameAsHome", Convert.ToBoolean(artist.Address.IsMailingAddressSameAsHome));

            }
            // Mailing-address parameters use the home block's names with an "s" prefix and are
            // added independently of Address, so either block, both or neither may be sent.
            if (artist.MailAddress != null)
            {
                sqlCommand.Parameters.AddWithValue("@saddressLine1", artist.MailAddress.AddressLine1);
                sqlCommand.Parameters.AddWithValue("@saddressLine2", artist.MailAddress.AddressLine2);
                sqlCommand.Parameters.AddWithValue("@scity", artist.MailAddress.City);
                sqlCommand.Parameters.AddWithValue("@sstate", artist.MailAddress.State);
                sqlCommand.Parameters.AddWithValue("@scountry", artist.MailAddress.Country);
                sqlCommand.Parameters.AddWithValue("@spostalCode", artist.MailAddress.PostalCode);
                sqlCommand.Parameters.AddWithValue("@slatitude", artist.MailAddress.Latitude);
                sqlCommand.Parameters.AddWithValue("@slongitude", artist.MailAddress.Longitude);
                sqlCommand.Parameters.AddWithValue("@ssearchText", artist.MailAddress.SearchText);
            }

            DataTable outputData = new DataTable();
            // Only SqlException is caught. Any other exception propagates unwrapped, such as one
            // from a null RData or a DataSet with no tables when Tables[0] is read.
            try
            {
                responseData = commonUtilityDal.FetchData(procName, sqlCommand, true, true);
                outputData = responseData.RData.Tables[0];
            }
            catch (SqlException exp)
            {
                // The caller receives the CustomApplicationException rather than this output. The
                // SqlException is logged first and kept as the inner exception, with
                // IsApplicationError true and IsHandled false.
                output.Message = exp.Message;
                LogHelper.LogException(exp);
                throw new CustomApplicationException("SQLException", exp)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }

            if (outputData != null && outputData.Rows.Count > 0)
            {
                // A single DTO is reused across all rows, so each row's assignments overwrite the
                // previous ones. With two rows, the second row's ArtistId is the one returned.
                ArtistDTO item = new ArtistDTO();
                for (int row = 0; row < outputData.Rows.Count; row++)
                {
                    // Reading a cell with ToString turns a database NULL (DBNull) into an empty
                    // string rather than null.
                    item.ArtistId = outputData.Rows[row]["ArtistId"].ToString();
                    item.ArtistFirmID = outputData.Rows[row]["ArtistFirmID"].ToString();
                    item.UserID = outputData.Rows[row]["UserID"].ToString();
                    item.ArtistType = outputData.Rows[row]["ArtistType"].ToString();
                    item.PrimaryContactNumber = outputData.Rows[row]["PrimaryContactNumber"].ToString();
                    // Column and property names differ here: the AlternativeContactNumber column
                    // fills AlternateContactNumber and, below, MinimumPrice fills MinRate.
                    item.AlternateContactNumber = outputData.Rows[row]["AlternativeContactNumber"].ToString();
                    item.Description = outputData.Rows[row]["Description"].ToString();
                    item.CoverImageURL = outputData.Rows[row]["CoverImageURL"].ToString();
                    item.BioVideoURL = outputData.Rows[row]["BioVideoURL"].ToString();
                    item.MinRate = outputData.Rows[row]["MinimumPrice"].ToString();
                    // AddressID is converted through its string form: a cell holding 42 gives "42"
                    // and then 42. A NULL cell gives "", which makes Convert.ToInt32 throw
                    // FormatException.
                    item.AddressID = Convert.ToInt32(outputData.Rows[row]["AddressID"].ToString());


                    // From here, user-level fields come from the request, not the result row.
                    // UserID is overwritten with the request's value even though the row's UserID
                    // was read above.
                    item.ClientID = artist.ClientID;
                    item.UserID = artist.UserID;
                    item.FirstName = artist.FirstName;
                    item.LastName = artist.LastName;
                    item.DisplayName = artist.DisplayName;
                    item.Title = artist.Title;
                    item.Salutation = artist.Salutation;
                    item.EmailID = artist.EmailID;
                    item.Gender = artist.Gender;
                    item.PhoneNumber = artist.PhoneNumber;
                    item.DateOfBirth = artist.DateOfBirth;
                    item.UserPhoto = artist.UserPhoto;
                    item.LoginSource = artist.LoginSource;
                    item.CreatedOn = artist.CreatedOn;
                    item.CreatedBy = artist.CreatedBy;
                    item.LastModifiedOn = artist.LastModifiedOn;
                    item.ModifiedBy = artist.ModifiedBy;
                    item.UserType = artist.UserType;
                    item.ServiceProvider = artist.ServiceProvider;
                    item.SmsAddress = artist.SmsAddress;
                }


                // When the table has no rows, Data is not assigned, yet Message is still set from
                // RCode below.
                output.Data = item;
            }

            // RCode is the status the caller sees, and it is assigned whether or not rows came
            // back.
            output.Message = responseData.RCode;
            return output;
        }

        // The Equipment, Ratings and Info groups, sent by AddArtist and UpdateArtistDetails alike.
        private static void AddArtistProfileGroups(SqlCommand sqlCommand, ArtistDTO artist)
        {
            // Each group is skipped as a whole when its object is null, so none of its parameters
            // reach the procedure. A non-null group sends every one of its parameters, including
            // any whose property value is null.
            if (artist.Equipment != null)
            {
                sqlCommand.Parameters.AddWithValue("@dslrModelName", artist.Equipment.DslrModelName);
                sqlCommand.Parameters.AddWithValue("@wideAngleLensModelName", artist.Equipment.WideAngleLensModelName);
                sqlCommand.Parameters.AddWithValue("@hotShoeFlashModelName", artist.Equipment.HotShoeFlashModelName);
                sqlCommand.Parameters.AddWithValue("@stabilizerModelName", artist.Equipment.StabilizerModelName);
                sqlCommand.Parameters.AddWithValue("@willingToBuyEquipment", artist.Equipment.WillingToBuyEquipment);
                // The @otherVideoEquipment parameter takes the EventTypeVideoEquipment property.
                // The names differ, so match by this line rather than by name.
                sqlCommand.Parameters.AddWithValue("@otherVideoEquipment", artist.Equipment.EventTypeVideoEquipment);
                sqlCommand.Parameters.AddWithValue("@has3dCompanyCamera", Convert.ToBoolean(artist.Equipment.Has3dCompanyCamera));
                sqlCommand.Parameters.AddWithValue("@has3DCamera", Convert.ToBoolean(artist.Equipment.Has3DCamera));
            }
            // Ratings are passed as they are; this code applies no range check to them.
            if (artist.Ratings != null)
            {
                sqlCommand.Parameters.AddWithValue("@steadyCamRating", artist.Ratings.SteadyCamRating);
                sqlCommand.Parameters.AddWithValue("@photographyRating", artist.Ratings.PhotographyRating);
                sqlCommand.Parameters.AddWithValue("@dslrVideogarohyRating", artist.Ratings.DSLRVideogarohyRating);
                sqlCommand.Parameters.AddWithValue("@otherVideoGraphyRating", artist.Ratings.OtherVideoGraphyRating);
                sqlCommand.Parameters.AddWithValue("@customerServiceRating", artist.Ratings.CustomerServiceRating);
            }

            // In the Info group, the yes/no fields go through Convert.ToBoolean, while level,
            // hours, speeds and version strings are passed as they are.
            if (artist.Info != null)
            {
                sqlCommand.Parameters.AddWithValue("@drivingLicenseNumber", artist.Info.DrivingLicenseNumber);
                sqlCommand.Parameters.AddWithValue("@internetDownloadSpeed", artist.Info.InternetDownloadSpeed);
                sqlCommand.Parameters.AddWithValue("@pcOSVersion", artist.Info.PCOSVersion);
                sqlCommand.Parameters.AddWithValue("@macOSVersion", artist.Info.MacOSVersion);
                sqlCommand.Parameters.AddWithValue("@internetUploadSpeed", artist.Info.InternetUploadSpeed);
                sqlCommand.Parameters.AddWithValue("@haveVehicle", Convert.ToBoolean(artist.Info.HaveVehicle));
                sqlCommand.Parameters.AddWithValue("@isCertified", Convert.ToBoolean(artist.Info.IsCertified));
                sqlCommand.Parameters.AddWithValue("@isconvicted", Convert.ToBoolean(artist.Info.Isconvicted));
                sqlCommand.Parameters.AddWithValue("@hasPC", Convert.ToBoolean(artist.Info.HasPC));
                sqlCommand.Parameters.AddWithValue("@hasMac", Convert.ToBoolean(artist.Info.HasMac));
                sqlCommand.Parameters.AddWithValue("@hasSmartPhone", Convert.ToBoolean(artist.Info.HasSmartPhone));
                sqlCommand.Parameters.AddWithValue("@hasBroadbandConnection", Convert.ToBoolean(artist.Info.HasBroadbandConnection));
                sqlCommand.Parameters.AddWithValue("@artistLevel", artist.Info.ArtistLevel);
                sqlCommand.Parameters.AddWithValue("@hoursOfAvailabilityPerWeek", artist.Info.HoursOfAvailabilityPerWeek);
                sqlCommand.Parameters.AddWithValue("@empOrFreelance", artist.Info.EmpOrFreelance);
                sqlCommand.Parameters.AddWithValue("@requireTraining", Convert.ToBoolean(artist.Info.RequireTraining));
                // TravelRadius is sent in its string form via Convert.ToString, not as a number.
                sqlCommand.Parameters.AddWithValue("@travelRadius", Convert.ToString(artist.Info.TravelRadius));
                sqlCommand.Parameters.AddWithValue("@spOSVersion", artist.Info.SPOSVersion);
                sqlCommand.Parameters.AddWithValue("@generalNotes", artist.Info.GeneralNotes);

            }
        }

        /// <summary>
        /// Inserts a sales-associate profile using the same pattern as AddArtist. Its parameter
        /// list is flat with no optional groups, so every parameter is added on each call.
        /// </summary>
        public WorkOrderResponse<SalesAssociateDTO> AddSalesAssociate(SalesAssociateDTO saleAssociate)
        {
            WorkOrderResponse<SalesAssociateDTO> output = new WorkOrderResponse<SalesAssociateDTO>();
            ResponseDTO<DataSet> responseData = new ResponseDTO<DataSet>();

            string procName = "Proc_Grid_AddSalesAssociate";

            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@userId", saleAssociate.UserID);
            sqlCommand.Parameters.AddWithValue("@realtorExperienceInYears", saleAssociate.RealtorExperienceInYears);
            sqlCommand.Parameters.AddWithValue("@brokerExperienceInYears", saleAssociate.BrokerExperienceInYears);
            sqlCommand.Parameters.AddWithValue("@averageListingsPerMonth", saleAssociate.AverageListingsPerMonth);
            sqlCommand.Parameters.AddWithValue("@realEstateCompanyName", saleAssociate.RealEstateCompanyName);
            sqlCommand.Parameters.AddWithValue("@videosSoldPerMonth", saleAssociate.VideosSoldPerMonth);
            sqlCommand.Parameters.AddWithValue("@hearAboutUs", saleAssociate.HearAboutUs);
            sqlCommand.Parameters.AddWithValue("@isRealtor", Convert.ToBoolean(saleAssociate.IsRealtor));
            sqlCommand.Parameters.AddWithValue("@isBroker", Convert.ToBoolean(saleAssociate.IsBroker));

            DataTable outputData = new DataTable();

            // Error handling matches AddArtist: only SqlException is logged and wrapped, and the
            // wrapped exception replaces any return value.
            try
            {
                responseData = commonUtilityDal.FetchData(procName, sqlCommand, true, true);
                outputData = responseData.RData.Tables[0];
            }
            catch (SqlException exp)
            {
                output.Message = exp.Message;
                LogHelper.LogException(exp);
                throw new CustomApplicationException("SQLException", exp)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }

            if (outputData != null && outputData.Rows.Count > 0)
            {
                // As in AddArtist, one DTO absorbs every row, so the last row's values win.
                SalesAssociateDTO item = new SalesAssociateDTO();
                for (int row = 0; row < outputData.Rows.Count; row++)
                {
                    // RealEstateCompanyName is assigned twice from the same column, and the second
                    // assignment gives the same value.
                    item.SalesAssociateID = outputData.Rows[row]["SalesAssociateID"].ToString();
                    item.UserID = outputData.Rows[row]["UserID"].ToString();
                    item.RealEstateCompanyName = outputData.Rows[row]["RealEstateCompanyName"].ToString();
                    item.BrokerExperienceInYears = outputData.Rows[row]["BrokerExperienceInYears"].ToString();
                    item.AverageListingsPerMonth = outputData.Rows[row]["AverageListingsPerMonth"].ToString();
                    item.VideosSoldPerMonth = outputData.Rows[row]["VideosSoldPerMonth"].ToString();
                    item.RealEstateCompanyName = outputData.Rows[row]["RealEstateCompanyName"].ToString();
                    item.HearAboutUs = outputData.Rows[row]["HearAboutUs"].ToString();
                    // Convert.ToBoolean on a raw cell accepts a bit value but throws
                    // InvalidCastException on a NULL (DBNull) cell, so these two columns must come
                    // back non-null.
                    item.IsBroker = Convert.ToBoolean(outputData.Rows[row]["IsBroker"]);
                    item.IsRealtor = Convert.ToBoolean(outputData.Rows[row]["IsRealtor"]);
                    // From here, fields are copied from the request. The UserID read from the row
                    // is replaced by the caller's value.
                    item.ClientID = saleAssociate.ClientID;
                    item.UserID = saleAssociate.UserID;
                    item.FirstName = saleAssociate.FirstName;
                    item.LastName = saleAssociate.LastName;
                    item.DisplayName = saleAssociate.DisplayName;
                    item.Title = saleAssociate.Title;
                    item.Salutation = saleAssociate.Salutation;
                    item.EmailID = saleAssociate.EmailID;
                    item.Gender = saleAssociate.Gender;
                    item.PhoneNumber = saleAssociate.PhoneNumber;
                    item.DateOfBirth = saleAssociate.DateOfBirth;
                    item.UserPhoto = saleAssociate.UserPhoto;
                    item.LoginSource = saleAssociate.LoginSource;
                    item.CreatedOn = saleAssociate.CreatedOn;
                    item.CreatedBy = saleAssociate.CreatedBy;
                    item.LastModifiedOn = saleAssociate.LastModifiedOn;
                    item.ModifiedBy = saleAssociate.ModifiedBy;
                    item.UserType = saleAssociate.UserType;
                    item.ServiceProvider = saleAssociate.ServiceProvider;
                    item.SmsAddress = saleAssociate.SmsAddress;
                }
                output.Data = item;
            }
            // Message gets RCode whether or not a row came back, and Data stays unassigned when
            // the table is empty.
            output.Message = responseData.RCode;
            return output;
        }

        /// <summary>
        /// Inserts an editor profile by sending the employment type, level and five flags, then
        /// maps the first result table back the same way as the other two methods.
        /// </summary>
        public WorkOrderResponse<EditorsDTO> AddEditors(EditorsDTO editor)
        {
            WorkOrderResponse<EditorsDTO> output = new WorkOrderResponse<EditorsDTO>();
            ResponseDTO<DataSet> responseData = new ResponseDTO<DataSet>();

            string procName = "Proc_Grid_AddEditors";

            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@userId", editor.UserID);
            sqlCommand.Parameters.AddWithValue("@empOrFreelance", editor.EmpOrFreelance);
            sqlCommand.Parameters.AddWithValue("@editorLevel", editor.EditorLevel);
            sqlCommand.Parameters.AddWithValue("@acceptResidential", Convert.ToBoolean(editor.AcceptResidential));
            sqlCommand.Parameters.AddWithValue("@acceptCommercial", Convert.ToBoolean(editor.AcceptCommercial));
            sqlCommand.Parameters.AddWithValue("@acceptBusiness", Convert.ToBoolean(editor.AcceptBusiness));
            sqlCommand.Parameters.AddWithValue("@acceptEvent", Convert.ToBoolean(editor.AcceptEvent));
            sqlCommand.Parameters.AddWithValue("@turnOffEditingEmails", Convert.ToBoolean(editor.TurnOffEditingEmails));

            DataTable outputData = new DataTable();

            try
            {
                responseData = commonUtilityDal.FetchData(procName, sqlCommand, true, true);
                outputData = responseData.RData.Tables[0];
            }
            catch (SqlException exp)
            {
                output.Message = exp.Message;
                LogHelper.LogException(exp);
                throw new CustomApplicationException("SQLException", exp)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }

            if (outputData != null && outputData.Rows.Count > 0)
            {
                // One DTO is reused for every row, so the last row's values are the ones returned.
                EditorsDTO item = new EditorsDTO();
                for (int row = 0; row < outputData.Rows.Count; row++)
                {
                    item.EditorID = outputData.Rows[row]["EditorID"].ToString();
                    item.UserID = outputData.Rows[row]["UserID"].ToString();
                    item.EmpOrFreelance = outputData.Rows[row]["EmpOrFreelance"].ToString();
                    item.EditorLevel = outputData.Rows[row]["EditorLevel"].ToString();
                    // The five flag columns are read with Convert.ToBoolean directly from the
                    // cell, so a NULL in any of them throws InvalidCastException.
                    item.AcceptResidential = Convert.ToBoolean(outputData.Rows[row]["AcceptResidential"]);
                    item.AcceptCommercial = Convert.ToBoolean(outputData.Rows[row]["AcceptCommercial"]);
                    item.AcceptBusiness = Convert.ToBoolean(outputData.Rows[row]["AcceptBusiness"]);
                    item.AcceptEvent = Convert.ToBoolean(outputData.Rows[row]["AcceptEvent"]);
                    item.TurnOffEditingEmails = Convert.ToBoolean(outputData.Rows[row]["TurnOffEditingEmails"]);
                    // Identity and contact fields are copied from the request, and the UserID read
                    // from the row is overwritten by the request's UserID.
                    item.ClientID = editor.ClientID;
                    item.UserID = editor.UserID;
                    item.FirstName = editor.FirstName;
                    item.LastName = editor.LastName;
                    item.DisplayName = editor.DisplayName;
                    item.Title = editor.Title;
                    item.Salutation = editor.Salutation;
                    item.EmailID = editor.EmailID;
                    item.Gender = editor.Gender;
                    item.PhoneNumber = editor.PhoneNumber;
                    item.DateOfBirth = editor.DateOfBirth;
                    item.UserPhoto = editor.UserPhoto;
                    item.LoginSource = editor.LoginSource;
                    item.CreatedOn = editor.CreatedOn;
                    item.CreatedBy = editor.CreatedBy;
                    item.LastModifiedOn = editor.LastModifiedOn;
                    item.ModifiedBy = editor.ModifiedBy;
                    item.UserType = editor.UserType;
                    item.ServiceProvider = editor.ServiceProvider;
                    item.SmsAddress = editor.SmsAddress;
                }
                output.Data = item;
            }
            // RCode becomes Message on return, while Data is set only when the table had rows.
            output.Message = responseData.RCode;
            return output;
        }
    }
}
