/*
 * Runs SQL Server stored procedures for artist payroll, work order colisters and notes, agent
 * branded page settings and user compensation, and maps the results into CustomResponse objects.
 * The payroll report reads two result tables and nests each work order line under the invoice that
 * has the same invoice number. The colister and branded page methods send their values as
 * parameters, and the branded page methods return an output parameter in RCode. The notes and
 * compensation methods build a SqlCommand here and pass it to commonUtilityDal. Most methods share
 * the sqlCon field and close and dispose it in their finally blocks, while the theme method opens
 * its own connection. Failures are rethrown as CustomApplicationException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Brarolio_Email;


using Grid_API.DataAccessLayer;
using Stripe;

#endregion

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// COntains the methods that makes calls to the SQL Database
    /// </summary>
    public partial class Grid_APIDataAccessLayer
    {
        #region Artist Payroll report

        /// <summary>
        /// Fetches the Artist Payroll Report
        /// </summary>
        /// <param name="searchObj">The object of request</param>
        /// <param name="startDate">Start Date</param>
        /// <param name="endDate">End Date</param>
        /// <returns>List of Artist</returns>
        public CustomResponse<ListCustomArtistPayroll> FetchArtistPayrollReport(SearchByQueryDTO searchObj, string startDate, string endDate)
        {
            CustomResponse<ListCustomArtistPayroll> response = new CustomResponse<ListCustomArtistPayroll>();
            DataSet resSet = new DataSet();
            ListCustomArtistPayroll artistEarnings = new ListCustomArtistPayroll();
            // Collects one entry per invoice row. If the procedure returns no tables, this list
            // stays empty and is still returned in RData with Status 0.
            var invoice = new List<CustomArtistPayrollInvoice>();
            try
            {
                // Paging and search type come from the request, and the page values are sent typed
                // as Int16. The date strings are parsed with Convert.ToDateTime while the command
                // is built, so a malformed date throws FormatException inside the try and surfaces
                // as a GenericException.
                var customSearch = new SqlDataAdapter(
                new SqlCommand("Proc_Grid_Reports_FetchArtistCustomPayroll", sqlCon)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                       new SqlParameter() { ParameterName = "pageSize", Value = searchObj.Pagesize,DbType=DbType.Int16 },
                         new SqlParameter() { ParameterName = "pageNumber", Value = searchObj.PageNumber,DbType=DbType.Int16 },
                         new SqlParameter() { ParameterName = "searchType", Value = searchObj.SearchType,DbType=DbType.String },
                         new SqlParameter() { ParameterName = "startDate",  Value = Convert.ToDateTime(startDate) },
                         new SqlParameter() { ParameterName = "endDate",  Value = Convert.ToDateTime(endDate) },
                    }
                });
                //Open DB connection
                sqlCon.Open();

                //Fill the dataset retrived from DB Command
                customSearch.Fill(resSet);
                // Fill leaves a connection open when it was opened beforehand, so it is closed
                // here once the rows are in memory.
                sqlCon.Close();


                if (resSet.Tables.Count > 0)
                {
                    // The procedure is expected to return invoice headers in the first table and
                    // work order lines in the second.
                    DataTable dtIn = resSet.Tables[0]; DataTable dtWork = resSet.Tables[1];

                    for (int i = 0; i < dtIn.Rows.Count; i++)
                    {
                        CustomArtistPayrollInvoice res = new CustomArtistPayrollInvoice();
                        DataRow dr = dtIn.Rows[i];
                        // Convert.ToString turns a DBNull column into an empty string, but
                        // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so the numeric
                        // columns must never be null.
                        res.ArtistID = Convert.ToString(dr["ArtistID"]);
                        res.ArtistName = Convert.ToString(dr["ArtistName"]);
                        res.InvoiceNo = Convert.ToInt32(dr["InvoiceNo"]);
                        res.InvoiceDate = Convert.ToString(dr["InvoiceDate"]);
                        res.StartDateOfShoot = Convert.ToString(dr["StartDateOfShoot"]);
                        res.EndDateOfShoot = Convert.ToString(dr["EndDateOfShoot"]);
                        res.ItemAmount = Convert.ToDecimal(dr["ItemAmount"]);
                        res.MileageAmount = Convert.ToDecimal(dr["MileageAmount"]);
                        res.MiscAmount = Convert.ToDecimal(dr["MiscAmount"]);
                        res.MiscDesc = Convert.ToString(dr["MiscDesc"]);
                        // ArtistFee is derived rather than read from the database. For example,
                        // item 100.00 plus mileage 25.50 plus misc 10.00 gives 135.50.
                        res.ArtistFee = res.ItemAmount + res.MileageAmount + res.MiscAmount;
                        invoice.Add(res);
                    }

                    for (int i = 0; i < dtWork.Rows.Count; i++)
                    {
                        CustomArtistPayrollWO order = new CustomArtistPayrollWO();
                        DataRow dr = dtWork.Rows[i];
                        order.InvoiceNo = Convert.ToInt32(dr["InvoiceNo"]);
                        order.AgentName = Convert.ToString(dr["AgentName"]);
                        order.AmountInvoiced = Convert.ToDecimal(dr["AmountInvoiced"]);
                        order.ArtistBillable = Convert.ToDecimal(dr["ArtistBillable"]);
                        order.WorkOrderID = Convert.ToString(dr["WorkOrderID"]);
                        order.WorkorderIdentity = Convert.ToString(dr["WorkorderIdentity"]);
                        order.ItemDescription = Convert.ToString(dr["ItemDescription"]);
                        order.WorkOrderName = Convert.ToString(dr["WorkOrderName"]);
                        order.WorkOrderPrice = Convert.ToString(dr["WorkOrderPrice"]);
                        // The ShootDate property is filled from the StartDate column.
                        order.ShootDate = Convert.ToString(dr["StartDate"]);
                        // Scans every invoice for each work order, so the cost is invoices times
                        // work orders. A work order whose invoice number is not in the first table
                        // is attached to nothing and drops out of the result. If two invoices
                        // share a number, the same order object is added to both.
                        invoice.ForEach(delegate (CustomArtistPayrollInvoice payrollInvoice)
                        {
                            if (payrollInvoice.InvoiceNo == order.InvoiceNo)
                            {
                                payrollInvoice.ArtistPayrollWOs.Add(order);
                            }
                        });
                    }


                }
                artistEarnings.ArtistPayrollInvoice = invoice;
                response.RData = artistEarnings;
                // Status 0 with RCode "Success" marks a completed fetch, even when no rows came
                // back.
                response.Status = 0;
                response.RCode = Convert.ToString("Success");

            }
            catch (CustomApplicationException ce)
            {
                // Both catch branches wrap the failure under the "GenericException" key with
                // IsApplicationError false, so callers see one exception type whatever the cause.
                throw new CustomApplicationException("GenericException", ce) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception e)
            {
                throw new CustomApplicationException("GenericException", e) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The condition is true for any state other than Closed, so an open or broken
                    // shared connection is closed and disposed before the method returns or
                    // rethrows.
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }

            return response;
        }

        #endregion

        #region colister

        /// <summary>
        /// Updates the colister in Workorder table
        /// </summary>
        /// <param name="workorderId">The workoder Id</param>
        /// <param name="colisterId">the colister Id</param>
        /// <returns>Success message</returns>
        public CustomResponse<string> UpdateColister(string workorderId, string colisterId)
        {
            var response = new CustomResponse<string>();
            var myCommand = new SqlCommand { CommandType = CommandType.StoredProcedure };

            // Guid.Parse runs before the try block, so a null or malformed workorderId throws
            // directly without being logged or wrapped.
            myCommand.Parameters.AddWithValue("@workorderId", Guid.Parse(workorderId));
            // When colisterId is null or empty, no @colisterId parameter is sent at all.
            if (!string.IsNullOrEmpty(colisterId))
            {
                myCommand.Parameters.AddWithValue("@colisterId", Guid.Parse(colisterId));
            }

            try
            {
                // The shared connection is opened before it is assigned to the command. The
                // finally block releases it whether the update succeeds or fails.
                sqlCon.Open();
                myCommand.Connection = sqlCon;
                myCommand.CommandText = "dbo.Proc_Grid_Workorder_UpdateColister";
                myCommand.ExecuteNonQuery();

                // Only RCode "0" and RData "success" are set, so Status keeps its default value.
                response.RCode = "0";
                response.RData = "success";

            }
            catch (Exception ex)
            {
                // Database errors are logged first and then wrapped as "SQLException" with
                // IsApplicationError true, unlike the GenericException wrapping used by the fetch
                // methods.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }

            return response;

        }
        /// <summary>
        /// This procedure is used to save branded page theme.
        /// </summary>
        /// <param name="ThemeColor"></param>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageThemeForAgent(string ThemeColor, string AgentUserID, string OperationType)
        {
             var response = new CustomResponse<string>();
            var myCommand = new SqlCommand { CommandType = CommandType.StoredProcedure };

            // The agent id is parsed before the try block, so a malformed id throws
            // FormatException without being logged.
            myCommand.Parameters.AddWithValue("@userId", Guid.Parse(AgentUserID));
            myCommand.Parameters.AddWithValue("@ThemeColor",ThemeColor);
            myCommand.Parameters.AddWithValue("@OperationType", OperationType);
            // Output parameter of up to 50 characters. It carries back the theme colour that the
            // procedure reports and becomes RCode.
            myCommand.Parameters.Add("@ThemeColorOut", SqlDbType.NVarChar, 50);
            myCommand.Parameters["@ThemeColorOut"].Direction = ParameterDirection.Output;
            // Opens its own connection from the "GridConnection" connection string instead of the
            // shared sqlCon. Only this local connection is closed in finally.
            SqlConnection sqlCon1 = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
            try
            {
                sqlCon1.Open();
                myCommand.Connection = sqlCon1;
                // The command is passed by reference together with two false flags. The returned
                // result is not read, because the outcome comes from the output parameter.
                var result = commonUtilityDal.AddUpdateData("Proc_Grid_Agent_BrandedPageTheme", ref myCommand, false, false);
                // An output value that comes back as DBNull becomes an empty RCode.
                response.RCode = myCommand.Parameters["@ThemeColorOut"].Value.ToString();
                response.RData = "success";

            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon1.Close();

            }

            return response;
        }

        /// <summary>
        /// This procedure is used to save branded page zillow review.
        /// </summary>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <param name="EnableZillowReview"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageZilloReviewForAgent( string AgentUserID, string OperationType,bool EnableZillowReview)
        {
            var response = new CustomResponse<string>();
            var myCommand = new SqlCommand { CommandType = CommandType.StoredProcedure };

            myCommand.Parameters.AddWithValue("@userId", Guid.Parse(AgentUserID));
            myCommand.Parameters.AddWithValue("@OperationType", OperationType);
            // The boolean is sent as a bit: true becomes 1 and false becomes 0.
            myCommand.Parameters.Add("@EnableReview", SqlDbType.Bit).Value = EnableZillowReview ? 1:0; ;
            // Output bit set by the procedure. SqlClient returns a bit as a Boolean, so RCode ends
            // up as "True" or "False", or empty if it is DBNull.
            myCommand.Parameters.Add("@ZillowReview", SqlDbType.Bit);
            myCommand.Parameters["@ZillowReview"].Direction = ParameterDirection.Output;
           
            try
            {
                sqlCon.Open();
                myCommand.Connection = sqlCon;
                myCommand.CommandText = "dbo.Proc_Grid_Agent_BrandedPageZillow";
                myCommand.ExecuteNonQuery();
                response.RCode = myCommand.Parameters["@ZillowReview"].Value.ToString();
                response.RData = "success";

            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }
            return response;

        }
        /// <summary>
        /// This procedure is used to save the video counter for a branded page
        /// </summary>
        /// <param name="AgentUserID"></param>
        /// <param name="OperationType"></param>
        /// <param name="EnableVideoCounter"></param>
        /// <param name="VideoType"></param>
        /// <returns></returns>
        public CustomResponse<string> BrandedPageVideoCounterForAgent(string AgentUserID, string OperationType, bool EnableVideoCounter, string VideoType)
        {
            var response = new CustomResponse<string>();
            var myCommand = new SqlCommand { CommandType = CommandType.StoredProcedure };

            // The agent id is parsed before the try block, so a bad id escapes unlogged. VideoType
            // is passed through as given.
            myCommand.Parameters.AddWithValue("@userId", Guid.Parse(AgentUserID));
            myCommand.Parameters.AddWithValue("@OperationType", OperationType);
            myCommand.Parameters.AddWithValue("@VideoType", VideoType);
            // The flag is sent as a bit, 1 for true and 0 for false. The procedure's @EnableVideo
            // output is read back into RCode as "True", "False" or empty.
            myCommand.Parameters.Add("@EnableVideoCounter", SqlDbType.Bit).Value = EnableVideoCounter ? 1 : 0;
            myCommand.Parameters.Add("@EnableVideo", SqlDbType.Bit);
            myCommand.Parameters["@EnableVideo"].Direction = ParameterDirection.Output;

            try
            {
                sqlCon.Open();
                myCommand.Connection = sqlCon;
                myCommand.CommandText = "dbo.Proc_Grid_Agent_BrandedPageVideoCounter";
                myCommand.ExecuteNonQuery();
                response.RCode = myCommand.Parameters["@EnableVideo"].Value.ToString();
                response.RData = "success";

            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }
            return response;

        }

        #endregion

        #region  Add/Fetch Notes

        /// <summary>
        /// Add workorder notes
        /// </summary>
        /// <remarks>The workorder Id, user Id, editor note,qc note and cs note are mandatory</remarks>
        /// <param name="notes">The object for notes</param>
        /// <returns>Returns success if added</returns>
        public CustomResponse<string> AddWorkorderNotes(WorkOrderNotes notes)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            SqlCommand myCommand = new SqlCommand() { CommandType = CommandType.StoredProcedure };

            // The ids are passed as given, with no Guid parsing. No connection is set on this
            // command, and this method has no finally block, so commonUtilityDal supplies and
            // manages the execution.
            myCommand.Parameters.AddWithValue("@workOrderId", notes.WorkOrderID);
            myCommand.Parameters.AddWithValue("@userId", notes.UserID);
            // Each of the three note kinds is sent only when it is non-empty, so an empty note
            // adds no parameter rather than an empty value.
            if (!string.IsNullOrEmpty(notes.EditorNotes))
            {
                myCommand.Parameters.AddWithValue("@editorNotes", notes.EditorNotes);
            }

            if (!string.IsNullOrEmpty(notes.QCNotes))
            {
                myCommand.Parameters.AddWithValue("@qcNotes", notes.QCNotes);
            }

            if (!string.IsNullOrEmpty(notes.CSNotes))
            {
                myCommand.Parameters.AddWithValue("@csNotes", notes.CSNotes);
            }



            try
            {
                // Executed through commonUtilityDal with both flags true. Any exception from it is
                // logged and rethrown as "SQLException".
                ResponseDTO<Int32> dbResponse = commonUtilityDal.AddUpdateData("Proc_WorkOrder_AddNotes", myCommand, true, true);

                // Status goes through a string into Int16, so it must be numeric text within the
                // Int16 range.
                response.Status = Convert.ToInt16(Convert.ToString(dbResponse.Status));
                response.RCode = Convert.ToString(dbResponse.RCode);
                // RData repeats the database RCode rather than holding a fixed success text.
                response.RData = Convert.ToString(dbResponse.RCode);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }

            return response;

        }

        /// <summary>
        /// Fetches the workorder notes
        /// </summary>
        /// <remarks>The workorder Id is mandatory</remarks>
        /// <param name="workorderId">The workorder Id</param>
        /// <returns>Returns the workorder notes</returns>
        public CustomResponse<List<WorkOrderNotesAndProductQuantity>> FetchWorkorderNotes(string workorderId, int taskId)
        {
            var response = new CustomResponse<List<WorkOrderNotesAndProductQuantity>>();
            var responseData = new DataSet();
            var workOrderNotes = new List<WorkOrderNotesAndProductQuantity>();
            // A single instance holds the whole result, and it becomes the only element of the
            // returned list.
            var notesAndQuantity = new WorkOrderNotesAndProductQuantity();
            var notes = new List<WorkOrderNotes>();
            var specialities = new List<ArtistWorkOrderSpeciality>();
            try
            {
                var myCommand = new SqlCommand() { CommandType = CommandType.StoredProcedure };
                myCommand.Parameters.Add(new SqlParameter() { ParameterName = "@workorderId", Value = workorderId, DbType = DbType.String });
                // The work order id is sent as a string and the task id as Int32. Both go to the
                // procedure through commonUtilityDal.
                myCommand.Parameters.Add(new SqlParameter() { ParameterName = "@taskId", Value = taskId, DbType = DbType.Int32 });


                ResponseDTO<DataSet> dbResponse = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_FetchNotes", myCommand, true, true);
                responseData = dbResponse.RData;

                // With no tables, the method still returns one element whose notes and product
                // lists are empty.
                if (responseData.Tables.Count > 0)
                {
                    DataTable table = responseData.Tables[0];
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        WorkOrderNotes note = new WorkOrderNotes();
                        DataRow dr = table.Rows[i];

                        note.WorkOrderID = Convert.ToString(dr["WorkOrderID"]);
                        note.EditorNotes = Convert.ToString(dr["EditorNotes"]);
                        note.QCNotes = Convert.ToString(dr["QCNotes"]);
                        note.CSNotes = Convert.ToString(dr["CSNotes"]);
                        note.UserID = Convert.ToString(dr["UserID"]);
                        note.GeneralNotes = Convert.ToString(dr["GeneralNotes"]);
                        note.NoteToEditor = Convert.ToString(dr["NoteToEditor"]);
                        note.NoteToArtist = Convert.ToString(dr["NoteToArtist"]);
                        note.ProductTypes = Convert.ToString(dr["ProductTypes"]);
                        note.WorkOrderIdentity = Convert.ToString(dr["WorkOrderIdentity"]);
                        note.AgentName = Convert.ToString(dr["AgentName"]);
                        note.WorkOrderStatus = Convert.ToString(dr["WorkOrderStatus"]);
                        note.TotalSquarefootHouse = Convert.ToString(dr["TotalSquarefootHouse"]);
                        note.TotalSquarefootLand = Convert.ToString(dr["TotalSquarefootLand"]);
                        // Convert.ToBoolean throws on DBNull, so IsLeadGenEnabled must never be
                        // null, unlike the string columns, which become empty.
                        note.IsLeadGenEnabled = Convert.ToBoolean(dr["IsLeadGenEnabled"]);
                        note.AgentWebSite = Convert.ToString(dr["AgentWebSite"]);
                        note.AgentFirstName = Convert.ToString(dr["AgentFirstName"]);
                        note.AgentLastName = Convert.ToString(dr["AgentLastName"]);

                        note.AgentEditPreference = Convert.ToString(dr["AgentEditPreference"]);
                        note.BrokerEditPreference = Convert.ToString(dr["BrokerEditPreference"]);
                        note.AgentEditPreferenceVerified = Convert.ToString(dr["AgentEditPreferenceVerified"]);
                        note.BrokerEditPreferenceVerified = Convert.ToString(dr["BrokerEditPreferenceVerified"]);
                        note.NoteToEditing = Convert.ToString(dr["NoteToEditing"]);

                        // These are written on the shared object for every row, so the last row's
                        // package and product names are the ones that remain.
                        notesAndQuantity.Packagename = Convert.ToString(dr["Packagename"]);
                        notesAndQuantity.Productnames = Convert.ToString(dr["ProductNames"]);
                        notes.Add(note);
                    }


                    // The product quantity table is optional. When it is absent, the product list
                    // is returned empty.
                    if (responseData.Tables.Count > 1)
                    {
                        DataTable speciality = responseData.Tables[1];
                        for (int i = 0; i < speciality.Rows.Count; i++)
                        {
                            ArtistWorkOrderSpeciality productAndQuantity = new ArtistWorkOrderSpeciality();
                            DataRow dr = speciality.Rows[i];
                            productAndQuantity.ProductTypeId = Convert.ToString(dr["ProductTypeId"]);
                            productAndQuantity.ProductQuantity = Convert.ToString(dr["ProductQuantity"]);
                            // Merges rows by ProductTypeId, so each type is stored at most once.
                            // For example, rows (A, 2), (B, 1), (A, 3) give A = 5 and B = 1.
                            var sameProduct = new List<ArtistWorkOrderSpeciality>();
                            sameProduct = specialities.FindAll(x => x.ProductTypeId == productAndQuantity.ProductTypeId);
                            if (sameProduct.Count > 0)
                            {
                                // Quantities are parsed only when two rows share a type, so an
                                // empty or non-numeric quantity throws FormatException only in
                                // that case.
                                int newQuantity = Convert.ToInt32(sameProduct[0].ProductQuantity) + Convert.ToInt32(productAndQuantity.ProductQuantity);
                                // Since a type is stored only once, this loop updates exactly the
                                // entry that was found above.
                                for (int index = 0; index < specialities.Count; index++)
                                {
                                    if (specialities[index].ProductTypeId == productAndQuantity.ProductTypeId)
                                    {
                                        specialities[index].ProductQuantity = Convert.ToString(newQuantity);
                                    }
                                }
                            }
                            else
                            {
                                specialities.Add(productAndQuantity);
                            }

                        }
                    }
                }
                // Sorts by ProductTypeId as a string, so "10" comes before "9".
                notesAndQuantity.ArtistWorkOrderSpeciality = specialities.OrderBy(x => x.ProductTypeId).ToList();
                notesAndQuantity.WorkOrderNotes = notes;
                workOrderNotes.Add(notesAndQuantity);

                // The database status is passed through Convert.ToString and then int.Parse, so it
                // must be an integer.
                response.Status = int.Parse(Convert.ToString(dbResponse.Status));
                response.RCode = Convert.ToString(dbResponse.RCode);

            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception e)
            {
                throw new CustomApplicationException("GenericException", e)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }
            // RData is assigned after the finally block and is reached only when no exception was
            // thrown.
            response.RData = workOrderNotes;
            return response;

        }

        #endregion

        #region Compensation
        /// <summary>
        /// Saves the default compensation for users for all products
        /// </summary>
        /// <remarks>All the parameters are mandatory and must be valid</remarks>
        /// <param name="rpComp">The default Compensations for region Packages (containing userID,userType,CreatedBy as logged in user)</param>
        /// <param name="regionPackageXml">The Compensation with XML</param>
        /// <returns>Status of the updation action</returns>
        public CustomResponse<string> SetDefaultCompensationForUsers(ListRegionPackageCompensation rpComp, string regionPackageXml)
        {
            var response = new CustomResponse<string>();

            try
            {
                SqlCommand myCommand = new SqlCommand();


                // The request is read through its UserDTO view. A non-empty UserID sends the user
                // id and type code and later selects the per-user procedure.
                if (!string.IsNullOrEmpty(((UserDTO)rpComp).UserID))
                {
                    myCommand.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = ((UserDTO)rpComp).UserID, DbType = DbType.String });
                    myCommand.Parameters.Add(new SqlParameter() { ParameterName = "userTypeCode", Value = ((UserDTO)rpComp).UserType, DbType = DbType.String });
                }
                // The command uses the shared sqlCon, which the finally block closes and disposes
                // after commonUtilityDal returns.
                myCommand.Connection = sqlCon;
                myCommand.CommandType = CommandType.StoredProcedure;
                // The region package XML is sent only when non-empty. Otherwise the regionPackages
                // parameter is left out.
                if (!string.IsNullOrEmpty(regionPackageXml))
                {
                    myCommand.Parameters.Add(new SqlParameter() { ParameterName = "regionPackages", Value = regionPackageXml, DbType = DbType.String });
                }
                // CreatedBy, the logged-in user, is sent in every case, whichever procedure runs.
                myCommand.Parameters.Add(new SqlParameter() { ParameterName = "loggedinUserID", Value = ((UserDTO)rpComp).CreatedBy, DbType = DbType.String });
                ResponseDTO<Int32> dbResponse;

                // Chooses the procedure. With no UserID, Proc_Grid_Users_SetDefaultCompensation
                // runs without the user parameters. With UserID "u1",
                // Proc_Grid_Users_SetCompensation runs with userID and userTypeCode.
                if (string.IsNullOrEmpty(((UserDTO)rpComp).UserID))
                {
                    dbResponse = commonUtilityDal.AddUpdateData("Proc_Grid_Users_SetDefaultCompensation", myCommand, true, true);
                }
                else
                {
                    dbResponse = commonUtilityDal.AddUpdateData("Proc_Grid_Users_SetCompensation", myCommand, true, true);
                }



                // Status is parsed from the database status text with int.Parse. RData and RCode
                // both carry the database RCode.
                response.Status = int.Parse(Convert.ToString(dbResponse.Status));
                response.RData = dbResponse.RCode;
                response.RCode = Convert.ToString(dbResponse.RCode);
            }

            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception e)
            {
                throw new CustomApplicationException("GenericException", e)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed ||
                      sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }

            }



            return response;
        }



        #endregion
    }




}
