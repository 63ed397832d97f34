/*
 * Sends pre-shoot reminder emails to agents and artists and runs a set of stored procedures for
 * work orders, uploads, notification settings, artist searches and shared customers. Every email
 * is an EmailDTO that carries a template Type, a recipient list and a Parameters dictionary of
 * placeholder values, and it is passed to EmailService.SendEmail. The database methods all use the
 * shared sqlCon field: each one opens it, runs a single procedure and closes it again. Calls on
 * one instance therefore must not overlap, and a method must not start while another still holds
 * the connection open. Most public methods report their outcome through Status, RData and RCode
 * instead of throwing, but two of them wrap and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Xml;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using System.Linq;
using System.Net.Mail;
using Brarolio.Email_Service.DTO;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {

        /// <summary>
        /// Builds the agent reminder from one schedule row and returns the result of SendEmail. The
        /// row must have the AgentEmail, AgentName, WorkOrderName and ShootTime columns, or the
        /// indexer throws. The timebefore value is passed through unchanged as ShootTimeBefore.
        /// </summary>
        private bool SendEmailToAgent(DataRow dr, string timebefore)
        {

            Brarolio.Email_Service.EmailService email = new Brarolio.Email_Service.EmailService();
            Brarolio.Email_Service.DTO.EmailDTO emailObj = new Brarolio.Email_Service.DTO.EmailDTO();
            // build the email parameters
            emailObj.Type = "BeforeWorkOrderScheduleEmail";
            Dictionary<string, string> paramdic = new Dictionary<string, string>();

            // The email has only one recipient, the agent on this row.
            emailObj.ToList = new List<string> { Convert.ToString(dr["AgentEmail"]) };
            paramdic.Add("Name", Convert.ToString(dr["AgentName"]));
            // The template's Address placeholder is filled from the work order name column, which
            // the artist mail also uses as PropertyAddress.
            paramdic.Add("Address", Convert.ToString(dr["WorkOrderName"]));
            paramdic.Add("ShootTime", Convert.ToString(dr["ShootTime"]));
            paramdic.Add("Message", "Please make sure the listing is ready!");
            paramdic.Add("SetUpLink", "https://www.brarolio.com/setup-tips/");
            paramdic.Add("ShootTimeBefore", timebefore);
            emailObj.Parameters = paramdic;
            // send email

            return email.SendEmail(emailObj);
        }

        /// <summary>
        /// Builds the artist reminder by combining the schedule row with the full work order
        /// details. The artist's notes and product types come from the schedule entries that belong
        /// to this artist. The timebefore text selects the message and, for some artists at 48, a
        /// template with a confirm link.
        /// </summary>
        private bool SendEmailToArtist(DataRow dr, string timebefore)
        {
          // Loads the work order details in VIEW mode. Only Data[0] is read below, so the result
          // must hold at least one work order.
          var workorderdertailsoutput= FetchWorkOrderDetails(Convert.ToString(dr["WorkOrderID"]),"99534B7C-77A8-4756-91A4-26DA89A3F5EF", "VIEW");
            string ArtistId = Convert.ToString(dr["ArtistID"]);
            string ProductTypes = "";
            string AgentName = "";
            string PackageName = "";
            string AgentNumber = "";
            string ArtistNotes = "";
            PackageName = workorderdertailsoutput.Data[0].PackageObj.PackageName;
            AgentName = workorderdertailsoutput.Data[0].WorkorderInfo.AgentName;
            AgentNumber = workorderdertailsoutput.Data[0].WorkorderInfo.AgentPhoneNumber;

            // Scans every schedule entry of the work order and keeps only those for this row's
            // artist. The IDs are compared in lower case, so differences in GUID casing still
            // match.
            foreach (var artistSchedule in workorderdertailsoutput.Data[0].schedule)
            {
                if (ArtistId.ToLower() == artistSchedule.ArtistId.ToLower())
                {
                    // Only the first non-empty ArtistNotes value found is kept. Notes on later
                    // matching entries are ignored.
                    if (string.IsNullOrEmpty(ArtistNotes))
                    {
                        ArtistNotes = artistSchedule.ArtistNotes;
                    }
                    // Each matching entry adds its product type name followed by a comma. For
                    // example, two entries whose types are Photo and Video give "Photo,Video,".
                    ProductTypes += FetchProductNameTypes(artistSchedule.ProductTypeID) + ",";
                }
            }

            // Drops the trailing comma, so "Photo,Video," becomes "Photo,Video". This step needs
            // at least one matching schedule entry: with none, the length is zero and Substring is
            // called with a negative length.
            ProductTypes = ProductTypes.Substring(0, ProductTypes.Length - 1);
            Brarolio.Email_Service.EmailService email = new Brarolio.Email_Service.EmailService();
            Brarolio.Email_Service.DTO.EmailDTO emailObj = new Brarolio.Email_Service.DTO.EmailDTO();
            // build the email parameters
            emailObj.Type = "BeforeWorkOrderScheduleEmailArtist";
            Dictionary<string, string> paramdic = new Dictionary<string, string>();

            emailObj.ToList = new List<string> { Convert.ToString(dr["ArtistEmail"]) };
            paramdic.Add("Name", Convert.ToString(dr["ArtistName"]));
            paramdic.Add("Address", Convert.ToString(dr["WorkOrderName"]));
            paramdic.Add("ShootTime", Convert.ToString(dr["ShootTime"]));
            paramdic.Add("SetUpLink", "");
            paramdic.Add("PackageName", PackageName);
            paramdic.Add("ShootType", ProductTypes);
            paramdic.Add("AgentName", AgentName);
            paramdic.Add("AgentPhone", AgentNumber);
            paramdic.Add("Notes",ArtistNotes);
            // ShootDate and ShootTime both take the same ShootTime column value.
            paramdic.Add("ShootDate", Convert.ToString(dr["ShootTime"]));
            paramdic.Add("PropertyAddress", Convert.ToString(dr["WorkOrderName"]));
            // The branches are tested with Contains, in this order. Any timebefore text that
            // contains "90" takes the first branch, even if it also contains "48".
            if (timebefore.Contains("90"))
            {
                paramdic.Add("Message", "Are you ready? Are you on time? Will you make them a happy customer?");
                paramdic.Add("ShootTimeBefore", timebefore);
            }
            else if (timebefore.Contains("48"))
            {
                // selected artists receive the email with a confirm button
                if (new List<string>{ "d95603ae-7ab2-4bc7-8930-03c66f04d86d" ,
                                    "aec33f60-487d-4686-9a60-18ecf26a4299",
                                    "f195cfe3-40d7-41ba-a06b-2afe4266e9bb",
                                    "bf764bb5-38ce-43b7-8f49-49dd2d0bf822",
                                    "77dbdef2-c991-4d06-afb9-5b1e1eed984f",
                                    "4eef0470-0378-4f52-9f46-7d12d617d3bc",
                                    "13d8e633-7113-41ad-81f9-829862fb7732",
                                    "bacf6c6b-c5a8-4323-8376-a7bb5db988a8",
                                    "6ed00840-a7ce-4d84-a701-c09fd131a3ee",
                                    "17b61aff-3b21-4ce8-854c-d51d197095da",
                                    "a4906c37-9ace-4e92-ab67-da517b0722c5",
                }.Contains(ArtistId.ToLower()))
                {
                    string WorkOrderId = Convert.ToString(dr["WorkOrderID"]);
                    string UserId = Convert.ToString(dr["UserID"]);
                    // Listed artists get a different template that includes a RedirectUrl
                    // placeholder.
                    emailObj.Type = "Before48WorkOrderScheduleEmailArtist";
                    string Baseurl = ConfigurationManager.AppSettings["ServiceURL"].ToString();
                    // The link calls ConfirmWorkOrderByEmail on the service base URL from the
                    // ServiceURL app setting, passing the work order as W, the user as U and the
                    // artist as A. If that setting is missing, ToString is called on null and
                    // throws.
                    Baseurl = Baseurl + "/GridService.svc/ConfirmWorkOrderByEmail?W="+ WorkOrderId + "&U="+UserId+"&A="+ ArtistId+ "";
                    paramdic.Add("RedirectUrl", Baseurl);
                }
                // Every artist in the 48 branch gets this message and ShootTimeBefore, whether or
                // not they are on the list above.
                paramdic.Add("Message", "Please make sure arrive on time and smile!");
                paramdic.Add("ShootTimeBefore", timebefore);
            }
            else { 
                paramdic.Add("Message", "Please make sure arrive on time and smile!");
                paramdic.Add("ShootTimeBefore", timebefore);
            }

            emailObj.Parameters = paramdic;
            // send email

            return email.SendEmail(emailObj);
        }

        private void UpdateWorkOrderScheduleMailSent(DataTable sentMails, String timebefore)
        {
            var sqlCommand = new SqlCommand("Proc_WorkOrderSchedule_UpdateMailSentOfWorkOrderSchedule", sqlCon) { CommandType = CommandType.StoredProcedure };

            

            sqlCommand.Parameters.Add(new SqlParameter() { ParameterName = "@MailSentWOList", Value = sentMails });
            sqlCommand.Parameters.Add(new SqlParameter() { ParameterName = "@TimeBefore", Value = timebefore });
            // sqlCon is a shared field. It must be closed before the next call opens it again. The
            // finally block closes it even when the call throws.
            sqlCon.Open();
            try
            {
                sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                sqlCon.Close();
            }
        }

        /// <summary>
        /// Updates a work order's listing status. Success values are set up front, and only an
        /// exception replaces them, with the exception message and Status 0. The finally block
        /// closes the connection even when the exception comes from Open or ExecuteNonQuery.
        /// </summary>
        public CustomResponse<string> SaveListingStatus(string workorderId, string status)
        {

            var customresponse = new CustomResponse<string>();

            var dataTable = new DataTable();
            customresponse.RData = "success";
            customresponse.Status = 1;

            try
            {
                var command = new SqlCommand("Proc_Grid_WorkOrder_UpdateListingStatus", sqlCon) { CommandType = CommandType.StoredProcedure };
                command.Parameters.Add(new SqlParameter() { ParameterName = "@workorderId", Value = workorderId });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@status", Value = status });


                sqlCon.Open();
                command.ExecuteNonQuery();
                // On success the connection is closed here and again in finally. Closing a
                // connection that is already closed has no effect in SqlClient.
                sqlCon.Close();

            }
            catch (Exception ex)
            {
                customresponse.RData = ex.Message;
                customresponse.Status = 0;
                return customresponse;
            }
            finally
            {
                sqlCon.Close();
            }

            return customresponse;

        }

        public CustomResponse<string> WorkOrderScheduleEmailNotification(string type, string AgentUserID, string OperationType, bool EnableNotification)
        {
            var customresponse = new CustomResponse<string>();
            var command = new SqlCommand();
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@userId", Guid.Parse(AgentUserID));
            command.Parameters.AddWithValue("@OperationType", OperationType);
            command.Parameters.AddWithValue("@type", type);
            // The bool is sent as a bit, 1 for true and 0 for false.
            command.Parameters.Add("@EnableNotification", SqlDbType.Bit).Value = EnableNotification ? 1 : 0;
            command.Parameters.Add("@Enable", SqlDbType.Bit);
            command.Parameters["@Enable"].Direction = ParameterDirection.Output;

            try
            {
                sqlCon.Open();
                command.Connection = sqlCon;
                command.CommandText = "dbo.Proc_Grid_WorkOrderEmailNotification";
                var records = command.ExecuteNonQuery();

                // Output parameters are filled only after ExecuteNonQuery returns, so this read
                // must come after the call.
                customresponse.RCode = command.Parameters["@Enable"].Value.ToString();
                customresponse.RData ="success";
            }
            catch (Exception exception)
            {
                //log exception
                LogHelper.LogException(exception);
                throw new CustomApplicationException("SQLException", exception) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                // Runs whenever the connection is not already Closed.
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }

            return customresponse;
        }

        /// <summary>
        /// Finds artists for a schedule window and location by reading up to two result sets. The
        /// first result set gives one ArtistScheduleOutputDTO per row. The second supplies the work
        /// order's product types. A null input runs no query and returns only a message, with Data
        /// left unset.
        /// </summary>
        public WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDateOnline(ArtistScheduleInputDTO inputObj)
        {
            WorkOrderResponse<List<ArtistScheduleOutputDTO>> records = new WorkOrderResponse<List<ArtistScheduleOutputDTO>>();

            Brarolio.Service_DTO.ResponseDTO<DataSet> ResponseObj = new ResponseDTO<DataSet>();

            var artIstsList = new List<ArtistScheduleOutputDTO>();
            if (inputObj != null)
            {
                var command = new SqlCommand("Proc_Grid_WorkOrder_FetchArtistsByScheduleDate_Online", sqlCon);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@startDate", inputObj.StartDate);
                command.Parameters.AddWithValue("@endDate", inputObj.EndDate);
                command.Parameters.AddWithValue("@areaId", inputObj.AreaId);
                command.Parameters.AddWithValue("@productIds", inputObj.ProductIds);
                command.Parameters.AddWithValue("@artistUserId", inputObj.ArtistUserId);
                command.Parameters.AddWithValue("@currentStartDate", inputObj.CurrentStartDate);
                command.Parameters.AddWithValue("@currentEndDate", inputObj.CurrentEndDate);
                command.Parameters.AddWithValue("@artistFirmId", inputObj.ArtistFirmId);

                //added Lat long
                command.Parameters.AddWithValue("@latitude", inputObj.Latitude);
                command.Parameters.AddWithValue("@longitude", inputObj.Longitude);

                // @propertyTitle is added only when it has a value. Otherwise the parameter is
                // left out and the procedure falls back to its own default.
                if (!string.IsNullOrEmpty(inputObj.PropertyTitle))
                {
                    command.Parameters.AddWithValue("@propertyTitle", inputObj.PropertyTitle);
                }
                // The @returnMessage output parameter is declared because the procedure requires
                // it, but its value is never read after Fill.
                command.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                DataSet dataSet = new DataSet();
                DataTable dataTable = new DataTable();
                SqlDataAdapter sqlSeleteCmd = new SqlDataAdapter(command);
                sqlCon.Open();
                // Fill runs inside try/finally so that a query error still closes the shared
                // connection before the exception moves up.
                try
                {
                    sqlSeleteCmd.Fill(dataSet);
                }
                finally
                {
                    sqlCon.Close();
                }
                if (dataSet.Tables.Count > 0)
                {
                    dataTable = dataSet.Tables[0];
                }

                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        ArtistScheduleOutputDTO artistScheduleOutputDTO = new ArtistScheduleOutputDTO();
                        artistScheduleOutputDTO.ArtistId = dataTable.Rows[i]["ArtistId"].ToString();
                        artistScheduleOutputDTO.UserId = dataTable.Rows[i]["UserId"].ToString();
                        artistScheduleOutputDTO.DisplayName = dataTable.Rows[i]["DisplayName"].ToString();
                        artistScheduleOutputDTO.UserPhoto = dataTable.Rows[i]["UserPhoto"].ToString();
                        artistScheduleOutputDTO.ArtistType = dataTable.Rows[i]["ArtistType"].ToString();
                        artistScheduleOutputDTO.Status = dataTable.Rows[i]["status"].ToString();
                        artistScheduleOutputDTO.AddressLine1 = dataTable.Rows[i]["AddressLine1"].ToString();
                        artistScheduleOutputDTO.Description = dataTable.Rows[i]["Description"].ToString();
                        artistScheduleOutputDTO.GeneralDetails = Convert.ToString(dataTable.Rows[i]["GeneralNotes"]);
                        artistScheduleOutputDTO.ArtistWorkOrderSpecialityList = new List<ArtistWorkOrderSpeciality>();
                        // Latitude, Longitude and TravelRadius are copied only when they are not
                        // DBNull. In that case the DTO keeps its default value instead of an empty
                        // string.
                        if (dataTable.Rows[i]["Latitude"] != DBNull.Value)
                        {
                            artistScheduleOutputDTO.Latitude = Convert.ToString(dataTable.Rows[i]["Latitude"]);
                        }
                        if (dataTable.Rows[i]["Longitude"] != DBNull.Value)
                        {
                            artistScheduleOutputDTO.Longitude = Convert.ToString(dataTable.Rows[i]["Longitude"]);
                        }
                        if (dataTable.Rows[i]["TravelRadius"] != DBNull.Value)
                        {
                            artistScheduleOutputDTO.TravelRadius = Convert.ToString(dataTable.Rows[i]["TravelRadius"]);
                        }
                        // ProductXml is expected as ArtistProducts/ArtistProduct elements, each
                        // with productTypeName and productTypeId attributes. An empty value skips
                        // parsing, and the artist keeps an empty speciality list. An ArtistProduct
                        // element that lacks either attribute makes the indexer return null, and
                        // reading Value then throws.
                        if (dataTable.Rows[i]["ProductXml"].ToString() != "")
                        {

                            var xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(dataTable.Rows[i]["ProductXml"].ToString());
                            foreach (XmlNode node in xmlDoc.SelectNodes("ArtistProducts/ArtistProduct"))
                            {
                                ArtistWorkOrderSpeciality speciality = new ArtistWorkOrderSpeciality();
                                speciality.ProductType = node.Attributes["productTypeName"].Value;
                                speciality.ProductTypeId = node.Attributes["productTypeId"].Value;

                                artistScheduleOutputDTO.ArtistWorkOrderSpecialityList.Add(speciality);


                            }

                        }

                        artIstsList.Add(artistScheduleOutputDTO);

                    }

                }
                // Every row of the second result set writes to the first artist only, so when
                // there are several rows the last one wins. When the first table returns no
                // artists, the loop writes nothing.
                if (dataSet.Tables.Count > 1)
                {
                    DataTable dtWorkOrderProducts = new DataTable();
                    dtWorkOrderProducts = dataSet.Tables[1];
                    for (int i = 0; i < dtWorkOrderProducts.Rows.Count; i++)
                    {
                        if (artIstsList.Count > 0)
                        {
                            artIstsList[0].WorkOrderProductTypes = dtWorkOrderProducts.Rows[i]["productTypesForWorkOrder"].ToString();
                        }
                    }
                }
                records.Data = artIstsList;
                records.Message = "Fetched Succesfully";


            }
            else
            {
                records.Message = "Please provide valid data";
            }

            return records;
        }


        /// <summary>
        /// Records one uploaded file and reports the outcome in Status and RData instead of
        /// throwing. The stored file name is FileId plus the extension, for example "abc" and "png"
        /// give "abc.png".
        /// </summary>
        public CustomResponse<string> SaveUploadedFile(UploadFileInfo uploadFileInfo)
        {
            CustomResponse<string> CustomResObj = new CustomResponse<string>();

            var imagesExtensions = new List<string> { "jpg", "jpeg", "png", "bmp", "gif", "tif", "tiff" };
            string thumbName = "";
            string thumbnailURL = "";
            string renamedfileName = uploadFileInfo.FileId + "." + uploadFileInfo.FileExtension;
            // The extension list is lower-case and the match is exact, so "JPG" or ".jpg" does not
            // count as an image. Such files are saved with an empty thumbnail name and URL.
            if (imagesExtensions.Contains(uploadFileInfo.FileExtension))
            {
                thumbName = renamedfileName;
                thumbnailURL = uploadFileInfo.ThumbNailURL;
            }
            else
            {
                thumbName = "";
                thumbnailURL = "";
            }
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter() { ParameterName = "@UploadId",Value= uploadFileInfo.UploadId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ClientId", Value = uploadFileInfo.ClientId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ContextId", Value = uploadFileInfo.ContextId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@UserUniqueId", Value = uploadFileInfo.UserUniqueId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@IpAddress", Value = uploadFileInfo.IpAddress, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ClientFolderId", Value = uploadFileInfo.ClientFolderId, DbType = DbType.String });
                // The temporary folder path is a fixed value, not one taken from uploadFileInfo.
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ClientTempFolderPath", Value = @"C:\UploadsTemp", DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileId", Value = uploadFileInfo.FileId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@OriginalFileName", Value = uploadFileInfo.OriginalFileName, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@RenamedFileName", Value = renamedfileName, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileURL", Value = uploadFileInfo.FileURL, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileShortURL", Value = uploadFileInfo.FileShortURL, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileSize", Value = uploadFileInfo.FileSize, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileType", Value = uploadFileInfo.FileType, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@FileExtension", Value = uploadFileInfo.FileExtension, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@UplaodStatus", Value = uploadFileInfo.UplaodStatus, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ThumbNailURL", Value = thumbnailURL, DbType = DbType.String });
                // UneditedUpload is the only parameter sent as Int32. All the others are sent as
                // strings, including the size and IDs.
                command.Parameters.Add(new SqlParameter() { ParameterName = "@UneditedUpload", Value = uploadFileInfo.UneditedUpload, DbType = DbType.Int32 });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@ThumbNailName", Value = thumbName, DbType = DbType.String });
                 command.CommandText = "Proc_UploadUtility_Insert_New";

                sqlCon.Open();
                command.Connection = sqlCon;
                command.ExecuteNonQuery();
                sqlCon.Close();


                CustomResObj.RData = "Success";
                CustomResObj.Status = 1;
            }
            catch (Exception ex)
            {
                CustomResObj.RData = ex.Message;
                CustomResObj.Status = 0;
                // Logs the file name and upload ID with a timestamp before logging the exception
                // itself. The caller receives the exception message in RData.
                LogHelper.WriteErrorLog(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " : Upload Failed " + uploadFileInfo.OriginalFileName + " UploadId" + uploadFileInfo.UploadId);
                LogHelper.LogException(ex);
            }
            finally
            {
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                }
            }

            return CustomResObj;
        }
        /// <summary>
        /// Stores a password value for the user through Proc_Insert_New_Password, passing pass
        /// exactly as received. Guid.Parse runs inside the try block, so a user ID that is not a
        /// GUID gives Status 0 with the parse error message instead of an exception.
        /// </summary>
        public CustomResponse<string> SaveUserAuthData(string user, string pass)
        {
            CustomResponse<string> CustomResObj = new CustomResponse<string>();

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter() { ParameterName = "@UserId", Value = Guid.Parse(user), DbType = DbType.Guid });
                command.Parameters.Add(new SqlParameter() { ParameterName = "@Password", Value = pass, DbType = DbType.String });


                command.CommandText = "Proc_Insert_New_Password";

                sqlCon.Open();
                command.Connection = sqlCon;
                command.ExecuteNonQuery();
                sqlCon.Close();


                CustomResObj.RData = "Success";
                CustomResObj.Status = 1;
            }
            catch (Exception ex)
            {
                CustomResObj.RData = ex.Message;
                CustomResObj.Status = 0;
            }
            finally
            {
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                }
            }

            return CustomResObj;
        }
        /// <summary>
        /// Emails every uploader of the given files, listing that uploader's file names and using
        /// title as the property address. Rows are grouped by email and display name, so one person
        /// gets a single email that covers all of their files.
        /// </summary>
        public CustomResponse<string> SendEmailToEditorForUneditedPhoto(string title, string fileIds)
        {
            CustomResponse<string> CustomResObj = new CustomResponse<string>();
            Dictionary<string, List<string>> uploaderInfoList = new Dictionary<string, List<string>>();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter() { ParameterName = "@assetIds", Value = fileIds, DbType = DbType.String });
                command.CommandText = "Proc_Grid_Get_Uploader_Info";
                command.Connection = sqlCon;
                
                
                DataSet dataSet = new DataSet();
                SqlDataAdapter sqlSeleteCmd = new SqlDataAdapter(command);
                sqlCon.Open();
                sqlSeleteCmd.Fill(dataSet);
                sqlCon.Close();
                if(dataSet != null && dataSet.Tables != null && dataSet.Tables.Count > 0)
                {
                    for(int i=0; i < dataSet.Tables[0].Rows.Count; i++)
                    {
                        string email = dataSet.Tables[0].Rows[i]["EmailID"].ToString();
                        string displayName = dataSet.Tables[0].Rows[i]["DisplayName"].ToString();
                        if(uploaderInfoList.ContainsKey(email + "_spemail_" + displayName))
                        {
                            uploaderInfoList[email + "_spemail_" + displayName].Add(dataSet.Tables[0].Rows[i]["FileName"].ToString());
                        }
                        else
                        {
                            List<string> filenames = new List<string>();
                            filenames.Add(dataSet.Tables[0].Rows[i]["FileName"].ToString());
                            uploaderInfoList.Add(email + "_spemail_" + displayName,  filenames);
                        }
                    }
                }
                foreach(string uploaderInfo in uploaderInfoList.Keys)
                {
                    try
                    {
                        // The email part is everything before the first "_spemail_" in the key. If
                        // the address itself contained that separator, the split would land in the
                        // wrong place.
                        string email = uploaderInfo.Substring(0, uploaderInfo.IndexOf("_spemail_"));
                        Dictionary<string, string> messageDictionary = new Dictionary<string, string>();
                        string imageFileNames = string.Join(", ", uploaderInfoList[uploaderInfo]);
                        messageDictionary.Add("Images", imageFileNames);
                        messageDictionary.Add("Name", uploaderInfo.Substring(email.Length + 9));
                        messageDictionary.Add("PropertyAddress", title);
                        Brarolio.Email_Service.DTO.EmailDTO emailMessage = new Brarolio.Email_Service.DTO.EmailDTO();
                        emailMessage.Type = "UploadUneditedImages";
                        emailMessage.Parameters = messageDictionary;
                        emailMessage.ToList = new List<string>() { email };
                        Brarolio.Email_Service.EmailService secondaryEmail = new Brarolio.Email_Service.EmailService();
                        // A failed send returns Error at once, so uploaders not yet processed
                        // receive no email. Emails already sent are not undone.
                        try
                        {
                            secondaryEmail.SendEmail(emailMessage);
                        }
                        catch (Exception)
                        {
                            CustomResObj.RData = "Error";
                            CustomResObj.Status = 0;
                            return CustomResObj;
                        }
                    }
                    catch(Exception)
                    {
                        //do nothing continue with other mails
                    }
                }


                // Success is reported only when the loop finishes without an early return.
                CustomResObj.RData = "Success";
                CustomResObj.Status = 1;
            }
            catch (Exception)
            {
                CustomResObj.RData = "Error";
                CustomResObj.Status = 0;
            }
            finally
            {
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                }
            }

            return CustomResObj;
        }

        public CustomResponse<string> BrandedPageSettingsForAgent(string AgentUserID, string OperationType, string SettingsName, bool Enable)
        {
            var customresponse = new CustomResponse<string>();
            var command = new SqlCommand();
            command.CommandType = CommandType.StoredProcedure;

            // An agent ID that is not a GUID throws FormatException here, before the try block, so
            // it is neither logged nor wrapped.
            command.Parameters.AddWithValue("@userId", Guid.Parse(AgentUserID));
            command.Parameters.AddWithValue("@OperationType", OperationType);
            command.Parameters.Add("@EnableSite", SqlDbType.Bit);
            command.Parameters["@EnableSite"].Direction = ParameterDirection.Output;

            if (SettingsName == "OWN_SITE")
            {
                command.CommandText = "dbo.Proc_Grid_Agent_BrandedPageOwnSite";
                command.Parameters.Add("@EnableOwnSite", SqlDbType.Bit).Value = Enable ? 1 : 0;
            }
            else if (SettingsName == "BROKER_SITE")
            {
                command.CommandText = "dbo.Proc_Grid_Agent_BrandedPageBrokerSite";
                command.Parameters.Add("@EnableBrokerSite", SqlDbType.Bit).Value = Enable ? 1 : 0;
            }
            try
            {
                sqlCon.Open();
                command.Connection = sqlCon;
                if (SettingsName == "OWN_SITE")
                {
                    command.ExecuteNonQuery();
                    customresponse.RCode = command.Parameters["@EnableSite"].Value.ToString();
                }
                else if (SettingsName == "BROKER_SITE")
                {
                    command.ExecuteNonQuery();
                    // CommandText is reassigned only after the broker-site procedure has run, and
                    // the command is not executed again, so RCode holds the broker-site call's
                    // output.
                    command.CommandText = "dbo.Proc_Grid_Agent_BrandedPageVideoCounter";
                    customresponse.RCode = command.Parameters["@EnableSite"].Value.ToString();
                }
                customresponse.RData = "success";
            }
            catch (Exception exception)
            {
                //log exception
                LogHelper.LogException(exception);
                // Errors are logged and rethrown as CustomApplicationException, so this method
                // never reports a failure through Status.
                throw new CustomApplicationException("SQLException", exception) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }

            return customresponse;
        }


       


        /// <summary>
        /// Returns one page of customers shared with the given user, reading the first result set
        /// and two output parameters. Each row yields a CustomerDTO holding BeneficiaryUserId and
        /// DisplayName. Any failure, including a user ID that is not a GUID, gives RData null,
        /// Status 0 and RCode "error".
        /// </summary>
        public CustomResponse<List<CustomerDTO>> FetchSharedCustomer(SearchByQueryDTO searchObj)
        {
            CustomResponse<List<CustomerDTO>> customResponse = new CustomResponse<List<CustomerDTO>>();
            List<CustomerDTO> CustomerList = new List<CustomerDTO>();



            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Proc_Fetch_Black_Friday_Shared_Customer";
                // The page size and page number are sent as strings, and these three parameter
                // names are given without the @ prefix that the output parameters use.
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = searchObj.Pagesize,DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter() { ParameterName = "userId", Value = Guid.Parse(searchObj.UserId), DbType = DbType.Guid });
                command.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500);
                command.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                command.Parameters.Add("@statusCode", SqlDbType.Int, 50);
                command.Parameters["@statusCode"].Direction = ParameterDirection.Output;

                command.Connection = sqlCon;
                var dataSet = new DataSet();
                SqlDataAdapter sqlSeleteCmd = new SqlDataAdapter(command);
                sqlCon.Open();
                sqlSeleteCmd.Fill(dataSet);
                sqlCon.Close();
                if (dataSet != null && dataSet.Tables != null &&  dataSet.Tables.Count>0)
                {
                    DataTable userTable = dataSet.Tables[0];

                    for(int i=0;i< userTable.Rows.Count ;i++)
                    {
                        CustomerList.Add(new CustomerDTO { 
                            UserID = userTable.Rows[i]["BeneficiaryUserId"].ToString(),
                            DisplayName = userTable.Rows[i]["DisplayName"].ToString(),
                        });
                    }
                }
                // Status is taken from the procedure's @statusCode output and RCode from
                // @returnMessage. If @statusCode comes back as DBNull, its text is empty,
                // int.Parse throws, and the catch block replaces the whole response with the error
                // values.
                customResponse.Status = int.Parse(command.Parameters["@statusCode"].Value.ToString());
                customResponse.RCode = (command.Parameters["@returnMessage"].Value.ToString());
                customResponse.RData = CustomerList;
            }
            catch (Exception ex)
            {
                customResponse.RData = null;
                customResponse.Status = 0;
                customResponse.RCode = "error";
                LogHelper.LogException(ex);

            }
            finally
            {
                if ((sqlCon != null) && (((sqlCon.State != ConnectionState.Closed) || (sqlCon.State == ConnectionState.Open)) || (sqlCon.State == ConnectionState.Broken)))
                {
                    sqlCon.Close();
                }
            }

            return customResponse;
        }

    }

}
