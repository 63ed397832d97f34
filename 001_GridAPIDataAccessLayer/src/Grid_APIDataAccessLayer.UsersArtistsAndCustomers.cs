/*
 * Runs the grid's stored procedures for users, artists, customers, embed codes, billing, volume
 * and free tours, and turns their results into response DTOs. Most public methods follow one path:
 * ProcCommand builds a stored-procedure command, parameters are added, FetchProc or AddUpdateProc
 * runs it through the shared CommonDataAccessLayer, and FirstTable hands back the first result set
 * for mapping row by row. The procedure's RCode goes back as Message or RCode. A SqlException
 * becomes an "SQLException" CustomApplicationException, and the public methods wrap whatever they
 * catch in a "GenericException". AddAgent also sets the status of the current WCF web response,
 * and ConvertHtmlContentToPdf renders HTML to a PDF file on disk.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Newtonsoft.Json;
using SelectPdf;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Every procedure call in this class goes through this one instance, always with the
        /// procedure name, the command and two true flags.
        /// </summary>
        readonly CommonDataAccessLayer commonUtilityDal = new CommonDataAccessLayer();
        /// <summary>
        /// Captured once, when the object is constructed, so the instance must be built inside the
        /// WCF web operation whose response AddAgent writes to. Outside such an operation Current
        /// is null, and setting the status in AddAgent then throws.
        /// </summary>
        readonly WebOperationContext responseCtx = WebOperationContext.Current;

        public Grid_APIDataAccessLayer()
        {
            // Reads the "GridConnection" entry from the configuration file; if that entry is
            // absent, ConnectionStrings returns null and ToString throws, so construction fails.
            sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
        }

        #region Shared helpers
        /// <summary>
        /// Only the command type is set here; the procedure name goes to FetchData or AddUpdateData
        /// as a separate argument. Each method builds a fresh command, so parameters never carry
        /// over from one call to the next.
        /// </summary>
        private static SqlCommand ProcCommand()
        {
            return new SqlCommand { CommandType = CommandType.StoredProcedure };
        }

        // A SqlException becomes an application error ("SQLException"), as in the neighbouring methods.
        private ResponseDTO<int> AddUpdateProc(string storedProc, SqlCommand sqlCmd)
        {
            try
            {
                // Exceptions other than SqlException pass through unwrapped; the public callers'
                // catch (Exception) blocks wrap them instead.
                return commonUtilityDal.AddUpdateData(storedProc, sqlCmd, true, true);
            }
            catch (SqlException errMsg)
            {
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
        }

        private ResponseDTO<DataSet> FetchProc(string storedProc, SqlCommand sqlCmd)
        {
            try
            {
                // Read-side counterpart of AddUpdateProc, with the same SqlException conversion.
                return commonUtilityDal.FetchData(storedProc, sqlCmd, true, true);
            }
            catch (SqlException errMsg)
            {
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
        }

        private static DataTable FirstTable(ResponseDTO<DataSet> response)
        {
            // Lets callers loop or test Rows.Count without null checks. For example, when RData is
            // null or the DataSet has no tables, an empty DataTable comes back, so a foreach runs
            // zero times and Rows.Count > 0 is false.
            return (response.RData != null && response.RData.Tables.Count > 0) ? response.RData.Tables[0] : new DataTable();
        }

        // The procedure's result code is returned as both RData and RCode.
        private static CustomResponse<string> RCodeResponse(ResponseDTO<int> response)
        {
            // For example, a procedure returning Status 1 and RCode "1" gives Status 1, RData "1"
            // and RCode "1".
            return new CustomResponse<string> { Status = response.Status, RData = response.RCode, RCode = response.RCode };
        }

        private static CustomApplicationException GenericException(Exception ex)
        {
            // IsApplicationError is false here, unlike the SQLException wrapper, so the two kinds
            // of failure can be told apart by that flag.
            return new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
        }
        #endregion

        /// <summary>
        /// Renders the HTML to a PDF file in the application's PDFs folder and returns its full path.
        /// </summary>
        public string ConvertHtmlContentToPdf(ref string html, string name)
        {
            try
            {
                // The file lands in a PDFs folder under the application's base directory, for
                // example <base>\PDFs\<name part>.pdf.
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFs");
                // CreateDirectory does nothing when the folder already exists, so this is safe to
                // run on every call.
                Directory.CreateDirectory(folder);
                string pdfPath = Path.Combine(folder, ToFileNamePart(name) + ".pdf");
                HtmlToPdf converter = new HtmlToPdf();
                // The HtmlToPdf converter of the SelectPdf library renders the HTML string into an
                // in-memory PdfDocument, which is then written to pdfPath.
                PdfDocument doc = converter.ConvertHtmlString(html, "");
                doc.Save(pdfPath);
                // Close follows Save, so the document is released only after the file has been
                // written.
                doc.Close();
                return pdfPath;
            }
            catch (Exception ex)
            {
                // Any failure in rendering or writing the file, including I/O errors, reaches the
                // caller as a GenericException.
                throw GenericException(ex);
            }
        }

        #region Users
        /// <summary>
        /// Registers the given user as an agent, as AddArtist does for artists.
        /// </summary>
        public UserRegistrationDTO AddAgent(UserRegistrationDTO user)
        {
            UserRegistrationDTO regResponse = new UserRegistrationDTO();
            var responseData = new ResponseDTO<DataSet>();
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.AddWithValue("@userId", user.UserData.UserID);
            sqlCmd.Parameters.AddWithValue("@tokenID", user.UserData.TokenID);
            DataTable dtResponse = new DataTable();
            try
            {
                // Calls FetchData directly rather than through FetchProc, so this method can set
                // the HTTP status and log before the exception is rethrown.
                responseData = commonUtilityDal.FetchData("Proc_Grid_AddAgent", sqlCmd, true, true);
                // Tables[0] is read without FirstTable, so this line needs at least one result
                // set. Any failure other than a SqlException here is not caught by the block
                // below.
                dtResponse = responseData.RData.Tables[0];
            }
            catch (SqlException errMsg)
            {
                regResponse.Message = errMsg.Message;
                regResponse.StatusCode = false;
                // 453 is not a standard HTTP code; the cast lets the caller see "Invalid Input" as
                // the status when the procedure raises a SQL error.
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                // Logged before the throw, so the error is recorded even if whatever handles the
                // CustomApplicationException does not log it.
                LogHelper.LogException(errMsg);
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            if (dtResponse != null && dtResponse.Rows.Count > 0)
            {
                regResponse.UserData = new Brarolio.Service_DTO.UserDTO();
                // Each row replaces RegisteredUserData and UserType, so with several rows the
                // values of the last row are the ones returned.
                for (int i = 0; i < dtResponse.Rows.Count; i++)
                {
                    regResponse.RegisteredUserData = new RegisterUser();
                    regResponse.RegisteredUserData.Id = dtResponse.Rows[i]["AgentId"].ToString();
                    regResponse.UserData.UserType = dtResponse.Rows[i]["UserType"].ToString();
                }
                // A row means 200 OK and no row means 204 No Content. In both cases the status
                // description carries the procedure's RCode.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.OK;
                responseCtx.OutgoingResponse.StatusDescription = responseData.RCode;
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.NoContent;
                responseCtx.OutgoingResponse.StatusDescription = responseData.RCode;
            }
            regResponse.Message = responseData.RCode;
            // Convert.ToBoolean turns a numeric Status of 0 into false and any other number into
            // true.
            regResponse.StatusCode = Convert.ToBoolean(responseData.Status);
            return regResponse;
        }

        /// <summary>
        /// Saves the customer (agent) record of a user created in user management and returns the
        /// stored row merged with the caller's details, as AddSalesAssociate does.
        /// </summary>
        public WorkOrderResponse<CustomerDTO> AddCustomer(UserDTO user, CustomerDTO agent)
        {
            WorkOrderResponse<CustomerDTO> output = new WorkOrderResponse<CustomerDTO>();
            ResponseDTO<DataSet> responseData = new ResponseDTO<DataSet>();
            SqlCommand sqlCommand = ProcCommand();
            sqlCommand.Parameters.AddWithValue("@userId", user.UserID);
            sqlCommand.Parameters.AddWithValue("@clientID", agent.ClientID);
            sqlCommand.Parameters.AddWithValue("@createdByUserID", agent.CreatedByUserID);
            // When Brokerage or BrokerageOffice is missing, the parameter is added with a null
            // value. Unlike DBNull.Value, SqlClient then passes it as the procedure's default for
            // that parameter.
            sqlCommand.Parameters.AddWithValue("@brokerageFirmId", agent.Brokerage == null ? null : agent.Brokerage.BrokerageFirmId);
            sqlCommand.Parameters.AddWithValue("@officeID", agent.BrokerageOffice == null ? null : agent.BrokerageOffice.OfficeID);
            sqlCommand.Parameters.AddWithValue("@brandAmbassadorId", agent.BrandAmbassadorId);
            sqlCommand.Parameters.AddWithValue("@userTitle", agent.UserTitle);
            sqlCommand.Parameters.AddWithValue("@userWebsite", agent.UserWebsite);
            sqlCommand.Parameters.AddWithValue("@alternateEmailAddress", agent.AlternateEmailAddress);
            sqlCommand.Parameters.AddWithValue("@alternatePhoneNumber", agent.AlternatePhoneNumber);
            sqlCommand.Parameters.AddWithValue("@editPreference", agent.EditPreference);
            sqlCommand.Parameters.AddWithValue("@isZillowPremierAgent", agent.IsZillowPremierAgent);
            sqlCommand.Parameters.AddWithValue("@tokenID", agent.TokenID);
            DataTable outputData = new DataTable();
            try
            {
                // Here too FetchData is called directly, so the SqlException is logged before it
                // is wrapped and rethrown.
                responseData = commonUtilityDal.FetchData("Proc_Grid_AddCustomer", sqlCommand, true, true);
                outputData = responseData.RData.Tables[0];
            }
            catch (SqlException exp)
            {
                output.Message = exp.Message;
                LogHelper.LogException(exp);
                throw new CustomApplicationException("SQLException", exp) { IsApplicationError = true, IsHandled = false };
            }
            if (outputData != null && outputData.Rows.Count > 0)
            {
                CustomerDTO item = new CustomerDTO();
                // Only AgentId comes from the row; every other field is copied from the user and
                // agent arguments. With several rows the last row's AgentID wins, and with none
                // Data is not set.
                for (int row = 0; row < outputData.Rows.Count; row++)
                {
                    item.AgentId = outputData.Rows[row]["AgentID"].ToString();
                    item.ClientID = agent.ClientID;
                    item.UserID = user.UserID;
                    item.FirstName = agent.FirstName;
                    item.LastName = agent.LastName;
                    item.DisplayName = agent.DisplayName;
                    item.EmailID = agent.EmailID;
                    item.PhoneNumber = agent.PhoneNumber;
                    item.UserPhoto = agent.UserPhoto;
                    item.UserType = agent.UserType;
                    item.UserTitle = agent.UserTitle;
                    item.UserWebsite = agent.UserWebsite;
                    item.Brokerage = agent.Brokerage;
                    item.BrokerageOffice = agent.BrokerageOffice;
                }
                output.Data = item;
            }
            // Message carries the RCode whether or not a row came back.
            output.Message = responseData.RCode;
            return output;
        }

        /// <summary>
        /// Registers a firm user with the given license type. Data holds the new user's id and
        /// Message the procedure's result code.
        /// </summary>
        public WorkOrderResponse<string> BaseRegisterUser(ArtistFirmDTO registrationObj, string licenseType)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistFirmName", registrationObj.ArtistFirmName);
                sqlCmd.Parameters.AddWithValue("@displayName", registrationObj.DisplayName);
                sqlCmd.Parameters.AddWithValue("@emailID", registrationObj.EmailID);
                sqlCmd.Parameters.AddWithValue("@description", registrationObj.Description);
                sqlCmd.Parameters.AddWithValue("@hasEditor", registrationObj.HasEditor);
                sqlCmd.Parameters.AddWithValue("@hasQC", registrationObj.HasQC);
                sqlCmd.Parameters.AddWithValue("@stripeToken", registrationObj.stripetoken);
                sqlCmd.Parameters.AddWithValue("@licenseType", licenseType);
                // Passes the firm details with the separately given licenseType, so one method
                // serves several license types.
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_ArtistFirm_RegisterUser", sqlCmd);
                DataTable dt = FirstTable(responseData);
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read. Convert.ToString turns a NULL UserID into an
                    // empty string, and with no rows Data stays unset.
                    response.Data = Convert.ToString(dt.Rows[0]["UserID"]);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                // This catch also receives the "SQLException" wrapper thrown by FetchProc, which
                // then becomes the inner exception of the GenericException. The other methods here
                // that call FetchProc or AddUpdateProc inside catch (Exception) behave the same
                // way.
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Links a user to an artist firm. Status 1 means the user was linked.
        /// </summary>
        public CustomResponse<string> AssociateUserToArtistFirm(string userId, string firmId)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                sqlCmd.Parameters.AddWithValue("@firmId", firmId);
                // RCodeResponse copies the procedure's RCode into both RData and RCode.
                return RCodeResponse(AddUpdateProc("Proc_Grid_ArtistFirm_AssociateUser", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Lists the users visible to the caller's token as UserDTOs, each with id, first name,
        /// display name, email, type and photo. An empty result gives an empty list.
        /// </summary>
        public CustomResponse<IList<UserDTO>> FetchAllFirmUsers(FirmUsersFetchDTO firmuserobj)
        {
            CustomResponse<IList<UserDTO>> response = new CustomResponse<IList<UserDTO>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The token is the only input, so which firm's users come back is decided by the
                // procedure.
                sqlCmd.Parameters.AddWithValue("@tokenID", firmuserobj.TokenId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_ArtistFirm_FetchAllUsers", sqlCmd);
                List<UserDTO> users = new List<UserDTO>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    UserDTO user = new UserDTO();
                    // Convert.ToString turns NULL columns into empty strings, so these fields are
                    // never null. The same holds for every string mapped with Convert.ToString in
                    // this class.
                    user.UserID = Convert.ToString(dr["UserID"]);
                    user.FirstName = Convert.ToString(dr["FirstName"]);
                    user.DisplayName = Convert.ToString(dr["DisplayName"]);
                    user.EmailID = Convert.ToString(dr["EmailID"]);
                    user.UserType = Convert.ToString(dr["UserType"]);
                    user.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                    users.Add(user);
                }
                response.RData = users;
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Returns the navigation modules of the user's types as the JSON of the procedure's rows.
        /// </summary>
        public WorkOrderResponse<string> FetchLeftNavigationModule(string userId, string userTypes)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                sqlCmd.Parameters.AddWithValue("@userTypes", userTypes);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_User_FetchLeftNavigationModule", sqlCmd);
                // Json.NET writes a DataTable as an array of objects keyed by column name, for
                // example [{"ModuleName":"x"}]. An empty table gives "[]", so Data is always a
                // JSON array string.
                response.Data = JsonConvert.SerializeObject(FirstTable(responseData));
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }
        #endregion

        #region Artists
        /// <summary>
        /// The artist's dashboard, read from the result sets as FirmDashBoard reads the firm's.
        /// </summary>
        public WorkOrderResponse<ArtistDashboard> ArtistDashBoard(string userId, string artistId)
        {
            WorkOrderResponse<ArtistDashboard> response = new WorkOrderResponse<ArtistDashboard>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                sqlCmd.Parameters.AddWithValue("@artistId", artistId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_FetchArtistDashBoard", sqlCmd);
                // Tests only for the presence of a table, not for rows, so the dashboard object is
                // created even when the first result set is empty.
                if (responseData.RData != null && responseData.RData.Tables.Count > 0)
                {
                    response.Data = new ArtistDashboard();
                    // The whole DataSet is passed along, not just its first table.
                    FillDashboard(response.Data, responseData.RData);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Adds an area to the artist and returns the artist's areas. Message is the procedure's
        /// result code ("1" when the artist already has the area).
        /// </summary>
        public WorkOrderResponse<List<ArtistArea>> AddArtistArea(ArtistArea artistArea, string tokenID)
        {
            WorkOrderResponse<List<ArtistArea>> response = new WorkOrderResponse<List<ArtistArea>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistId", artistArea.ArtistId);
                sqlCmd.Parameters.AddWithValue("@regionID", artistArea.RegionID);
                sqlCmd.Parameters.AddWithValue("@locationDetail", artistArea.LocationDetail);
                sqlCmd.Parameters.AddWithValue("@geoCode", artistArea.GeoCode);
                sqlCmd.Parameters.AddWithValue("@city", artistArea.City);
                sqlCmd.Parameters.AddWithValue("@state", artistArea.State);
                sqlCmd.Parameters.AddWithValue("@country", artistArea.Country);
                sqlCmd.Parameters.AddWithValue("@zipCode", artistArea.ZipCode);
                sqlCmd.Parameters.AddWithValue("@searchText", artistArea.SearchText);
                sqlCmd.Parameters.AddWithValue("@latitude", artistArea.Latitude);
                sqlCmd.Parameters.AddWithValue("@longitude", artistArea.Longitude);
                sqlCmd.Parameters.AddWithValue("@isHomeLocation", artistArea.IsHomeLocation);
                sqlCmd.Parameters.AddWithValue("@tokenID", tokenID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Artist_AddArea", sqlCmd);
                response.Data = new List<ArtistArea>();
                // The rows hold the artist's full area list as the procedure returns it, not only
                // the area just added.
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    ArtistArea aArea = new ArtistArea();
                    aArea.ArtistRegionID = Convert.ToInt32(dr["ArtistRegionID"]);
                    aArea.ArtistId = Convert.ToString(dr["ArtistID"]);
                    aArea.RegionID = Convert.ToString(dr["RegionID"]);
                    aArea.ZipCode = Convert.ToString(dr["ZipCode"]);
                    aArea.LocationDetail = Convert.ToString(dr["LocationDetail"]);
                    aArea.GeoCode = Convert.ToString(dr["GeoCode"]);
                    aArea.Latitude = Convert.ToDouble(dr["Latitude"]);
                    aArea.Longitude = Convert.ToDouble(dr["Longitude"]);
                    aArea.City = Convert.ToString(dr["City"]);
                    aArea.State = Convert.ToString(dr["State"]);
                    aArea.Country = Convert.ToString(dr["Country"]);
                    aArea.SearchText = Convert.ToString(dr["SearchText"]);
                    aArea.IsHomeLocation = Convert.ToBoolean(dr["IsHomeLocation"]);
                    response.Data.Add(aArea);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Links the artist to the products in productXml through AssociateArtistsToProducts.
        /// Message is the procedure's result code.
        /// </summary>
        public WorkOrderResponse<List<ArtistProducts>> AssociateArtistWithProduct(AssociateProducts artistDetails, string productXml)
        {
            WorkOrderResponse<List<ArtistProducts>> response = new WorkOrderResponse<List<ArtistProducts>>();
            // Only the ids are copied into the ArtistDTO handed to AssociateArtistsToProducts.
            ArtistDTO artist = new ArtistDTO { ArtistId = artistDetails.ArtistId, UserID = artistDetails.UserID, ClientID = artistDetails.ClientID };
            // There is no catch here, so whatever AssociateArtistsToProducts throws reaches the
            // caller unchanged. Data is left unset and only Message carries the result.
            response.Message = AssociateArtistsToProducts(artist, productXml).RCode;
            return response;
        }

        /// <summary>
        /// Lists the artist's products as FetchProductsAndAreasBasedOnArtist reads them.
        /// </summary>
        public WorkOrderResponse<List<ArtistProducts>> FetchArtistProducts(string artistId, string userId, string tokenID)
        {
            WorkOrderResponse<List<ArtistProducts>> response = new WorkOrderResponse<List<ArtistProducts>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistId", artistId);
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                sqlCmd.Parameters.AddWithValue("@tokenID", tokenID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Artist_FetchProducts", sqlCmd);
                response.Data = new List<ArtistProducts>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    // Each row goes through the shared generic row reader, typed here as
                    // ArtistProducts.
                    response.Data.Add(ArtistProductFromRow<ArtistProducts>(dr));
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Sets an artist active or inactive, recording who changed it. The response carries the
        /// procedure's RCode as both RData and RCode.
        /// </summary>
        public CustomResponse<string> ChangeArtistStatus(ArtistDTO artist)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistId", artist.ArtistId);
                sqlCmd.Parameters.AddWithValue("@userId", artist.UserID);
                sqlCmd.Parameters.AddWithValue("@isActive", artist.Isactive);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", artist.ModifiedBy);
                return RCodeResponse(AddUpdateProc("Proc_Grid_Artist_ChangeStatus", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Lists the artists linked to the given user, mapping each row's ids, names, contact
        /// details and photo. No rows gives an empty list rather than null.
        /// </summary>
        public WorkOrderResponse<List<ArtistDTO>> FetchMyArtists(string userId)
        {
            WorkOrderResponse<List<ArtistDTO>> response = new WorkOrderResponse<List<ArtistDTO>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Artist_FetchMyArtists", sqlCmd);
                response.Data = new List<ArtistDTO>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    ArtistDTO artist = new ArtistDTO();
                    artist.ArtistId = Convert.ToString(dr["ArtistID"]);
                    artist.UserID = Convert.ToString(dr["UserID"]);
                    artist.FirstName = Convert.ToString(dr["FirstName"]);
                    artist.LastName = Convert.ToString(dr["LastName"]);
                    artist.DisplayName = Convert.ToString(dr["DisplayName"]);
                    artist.EmailID = Convert.ToString(dr["EmailID"]);
                    artist.PhoneNumber = Convert.ToString(dr["PhoneNumber"]);
                    artist.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                    response.Data.Add(artist);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }
        #endregion

        #region Customers
        /// <summary>
        /// Lists the customers, each row read as FetchAgentByID reads an agent's profile, with its user and agent ids.
        /// </summary>
        public WorkOrderResponse<List<CustomerPrimaryInfo>> FetchMyCustomer(SearchByQueryDTO customerSearchObj)
        {
            WorkOrderResponse<List<CustomerPrimaryInfo>> response = new WorkOrderResponse<List<CustomerPrimaryInfo>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", customerSearchObj.UserId);
                sqlCmd.Parameters.AddWithValue("@clientId", customerSearchObj.ClientId);
                sqlCmd.Parameters.AddWithValue("@searchInput", customerSearchObj.SearchInput);
                // Ordering and paging are passed straight through to the procedure, so the page
                // size and sort rules are whatever it applies.
                sqlCmd.Parameters.AddWithValue("@orderBy", customerSearchObj.OrderBy);
                sqlCmd.Parameters.AddWithValue("@pageNumber", customerSearchObj.PageNumber);
                sqlCmd.Parameters.AddWithValue("@pageSize", customerSearchObj.Pagesize);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Customer_FetchMyCustomers", sqlCmd);
                response.Data = new List<CustomerPrimaryInfo>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    CustomerPrimaryInfo customer = new CustomerPrimaryInfo();
                    // UserID and AgentId are assigned after the shared profile reader, so these
                    // row values are the ones that remain.
                    ReadAgentProfile(customer, dr);
                    customer.UserID = Convert.ToString(dr["UserID"]);
                    customer.AgentId = Convert.ToString(dr["AgentID"]);
                    response.Data.Add(customer);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Reads a customer from the result sets as FetchAgentByID reads an agent.
        /// </summary>
        public WorkOrderResponse<CustomerDetails> FetchCustomerById(string userId, string artistFirmID, string brokerageID)
        {
            WorkOrderResponse<CustomerDetails> response = new WorkOrderResponse<CustomerDetails>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userId", userId);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirmID);
                sqlCmd.Parameters.AddWithValue("@brokerageID", brokerageID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Customer_FetchByID", sqlCmd);
                // The first table is checked for rows, but ReadAgent then receives the whole
                // DataSet.
                if (FirstTable(responseData).Rows.Count > 0)
                {
                    response.Data = new CustomerDetails();
                    ReadAgent(response.Data, responseData.RData);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }
        #endregion

        #region Work order embed codes
        /// <summary>
        /// Deletes one embed code by id. The response carries the procedure's RCode as both RData
        /// and RCode.
        /// </summary>
        public CustomResponse<string> DeleteArtistEmbedCode(string embedCodeID)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@embedCodeID", embedCodeID);
                return RCodeResponse(AddUpdateProc("Proc_Grid_EmbedCode_Delete", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Lists every embed code of the given user, each row mapped by EmbedCodeFromRow. An empty
        /// result gives an empty list.
        /// </summary>
        public CustomResponse<List<ArtistWOEmbedCode>> FetchArtistWOEmbedCode(string userID)
        {
            CustomResponse<List<ArtistWOEmbedCode>> response = new CustomResponse<List<ArtistWOEmbedCode>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userID", userID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_EmbedCode_FetchByUser", sqlCmd);
                response.RData = new List<ArtistWOEmbedCode>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    response.RData.Add(EmbedCodeFromRow(dr));
                }
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Looks up the embed code matching both the code and the host URL it is used from,
        /// returning its row when one exists.
        /// </summary>
        public CustomResponse<ArtistWOEmbedCode> FetchArtistDetailsFromEmbedCode(string embedCode, string hostURL)
        {
            CustomResponse<ArtistWOEmbedCode> response = new CustomResponse<ArtistWOEmbedCode>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@embedCode", embedCode);
                sqlCmd.Parameters.AddWithValue("@hostURL", hostURL);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_EmbedCode_FetchArtistDetails", sqlCmd);
                if (FirstTable(responseData).Rows.Count > 0)
                {
                    // Only the first matching row is used. With no rows RData stays unset, while
                    // Status and RCode are still copied.
                    response.RData = EmbedCodeFromRow(FirstTable(responseData).Rows[0]);
                }
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // An embed code row of the Proc_Grid_EmbedCode_* procedures, with the user id of its artist.
        private static ArtistWOEmbedCode EmbedCodeFromRow(DataRow dr)
        {
            ArtistWOEmbedCode embedCode = new ArtistWOEmbedCode();
            embedCode.EmbedCodeID = Convert.ToString(dr["EmbedCodeID"]);
            embedCode.EmbedCode = Convert.ToString(dr["EmbedCode"]);
            embedCode.HostURL = Convert.ToString(dr["HostURL"]);
            embedCode.UserID = Convert.ToString(dr["UserID"]);
            return embedCode;
        }
        #endregion

        #region Billing, volume and free tours
        /// <summary>
        /// Returns the charge history for the caller's token as a BillingHistoryList, with Status
        /// and RCode copied from the procedure.
        /// </summary>
        public CustomResponse<BillingHistoryList> FetchBillingHistory(Stripe_BillingInput transaction)
        {
            CustomResponse<BillingHistoryList> response = new CustomResponse<BillingHistoryList>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@tokenID", transaction.TokenID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Billing_FetchHistory", sqlCmd);
                response.RData = BillingHistoryRows(FirstTable(responseData));
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // One BillingHistory per charge row, for the billing history and the service charges.
        private static BillingHistoryList BillingHistoryRows(DataTable dt)
        {
            BillingHistoryList history = new BillingHistoryList();
            history.ListOfBillingHistory = new List<BillingHistory>();
            foreach (DataRow dr in dt.Rows)
            {
                BillingHistory charge = new BillingHistory();
                // Every column is kept as a string. Convert.ToString formats numbers and dates in
                // the current culture, so Amount and CreatedOn appear in the server's format.
                charge.Amount = Convert.ToString(dr["Amount"]);
                charge.CreatedOn = Convert.ToString(dr["CreatedOn"]);
                charge.Description = Convert.ToString(dr["Description"]);
                charge.TransactionID = Convert.ToString(dr["TransactionID"]);
                history.ListOfBillingHistory.Add(charge);
            }
            return history;
        }

        /// <summary>
        /// Reads the brokerage firm's volume-purchase settings from the first row, if one exists.
        /// </summary>
        public WorkOrderResponse<BrokerVolume> FetchBrokerVolumePurchaseInfo(string brokerageFirmId)
        {
            WorkOrderResponse<BrokerVolume> response = new WorkOrderResponse<BrokerVolume>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@brokerageFirmId", brokerageFirmId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Brokerage_FetchVolumePurchaseInfo", sqlCmd);
                DataTable dt = FirstTable(responseData);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    response.Data = new BrokerVolume();
                    response.Data.BrokerageFirmId = Convert.ToString(row["BrokerageFirmId"]);
                    if (!row.IsNull("VolumeBuyBalance"))
                    {
                        response.Data.VolumeBuyBalance = Convert.ToDouble(row["VolumeBuyBalance"]);
                    }
                    if (!row.IsNull("VolumeBuyDiscount"))
                    {
                        response.Data.VolumeBuyDiscount = Convert.ToDouble(row["VolumeBuyDiscount"]);
                    }
                    if (!row.IsNull("VolumeBuyPercent"))
                    {
                        response.Data.VolumeBuyPercent = Convert.ToDouble(row["VolumeBuyPercent"]);
                    }
                    // Unlike the volume fields, PayableAuthorized is read without a NULL check, so
                    // the procedure must always return a value for it.
                    response.Data.PayableAuthorized = Convert.ToBoolean(row["PayableAuthorized"]);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Returns how many free tours the artist firm has left; Data stays null without a row.
        /// </summary>
        public WorkOrderResponse<FreeToursDTO> FetchFirmFreeTours(string artistFirmId)
        {
            WorkOrderResponse<FreeToursDTO> response = new WorkOrderResponse<FreeToursDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirmId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_ArtistFirm_FetchFreeTours", sqlCmd);
                DataTable dt = FirstTable(responseData);
                if (dt.Rows.Count > 0)
                {
                    response.Data = new FreeToursDTO();
                    // Convert.ToInt32 throws on a NULL FreeToursLeft, so the procedure must return
                    // a number whenever it returns a row.
                    response.Data.FreeToursLeft = Convert.ToInt32(dt.Rows[0]["FreeToursLeft"]);
                }
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Edits a preferred broker's neighborhood; answers as UpdatePreferredBrokerBioVideo does.
        /// </summary>
        public CustomResponse<string> EditPreferredBrokerNeighborhood(string brokerID, string nID, string nTitle, bool nEnabled, string nVideoUrl, string nVideoSDUrl, string nHeroUrl)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@brokerID", brokerID);
                sqlCmd.Parameters.AddWithValue("@nID", nID);
                sqlCmd.Parameters.AddWithValue("@nTitle", nTitle);
                sqlCmd.Parameters.AddWithValue("@nEnabled", nEnabled);
                // Null or empty URLs are left out, as UpdatePreferredBrokerBioVideo leaves them out.
                if (!string.IsNullOrEmpty(nVideoUrl))
                {
                    sqlCmd.Parameters.AddWithValue("@nVideoUrl", nVideoUrl);
                }
                if (!string.IsNullOrEmpty(nVideoSDUrl))
                {
                    sqlCmd.Parameters.AddWithValue("@nVideoSDUrl", nVideoSDUrl);
                }
                if (!string.IsNullOrEmpty(nHeroUrl))
                {
                    sqlCmd.Parameters.AddWithValue("@nHeroUrl", nHeroUrl);
                }
                // The procedure's result is not examined. "Success" and Status 1 are reported
                // whenever the call returns without throwing.
                AddUpdateProc("Proc_Grid_PreferredBroker_EditNeighborhood", sqlCmd);
                response.RData = "Success";
                response.RCode = "Success";
                response.Status = 1;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }
        #endregion
    }
}
