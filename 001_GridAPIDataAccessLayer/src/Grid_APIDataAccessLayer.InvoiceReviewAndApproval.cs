/*
 * Loads, edits and moves artist invoices through their review states, and builds an invoice status
 * report, by running one SQL Server stored procedure per operation on the class's sqlCon
 * connection. Each method builds a stored-procedure command, opens the connection, runs the
 * command through a SqlDataAdapter fill and closes the connection again. It then either maps the
 * returned result sets into DTOs or reads a string output parameter. The save and reject paths
 * first pass the edited invoice to UpdateInvoiceDetail, and the admin approve, reject and paid
 * paths send an invoice email after their procedure has run. Every method wraps any exception in a
 * CustomApplicationException named GenericException and rethrows it, so a CustomResponse is
 * returned only on success.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Artist Invoice DAL Implementation

        /// <summary>
        /// Builds the full invoice view from one procedure call that returns several result sets,
        /// read by position: table 0 is the artist, 1 the messages, 2 the mileage and 3 the misc
        /// charges, and each table from index 4 on is one work order with its product rows. Artist,
        /// Messages, Mileages and MiscCharges stay null when their table is not returned.
        /// DetailItems is always a list, and it is empty when four or fewer tables come back.
        /// </summary>
        public CustomResponse<InvoiceDetailDTO> FetchInvoiceDetail(string userID, string invoiceNo)
        {
            CustomResponse<InvoiceDetailDTO> response = new CustomResponse<InvoiceDetailDTO>();
            // The response is returned only on the success path, where RCode is overwritten; every
            // failure leaves through the rethrown exception instead.
            response.RCode = "Fail";
            response.RData = new InvoiceDetailDTO();

            try
            {
                // The command runs on the class's sqlCon connection, which the finally block below
                // may close and dispose.
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_FetchInvoiceDetail", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                // userID is sent only when it is non-empty, so a null or empty ID means the
                // procedure is called without that argument.
                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                // invoiceNo is a string bound with DbType.Int32, so it is converted when the
                // command runs. A value that isn't an integer fails at that point and is rethrown
                // as GenericException.
                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                // The connection is closed right after Fill, so on the normal path the finally
                // block finds it Closed and does nothing.
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();


                // Get Artist info
                InvoiceArtistBasicInfoDTO artistInfo = null;
                // Only the first row of table 0 is read. The check is on the table count, not the
                // row count, so a returned artist table with no rows makes Rows[0] throw, and that
                // exception is wrapped like any other.
                if (ds.Tables.Count > 0)
                {
                    artistInfo = new InvoiceArtistBasicInfoDTO();
                    // Convert.ToString turns a DBNull column into an empty string, so null
                    // database values reach the DTOs as "" rather than null. The same holds for
                    // every column mapped below.
                    artistInfo.ArtistName = Convert.ToString(ds.Tables[0].Rows[0]["ArtistName"]);
                    artistInfo.EmailAddress = Convert.ToString(ds.Tables[0].Rows[0]["EmailAddress"]);
                    artistInfo.PhoneNumber = Convert.ToString(ds.Tables[0].Rows[0]["PhoneNumber"]);
                    artistInfo.AddressLine1 = Convert.ToString(ds.Tables[0].Rows[0]["AddressLine1"]);
                    artistInfo.AddressLine2 = Convert.ToString(ds.Tables[0].Rows[0]["AddressLine2"]);
                    artistInfo.City = Convert.ToString(ds.Tables[0].Rows[0]["City"]);
                    artistInfo.State = Convert.ToString(ds.Tables[0].Rows[0]["State"]);
                    artistInfo.Country = Convert.ToString(ds.Tables[0].Rows[0]["Country"]);
                    artistInfo.PostalCode = Convert.ToString(ds.Tables[0].Rows[0]["PostalCode"]);
                }

                // Get message
                List<InvoiceMessageDTO> messages = null;
                // Messages keep the row order of table 1. An empty table gives an empty list,
                // while a missing table leaves Messages null.
                if (ds.Tables.Count > 1)
                {
                    messages = new List<InvoiceMessageDTO>();
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        InvoiceMessageDTO messageInfo = new InvoiceMessageDTO();
                        messageInfo.Sender = Convert.ToString(ds.Tables[1].Rows[i]["Sender"]);
                        messageInfo.SentDate = Convert.ToString(ds.Tables[1].Rows[i]["SentDate"]);
                        messageInfo.Content = Convert.ToString(ds.Tables[1].Rows[i]["Content"]);

                        messages.Add(messageInfo);
                    }
                }

                // Get mileage
                List<InvoiceMileageDTO> mileages = null;
                // Mileage values such as Distance and BillablePrice are passed through as strings,
                // with no numeric parsing or formatting here.
                if (ds.Tables.Count > 2)
                {
                    mileages = new List<InvoiceMileageDTO>();
                    for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                    {
                        InvoiceMileageDTO mileageInfo = new InvoiceMileageDTO();
                        mileageInfo.ShootDate = Convert.ToString(ds.Tables[2].Rows[i]["ShootDate"]);
                        mileageInfo.Distance = Convert.ToString(ds.Tables[2].Rows[i]["Distance"]);
                        mileageInfo.BillablePrice = Convert.ToString(ds.Tables[2].Rows[i]["BillablePrice"]);

                        mileages.Add(mileageInfo);
                    }
                }

                // Get misc charge
                List<InvoiceMiscChargeDTO> miscCharges = null;
                // The misc charge Description is read from the ProductDescription column. The
                // receipt file ID and the image and thumbnail URLs are copied as returned.
                if (ds.Tables.Count > 3)
                {
                    miscCharges = new List<InvoiceMiscChargeDTO>();
                    for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
                    {
                        InvoiceMiscChargeDTO miscChargeInfo = new InvoiceMiscChargeDTO();
                        miscChargeInfo.Description = Convert.ToString(ds.Tables[3].Rows[i]["ProductDescription"]);
                        miscChargeInfo.BillablePrice = Convert.ToString(ds.Tables[3].Rows[i]["BillablePrice"]);
                        miscChargeInfo.ReceiptFileID = Convert.ToString(ds.Tables[3].Rows[i]["ReceiptFileID"]);
                        miscChargeInfo.ReceiptImageUrl = Convert.ToString(ds.Tables[3].Rows[i]["ReceiptImageUrl"]);
                        miscChargeInfo.ReceiptThumbUrl = Convert.ToString(ds.Tables[3].Rows[i]["ReceiptThumbUrl"]);

                        miscCharges.Add(miscChargeInfo);
                    }
                }

                // Get detailed items
                List<InvoiceDetailItemDTO> detailItems = new List<InvoiceDetailItemDTO>();
                // Each table from index 4 on becomes one work order. A table with no rows is
                // skipped, so DetailItems can have fewer entries than there are such tables.
                for (int i = 4; i < ds.Tables.Count; i++)
                {
                    int noOfDetailItems = ds.Tables[i].Rows.Count; if (noOfDetailItems > 0)
                    {
                        // The work order ID and identity are taken from the first row only; the
                        // other rows of the table contribute only products and the fallback start
                        // date.
                        DataRow dr = ds.Tables[i].Rows[0];
                        InvoiceDetailItemDTO invoiceItem = new InvoiceDetailItemDTO();
                        invoiceItem.WorkorderID = Convert.ToString(dr["WorkorderID"]);
                        invoiceItem.WorkorderIdentity = Convert.ToString(dr["WorkorderIdentity"]);

                        // current start date of shoot
                        invoiceItem.StartDateOfShoot = Convert.ToString(dr["StartDateOfShoot"]);

                        // original start date of shoot when the start date is null
                        if (string.IsNullOrEmpty(invoiceItem.StartDateOfShoot))
                        {
                            // When row 0 has no start date, the first row whose Status is not
                            // "Added" supplies it. If every row is "Added", the date stays empty.
                            for (int j = 0; j < noOfDetailItems; j++)
                            {
                                dr = ds.Tables[i].Rows[j];
                                if (Convert.ToString(dr["Status"]) != "Added")
                                {
                                    invoiceItem.StartDateOfShoot = Convert.ToString(dr["StartDateOfShoot"]);
                                    break;
                                }
                            }
                        }

                        // dr is not reset to row 0 here. If the fallback scan ran, dr points at
                        // the row where the scan stopped: the first non-"Added" row, or the last
                        // row if none was found. In that case the end date, address and square
                        // feet come from that row; otherwise they come from row 0.
                        invoiceItem.EndDateOfShoot = Convert.ToString(dr["EndDateOfShoot"]);
                        invoiceItem.PropertyAddress = Convert.ToString(dr["PropertyAddress"]);
                        invoiceItem.SquareFeet = Convert.ToString(dr["SquareFeet"]);

                        // products
                        invoiceItem.Products = new List<InvoiceDetailSubItemDTO>();
                        // Products are built in two passes so that rows with Status "Added" always
                        // come after the others. For rows A (Added), B, C (Added) and D, the list
                        // becomes B, D, A, C.
                        for (int j = 0; j < noOfDetailItems; j++)
                        {
                            dr = ds.Tables[i].Rows[j];
                            if (Convert.ToString(dr["Status"]) != "Added")
                            {
                                InvoiceDetailSubItemDTO productItem = new InvoiceDetailSubItemDTO();
                                productItem.ProductID = Convert.ToString(dr["ProductID"]);
                                productItem.PackageID = Convert.ToString(dr["PackageID"]);
                                productItem.ProductDescription = Convert.ToString(dr["ProductDescription"]);
                                productItem.ShootPrice = Convert.ToString(dr["ShootPrice"]);
                                productItem.BillablePrice = Convert.ToString(dr["BillablePrice"]);
                                productItem.Status = Convert.ToString(dr["Status"]);
                                productItem.Note = Convert.ToString(dr["Note"]);

                                invoiceItem.Products.Add(productItem);
                            }
                        }
                        // added items
                        for (int j = 0; j < noOfDetailItems; j++)
                        {
                            dr = ds.Tables[i].Rows[j];
                            // The second pass takes only the "Added" rows and maps the same fields
                            // as the first pass, keeping their table order.
                            if (Convert.ToString(dr["Status"]) == "Added")
                            {
                                InvoiceDetailSubItemDTO productItem = new InvoiceDetailSubItemDTO();
                                productItem.ProductID = Convert.ToString(dr["ProductID"]);
                                productItem.PackageID = Convert.ToString(dr["PackageID"]);
                                productItem.ProductDescription = Convert.ToString(dr["ProductDescription"]);
                                productItem.ShootPrice = Convert.ToString(dr["ShootPrice"]);
                                productItem.BillablePrice = Convert.ToString(dr["BillablePrice"]);
                                productItem.Status = Convert.ToString(dr["Status"]);
                                productItem.Note = Convert.ToString(dr["Note"]);

                                invoiceItem.Products.Add(productItem);
                            }
                        }

                        // Each work order is added in table order, so DetailItems follows the
                        // order in which the procedure returned the tables.
                        detailItems.Add(invoiceItem);
                    }
                }

                // The result fields are assigned only after every table has been mapped, so an
                // exception during mapping never yields a partly filled invoice.
                response.RCode = "Success";
                response.RData.Artist = artistInfo;
                response.RData.Messages = messages;
                response.RData.Mileages = mileages;
                response.RData.MiscCharges = miscCharges;
                response.RData.DetailItems = detailItems;
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                // Application exceptions and all other exceptions are both rewrapped with
                // IsApplicationError and IsHandled set to false, and the original is kept as the
                // inner exception.
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The condition is true exactly when the connection is not Closed, since Open
                    // and Broken are both states other than Closed. It therefore only closes and
                    // disposes a connection that an exception left open.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Writes the edited invoice through UpdateInvoiceDetail and reports success with a fixed
        /// message; this method runs no procedure of its own.
        /// </summary>
        public CustomResponse<string> SaveInvoiceDetail(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = "Fail";
            response.RData = null;

            try
            {
                UpdateInvoiceDetail(userID, invoiceNo, invoiceDetails);
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            // This is reached only when UpdateInvoiceDetail returned without throwing, because
            // every catch block rethrows.
            response.RCode = "Success";
            response.RData = "Successfully saved";

            return response;
        }

        /// <summary>
        /// Marks the invoice accepted through its procedure and returns the procedure's message
        /// text. Unlike the admin approve, reject and paid actions, it sends no email.
        /// </summary>
        public CustomResponse<string> AcceptInvoice(string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_AcceptInvoice", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                // The procedure reports its outcome in a 100-character NVARCHAR output parameter
                // rather than in a result set.
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                // Output parameter values are available once the command's results have been
                // consumed, which Fill has done. A DBNull value becomes an empty string through
                // ToString.
                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            // RData carries the procedure's message as returned, so the caller must read it to
            // learn the procedure's own outcome. RCode is "Success" whenever no exception
            // occurred.
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        /// <summary>
        /// Saves the edited invoice first and then runs the reject procedure, so the edits are
        /// stored before the rejection. If UpdateInvoiceDetail throws, the reject procedure is not
        /// run.
        /// </summary>
        public CustomResponse<string> RejectInvoice(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = "Fail";
            response.RData = null;

            string returnMessage = null;
            try
            {
                UpdateInvoiceDetail(userID, invoiceNo, invoiceDetails);

                // The reject command reuses sqlCon after UpdateInvoiceDetail has returned.
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_RejectInvoice", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                // The reject reason is optional; an empty or null description is not sent at all.
                if (!string.IsNullOrEmpty(rejectDescription))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "rejectDescription", Value = rejectDescription, DbType = DbType.String }); }


                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                // The message is read only after Fill has completed, as in the other
                // output-parameter methods.
                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }
        
        /// <summary>
        /// Runs the admin approval procedure, then sends the invoice email keyed
        /// "FinanceInvoiceAccepted", and returns the procedure's message.
        /// </summary>
        public CustomResponse<string> ApproveInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_ApproveInvoiceByAdmin", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();

                // The email is sent only after the procedure has succeeded. If sending fails, the
                // caller gets GenericException even though the procedure's change has already been
                // made, because nothing here undoes it.
                SendEmailForArtistInvoice(Convert.ToInt32(invoiceNo), "FinanceInvoiceAccepted");
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        /// <summary>
        /// Follows the same order as the artist reject: UpdateInvoiceDetail first, then the admin
        /// reject procedure, then an email keyed "FinanceInvoiceRejected".
        /// </summary>
        public CustomResponse<string> RejectInvoiceByAdmin(string userID, string invoiceNo, InvoiceDetailDTO invoiceDetails, string rejectDescription)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            response.RCode = "Fail";
            response.RData = null;

            string returnMessage = null;
            try
            {
                UpdateInvoiceDetail(userID, invoiceNo, invoiceDetails);

                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_RejectInvoiceByAdmin", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                // As in RejectInvoice, an empty rejectDescription leaves the argument out of the
                // call.
                if (!string.IsNullOrEmpty(rejectDescription))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "rejectDescription", Value = rejectDescription, DbType = DbType.String }); }


                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();

                // The email comes last, so a failure in the update or the procedure means no
                // rejection email is sent.
                SendEmailForArtistInvoice(Convert.ToInt32(invoiceNo), "FinanceInvoiceRejected");
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        /// <summary>
        /// Marks the invoice paid through the admin procedure and afterwards sends the email keyed
        /// "FinanceInvoicePaid".
        /// </summary>
        public CustomResponse<string> SetPaidInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_SetPaidInvoiceByAdmin", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();

                // invoiceNo is converted to an int for the email call, while the procedure
                // received it as a string bound as Int32.
                SendEmailForArtistInvoice(Convert.ToInt32(invoiceNo), "FinanceInvoicePaid");
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        #endregion

        #region Reports

        /// <summary>
        /// Runs the status report for an optional date range and returns it as JSON text, converted
        /// from the XML that the procedure writes to its output parameter. Unlike the other
        /// methods, this one sends no invoiceNo.
        /// </summary>
        public CustomResponse<string> FetchInvoiceStatus(string userID,SearchByQueryDTO searchObj)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";
            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_FetchInvoiceStatus", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }
                // The start and end dates are passed as strings and only when non-empty, so either
                // bound can be left open. searchObj itself must not be null, or the resulting
                // exception is wrapped as GenericException.
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String }); }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String }); }

                // Unlike the 100-character messages of the other procedures, this output holds up
                // to 1000 characters of XML.
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 1000);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                string result= cmd.Parameters["@returnMessage"].Value.ToString();

                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, LoadXml resolves no external DTDs or entities
                // referenced by the XML.
                doc.XmlResolver = null;
                // An empty or DBNull output becomes an empty string, which LoadXml rejects with an
                // XmlException that is rethrown as GenericException.
                doc.LoadXml(result);
                // SerializeXmlNode keeps the element names as JSON keys; for example,
                // <Status><Open>3</Open></Status> becomes {"Status":{"Open":"3"}}.
                returnMessage = JsonConvert.SerializeXmlNode(doc);
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        /// <summary>
        /// Runs the admin delete procedure and returns its message. No email is sent and no invoice
        /// update is made.
        /// </summary>
        public CustomResponse<string> DeleteInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_DeleteInvoiceByAdmin", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                // Any outcome the procedure reports, such as a refused delete, arrives only in
                // this text, because RCode below is still set to "Success".
                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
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

            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        /// <summary>
        /// Reverses the admin delete through its own procedure, using the same command,
        /// output-parameter and cleanup steps as DeleteInvoiceByAdmin.
        /// </summary>
        public CustomResponse<string> UndeleteInvoiceByAdmin(string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand("Proc_Grid_Artist_UndeleteInvoiceByAdmin", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(userID))
                { cmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String }); }

                cmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.Int32 });
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                da.Fill(ds);
                sqlCon.Close();

                returnMessage = cmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException cEx)
            {
                response.RCode = cEx.Message;
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                response.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // As in every method here, this closes and disposes the connection only if an
                    // exception left it open.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            // Success is set after the finally block, so it is reached only when the procedure
            // call and the read of the output parameter did not throw.
            response.RCode = "Success";
            response.RData = returnMessage;
            response.Status = 0;

            return response;
        }

        #endregion
    }
}
