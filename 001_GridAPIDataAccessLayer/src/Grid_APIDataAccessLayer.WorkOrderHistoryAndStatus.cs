/*
 * Reads and writes work-order history, status notes, upload logs, hero-image text and action items
 * through stored procedures, and sends notification emails after status and action changes. Most
 * methods build a SqlCommand of typed parameters and pass it to commonUtilityDal's FetchData or
 * AddUpdateData, then copy the returned Status and RCode into a CustomResponse; GetHeroImageByWID
 * instead opens the class's sqlCon field and runs its command directly. Every method wraps any
 * exception in a new CustomApplicationException("GenericException") that holds the original as its
 * inner exception, so callers see that one type. Each finally block closes and disposes the shared
 * sqlCon whenever it is not already Closed, so that connection is class state touched by every
 * method. The two email-sending methods write to the database first and only then look up details
 * and send mail, so a mail failure surfaces as an exception after the write has already happened.
 */
using Grid_API.DTO;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region FetchHistory
        /// <summary>
        /// Returns one work order's history entries, one per row of the first result table of
        /// Proc_Grid_WorkOrder_FetchHistory. WorkOrderID must be a GUID string: a null or malformed
        /// value makes Guid.Parse throw before any database call, and that surfaces as
        /// CustomApplicationException. When the procedure returns no table, the list is empty but
        /// Status and RCode are still copied.
        /// </summary>
        public CustomResponse<List<WorkOrderHistory>> FetchWorkOrderHistory(string WorkOrderID)
        {
            CustomResponse<List<WorkOrderHistory>> CustomResponse = new CustomResponse<List<WorkOrderHistory>>();
            DataSet ds = new DataSet();
            List<WorkOrderHistory> WorkOrderHistory = new List<WorkOrderHistory>();
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.CommandType = CommandType.StoredProcedure;
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@WorkorderID",
                    Value = Guid.Parse(WorkOrderID),
                    DbType = System.Data.DbType.Guid
                });

                // The command gets no connection of its own; commonUtilityDal runs it and returns
                // the DataSet in RData together with Status and RCode.
                ResponseDTO<DataSet> dataresp = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_FetchHistory", sqlComm, true, true);

                ds = dataresp.RData;

                // Only the first table is read, and any further tables are ignored.
                if (ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A new DTO is created for each row, and the rows keep the order in which
                        // the procedure returns them.
                        WorkOrderHistory workOrderHistory = new WorkOrderHistory();
                        DataRow dr = dt.Rows[i];
                        // Convert.ToString turns a DBNull column into an empty string, so null
                        // database values reach the DTO as empty text rather than null; a column
                        // name missing from the result set throws instead.
                        workOrderHistory.FirstName = Convert.ToString(dr["FirstName"]);
                        workOrderHistory.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                        workOrderHistory.DisplayName = Convert.ToString(dr["DisplayName"]);
                        workOrderHistory.UserID = Convert.ToString(dr["UserID"]);
                        workOrderHistory.LastName = Convert.ToString(dr["LastName"]);
                        workOrderHistory.WorkOrderID = Convert.ToString(dr["WorkOrderID"]);
                        workOrderHistory.Notes = Convert.ToString(dr["Notes"]);
                        workOrderHistory.Action = Convert.ToString(dr["Action"]);
                        workOrderHistory.UserType = Convert.ToString(dr["UserTypeCode"]);
                        workOrderHistory.HistoryID = Convert.ToString(dr["HistoryID"]);
                        // CreatedOn is copied in the database value's default string form, so its
                        // format follows the current culture of the running process rather than a
                        // fixed pattern.
                        workOrderHistory.CreatedOn = Convert.ToString(dr["CreatedOn"]);
                        workOrderHistory.NotesByUsers = Convert.ToString(dr["NotesByUsers"]);
                        WorkOrderHistory.Add(workOrderHistory);
                    }

                }

                // Status is converted to a string and then parsed with int.Parse, so it must hold
                // an integer; any other value throws FormatException, which is wrapped below.
                CustomResponse.Status = int.Parse(Convert.ToString(dataresp.Status));
                CustomResponse.RCode = Convert.ToString(dataresp.RCode);

            }
            catch (CustomApplicationException exception)
            {
                // The CustomApplicationException handler comes first for that type and wraps it
                // again, so the caller's exception always has IsApplicationError and IsHandled set
                // to false, with the caught exception as InnerException.
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The condition is true for every state except Closed, so an open, connecting,
                    // executing, fetching or broken shared connection is closed and disposed here,
                    // while a closed one is left as it is.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // RData is set after the finally block and is reached only on success; a thrown
            // exception leaves the caller with no response object.
            CustomResponse.RData = WorkOrderHistory;
            return CustomResponse;

        }

        /// <summary>
        /// Saves a note and a new status for a work order, then sends emails whose templates depend
        /// on the status text. When pdfPath is not null, it is attached to the summary email sent
        /// to the work order's own address, and paymentDue decides whether hold and cancel
        /// summaries use the payment templates. The database write happens first, so an email
        /// failure throws after the status is already saved.
        /// </summary>
        public CustomResponse<string> AddNotesAndUpdateStatus(WorkOrderNotes notes, string pdfPath, string paymentDue)
        {
            CustomResponse<string> CustomResponse = new CustomResponse<string>();

            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.CommandType = CommandType.StoredProcedure;
                // All six values, including both ids and the amount, are sent as string parameters
                // and are not parsed here; the Guid.Parse calls in the email step below are where
                // a malformed id first throws.
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@workOrderId",
                    Value = notes.WorkOrderID,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@userId",
                    Value = notes.UserID,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@notes",
                    Value = notes.CSNotes,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@WorkOrderStatus",
                    Value = notes.WorkOrderStatus,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@cancellationTpe",
                    Value = notes.CancellationType,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@cancellationAmount",
                    Value = notes.CancellationAmount,
                    DbType = System.Data.DbType.String
                });
                // AddUpdateData returns an int result, and its RCode is exposed as both RData and
                // RCode of the response.
                ResponseDTO<int> dataresp = commonUtilityDal.AddUpdateData("Proc_Grid_WorkOrder_AddNotesAndUpdateStatus", sqlComm, true, true);

                CustomResponse.Status = int.Parse(Convert.ToString(dataresp.Status));
                CustomResponse.RData = Convert.ToString(dataresp.RCode);
                CustomResponse.RCode = Convert.ToString(dataresp.RCode);
                // The notification step has its own try, but its catch rethrows, so any failure
                // here reaches the caller as an exception even though the note and status are
                // already stored.
                try
                {
                    Brarolio.Email_Service.DTO.EmailDTO Param = new Brarolio.Email_Service.DTO.EmailDTO();
                    Brarolio.Email_Service.EmailService emailService = new Brarolio.Email_Service.EmailService();

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    SqlCommand sqlComm2 = new SqlCommand();
                    sqlComm2.CommandType = CommandType.StoredProcedure;
                    sqlComm2.Parameters.AddWithValue("@workOrderID", Guid.Parse(notes.WorkOrderID));
                    DataTable dt = new DataTable();
                    DataSet ds = new DataSet();
                    // The work order's detail row supplies the main recipient address, display
                    // name, property address and alternate address used by the emails below.
                    ds = commonUtilityDal.FetchData("Proc_WorkOrder_FetchDetailsByID", sqlComm2, true, true).RData;
                    if (ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }
                    // Rows[0] is read without a row-count check, so a work order with no detail
                    // row throws here and the whole call fails after the write.
                    DataRow dr = dt.Rows[0];
                    string artistEmail = dr["EmailID"].ToString();
                    string artistName = dr["DisplayName"].ToString();
                    string location = dr["PropertyAddress"].ToString();
                    string altEmail = dr["AlternateEmailAddress"].ToString();
                    data.Add("PropertyAddress", location);
                    // This command carries the note author's UserID. Only the action branch uses
                    // it; the hold/cancel branch replaces it with a new work-order command.
                    sqlComm2 = new SqlCommand();
                    sqlComm2.CommandType = CommandType.StoredProcedure;
                    sqlComm2.Parameters.AddWithValue("@userID", Guid.Parse(notes.UserID));


                    // The status is matched by lowercase substring, and "action" is tested first,
                    // so a status such as "Action Hold" takes this branch and never reaches the
                    // hold/cancel emails.
                    if (notes.WorkOrderStatus.ToLower().Contains("action"))
                    {

                        dt = new DataTable();
                        ds = new DataSet();
                        // The note author's basic information supplies the Name placeholder, and
                        // again only Rows[0] of the first table is read, with no count check.
                        ds = commonUtilityDal.FetchData("Proc_BOS_User_FetchBasicInformation", sqlComm2, false, false).RData;
                        if (ds.Tables.Count > 0)
                        {
                            dt = ds.Tables[0];
                        }
                        dr = dt.Rows[0];

                        data.Add("Location", location);
                        data.Add("Name", dr["DisplayName"].ToString());
                        data.Add("Notes", notes.CSNotes);
                        data.Add("Date", DateTime.Now.Date.ToShortDateString());

                        // In this branch only Type and Parameters are set on Param, and no
                        // recipient list is assigned.
                        Param.Type = "WorkOrderActionRequired";
                        Param.Parameters = data;
                        emailService.SendEmail(Param);

                    }
                    else if (notes.WorkOrderStatus.ToLower().Contains("hold") || notes.WorkOrderStatus.ToLower().Contains("cancelled"))
                    {
                        // Hold and cancelled statuses send one email per group of artist-detail
                        // rows, plus a single summary email to the work order's own address after
                        // the first row is handled.
                        sqlComm2 = new SqlCommand();
                        sqlComm2.CommandType = CommandType.StoredProcedure;
                        sqlComm2.Parameters.AddWithValue("@workOrderID", Guid.Parse(notes.WorkOrderID));

                        dt = new DataTable();
                        ds = new DataSet();
                        // Grouping below compares each row only with the next one, so two rows for
                        // the same person and slot are merged only when the procedure returns them
                        // next to each other.
                        ds = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_FetchArtistDetails", sqlComm2, true, true).RData;
                        if (ds.Tables.Count > 0)
                        {
                            dt = ds.Tables[0];
                        }
                        // specialities collects the product type names of the current group of
                        // consecutive rows, and it starts as null.
                        String specialities = null;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Every row except the last compares itself with the next row, and the
                            // last row always closes its group and sends an email.
                            if ((dt.Rows.Count - 1) != i)
                            {
                                // The current row's product type is appended to the group's
                                // speciality string, which starts fresh after each group email.
                                // For rows A, A, B the first email sees "A1, A2".
                                specialities = string.IsNullOrEmpty(specialities) ? dt.Rows[i]["ProductTypeName"].ToString() : specialities + ", " + dt.Rows[i]["ProductTypeName"].ToString();
                                // Rows are in one group when DisplayName, StartDate and StartTime
                                // all match, using object Equals on the raw column values. Rows
                                // (X, d1, 9:00, Photo), (X, d1, 9:00, Video), (Y, d1, 9:00, Photo)
                                // give two emails: X with "Photo, Video" and Y with "Photo".
                                if (dt.Rows[i]["DisplayName"].Equals(dt.Rows[i + 1]["DisplayName"]) && dt.Rows[i]["StartDate"].Equals(dt.Rows[i + 1]["StartDate"]) && dt.Rows[i]["StartTime"].Equals(dt.Rows[i + 1]["StartTime"]))
                                {
                                    // For a matching pair of rows, the current product type has
                                    // already been added above, so the group simply continues.
                                }
                                else
                                {
                                    // A fresh dictionary is built for each group email because the
                                    // same Param and its Parameters are reused for every send in
                                    // the loop.
                                    data = new Dictionary<string, string>();
                                    data.Add("Location", location);
                                    data.Add("Specialities", specialities);
                                    data.Add("PropertyAddress", location);
                                    data.Add("Name", dt.Rows[i]["DisplayName"].ToString());
                                    // ShootDate keeps only the text before the first space of the
                                    // StartDate and EndDate values, which drops their time part,
                                    // and joins them with the separate StartTime and EndTime
                                    // columns as "start date start time - end date end time".
                                    data.Add("ShootDate", dt.Rows[i]["StartDate"].ToString().Split(' ')[0] + " " + dt.Rows[i]["StartTime"] + " - " + dt.Rows[i]["EndDate"].ToString().Split(' ')[0] + " " + dt.Rows[i]["EndTime"]);
                                    data.Add("Notes", notes.CSNotes);
                                    Param.Parameters = data;
                                    // Any status containing "hold" uses the on-hold template, and
                                    // every other status that reaches this branch is treated as
                                    // cancelled.
                                    if (notes.WorkOrderStatus.ToLower().Contains("hold"))
                                        Param.Type = "WorkOrderActionOnHold";
                                    else
                                        Param.Type = "WorkOrderCancelled";
                                    // Attachments are cleared before each group email because the
                                    // summary email below may already have attached the invoice to
                                    // the same Param.
                                    Param.AttachmentsObj = null;
                                    Param.ToList = new List<string>() { dt.Rows[i]["EmailID"].ToString() };
                                    Param.CcList = new List<string>() { "cancelonhold@company.example" };
                                    emailService.SendEmail(Param);
                                    // Resetting to empty lets the IsNullOrEmpty check above start
                                    // the next group without a leading separator.
                                    specialities = string.Empty;
                                }
                            }
                            else
                            {
                                // The last row always sends, after adding its product type to
                                // whatever its group collected from the rows before it.
                                data = new Dictionary<string, string>();
                                if (specialities == null)
                                    specialities = dt.Rows[i]["ProductTypeName"].ToString();
                                else
                                    specialities = specialities + ", " + dt.Rows[i]["ProductTypeName"].ToString();


                                data.Add("Location", location);
                                data.Add("Specialities", specialities);
                                data.Add("PropertyAddress", location);
                                data.Add("Name", dt.Rows[i]["DisplayName"].ToString());
                                data.Add("ShootDate", dt.Rows[i]["StartDate"].ToString().Split(' ')[0] +  " " + dt.Rows[i]["StartTime"]  + " - " + dt.Rows[i]["EndDate"].ToString().Split(' ')[0] + " " + dt.Rows[i]["EndTime"]);
                                data.Add("Notes", notes.CSNotes);
                                Param.Parameters = data;
                                if (notes.WorkOrderStatus.ToLower().Contains("hold"))
                                    Param.Type = "WorkOrderActionOnHold";
                                else
                                    Param.Type = "WorkOrderCancelled";
                                Param.AttachmentsObj = null;
                                Param.ToList = new List<string>() { dt.Rows[i]["EmailID"].ToString() };
                                Param.CcList = new List<string>() { "cancelonhold@company.example" };
                                emailService.SendEmail(Param);
                            }
                            // The summary email is sent only once, right after the first row is
                            // handled. It reuses Param, so any field not reset here keeps the
                            // value set by the group email just sent.
                            if (i == 0)
                            {
                                Param.ToList = new List<string>() { artistEmail };
                                // When there is no alternate address, CcList keeps the list
                                // assigned by the group email above.
                                if (!string.IsNullOrEmpty(altEmail))
                                {
                                    Param.CcList = new List<string>() { altEmail };
                                }
                                // A non-null pdfPath is attached under a name built from the
                                // location with commas, dots and spaces removed; a location of "a
                                // b,c.d" gives "Invoice_abcd".
                                if (pdfPath != null)
                                {
                                    FileAttachments fileObj = new FileAttachments();
                                    fileObj.FilePath = pdfPath;
                                    fileObj.FileName = "Invoice_" + location.Replace(",", "").Replace(".", "").Replace(" ", "");
                                    Param.AttachmentsObj = new List<FileAttachments>();
                                    Param.AttachmentsObj.Add(fileObj);
                                    Param.IsAttachment = true;
                                }
                                // paymentDue counts as due unless it is exactly "", "0" or "null".
                                // A null paymentDue matches none of these and so selects the Pay
                                // template, and so does "0.00".
                                if (notes.WorkOrderStatus.ToLower().Contains("hold"))
                                {
                                    if (paymentDue != "" && paymentDue != "0" && paymentDue != "null")
                                    {
                                        Param.Parameters = data;
                                        Param.Type = "WorkOrderActionOnHoldAgentPay";
                                    }
                                    else
                                    {
                                        Param.Type = "WorkOrderActionOnHoldAgent";
                                    }
                                }
                                else
                                {
                                    if (paymentDue != "" && paymentDue != "0" && paymentDue != "null")
                                    {
                                        Param.Parameters = data;
                                        Param.Type = "WorkOrderCancelledAgentPay";
                                    }
                                    else
                                    {
                                        Param.Type = "WorkOrderCancelledAgent";
                                    }
                                }
                                // Unlike the group emails, the summary lists the product types of
                                // all rows, joined with ", " and including duplicates; rows Photo,
                                // Photo, Video give "Photo, Photo, Video".
                                string allSpecialities = null;
                                foreach (DataRow row in dt.Rows)
                                {
                                    if (allSpecialities == null)
                                        allSpecialities = row["ProductTypeName"].ToString();
                                    else
                                        allSpecialities = allSpecialities + ", " + row["ProductTypeName"].ToString();
                                }
                                // A new dictionary replaces the one assigned in the Pay branches
                                // above, so only the entries added from here on reach the summary
                                // template.
                                data = new Dictionary<string, string>();
                                if (Param.Type == "WorkOrderCancelledAgentPay" || Param.Type == "WorkOrderActionOnHoldAgentPay")
                                {
                                    // The payment link is added only for the Pay templates; a
                                    // missing webUrl app setting makes ToString throw here, which
                                    // fails the whole call.
                                    data.Add("PaymentLink", ConfigurationManager.AppSettings["webUrl"].ToString() + "/Payement.aspx?w=" + notes.WorkOrderID);
                                }
                                data.Add("Location", location);
                                data.Add("Specialities", allSpecialities);
                                data.Add("PropertyAddress", location);
                                // Name is the DisplayName from the work order's detail row, while
                                // ShootDate comes from the first artist row.
                                data.Add("Name", artistName);
                                data.Add("ShootDate", dt.Rows[i]["StartDate"].ToString().Split(' ')[0] + " " + dt.Rows[i]["StartTime"] + " - " + dt.Rows[i]["EndDate"].ToString().Split(' ')[0] + " " + dt.Rows[i]["EndTime"]);
                                data.Add("Notes", notes.CSNotes);
                                Param.Parameters = data;
                                emailService.SendEmail(Param);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Failures in the email step are wrapped here and then wrapped again by the
                    // outer CustomApplicationException handler, so the original error sits two
                    // InnerException levels down.
                    throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
                }

            }
            catch (CustomApplicationException exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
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
            return CustomResponse;
        }
        #endregion

        #region WorkOrderUploadLog
        /// <summary>
        /// Records planned and uploaded image and video counts for a work order through
        /// Proc_Grid_WorkOrder_UploadLogAdd. The int counts are given DbType.String, so they are
        /// sent as text parameters. Status in the response is always 0, whatever status the helper
        /// returns; only RCode is taken from the result, and it is used as both RData and RCode.
        /// </summary>
        public CustomResponse<string> WorkOrderUploadLog(string workOrderId, int noOfImages, int noOfVideos, int ImagesUploaded, int VideosUploaded, string userId, string searchType)
        {
            CustomResponse<string> CustomResponse = new CustomResponse<string>();
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                // Unlike the other helper calls in this class, this command is bound to the shared
                // sqlCon before it is passed to AddUpdateData.
                sqlComm.Connection = sqlCon;
                sqlComm.CommandType = CommandType.StoredProcedure;
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@workorderId",
                    Value = workOrderId,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@NoOfImages",
                    Value = noOfImages,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@NoOfVideos",
                    Value = noOfVideos,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@ImagesUploaded",
                    Value = ImagesUploaded,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@VideosUploaded",
                    Value = VideosUploaded,
                    DbType = System.Data.DbType.String
                });
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@userId",
                    Value = userId,
                    DbType = System.Data.DbType.String
                });
                // @searchType is sent only when searchType has text; for null or empty input the
                // parameter is left out, so the procedure must accept the call without it.
                if (!string.IsNullOrEmpty(searchType))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "@searchType",
                        Value = searchType,
                        DbType = System.Data.DbType.String
                    });
                }
                ResponseDTO<int> dataresp = commonUtilityDal.AddUpdateData("Proc_Grid_WorkOrder_UploadLogAdd", sqlComm, true, true);
                
                CustomResponse.Status = 0;
                CustomResponse.RData = Convert.ToString(dataresp.RCode);
                CustomResponse.RCode = Convert.ToString(dataresp.RCode);
                

            }
            catch (CustomApplicationException exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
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
            return CustomResponse;
        }
        #endregion

        #region GetHeroImageByWID
        public string GetHeroImageByWID(string workOrderId)
        {
            string returnMessage = "";
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_WorkOrder_FetchHeroImageURLByWID", sqlCon);
                cmd.Connection = sqlCon;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@workorderId",
                    Value = workOrderId,
                    DbType = System.Data.DbType.String
                });
                // The output parameter is declared as NVarChar of size 500, which limits the
                // length of the value read back.
                cmd.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                // The connection is closed right after execution, and the output value can still
                // be read from the parameter after Close.
                sqlCon.Open();
                cmd.ExecuteNonQuery();
                sqlCon.Close();
                // A NULL output comes back as DBNull, whose ToString is empty, so the method then
                // returns an empty string.
                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();

            }
            catch (CustomApplicationException exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // On success sqlCon is already Closed here, so it is disposed only when an
                    // exception left it open.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return returnMessage;
        }
        #endregion

        #region AddHoeWorkOrderActionItems

        /// <summary>
        /// Add Workorder Action Items
        /// </summary>
        /// <param name="WorkOrderAction"></param>
        /// <returns></returns>
        public CustomResponse<string> AddHoeWorkOrderActionItems(WorkOrderActionRequired WorkOrderAction)
        {
            // Stores a re-shoot or re-edit request for a work order through
            // Proc_Workorder_CaptureActionRequired, then sends emails chosen by its flags.
            // IsReEdit takes precedence over IsReshoot: when both are true only the re-edit email
            // goes out, and when neither is true no email is sent. WorkOrderID and UserID must be
            // GUID strings because they are parsed before the write.
            CustomResponse<string> CustomResponse = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlCon;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@workOrderId",
                    Value = Guid.Parse(WorkOrderAction.WorkOrderID),
                    DbType = System.Data.DbType.Guid
                });

                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@CreatedBy",
                    Value = Guid.Parse(WorkOrderAction.UserID),
                    DbType = System.Data.DbType.Guid
                });
                // The flags are passed as Boolean parameters, while the amounts and the reason
                // texts are passed as strings, so their format is left to the procedure.
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@isReShoot",
                    Value = WorkOrderAction.IsReshoot,
                    DbType = System.Data.DbType.Boolean
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@isReEdit",
                    Value = WorkOrderAction.IsReEdit,
                    DbType = System.Data.DbType.Boolean
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@Reason",
                    Value = WorkOrderAction.Reason,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@OtherReasons",
                    Value = WorkOrderAction.OtherReason,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@EditorShoots",
                    Value = WorkOrderAction.EditorShootTypes,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@artistShoots",
                    Value = WorkOrderAction.ArtistShootTypes,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@isAgentCharged",
                    Value = WorkOrderAction.IsAgentCharged,
                    DbType = System.Data.DbType.Boolean
                });
                // IsArtistCompensationDeducted is the value sent as @isArtistCharged.
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@isArtistCharged",
                    Value = WorkOrderAction.IsArtistCompensationDeducted,
                    DbType = System.Data.DbType.Boolean
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@AmountToBeChargedFromAgent",
                    Value = WorkOrderAction.AmountToBeChargedFromAgent,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@AmountToBeChargedFromArtist",
                    Value = WorkOrderAction.AmountToBeChargedFromArtist,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@ActorBehindAction",
                    Value = WorkOrderAction.ActorBehindAction,
                    DbType = System.Data.DbType.String
                });
                cmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "@isCustomerSupport",
                    Value = WorkOrderAction.IsCustomerSupport,
                    DbType = System.Data.DbType.Boolean
                });
                // The write result is copied into the response before any email work, but an email
                // failure below still throws, so the caller does not receive this response.
                ResponseDTO<int> dataresp = commonUtilityDal.AddUpdateData("Proc_Workorder_CaptureActionRequired", cmd, true, true);
                CustomResponse.Status = int.Parse(Convert.ToString(dataresp.Status));
                CustomResponse.RData = Convert.ToString(dataresp.RCode);
                CustomResponse.RCode = Convert.ToString(dataresp.RCode);

                #region "Email"
                try
                {
                    // This part uses a different email DTO whose ToList is a single string, unlike
                    // the list-based EmailDTO used for the support notification further down.
                    Brarolio_Email.BrarolioExt_EmailDTO Param = new Brarolio_Email.BrarolioExt_EmailDTO();
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    SqlCommand sqlComm2 = new SqlCommand();
                    sqlComm2.CommandType = CommandType.StoredProcedure;
                    sqlComm2.Parameters.AddWithValue("@workOrderID", Guid.Parse(WorkOrderAction.WorkOrderID));
                    DataTable dt = new DataTable();
                    DataSet ds = new DataSet();
                    ds = commonUtilityDal.FetchData("Proc_WorkOrder_FetchDetailsByID", sqlComm2,true,true).RData;
                    if (ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }
                    // As in AddNotesAndUpdateStatus, a missing detail row makes Rows[0] throw
                    // after the action has already been stored.
                    DataRow dr = dt.Rows[0];
                    data.Add("PropertyAddress", dr["PropertyAddress"].ToString());
                    // Notes always carries OtherReason, for both the re-edit and the re-shoot
                    // templates.
                    data.Add("Notes", WorkOrderAction.OtherReason);
                    if (WorkOrderAction.IsReEdit)
                    {
                        // For a re-edit, ActorBehindAction fills both Name and RequestedBy, and no
                        // recipient is set on Param.
                        data.Add("Name", WorkOrderAction.ActorBehindAction);
                        data.Add("Reason", WorkOrderAction.Reason);
                        data.Add("RequestedBy", WorkOrderAction.ActorBehindAction);
                        data.Add("Time", DateTime.Now.Date.ToShortDateString());
                        Param.Type = "WorkOrderActionReEdit";
                        Param.Parameters = data;
                        Brarolio_Email.BrarolioExt_EmailService_Ent emailService = new Brarolio_Email.BrarolioExt_EmailService_Ent();
                        emailService.BrarolioExt_SendEmail(Param);
                    }
                    else if (WorkOrderAction.IsReshoot)
                    {
                        // The shoot date is not known yet, so the template receives fixed HTML
                        // text instead of a date.
                        data.Add("ShootDate", "<i> Will be sent shortly </i>");
                        data.Add("Specialities", WorkOrderAction.ArtistShootTypes);
                        Param.Parameters = data;
                        Brarolio_Email.BrarolioExt_EmailService_Ent emailService = new Brarolio_Email.BrarolioExt_EmailService_Ent();

                        data.Add("Name", dr["DisplayName"].ToString());
                        Param.Type = "WorkOrderActionReShootAgent";
                        // When the agent is charged, the Pay template is used and a payment link
                        // is added, built from the webUrl app setting and the work order id in the
                        // same format as in AddNotesAndUpdateStatus.
                        if (WorkOrderAction.IsAgentCharged)
                        {
                            data.Add("PaymentLink", ConfigurationManager.AppSettings["webUrl"].ToString() + "/Payement.aspx?w=" + WorkOrderAction.WorkOrderID);
                            Param.Type = "WorkOrderActionReShootAgentPay";
                        }

                        Param.Parameters = data;
                        Param.ToList = string.Empty;
                        // The re-shoot email goes to the EmailID of the work order's detail row,
                        // and assigning it replaces the empty string set just above.
                        Param.ToList = dr["EmailID"].ToString();
                        emailService.BrarolioExt_SendEmail(Param);

                        // When a customer-support user id is given, one more notification about
                        // the re-shoot is sent to that user.
                        if (!string.IsNullOrEmpty( WorkOrderAction.CustomerSupportID))
                        {
                            WorkOrderResponse<List<WorkOrderViewDTO>> wordOrderView = new WorkOrderResponse<List<WorkOrderViewDTO>>();
                            // Work order details are fetched with a fixed identifier string and
                            // the "VIEW" mode, and only Data[0].WorkorderInfo.WorkOrderName is
                            // used, as the PropertyAddress placeholder.
                            wordOrderView = FetchWorkOrderDetails(WorkOrderAction.WorkOrderID, "99534B7C-77A8-4756-91A4-26DA89A3F5EF", "VIEW");

                            sqlComm2 = new SqlCommand();
                            sqlComm2.CommandType = CommandType.StoredProcedure;
                            sqlComm2.Parameters.AddWithValue("@userID", Guid.Parse(WorkOrderAction.CustomerSupportID));
                            ResponseDTO<DataSet> rr = commonUtilityDal.FetchData("Proc_BOS_User_FetchBasicInformation", sqlComm2, false, false);
                            Brarolio.Email_Service.DTO.EmailDTO mail = new Brarolio.Email_Service.DTO.EmailDTO();

                            // The support user's name, email and alternate email come from the
                            // first row of the first table, with no count checks.
                            string contactname = rr.RData.Tables[0].Rows[0]["DisplayName"].ToString();
                            string cs_email = rr.RData.Tables[0].Rows[0]["EmailID"].ToString();
                            string altEmail = rr.RData.Tables[0].Rows[0]["AlternateEmailAddress"].ToString();
                            data = new Dictionary<string, string>();

                            data.Add("Name", contactname);
                            data.Add("PropertyAddress", wordOrderView.Data[0].WorkorderInfo.WorkOrderName);
                            data.Add("Specialities", WorkOrderAction.ArtistShootTypes);
                            // Customer is the DisplayName from the work order's detail row, the
                            // same value used as Name in the re-shoot email above.
                            data.Add("Customer", dr["DisplayName"].ToString());

                            Brarolio.Email_Service.EmailService serivce = new Brarolio.Email_Service.EmailService();
                            mail.Parameters = data;
                            mail.ToList = new List<string>() { cs_email };

                            if (!string.IsNullOrEmpty(altEmail))
                            {
                                mail.CcList = new List<string>() { altEmail };
                            }

                            mail.Type = "WorkOrderActionReShootNotification";
                            // Only this send is guarded: a failure is logged through LogHelper and
                            // swallowed, so a failed support notification does not fail the call,
                            // unlike every other failure in this method.
                            try
                            {
                                serivce.SendEmail(mail);

                            }
                            catch (Exception ex)
                            {
                                Brarolio.Helper.LogHelper.LogException(ex);
                            }

                        }
                    }
                }
                catch (Exception exception)
                {
                    // As in AddNotesAndUpdateStatus, email-step failures are wrapped twice before
                    // they reach the caller.
                    throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
                }
                #endregion

            }
            catch (CustomApplicationException exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception) { IsApplicationError = false, IsHandled = false };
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
            return CustomResponse;
        }

        #endregion
    }
}
