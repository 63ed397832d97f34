/*
 * Reads and writes artist compensation settings and drives artist invoice creation, sending and
 * listing, each method calling one named stored procedure through the class's shared sqlCon
 * connection. Every method builds a SqlCommand, adds most input parameters only when they are
 * non-empty, fills a DataSet, and then maps rows or output parameters into a CustomResponse. The
 * connection is opened just before Fill and closed right after it, so each call, or each loop
 * iteration, holds it for one round trip. The finally blocks close and dispose it only when an
 * exception left it open. Any exception is rethrown as a CustomApplicationException with the
 * message GenericException, and the send methods run the database step before calling
 * SendEmailForArtistInvoice for each affected invoice.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Brarolio.Service_DTO;
using Brarolio.Helper;
using Grid_API.DTO;
using System.Web;
using System.Data.OleDb;
using System.Web.Configuration;
using Stripe;
using System.Drawing.Imaging;
using System.Web.UI.WebControls;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Artist Compensation
        /// <summary>
        /// Returns one ProductCompensationDTO per row of the procedure's first result table, with
        /// every column copied as text except the two flags. An empty areaID or artistID is left
        /// out of the call entirely rather than sent as an empty string, so the procedure's own
        /// declaration decides its value.
        /// </summary>
        public CustomResponse<List<ProductCompensationDTO>> FetchProductCompensation(string areaID, string artistID) 
        {
            CustomResponse<List<ProductCompensationDTO>> cus = new CustomResponse<List<ProductCompensationDTO>>();
            List<ProductCompensationDTO> temp = new List<ProductCompensationDTO>();

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_FetchProductCompensation", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(areaID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "areaID", Value = areaID, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(artistID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistID", Value = artistID, DbType = DbType.String });
                }
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                // The shared connection is open only for the Fill and is closed again before any
                // row is mapped, so mapping works on the in-memory DataSet.
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();

                // Only the first table is read and any further result sets are ignored. An empty
                // table gives an empty list in RData, not an error.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    ProductCompensationDTO product = new ProductCompensationDTO();
                    // Convert.ToString turns a DBNull column into an empty string, so missing
                    // names or prices arrive as "" rather than null. Price and compensation stay
                    // as text, with no numeric parsing here.
                    product.ProductID = Convert.ToString(dr["ProductID"]);
                    product.ProductName = Convert.ToString(dr["ProductName"]);
                    product.ProductDescription = Convert.ToString(dr["ProductDescription"]);
                    product.ProductTypeID = Convert.ToString(dr["ProductTypeID"]);
                    product.ProductPrice = Convert.ToString(dr["ProductPrice"]);
                    product.DefaultCompensation = Convert.ToString(dr["DefaultCompensation"]);
                    // A NULL IsPercentage is read as false, meaning a fixed amount. A NULL
                    // IsRequired is likewise read as false.
                    if (dr.IsNull("IsPercentage"))
                    {
                        product.IsPercentage = false;
                    }
                    else
                    {
                        product.IsPercentage = Convert.ToBoolean(dr["IsPercentage"]);
                    }
                    product.IsRequired = dr.IsNull("IsRequired") ? false : Convert.ToBoolean(dr["IsRequired"]);
                    temp.Add(product);
                }
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                // Both catch blocks wrap the caught exception as the inner exception of a new
                // CustomApplicationException named GenericException and rethrow it. The method
                // therefore either returns a complete list or throws; it never returns a partial
                // result.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // On the normal path the connection was already closed after Fill, so this
                    // branch runs only when an exception struck between Open and Close. In that
                    // case it closes and disposes the connection.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only without an exception. RData gets the mapped list and RCode is left
            // unset.
            cus.RData = temp;
            return cus;
        }
        
        /// <summary>
        /// Saves compensation for each package in packageComp, together with that package's
        /// products, making one procedure call per package. userID, areaID and artistID are
        /// repeated on every call. No transaction is opened here, so calls that completed before a
        /// failure are not undone by this method when the exception is rethrown.
        /// </summary>
        public CustomResponse<string> SetPackageCompensation(string userID, string areaID, string artistID, List<PackageCompensationDTO> packageComp)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            // valid counts the calls whose @returnMessage output equals exactly "Success". Any
            // other text, including a differently cased word, counts as a failure but does not
            // stop the loop.
            int valid = 0;

            try
            {
                for (int i = 0; i < packageComp.Count; i++)
                {
                    // A fresh command is built for each package so that every call starts with a
                    // clean parameter list, including its own output parameter.
                    SqlCommand sqlCmd = new SqlCommand("Proc_Grid_SetPackageCompensation", sqlCon);
                    sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    if (!string.IsNullOrEmpty(userID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(areaID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "areaID", Value = areaID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(artistID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistID", Value = artistID, DbType = DbType.String });
                    }
                    // PackageID and DefaultCompensation are dropped when empty, while the two
                    // flags below are always sent. A false flag is therefore passed explicitly
                    // rather than left to the procedure.
                    if (!string.IsNullOrEmpty(packageComp[i].PackageID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "PackageID", Value = packageComp[i].PackageID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(packageComp[i].DefaultCompensation))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "DefaultCompensation", Value = packageComp[i].DefaultCompensation, DbType = DbType.String });
                    }
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "IsPercentage", Value = packageComp[i].IsPercentage, DbType = DbType.Boolean });                   
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "IsRequired", Value = packageComp[i].IsRequired, DbType = DbType.Boolean });
                    // Products travel as one XML parameter: a root element holding one
                    // self-closing Product element per product, with ProductID,
                    // DefaultCompensation and IsPercentage as attributes. An empty product list
                    // yields "<root></root>".
                    string xml = "<root>";
                    for (int f = 0; f < packageComp[i].Products.Count; f++)
                    {
                        xml = xml + "<Product ";
                        // SecurityElement.Escape replaces &, <, > and quote characters with
                        // entities, so a value cannot break out of its attribute. For example,
                        // ProductID "A&B" becomes ProductID="A&amp;B".
                        xml = xml + "ProductID=" + '"' + System.Security.SecurityElement.Escape(packageComp[i].Products[f].ProductID) + '"' + " ";
                        xml = xml + "DefaultCompensation=" + '"' + System.Security.SecurityElement.Escape(packageComp[i].Products[f].DefaultCompensation) + '"' + " ";
                        // bool.ToString gives "True" or "False", so the procedure receives those
                        // capitalised words, not 1 or 0. A full element reads <Product
                        // ProductID="7" DefaultCompensation="15" IsPercentage="True" />.
                        xml = xml + "IsPercentage=" + '"' + packageComp[i].Products[f].IsPercentage.ToString() + '"' + " ";
                        xml = xml + "/>";
                    }
                    xml = xml + "</root>";
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "Products", Value = xml, DbType = DbType.Xml });
                    // The output value is capped at 50 characters. It is read back after Fill and
                    // compared with "Success".
                    sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
                    sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    DataSet ds = new DataSet();
                    // The connection is opened and closed once per package. Output parameter
                    // values become readable only after Fill has consumed the procedure's results,
                    // which is why the check follows Fill.
                    sqlCon.Open();
                    sda.Fill(ds);
                    sqlCon.Close();
                    if (sqlCmd.Parameters["@returnMessage"].Value.ToString() == "Success")
                    {
                        valid = valid + 1;
                    }
                }
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            // RCode is "Success" only when at least one package was processed and every call
            // reported Success. With 3 packages and 2 successes, RCode is "Fail" and RData is "2/3
            // OK". An empty list makes no database call and gives "Fail" with "0/0 OK".
            cus.RCode = (valid > 0 && (packageComp.Count == valid)) ? "Success" : "Fail";
            cus.RData = valid + "/" + packageComp.Count + " OK";
            // Status is 0 whether RCode is Success or Fail, so callers must read RCode to tell the
            // two apart.
            cus.Status = 0;
            return cus;
        }

        /// <summary>
        /// Follows the same per-item pattern as SetPackageCompensation, but for single products and
        /// with no XML payload. It makes one call per entry in productComp and counts the calls
        /// that report Success.
        /// </summary>
        public CustomResponse<string> SetProductCompensation(string userID, string areaID, string artistID, List<ProductCompensationDTO> productComp)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            int valid = 0;

            try
            {
                for (int i = 0; i < productComp.Count; i++)
                {
                    SqlCommand sqlCmd = new SqlCommand("Proc_Grid_SetProductCompensation", sqlCon);
                    sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    if (!string.IsNullOrEmpty(userID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(areaID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "areaID", Value = areaID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(artistID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistID", Value = artistID, DbType = DbType.String });
                    }
                    // ProductID and DefaultCompensation are left out when empty. The compensation
                    // value is sent as text, exactly as held in the DTO.
                    if (!string.IsNullOrEmpty(productComp[i].ProductID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "ProductID", Value = productComp[i].ProductID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(productComp[i].DefaultCompensation))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "DefaultCompensation", Value = productComp[i].DefaultCompensation, DbType = DbType.String });
                    }
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "IsPercentage", Value = productComp[i].IsPercentage, DbType = DbType.Boolean });
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "IsRequired", Value = productComp[i].IsRequired, DbType = DbType.Boolean });
                    sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
                    sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    DataSet ds = new DataSet();
                    sqlCon.Open();
                    sda.Fill(ds);
                    sqlCon.Close();
                    // The check uses the same exact "Success" comparison as the package method, so
                    // any other output counts as a failure without stopping the loop.
                    if (sqlCmd.Parameters["@returnMessage"].Value.ToString() == "Success")
                    {
                        valid = valid + 1;
                    }
                }
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            // The same all-or-nothing rule applies: 4 successes out of 4 give "Success" and "4/4
            // OK", while 0 out of 0 gives "Fail" and "0/0 OK".
            cus.RCode = (valid > 0 && (productComp.Count == valid)) ? "Success" : "Fail";
            cus.RData = valid + "/" + productComp.Count + " OK";
            cus.Status = 0;
            return cus;
        }
        #endregion

        #region Artist Invoice

        public CustomResponse<string> CreateInvoices(string userID)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_CreateInvoices", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;              
                if (!string.IsNullOrEmpty(userID))
                {
                    // The user is sent under the parameter name createdBy. When userID is empty,
                    // the parameter is omitted.
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "createdBy", Value = userID, DbType = DbType.String });
                }                
                // This output parameter allows 100 characters, wider than the 50 used by the
                // compensation methods.
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                // Any result sets the procedure returns are filled but never read; only the output
                // parameter is used.
                sda.Fill(ds);
                sqlCon.Close();                
                // A NULL output arrives as DBNull, whose ToString is an empty string, so RData can
                // be "".
                returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            // RCode is "Success" whenever no exception occurred, regardless of the returned
            // message. The message itself must be inspected for the procedure's actual outcome.
            cus.RCode = "Success";
            cus.RData = returnMessage;
            cus.Status = 0;
            return cus;
        }

        /// <summary>
        /// Works like CreateInvoices, but also sends a date range to a different procedure.
        /// startDate and endDate are added on every call, unlike createdBy, and no date parsing or
        /// validation happens here.
        /// </summary>
        public CustomResponse<string> CreateInvoices2(string userID, string startDate, string endDate)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_CreateInvoices2", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "createdBy", Value = userID, DbType = DbType.String });
                }
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();
                returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            cus.RCode = "Success";
            cus.RData = returnMessage;
            cus.Status = 0;
            return cus;
        }

        /// <summary>
        /// Takes the same inputs and produces the same output as CreateInvoices2, but sends them to
        /// a third procedure and allows it a longer run time.
        /// </summary>
        public CustomResponse<string> CreateInvoices3(string userID, string startDate, string endDate)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_CreateInvoices3", sqlCon);
                // CommandTimeout is in seconds, so the procedure gets up to 240 seconds instead of
                // the 30-second default. A timeout raises an exception that is wrapped like any
                // other.
                sqlCmd.CommandTimeout = 240;
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "createdBy", Value = userID, DbType = DbType.String });
                }
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();
                returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            cus.RCode = "Success";
            cus.RData = returnMessage;
            cus.Status = 0;
            return cus;
        }

        /// <summary>
        /// First runs the send procedure with the sending user, then calls
        /// SendEmailForArtistInvoice once for each invoice number in the procedure's first result
        /// table.
        /// </summary>
        public CustomResponse<string> SendInvoices(string userID)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_SendInvoices", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    // The user is passed as sentBy here, not createdBy as in the create methods.
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "sentBy", Value = userID, DbType = DbType.String });
                }
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();
                // The message is read before any email goes out, so RData reflects only the
                // database step.
                returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();

                // The loop runs on the buffered DataSet after the connection has closed. The
                // procedure must return at least one result set, and a table with no rows sends no
                // emails. A failed conversion or email stops the remaining emails and surfaces as
                // the wrapped exception, even though the database step has already run.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Convert.ToInt32 throws on a NULL InvoiceNo, so every returned row needs a
                    // value.
                    int invoiceNo = Convert.ToInt32(ds.Tables[0].Rows[i]["InvoiceNo"]);
                    // Both send methods pass this same key string to SendEmailForArtistInvoice.
                    SendEmailForArtistInvoice(invoiceNo, "ArtistInvoiceSent");
                }
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            cus.RCode = "Success";
            cus.RData = returnMessage;
            cus.Status = 0;
            return cus;
        }

        /// <summary>
        /// The single-invoice form of SendInvoices. The invoice number goes to the procedure as a
        /// string and is then parsed to an int for the email call.
        /// </summary>
        public CustomResponse<string> SendInvoice(string userID, string invoiceNo)
        {
            CustomResponse<string> cus = new CustomResponse<string>();
            string returnMessage = "";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_SendInvoice", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "sentBy", Value = userID, DbType = DbType.String });
                }
                // Unlike sentBy, invoiceNo is always added, even when empty.
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "invoiceNo", Value = invoiceNo, DbType = DbType.String });
                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();
                returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();

                // The number is parsed only after the database call has finished. A non-numeric
                // invoiceNo such as "12A" throws FormatException here after the procedure has
                // already run, and no email is sent.
                int _invoiceNo = Convert.ToInt32(invoiceNo);
                SendEmailForArtistInvoice(_invoiceNo, "ArtistInvoiceSent");
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            cus.RCode = "Success";
            cus.RData = returnMessage;
            cus.Status = 0;
            return cus;
        }


        /// <summary>
        /// Returns one page of invoices plus totals. Rows come from the first result table, while
        /// the count and amount come from two output parameters and are packed into RCode as a
        /// small JSON-shaped string.
        /// </summary>
        public CustomResponse<List<InvoiceDTO>> FetchInvoices(string userID, string statusID, string sortColumn, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<InvoiceDTO>> cus = new CustomResponse<List<InvoiceDTO>>();
            List<InvoiceDTO> temp = new List<InvoiceDTO>();
            string totalNumber = "0";
            string totalAmount = "0";

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Artist_FetchInvoices", sqlCon);
                sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "userID", Value = userID, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(statusID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "statusID", Value = statusID, DbType = DbType.String });
                }               
                if (!string.IsNullOrEmpty(sortColumn))
                {
                    // sortColumn arrives as text but is sent as Int32. A non-numeric value throws
                    // FormatException before the connection opens, so the finally block has
                    // nothing to close.
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "sortColumn", Value = Convert.ToInt32(sortColumn), DbType = DbType.Int32 });
                }
                // Paging values are always read from searchObj, so searchObj must not be null. The
                // date filters below are optional strings that are left out when empty.
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.Int32 });

                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String });
                }
                // The totals come back as an int and a float. Their values become readable only
                // after Fill has consumed the results, so they are read after the row loop.
                sqlCmd.Parameters.Add("@totalNumber", SqlDbType.Int, 8);
                sqlCmd.Parameters["@totalNumber"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@totalAmount", SqlDbType.Float, 8);
                sqlCmd.Parameters["@totalAmount"].Direction = ParameterDirection.Output;
                SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sda.Fill(ds);
                sqlCon.Close();

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    InvoiceDTO invoice = new InvoiceDTO();
                    // InvoiceNo is converted to int and throws on NULL. The other columns go
                    // through Convert.ToString, which turns NULL into "".
                    invoice.InvoiceNo = Convert.ToInt32(dr["InvoiceNo"]);
                    invoice.ArtistID = Convert.ToString(dr["ArtistID"]);
                    invoice.ArtistName = Convert.ToString(dr["ArtistName"]);
                    // ArtistRegion is filled from the ArtistHomeRegion column.
                    invoice.ArtistRegion = Convert.ToString(dr["ArtistHomeRegion"]);
                    invoice.DateFrom = Convert.ToString(dr["DateFrom"]);
                    invoice.DateTo = Convert.ToString(dr["DateTo"]);
                    invoice.SentDate = Convert.ToString(dr["SentDate"]);
                    invoice.Status = Convert.ToString(dr["Status"]);
                    invoice.StatusDate = Convert.ToString(dr["StatusDate"]);
                    invoice.ApprovedBy = Convert.ToString(dr["ApprovedBy"]);
                    // BillableAmount is the sum of the three amount columns, with NULL counted as
                    // zero. For example, ItemAmount 100, MileageAmount NULL and MiscAmount 12.5
                    // give 112.5.
                    invoice.BillableAmount = 0;
                    if (dr["ItemAmount"] != DBNull.Value)
                    {
                        invoice.BillableAmount = invoice.BillableAmount + Convert.ToDouble(dr["ItemAmount"]);
                    }
                    if (dr["MileageAmount"] != DBNull.Value)
                    {
                        invoice.BillableAmount = invoice.BillableAmount + Convert.ToDouble(dr["MileageAmount"]);
                    }
                    if (dr["MiscAmount"] != DBNull.Value)
                    {
                        invoice.BillableAmount = invoice.BillableAmount + Convert.ToDouble(dr["MiscAmount"]);
                    }
                    temp.Add(invoice);
                }

                totalNumber = sqlCmd.Parameters["@totalNumber"].Value.ToString();
                totalAmount = sqlCmd.Parameters["@totalAmount"].Value.ToString();
            }
            catch (CustomApplicationException ex)
            {
                cus.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                cus.RCode = ex.Message;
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
            // The totals are placed in RCode by string concatenation. For example, totalNumber 25
            // and totalAmount 1340.5 give {"totalNumber":25, "totalAmount":1340.5}. Status is not
            // set by this method.
            cus.RCode = "{\"totalNumber\":" + totalNumber + ", \"totalAmount\":" + totalAmount + "}";
            cus.RData = temp;
            return cus;
        }

        #endregion
    }
}
