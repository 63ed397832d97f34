/*
 * Reads and writes an agent-marketing feature's data through stored procedures, and renders HTML
 * flyers to PDF. It loads an agent's profile with an ordered listing set, flyer templates and a
 * paged lead report with analytics. It also saves lead-capture settings and nicknames, and records
 * page visitors, emailing the agent when the database asks for it. Each query method opens the
 * shared connection, fills a DataSet, closes it, and only then reads output parameters, which are
 * populated once the command has run. Results come back in a CustomResponse whose RCode and RData
 * carry status and payload. Any failure is rethrown as a CustomApplicationException named
 * GenericException instead of being returned.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Grid_API.DTO;
using Brarolio.Service_DTO;
using Brarolio.Helper;

using System.Net.Mail;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Web.Script.Serialization;
using SelectPdf;	
using Brarolio.Email_Service.DTO;
using Brarolio.Email_Service;

#endregion

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Shared by every query method here: each opens it just before Fill and closes it right
        /// after. Calls on one instance must not overlap, because opening an already open
        /// SqlConnection throws.
        /// </summary>
        readonly SqlConnection sqlCon;

        /// <summary>
        /// Returns the agent profile from output parameters plus the visible-ordered listings from
        /// the first result set. RCode stays "Fail" with null RData when the procedure returns no
        /// user ID.
        /// </summary>
        public CustomResponse<PreferredAgentInfo> FetchPreferredAgentInfo(string clientID, string paID)
        {
            CustomResponse<PreferredAgentInfo> returnData = new CustomResponse<PreferredAgentInfo>();
            // Starts as a failure, so a lookup that finds no user returns "Fail" without throwing.
            returnData.RCode = "Fail";
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchInfo", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = clientID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "paID", Value = paID, DbType = DbType.String });

                // Output parameters are matched to the procedure by name, and the sizes cap how
                // much text comes back. For example, an agent name longer than 100 characters
                // arrives truncated.
                sqlCmd.Parameters.Add("@userID", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@userID"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@agentID", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@agentID"].Direction = ParameterDirection.Output;

                sqlCmd.Parameters.Add("@agentName", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@agentName"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@agentPhoneNumber", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@agentPhoneNumber"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@agentEmailAddress", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@agentEmailAddress"].Direction = ParameterDirection.Output;

                sqlCmd.Parameters.Add("@agentPhotoUrl", SqlDbType.NVarChar, 500);
                sqlCmd.Parameters["@agentPhotoUrl"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@agentTitle", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@agentTitle"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@preferredAgentType", SqlDbType.Int);
                sqlCmd.Parameters["@preferredAgentType"].Direction = ParameterDirection.Output;

                sqlCmd.Parameters.Add("@brokerageFirmName", SqlDbType.NVarChar, 200);
                sqlCmd.Parameters["@brokerageFirmName"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@brokerageFirmLogo", SqlDbType.NVarChar, 500);
                sqlCmd.Parameters["@brokerageFirmLogo"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@brandedThemeColor", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@brandedThemeColor"].Direction = ParameterDirection.Output;

                SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCmd);
                DataSet dataset = new DataSet();

                // Output parameter values are only available after Fill has executed the command,
                // so they are read after this block.
                sqlCon.Open();
                dataAdapter.Fill(dataset);
                sqlCon.Close();

                // A NULL output becomes DBNull, whose ToString is "", so an empty user ID here
                // means the procedure matched no agent.
                string userID = sqlCmd.Parameters["@userID"].Value.ToString();
                if (!string.IsNullOrEmpty(userID))
                {
                    PreferredAgentInfo obj = new PreferredAgentInfo();
                    obj.userID = userID;
                    obj.agentID = sqlCmd.Parameters["@agentID"].Value.ToString();
                    obj.agentName = sqlCmd.Parameters["@agentName"].Value.ToString();
                    obj.agentPhoneNumber = sqlCmd.Parameters["@agentPhoneNumber"].Value.ToString();
                    obj.agentEmailAddress = sqlCmd.Parameters["@agentEmailAddress"].Value.ToString();
                    obj.agentPhotoUrl = sqlCmd.Parameters["@agentPhotoUrl"].Value.ToString();
                    obj.agentTitle = sqlCmd.Parameters["@agentTitle"].Value.ToString();
                    // The procedure returns an int, but the DTO holds it as text, e.g. 2 becomes
                    // "2"; a NULL becomes "".
                    obj.preferredAgentType = sqlCmd.Parameters["@preferredAgentType"].Value.ToString();
                    obj.brokerageFirmName = sqlCmd.Parameters["@brokerageFirmName"].Value.ToString();
                    obj.brokerageFirmLogo = sqlCmd.Parameters["@brokerageFirmLogo"].Value.ToString();
                    obj.brandedThemeColor = sqlCmd.Parameters["@brandedThemeColor"].Value.ToString();
                    obj.listings = new List<PreferredAgentListing>();

                    // The procedure may return the profile through output parameters alone,
                    // leaving the listings list empty.
                    if (dataset.Tables.Count > 0)
                    {
                        List<PreferredAgentListing> noIndexlistings = new List<PreferredAgentListing>();
                        List<PreferredAgentListing> hasIndexlistings = new List<PreferredAgentListing>();
                        for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                        {
                            DataRow dr = dataset.Tables[0].Rows[i];
                            PreferredAgentListing item = new PreferredAgentListing();
                            item.workorderID = dr["WorkorderID"].ToString();
                            item.workorderName = dr["WorkorderName"].ToString();
                            item.workorderIdentity = dr["WorkorderIdentity"].ToString();
                            item.workorderStatus = dr["WorkorderStatus"].ToString();
                            item.folderID = dr["FolderID"].ToString();
                            item.heroImageUrl = dr["HeroImageUrl"].ToString();
                            item.propertyName = dr["PropertyName"].ToString();
                            item.propertyPrice = dr["PropertyPrice"].ToString();
                            item.propertyStatus = dr["PropertyStatus"].ToString();

                            item.agentUserID = userID;

                            // A listing with no stored visibility is treated as visible.
                            if (dr.IsNull("Visible"))
                            {
                                item.visible = true;
                            }
                            else
                            {
                                item.visible = Convert.ToBoolean(dr["Visible"]);
                            }

                            // Rows without a stored position go to one list and rows with a
                            // position to another. The loop below merges them into a dense 1..n
                            // order.
                            if (dr.IsNull("VisibleIndex"))
                            {
                                item.visibleIndex = 0;
                                noIndexlistings.Add(item);
                            }
                            else
                            {
                                item.visibleIndex = Convert.ToInt32(dr["VisibleIndex"]);
                                hasIndexlistings.Add(item);
                            }
                        }

                        // The merge fills positions 1..total, one listing per position. For
                        // example, indexed rows at 2 and 5 plus unindexed A and B give A=1, the
                        // row at 2 stays 2, B=3, and the row at 5 is renumbered to 4.
                        int noIndexlength = noIndexlistings.Count();
                        int hasIndexlength = hasIndexlistings.Count();
                        int totallength = noIndexlength + hasIndexlength;
                        int j = 0;
                        int k = 0;
                        // Each pass adds exactly one listing, because at least one list still has
                        // items while i <= total. Every row therefore appears once.
                        for (int i = 1; i <= totallength; i++)
                        {
                            // Only the next indexed row is compared, so indexed rows must arrive
                            // in ascending VisibleIndex order. A row whose index is already
                            // passed, such as a duplicate, falls through and is renumbered later.
                            if ((k < hasIndexlength) && (hasIndexlistings[k].visibleIndex == i))
                            {
                                obj.listings.Add(hasIndexlistings[k++]);
                            }
                            else if (j < noIndexlength)
                            {
                                // Unindexed rows fill the gaps and are given the position they
                                // land on, so the caller sees a concrete index rather than 0.
                                noIndexlistings[j].visibleIndex = i;
                                obj.listings.Add(noIndexlistings[j++]);
                            }
                            else if (k < hasIndexlength)
                            {
                                hasIndexlistings[k].visibleIndex = i;
                                obj.listings.Add(hasIndexlistings[k++]);
                            }
                        }
                    }

                    // Success is set only inside the found-user branch; every other path keeps the
                    // initial "Fail".
                    returnData.RData = obj;
                    returnData.RCode = "Success";
                }
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // The condition reduces to State != Closed. On the normal path the connection is
                // already closed, so Close and Dispose run only when an exception left it open.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Returns every flyer template row as a DTO list, with RData null when the procedure
        /// returns no result set.
        /// </summary>
        public CustomResponse<List<PreferredAgentDigitalFlyer>> FetchDigitalFlyers()
        {
            CustomResponse<List<PreferredAgentDigitalFlyer>> returnData = new CustomResponse<List<PreferredAgentDigitalFlyer>>();
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_DigitalFlyers", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCmd);
                DataSet dataset = new DataSet();

                sqlCon.Open();
                dataAdapter.Fill(dataset);
                sqlCon.Close();

                // Stays null rather than empty when no table comes back, so callers must check for
                // null. An empty table still yields an empty list.
                List<PreferredAgentDigitalFlyer> users = null;
                if (dataset.Tables.Count > 0)
                {
                    users = new List<PreferredAgentDigitalFlyer>();
                    for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = dataset.Tables[0].Rows[i];
                        PreferredAgentDigitalFlyer user = new PreferredAgentDigitalFlyer();
                        user.flyerID = dr["FlyerID"].ToString();
                        user.image = dr["Image"].ToString();
                        user.numOfImages = dr["NumOfImages"].ToString();
                        user.flyerTemplate1 = dr["FlyerTemplate1"].ToString();
                        user.flyerTemplate2 = dr["FlyerTemplate2"].ToString();
                        // DPI is the only numeric column; a NULL value makes Convert.ToInt32
                        // throw, which surfaces as the wrapped GenericException.
                        user.dpi = Convert.ToInt32(dr["DPI"]);
                        user.pixels = dr["Pixels"].ToString();
                        users.Add(user);
                    }
                }

                returnData.RData = users;
                returnData.RCode = "Success";
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Renders caller-supplied HTML to a Letter-size PDF in the application's PDFs folder and
        /// returns its file name. When QR content is given, it first swaps a {qrcode} placeholder
        /// for the URL of a generated QR image.
        /// </summary>
        public CustomResponse<string> ExportDigitalFlyerPDF(string html, string qrcodeContent)
        {
            CustomResponse<string> returnData = new CustomResponse<string>();
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                // Builds a timestamp name: date digits followed by the time with colons stripped,
                // e.g. pattern yyyyMMddHHmmss.fff. The QR image and the PDF share it, and names
                // collide only within the same millisecond.
                string pdfName = DateTime.Now.ToString("yyyyMMdd") + System.DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.CurrentCulture).Replace(":", "");

                string qrcodepath = null;
                // html.Contains is evaluated only when qrcodeContent is non-empty. No image is
                // made if the template has no placeholder to receive it.
                if (!string.IsNullOrEmpty(qrcodeContent) && html.Contains("{qrcode}"))
                {
                    string image = "qrcode_" + pdfName + ".jpg";
                    qrcodepath = AppDomain.CurrentDomain.BaseDirectory + "PDFs\\" + image;

                    // Writes a 500x500 QR code with no quiet margin, encoding the content as UTF-8
                    // without an ECI header.
                    ZXing.QrCode.QrCodeEncodingOptions options = new ZXing.QrCode.QrCodeEncodingOptions { DisableECI = true, CharacterSet = "UTF-8", Width = 500, Height = 500, Margin = 0 };
                    var writer = new ZXing.BarcodeWriter();
                    writer.Format = ZXing.BarcodeFormat.QR_CODE;
                    writer.Options = options;
                    var result = new Bitmap(writer.Write(qrcodeContent));
                    result.Save(qrcodepath, System.Drawing.Imaging.ImageFormat.Jpeg);

                    // The placeholder gets a public URL under the ServiceURL app setting rather
                    // than a file path, so the HTML renderer loads the image over HTTP from the
                    // PDFs folder.
                    string qrcodeurl = ConfigurationManager.AppSettings["ServiceURL"].ToString() + "/PDFs/" + image;
                    html = html.Replace("{qrcode}", qrcodeurl);
                }

                // With an empty base URL, relative references in the HTML have nothing to resolve
                // against. Images and styles, like the QR code above, need absolute URLs.
                string baseurl = "";
                HtmlToPdf converter = new HtmlToPdf();
                converter.Options.PdfPageSize = PdfPageSize.Letter;
                converter.Options.PdfPageOrientation = PdfPageOrientation.Portrait;
                // 612x792 matches Letter size in points (8.5x11 inches at 72 per inch), so the
                // page lays out at the printed size before auto-fit scaling.
                converter.Options.WebPageWidth = 612;
                converter.Options.WebPageHeight = 792;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.AutoFitHeight = HtmlToPdfPageFitMode.AutoFit;
                // SelectPdf measures this in seconds, giving slow remote images up to three
                // minutes to load before conversion continues.
                converter.Options.MaxPageLoadTime = 180;

                string pdf = "digitalflyer_" + pdfName + ".pdf";
                PdfDocument doc = converter.ConvertHtmlString(html, baseurl);
                var pdfurl = AppDomain.CurrentDomain.BaseDirectory + "PDFs\\" + pdf;
                doc.Save(pdfurl);
                doc.Close();

                // The QR image is needed only while rendering, so it is removed once the PDF has
                // been saved. If conversion throws, this is skipped and the image stays on disk.
                if (!string.IsNullOrEmpty(qrcodepath))
                {
                    File.Delete(qrcodepath);
                }

                // Only the file name is returned, not the full path; callers build the download
                // URL under the PDFs folder themselves.
                returnData.RData = pdf;
                returnData.RCode = "Success";
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Stores the four lightbox lead-capture flags for a user through the procedure.
        /// </summary>
        public CustomResponse<string> SaveLightBoxLeadSetting(string userID, Boolean brandedWebPage, Boolean preferredAgentPage, Boolean isForced, Boolean leadNotification)
        {
            CustomResponse<string> returnData = new CustomResponse<string>();
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_SaveLightBoxLeadSetting", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "LightBoxBrandedWebPage", Value = brandedWebPage, DbType = DbType.Boolean });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "LightBoxPreferredAgentPage", Value = preferredAgentPage, DbType = DbType.Boolean });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "LightBoxForce", Value = isForced, DbType = DbType.Boolean });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "LightBoxLeadNotification", Value = leadNotification, DbType = DbType.Boolean });

                SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCmd);
                DataSet dataset = new DataSet();

                sqlCon.Open();
                dataAdapter.Fill(dataset);
                sqlCon.Close();

                // Reports success whenever the procedure runs without error; nothing returned by
                // the procedure is inspected.
                returnData.RData = "Success";
                returnData.RCode = "Success";
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Records a visitor against a user, a work order or both. When the procedure reports
        /// success and has notifications enabled, it emails the agent a lead notice containing the
        /// visitor's contact details.
        /// </summary>
        public CustomResponse<string> AddWebPageVisitor(string userID, string workorderID, string emailAddress, string phoneNumber)
        {
            CustomResponse<string> returnData = new CustomResponse<string>();
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                // At least one target is required; with neither, the method returns "Fail" without
                // touching the database.
                if (string.IsNullOrEmpty(userID) && string.IsNullOrEmpty(workorderID))
                {
                    returnData.RCode = "Fail";
                }
                else
                {
                    SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_AddWebPageVisitor", sqlCon);
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    // Empty inputs are left off entirely instead of sent as NULL, so the procedure
                    // receives no value for them.
                    if (!string.IsNullOrEmpty(userID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(workorderID))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "WorkorderID", Value = workorderID, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(emailAddress))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "EmailAddress", Value = emailAddress, DbType = DbType.String });
                    }
                    if (!string.IsNullOrEmpty(phoneNumber))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PhoneNumber", Value = phoneNumber, DbType = DbType.String });
                    }

                    // These outputs carry the notification flag, the agent's name and email, and
                    // the property address that the email is built from.
                    sqlCmd.Parameters.Add("@LeadNotification", SqlDbType.Bit);
                    sqlCmd.Parameters["@LeadNotification"].Direction = ParameterDirection.Output;
                    sqlCmd.Parameters.Add("@firstName", SqlDbType.NVarChar, 100);
                    sqlCmd.Parameters["@firstName"].Direction = ParameterDirection.Output;
                    sqlCmd.Parameters.Add("@lastName", SqlDbType.NVarChar, 100);
                    sqlCmd.Parameters["@lastName"].Direction = ParameterDirection.Output;
                    sqlCmd.Parameters.Add("@userEmailAddress", SqlDbType.NVarChar, 200);
                    sqlCmd.Parameters["@userEmailAddress"].Direction = ParameterDirection.Output;
                    sqlCmd.Parameters.Add("@propertyAddress", SqlDbType.NVarChar, 500);
                    sqlCmd.Parameters["@propertyAddress"].Direction = ParameterDirection.Output;
                    sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
                    sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                    SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCmd);
                    DataSet dataset = new DataSet();

                    sqlCon.Open();
                    dataAdapter.Fill(dataset);
                    sqlCon.Close();

                    // RCode is "Success" whenever the procedure ran, while RData carries its own
                    // verdict. Callers must check RData to learn whether the visit was accepted.
                    string returnMessage = sqlCmd.Parameters["@returnMessage"].Value.ToString();
                    returnData.RData = returnMessage;
                    returnData.RCode = "Success";

                    // The flag is converted only when the message is "Success", thanks to
                    // short-circuiting. A NULL flag in that case would make Convert.ToBoolean
                    // throw.
                    if (returnData.RData == "Success" && Convert.ToBoolean(sqlCmd.Parameters["@LeadNotification"].Value))
                    {
                        string firstName = sqlCmd.Parameters["@firstName"].Value.ToString();
                        string lastName = sqlCmd.Parameters["@lastName"].Value.ToString();
                        string userEmailAddress = sqlCmd.Parameters["@userEmailAddress"].Value.ToString();
                        string propertyAddress = sqlCmd.Parameters["@propertyAddress"].Value.ToString();
                        string loginUrl = ConfigurationManager.AppSettings["webUrl"].ToString();

                        // With no property address, the email says the lead came from the
                        // Preferred Agent Page. Otherwise it points to the address paragraph added
                        // below.
                        string whereFrom = "the Preferred Agent Page";
                        string addressContent = "<p></p>";
                        if (!string.IsNullOrEmpty(propertyAddress))
                        {
                            whereFrom = "the below address";
                            // Visitor-supplied and database text is HTML-encoded because it is
                            // inserted into HTML paragraphs for the email body.
                            addressContent = "<p>Property Address: " + System.Net.WebUtility.HtmlEncode(propertyAddress) + "</p>";
                        }

                        // Missing contact fields become empty markup rather than being omitted, so
                        // every template parameter always has a value.
                        string emailContent = "<p><strong></strong></p>";
                        if (!string.IsNullOrEmpty(emailAddress))
                        {
                            emailContent = "<p><strong>Lead E-mail: " + System.Net.WebUtility.HtmlEncode(emailAddress) + "</strong></p>";
                        }

                        string phoneContent = "<p><strong></strong></p>";
                        if (!string.IsNullOrEmpty(phoneNumber))
                        {
                            phoneContent = "<p><strong>Lead Phone Number: " + System.Net.WebUtility.HtmlEncode(phoneNumber) + "</strong></p>";
                        }

                        // These keys are the placeholder names the LeadEmailNotification template
                        // is filled from. Dictionary.Add throws on a duplicate key.
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("LoginUrl", loginUrl);
                        parameters.Add("FirstName", firstName);
                        parameters.Add("LastName", lastName);
                        parameters.Add("WhereFrom", whereFrom);
                        parameters.Add("PropertyAddress", addressContent);
                        parameters.Add("EmailAddress", emailContent);
                        parameters.Add("PhoneNumber", phoneContent);

                        EmailDTO emailDto = new EmailDTO();
                        emailDto.Type = "LeadEmailNotification";
                        // The notice goes to the agent address returned by the procedure, not to
                        // the visitor.
                        emailDto.ToList = new List<string> { userEmailAddress };
                        emailDto.Parameters = parameters;
                        // The procedure has already run at this point, so a send failure is
                        // rethrown as GenericException even though the database call completed.
                        new EmailService().SendEmail(emailDto);
                    }
                }
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        //-------------------------------------------- GRID APP FUNCTIONALITY ---------------------------------------------

        public CustomResponse<List<PreferredAgentLead>> FetchLeadReport(string userID, PreferredAgentLeadSearchByQueryDTO searchObj)
        {
            // Returns one page of leads as DTOs, with the total count and optional per-period
            // analytics packed into RCode as a JSON string.
            CustomResponse<List<PreferredAgentLead>> returnData = new CustomResponse<List<PreferredAgentLead>>();
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_FetchLeadReport", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = DbType.String });
                // Dates are passed as strings in whatever format the caller supplied; the
                // procedure is responsible for parsing them.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "StartDate", Value = searchObj.StartDate, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "EndDate", Value = searchObj.EndDate, DbType = DbType.String });
                // AgentID is sent only when provided, so an empty value leaves the procedure's own
                // handling in place.
                if (!string.IsNullOrEmpty(searchObj.AgentID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "AgentID", Value = searchObj.AgentID, DbType = DbType.String });
                }
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PageSize", Value = searchObj.PageSize, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "PageNumber", Value = searchObj.PageNumber, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "SortColumn", Value = searchObj.SortColumn, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "Unit", Value = searchObj.Unit, DbType = DbType.Int32 });

                // Receives the total number of matching leads across all pages, used by the caller
                // for paging.
                sqlCmd.Parameters.Add("@TotalNumber", SqlDbType.Int, 8);
                sqlCmd.Parameters["@TotalNumber"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(sqlCmd);
                DataSet dataset = new DataSet();

                sqlCon.Open();
                da.Fill(dataset);
                sqlCon.Close();

                List<PreferredAgentLead> users = new List<PreferredAgentLead>();
                // Tables[0] is read without a count check, so the procedure must return at least
                // one result set.
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dataset.Tables[0].Rows[i];
                    PreferredAgentLead user = new PreferredAgentLead();
                    // Convert.ToString maps NULL columns to "", so every lead field is non-null.
                    user.number = Convert.ToString(dr["rownumber"]);
                    user.propertyAddress = Convert.ToString(dr["PropertyAddress"]);
                    user.emailAddress = Convert.ToString(dr["EmailAddress"]);
                    user.phoneNumber = Convert.ToString(dr["PhoneNumber"]);
                    user.leadDate = Convert.ToString(dr["LeadDate"]);
                    user.leadAgent = Convert.ToString(dr["LeadAgent"]);
                    users.Add(user);

                }

                string strR = "";
                // A second result set holds analytics rows. Each row is hand-serialised into a
                // JSON object of date and number.
                if (dataset.Tables.Count > 1)
                {
                    List<string> array = new List<string>();
                    for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)
                    {
                        DataRow dr = dataset.Tables[1].Rows[i];
                        string s = "{ \"date\": \"" + Convert.ToString(dr["StartDate"]) + "\", \"number\": " + Convert.ToInt32(dr["Number"]) + " }";
                        array.Add(s);
                    }

                    // For example, a total of 12 and two analytics rows yield { "totalnumber": 12,
                    // "analytics": [{ "date": "d1", "number": 3 }, { "date": "d2", "number": 9
                    // }]}.
                    strR = "{ \"totalnumber\": " + sqlCmd.Parameters["@TotalNumber"].Value.ToString() + ", \"analytics\": [" + string.Join(", ", array) + "]}";
                }
                else
                {
                    strR = "{ \"totalnumber\": " + sqlCmd.Parameters["@TotalNumber"].Value.ToString() + "}";
                }

                // RCode carries the JSON summary here instead of a status word, so success is
                // indicated by the absence of an exception.
                returnData.RCode = strR;
                returnData.RData = users;
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Sets a user's nickname and returns the procedure's own result message as RData.
        /// </summary>
        public CustomResponse<string> UpdatePreferredAgentNickname(string userID, string nickname)
        {
            CustomResponse<string> returnData = new CustomResponse<string>();
            returnData.RCode = null;
            returnData.RData = null;
            returnData.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredAgent_UpdateNickname", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "Nickname", Value = nickname, DbType = DbType.String });

                sqlCmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 100);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCmd);
                DataSet dataset = new DataSet();

                sqlCon.Open();
                dataAdapter.Fill(dataset);
                sqlCon.Close();

                // RCode is "Success" whenever the procedure runs; whether the nickname was
                // accepted is in the returned message.
                returnData.RData = sqlCmd.Parameters["@returnMessage"].Value.ToString();
                returnData.RCode = "Success";
            }
            catch (CustomApplicationException appEx)
            {
                returnData.RCode = appEx.Message;
                throw new CustomApplicationException("GenericException", appEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                returnData.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || (sqlCon.State == ConnectionState.Open) || (sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return returnData;
        }

    }
}
