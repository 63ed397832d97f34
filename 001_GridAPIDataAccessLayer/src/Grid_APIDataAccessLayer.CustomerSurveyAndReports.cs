/*
 * Data-access methods for customer surveys, work-order reports, artist lists and package
 * compensation. Most of them build a stored-procedure SqlCommand, run it and map the returned
 * DataSet rows into response DTOs. InsertCustomerSurvey saves a survey through commonUtilityDal.
 * Only when the returned code contains "success" does it read the work order and its artists and
 * send two emails, the second carrying a filled-in HTML summary. The two report methods fetch
 * through commonUtilityDal and close the class-level sqlCon in their finally blocks, while
 * FetchPackageCompensation opens sqlCon itself and parses product XML from each row. The methods
 * with try blocks rethrow failures as a CustomApplicationException tagged "GenericException".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio_Email;
using System.Xml;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Saves one survey, then sends the emails. AgentID and WorkOrderID must be GUID strings:
        /// Guid.Parse throws on null or malformed input before any database call, and the outer
        /// catch rethrows that as a GenericException. The result carries the procedure's return
        /// code as text and its status as a 16-bit value.
        /// </summary>
        public CustomResponse<string> InsertCustomerSurvey(CustomerSurvey CustomerSurveyAction)
        {
            CustomResponse<string> outClass = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@AgentID", Guid.Parse(CustomerSurveyAction.AgentID));
                sqlCmd.Parameters.AddWithValue("@WorkorderID", Guid.Parse(CustomerSurveyAction.WorkOrderID));
                
                // Each rating or comment is added only when non-empty, so unanswered questions are
                // left out of the procedure call entirely rather than sent as null or empty
                // strings.
                if (!String.IsNullOrEmpty(CustomerSurveyAction.SalesRating))
                {
                    sqlCmd.Parameters.AddWithValue("@SalesRating", CustomerSurveyAction.SalesRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.SalesComments))
                {
                    sqlCmd.Parameters.AddWithValue("@SalesComments", CustomerSurveyAction.SalesComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.ShootRating))
                {
                    sqlCmd.Parameters.AddWithValue("@ShootRating", CustomerSurveyAction.ShootRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.ShootComments))
                {
                    sqlCmd.Parameters.AddWithValue("@ShootComments", CustomerSurveyAction.ShootComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.PhotographsRating))
                {
                    sqlCmd.Parameters.AddWithValue("@PhotographsRating", CustomerSurveyAction.PhotographsRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.PhotographsComments))
                {
                    sqlCmd.Parameters.AddWithValue("@PhotographsComments", CustomerSurveyAction.PhotographsComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.VideoRating))
                {
                    sqlCmd.Parameters.AddWithValue("@VideoRating", CustomerSurveyAction.VideoRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.VideoComments))
                {
                    sqlCmd.Parameters.AddWithValue("@VideoComments", CustomerSurveyAction.VideoComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.AgentPortalRating))
                {
                    sqlCmd.Parameters.AddWithValue("@AgentPortalRating", CustomerSurveyAction.AgentPortalRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.AgentPortalComments))
                {
                    sqlCmd.Parameters.AddWithValue("@AgentPortalComments", CustomerSurveyAction.AgentPortalComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.CustomerServiceRating))
                {
                    sqlCmd.Parameters.AddWithValue("@CustomerServiceRating", CustomerSurveyAction.CustomerServiceRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.CustomerServiceComments))
                {
                    sqlCmd.Parameters.AddWithValue("@CustomerServiceComments", CustomerSurveyAction.CustomerServiceComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.UseBrarolioRating))
                {
                    sqlCmd.Parameters.AddWithValue("@UseBrarolioRating", CustomerSurveyAction.UseBrarolioRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.UseBrarolioComments))
                {
                    sqlCmd.Parameters.AddWithValue("@UseHosuelensComments", CustomerSurveyAction.UseBrarolioComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.RecommendBrarolioRating))
                {
                    sqlCmd.Parameters.AddWithValue("@RecommendBrarolioRating", CustomerSurveyAction.RecommendBrarolioRating);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.RecommendBrarolioComments))
                {
                    sqlCmd.Parameters.AddWithValue("@RecommendBrarolioComments", CustomerSurveyAction.RecommendBrarolioComments);
                }
                if (!String.IsNullOrEmpty(CustomerSurveyAction.AboutExperience))
                {
                    sqlCmd.Parameters.AddWithValue("@AboutExperience", CustomerSurveyAction.AboutExperience);
                }
                ResponseDTO<int> response = new ResponseDTO<int>();
                try
                {
                    // Only a SqlException is rewrapped here, marked as an application error. The
                    // outer CustomApplicationException catch then wraps that again as a
                    // GenericException with IsApplicationError false.
                    response = commonUtilityDal.AddUpdateData("Proc_Grid_Customer_InsertSurvey", sqlCmd, true, true);
                }
                catch (SqlException sqlex)
                {
                    throw new CustomApplicationException("SQLException", sqlex) { IsApplicationError = true, IsHandled = false };
                }
                // RData receives the same return-code text as RCode; this method passes no other
                // data back from the insert.
                outClass.RCode = Convert.ToString(response.RCode);
                outClass.RData = Convert.ToString(response.RCode);
                // Convert.ToInt16 throws an OverflowException for a status outside -32768 to
                // 32767, which the outer catch turns into a GenericException.
                outClass.Status = Convert.ToInt16(response.Status);
                // The test is a case-sensitive substring match, so a code such as "successfully
                // saved" sends the emails while "Success" does not. Nothing below changes
                // outClass; a failure in the email step surfaces only as an exception.
                if (outClass.RCode.Contains("success"))
                {
                    // Each {Key} token is later swapped for an HTML-encoded value by its own
                    // Replace call. A token renamed here must be renamed in that call too, or it
                    // stays in the mail text verbatim.
                    String htmlBody="<!DOCTYPE html>"+
                                    "<html lang='en' xmlns='http://www.w3.org/1999/xhtml'>"+
                                    "<head>"+
                                        "<meta charset='utf-8' />"+
                                        "<meta name='viewport' content='width=device-width, initial-scale=1.0' />"+
                                        "<style>@import url('https://fonts.googleapis.com/css?family=Source+Sans+Pro');</style>" +
                                        "<title></title>" +
                                    "</head>"+
                                    "<body style='margin:0; padding:0;font-family: \"Source Sans Pro\", sans-serif;'>"+
                                        "<div style='width:80%; margin:20px auto'>"+
                                            "<h1 style='color:#1f8acb'>CUSTOMER SURVEY</h1>" +
                                            "<h2>Property: {PropertyAddress}</h2>"+
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Customer Name: <span style='color:#1f8acb'>{Name}</span></h5>" +
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Shoot Date: <span style='color:#1f8acb'>{ShootDate}</span></h5>" +
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Shoot Type: <span style='color:#1f8acb'>{Specialites}</span></h5>" +
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Artist(s): <span style='color:#1f8acb'>{Artists}</span></h5>" +
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Amount: <span style='color:#1f8acb'>$ {Amount}</span></h5>" +
                                            "<h5 style='margin-bottom:2px; margin-top:2px;font-size:15px;'>Work Order ID: <span style='color:#1f8acb'>{WorkOrderID}</span></h5>" +
                                            "<h4 style='color:#1f8acb'>1) How satisfied are you with BraroLio sales/customer service and the booking process?</h4>"+
                                            "<h4>Rating: {Rating1} stars</h4>"+
                                            "<p>{Description1}</p>"+
                                            "<hr />"+
                                            "<h4 style='color:#1f8acb'>2) How satisfied are you with the quality of your media (photos/video/3D)?</h4>"+
                                            "<h4>Rating: {Rating2} stars</h4>"+
                                            "<p>{Description2}</p>"+
                                            "<hr />"+
                                            "<h4 style='color:#1f8acb'>3) How satisfied are you with the artist who completed your shoot?</h4>"+
                                            "<h4>Rating: {Rating3} stars</h4>"+
                                            "<p>{Description3}</p>"+
                                            "<hr />"+
                                            "<h4 style='color:#1f8acb'>4) How satisfied are you with the Agent Portal and the content download process?</h4>"+
                                            "<h4>Rating: {Rating4} stars</h4>"+
                                            "<p>{Description4}</p>"+
                                            "<hr />"+
                                            "<h4 style='color:#1f8acb'>5) How satisfied are you with your overall BraroLio experience?</h4>"+
                                            "<h4>Rating: {Rating5} stars</h4>"+
                                            "<p>{Description5}</p>"+
                                            "<hr />"+
                                        "</div>"+
                                    "</body>" +
                                    "</html>";


                    //SEND EMAIL TO THE AGENT
                    try
                    {
                        // The work-order lookup supplies the display name, address, email, price,
                        // identity and shoot date. If FetchData returns no tables, dt stays an
                        // empty table and Rows[0] throws, as it does for a table with no rows; the
                        // catch below rethrows either case.
                        SqlCommand sqlCmd1 = new SqlCommand();
                        sqlCmd1.CommandType = CommandType.StoredProcedure;
                        sqlCmd1.Parameters.AddWithValue("@workOrderID", Guid.Parse(CustomerSurveyAction.WorkOrderID));
                        DataTable dt = new DataTable();
                        DataSet ds = commonUtilityDal.FetchData("Proc_WorkOrder_FetchDetailsByID", sqlCmd1, true, true).RData;
                        if (ds.Tables.Count > 0)
                        {
                            dt = ds.Tables[0];
                        }
                        DataRow dr1 = dt.Rows[0];

                        String propertyAdrress = dr1["PropertyAddress"].ToString();

                        // The same dictionary is reused for the summary email, which adds Body and
                        // Location after this first send; Add would throw if either key were
                        // already present.
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("Name", dr1["DisplayName"].ToString());
                        param.Add("PropertyAddress", propertyAdrress);

                        BrarolioExt_EmailDTO emailDTO = new BrarolioExt_EmailDTO();
                        emailDTO.Type = "CustomerSurveyAgent";
                        emailDTO.Parameters = param;
                        emailDTO.ToList = string.Empty;
                        // The recipient is the work order's EmailID column; a DBNull there gives
                        // an empty string.
                        emailDTO.ToList = dr1["EmailID"].ToString();

                        BrarolioExt_EmailService_Ent emailService = new BrarolioExt_EmailService_Ent();

                        // This agent email goes out before the summary body is built. A later
                        // failure in the artist lookup therefore leaves this message sent while
                        // the method still throws.
                        emailService.BrarolioExt_SendEmail(emailDTO);


                        // Every inserted value is HTML-encoded, so characters such as < or & in
                        // database text do not alter the markup. ToString on a DBNull cell gives
                        // an empty string, leaving that field blank.
                        htmlBody=htmlBody.Replace("{PropertyAddress}", System.Net.WebUtility.HtmlEncode(propertyAdrress));
                        htmlBody = htmlBody.Replace("{Name}", System.Net.WebUtility.HtmlEncode(dr1["DisplayName"].ToString()));
                        htmlBody = htmlBody.Replace("{Amount}", System.Net.WebUtility.HtmlEncode(dr1["WorkOrderPrice"].ToString()));
                        htmlBody = htmlBody.Replace("{WorkOrderID}", System.Net.WebUtility.HtmlEncode(dr1["WorkOrderIdentity"].ToString()));
                        htmlBody = htmlBody.Replace("{ShootDate}", System.Net.WebUtility.HtmlEncode(dr1["ShootDate"].ToString()));

                        SqlCommand sqlCm = new SqlCommand();
                        sqlCm.CommandType = CommandType.StoredProcedure;
                        sqlCm.Parameters.AddWithValue("@workOrderID", Guid.Parse(CustomerSurveyAction.WorkOrderID));
                        DataTable dt1 = new DataTable();
                        DataSet ds1 = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_FetchArtistDetails", sqlCm, true, true).RData;
                        if (ds1.Tables.Count > 0)
                        {
                            dt1 = ds1.Tables[0];
                        }


                        // specialities starts as null and artist as empty, and each gets ", name"
                        // appended per row. For rows (Photo, Ann) and (Video, Ann), specialities
                        // becomes ", Photo, Video" and artist becomes ", Ann", because the second
                        // Ann is already contained in the string.
                        string specialities = null;
                        string artist = "";
                        foreach (DataRow dr2 in dt1.Rows) {
                            specialities += ", " + dr2["ProductTypeName"];
                            // The duplicate check is a substring test on the joined string, so a
                            // name contained in an earlier name, such as Ann after Anne, is also
                            // skipped.
                            if(!artist.Contains(dr2["DisplayName"].ToString())){
                            artist += ", " +dr2["DisplayName"];
                            }
                        }
                        
                        // Substring(1) drops only the leading comma and keeps the space, giving "
                        // Ann" and " Photo, Video". With no artist rows, artist is empty and
                        // specialities is null, so these calls throw and the catch below rethrows
                        // a GenericException.
                        artist = artist.Substring(1, artist.Length - 1);
                        specialities = specialities.Substring(1, specialities.Length-1);  
                        
                        htmlBody = htmlBody.Replace("{Specialites}", System.Net.WebUtility.HtmlEncode(specialities));
                        htmlBody = htmlBody.Replace("{Artists}", System.Net.WebUtility.HtmlEncode(artist));
                        // Rating1 to Rating5 take the Sales, Shoot, Photographs, Video and
                        // AgentPortal answers in that order, and Description1 to Description5 take
                        // the matching comments. An unanswered field is null, HtmlEncode returns
                        // null for it, and Replace with null removes the token. The other survey
                        // fields go only to the database call, not into this summary.
                        htmlBody = htmlBody.Replace("{Rating1}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.SalesRating));
                        htmlBody = htmlBody.Replace("{Rating2}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.ShootRating));
                        htmlBody = htmlBody.Replace("{Rating3}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.PhotographsRating));
                        htmlBody = htmlBody.Replace("{Rating4}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.VideoRating));
                        htmlBody = htmlBody.Replace("{Rating5}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.AgentPortalRating));

                        htmlBody = htmlBody.Replace("{Description1}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.SalesComments));
                        htmlBody = htmlBody.Replace("{Description2}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.ShootComments));
                        htmlBody = htmlBody.Replace("{Description3}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.PhotographsComments));
                        htmlBody = htmlBody.Replace("{Description4}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.VideoComments));
                        htmlBody = htmlBody.Replace("{Description5}", System.Net.WebUtility.HtmlEncode(CustomerSurveyAction.AgentPortalComments));

                        // Body carries the fully substituted HTML; the dictionary still holds Name
                        // and PropertyAddress from the first send.
                        param.Add("Body", htmlBody);
                        param.Add("Location", propertyAdrress);

                        //SEND SURVEY SUMMARY EMAIL
                        emailDTO.Type = "CustomerSurvey";
                        // The DTO from the first send is reused with its ToList cleared, so this
                        // second message names no recipient here.
                        emailDTO.Parameters = param;
                        emailDTO.ToList = string.Empty;

                        new BrarolioExt_EmailService_Ent().BrarolioExt_SendEmail(emailDTO);
                        
                    }
                    catch (Exception sqlex)
                    {
                        // Any failure in the email step, including a missing work-order row or an
                        // empty artist table, is wrapped as a non-application GenericException.
                        // The outer CustomApplicationException catch then wraps it once more.
                        throw new CustomApplicationException("GenericException", sqlex) { IsApplicationError = false, IsHandled = false };
                    }

                }
            }
            catch (CustomApplicationException sqlex)
            {
                // An exception that is already a CustomApplicationException is wrapped again, so
                // the thrown exception's inner exception is the earlier wrapper, for example the
                // SQLException one from the insert.
                throw new CustomApplicationException("GenericException", sqlex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return outClass;
        }
        /// <summary>
        /// Returns one page of work orders for a firm, with optional filters for date range,
        /// customer and payment status. A paymentStatus of -1 means no filter, and empty strings
        /// for the dates or customerId also leave those parameters out. Rows map one-to-one, in the
        /// order returned, into WorkOrderBasicInfo objects.
        /// </summary>
        public CustomResponse<List<WorkOrderBasicInfo>> FetchPaidUnPaidReport(string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, int paymentStatus, string firmId)
        {
            CustomResponse<List<WorkOrderBasicInfo>> outClass = new CustomResponse<List<WorkOrderBasicInfo>>();
            DataSet selectedDs = new DataSet();
            List<WorkOrderBasicInfo> workOrders = new List<WorkOrderBasicInfo>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                // Paging values are always sent and typed as strings whatever their .NET type. A
                // null searchObj makes this throw before any query runs.
                sqlCmd.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = DbType.String
                });
                sqlCmd.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = DbType.String
                });
                if (!String.IsNullOrEmpty(startDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(customerId))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "customerId",
                        Value = customerId,
                        DbType = DbType.String
                    });
                }
                // Any value other than -1, such as 0 or 1, is passed through as the paymentStatus
                // filter.
                if (paymentStatus != -1)
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "paymentStatus",
                        Value = paymentStatus,
                        DbType = DbType.String
                    });
                }
                // firmId is always added, even when null or empty, unlike the optional filters
                // above.
                sqlCmd.Parameters.AddWithValue("@firmId", firmId);
                
                ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();
                // A SqlException becomes an application-error CustomApplicationException. Any
                // other exception from the fetch is swallowed, so the mapping below runs against
                // the empty ResponseDTO created above.
                try
                {
                    response = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchPaidUnPaidWorkOrders", sqlCmd, true, true);
                }
                catch (SqlException sqlex)
                {
                    throw new CustomApplicationException("SQLException", sqlex) { IsApplicationError = true, IsHandled = false };
                }
                catch (Exception)
                {
                }

                selectedDs = response.RData;
                if (selectedDs.Tables.Count > 0)
                {
                    // Columns are read by name; a column missing from the result throws an
                    // ArgumentException and aborts the whole report.
                    DataTable dt = selectedDs.Tables[0];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        WorkOrderBasicInfo workOrder = new WorkOrderBasicInfo();
                        DataRow dr = dt.Rows[i];
                        workOrder.WorkOrderId = Convert.ToString(dr["WorkOrderID"]);
                        workOrder.AgentId = Convert.ToString(dr["AgentID"]);
                        workOrder.WorkOrderStatus = Convert.ToString(dr["WorkOrderStatus"]);
                        workOrder.AgentName = Convert.ToString(dr["AgenName"]);
                        // Convert.ToString turns DBNull into an empty string, but
                        // Convert.ToBoolean on a DBNull IsAgentPayed throws an
                        // InvalidCastException, which surfaces as a GenericException.
                        workOrder.IsAgentPayed = Convert.ToBoolean(dr["IsAgentPayed"]);
                        workOrder.WorkOrderName = Convert.ToString(dr["WorkOrderName"]);
                        workOrder.StartDate = Convert.ToString(dr["StartDate"]);
                        workOrder.StartTime = Convert.ToString(dr["StartTime"]);
                        workOrder.WorkOrderIdentity = Convert.ToString(dr["WorkOrderIdentity"]);
                        workOrder.WorkOrderPrice = Convert.ToString(dr["WorkOrderPrice"]);
                        workOrder.RegionID = Convert.ToString(dr["RegionID"]);
                        workOrder.AreaName = Convert.ToString(dr["AreaName"]);
                        workOrder.CorporateAmountPaid = Convert.ToString(dr["CorporateAmount"]);
                        workOrder.WorkorderAmountPaid = Convert.ToString(dr["WorkOrderAmountPaid"]);
                        workOrders.Add(workOrder);
                       
                    }
                }
                // Status is parsed through its string form, so a non-integer status throws a
                // FormatException.
                outClass.Status = Int32.Parse(Convert.ToString(response.Status));
                outClass.RCode = Convert.ToString(response.RCode);
            }
            catch (CustomApplicationException sqlex)
            {
                throw new CustomApplicationException("GenericException", sqlex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // The condition reduces to State not being Closed, since Open and Broken are both
                // not Closed; only then is sqlCon closed and disposed. This method never opens
                // sqlCon itself, so the block acts only when the shared connection was left open
                // elsewhere.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                        sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // RData is set only after the try completes; on any exception the method throws and
            // returns no partial rows.
            outClass.RData = workOrders;
            return outClass;
        }
        /// <summary>
        /// Builds per-region shoot counts for a current period and a matching period one year
        /// earlier. startDate is needed in every case: each branch parses it, so null or empty
        /// input throws and is rethrown as a GenericException. With endDate, the current range runs
        /// from startDate to endDate. Without it, byWeek chooses a seven-day or a one-month range
        /// starting at startDate.
        /// </summary>
        public CustomResponse<ShootGraphData> Report_FetchShootChartByRegion(string startDate, string endDate, string byWeek)
        {
            CustomResponse<ShootGraphData> outClass = new CustomResponse<ShootGraphData>();
            DataSet selectedDs = new DataSet();
            List<ShootReportByRegion> shootReports = new List<ShootReportByRegion>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;

                ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();
                if (!String.IsNullOrEmpty(startDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = DbType.String
                    });
                }
                // sd, ed and both previous bounds are assigned in every branch, which lets them be
                // read after the if/else.
                DateTime sd, ed, prevstartdate, prevenddate;
                if (!String.IsNullOrEmpty(endDate))
                {
                    // DateTime.Parse reads both strings with the current culture, so a string in
                    // another format can throw a FormatException or be read with day and month
                    // swapped.
                    sd = DateTime.Parse(startDate);
                    ed = DateTime.Parse(endDate);
                    // Going back one year and forward one day lands on the same weekday whenever
                    // the year crossed holds 365 days, because 365 days is 52 weeks plus one. Both
                    // bounds shift by the same amount, so the previous range keeps the current
                    // length unless a leap day falls inside one range but not the other.
                    prevstartdate = sd.AddYears(-1).AddDays(1);
                    prevenddate = ed.AddYears(-1).AddDays(1);
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = DbType.String
                    });
                    // Computed bounds are sent as DateTime.ToString() in the current culture's
                    // default format, while endDate itself is sent as the raw string given.
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "prevStart",
                        Value = prevstartdate.ToString(),
                        DbType = DbType.String
                    });
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "prevEnd",
                        Value = prevenddate.ToString(),
                        DbType = DbType.String
                    });
                }
                else
                {
                    // This is an exact, case-sensitive comparison with "true"; any other value,
                    // including "True" or null, selects the monthly range.
                    if (byWeek == "true")
                    {
                        sd = DateTime.Parse(startDate);
                        // A week covers sd and the next six days, seven days in all; the previous
                        // week starts a year back plus one day and also runs seven days.
                        ed = sd.AddDays(6);

                        prevstartdate = sd.AddYears(-1).AddDays(1);
                        prevenddate = prevstartdate.AddDays(6);

                    }
                    else
                    {
                        sd = DateTime.Parse(startDate);
                        // A month runs to the day before the same day of the next month: a start
                        // on the 1st of March ends on the 31st of March, and a start on the 15th
                        // ends on the 14th of the next month. A current start on the 1st gives a
                        // previous start on the 2nd and a previous end on the 1st of the following
                        // month.
                        ed = sd.AddMonths(1).AddDays(-1);

                        prevstartdate = sd.AddYears(-1).AddDays(1);
                        prevenddate = prevstartdate.AddMonths(1).AddDays(-1);

                    }
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "endDate",
                        Value = ed.ToString(),
                        DbType = DbType.String
                    });
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "prevStart",
                        Value = prevstartdate.ToString(),
                        DbType = DbType.String
                    });
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "prevEnd",
                        Value = prevenddate.ToString(),
                        DbType = DbType.String
                    });
                }
                
                try
                {
                    // Any exception from the fetch, SQL or not, is wrapped here and then wrapped
                    // again by the outer catch.
                    response = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchShootChartByRegion", sqlCmd, true, true);
                }
                catch (Exception ex)
                {
                    throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
                }

                selectedDs = response.RData;
                // ShootReportsByRegion reads table 0 as the current period and table 1 as the
                // previous one.
                shootReports = ShootReportsByRegion(selectedDs);
                outClass.Status = Int32.Parse(Convert.ToString(response.Status));
                outClass.RCode = Convert.ToString(response.RCode);
                outClass.RData = new ShootGraphData();
                // These strings report the ranges actually queried, including the computed ed when
                // endDate was not given.
                outClass.RData.CurrentStartDate = sd.ToString("MM/dd/yyyy");
                outClass.RData.CurrentEndDate = ed.ToString("MM/dd/yyyy");
                outClass.RData.PrevStartDate = prevstartdate.ToString("MM/dd/yyyy");
                outClass.RData.PrevEndDate = prevenddate.ToString("MM/dd/yyyy");
                outClass.RData.ShootReportByRegions = shootReports;
            }
            catch (CustomApplicationException sqlex)
            {
                throw new CustomApplicationException("GenericException", sqlex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // As in the paid/unpaid report, sqlCon is closed and disposed only when it is not
                // already closed.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                        sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return outClass;
        }

        /// <summary>
        /// The regions of a shoot chart: the current period's rows (table 0) merged by AreaID with
        /// the previous period's (table 1), each with AreaName, ShootCount and AvgPrice.
        /// </summary>
        private static List<ShootReportByRegion> ShootReportsByRegion(DataSet selectedDs)
        {
            List<ShootReportByRegion> shootReports = new List<ShootReportByRegion>();
            if (selectedDs.Tables.Count > 0)
            {
                DataTable dt = selectedDs.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    ShootReportByRegion shootReport = new ShootReportByRegion();
                    shootReport.RegionId = Convert.ToString(dr["AreaID"]);
                    shootReport.RegionName = Convert.ToString(dr["AreaName"]);
                    shootReport.CurrentYearNumber = Convert.ToString(dr["ShootCount"]);
                    shootReport.CurrentAverageWorkOrderPrice = Convert.ToString(dr["AvgPrice"]);
                    shootReports.Add(shootReport);
                }
                // With no tables the method returns an empty list, but with exactly one table,
                // Tables[1] throws an IndexOutOfRangeException.
                dt = selectedDs.Tables[1];
                // Each previous-period row is matched by a linear search on the string form of
                // AreaID. An unmatched region is appended with only its previous-period values,
                // leaving its current fields null.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    bool isFound = false;
                    for (int j = 0; j < shootReports.Count; j++)
                    {
                        if (shootReports[j].RegionId == Convert.ToString(dr["AreaID"]))
                        {
                            shootReports[j].LastYearNumber = Convert.ToString(dr["ShootCount"]);
                            shootReports[j].LastAverageWorkOrderPrice = Convert.ToString(dr["AvgPrice"]);
                            isFound = true;
                            break;
                        }
                    }
                    if (!isFound)
                    {
                        ShootReportByRegion shootReport = new ShootReportByRegion();
                        shootReport.RegionId = Convert.ToString(dr["AreaID"]);
                        shootReport.RegionName = Convert.ToString(dr["AreaName"]);
                        shootReport.LastYearNumber = Convert.ToString(dr["ShootCount"]);
                        shootReport.LastAverageWorkOrderPrice = Convert.ToString(dr["AvgPrice"]);
                        shootReports.Add(shootReport);
                    }
                }
                // TryParse gives 0 for null, empty or non-numeric counts. A region is therefore
                // dropped when neither period holds a parsable non-zero count, for example a
                // current "0" with no previous row.
                shootReports.RemoveAll(
                       delegate(ShootReportByRegion w)
                       {
                           int CurrentYearNumber;
                       
                           int.TryParse(w.CurrentYearNumber,out CurrentYearNumber);
                           int LastYearNumber;
                           int.TryParse(w.LastYearNumber, out LastYearNumber);

                           return (CurrentYearNumber == 0 && LastYearNumber == 0);
                       }
                );

            }
            // OrderBy uses the default string comparer and is stable, so regions with equal names
            // keep their earlier relative order.
            return shootReports.OrderBy(o => o.RegionName).ToList();
        }

        /// <summary>
        /// Picks which artists to act on for the work-order change named by type. ArtistEditWO
        /// returns the new list's artists in order, ArtistCancelWO returns old artists that are
        /// absent from the new list, and ArtistCreateWO or any other type returns an empty list.
        /// The match on type is exact and case-sensitive, and a null list read by the chosen case
        /// throws a NullReferenceException.
        /// </summary>
        public List<ArtistScheduleDTO> SortedArtistList(List<ArtistScheduleDTO> oldArtistList, List<ArtistScheduleDTO> newArtistList,string type) {
            List<ArtistScheduleDTO> SortedArtistList = new List<ArtistScheduleDTO>();
            switch (type) { 
                case "ArtistEditWO":
                    foreach (var newArtist in newArtistList)
                    {
                        SortedArtistList.Add(newArtist);
                    }
                    break;
                case "ArtistCancelWO":
                    // For a cancellation, an old artist is kept only when the new list holds no
                    // artist with the same UserID. An empty new list keeps every old artist.
                    foreach (var oldArtist in oldArtistList)
                    {
                        // Example: old artists with UserIDs A, B and C and new artists A and C
                        // yield only B.
                        bool match=true;
                        foreach (var artist in newArtistList)
                        {
                            if (oldArtist.UserID == artist.UserID)
                            {
                                match = false;
                                break;
                            }
                            match = true;
                        }
                        if (match)
                        {
                            SortedArtistList.Add(oldArtist);
                        }
                    }
                    break;
                case "ArtistCreateWO":
                    break;
            }
            return SortedArtistList;
        }
        /// <summary>
        /// Reads packages for an optional area and artist filter directly through the shared sqlCon
        /// rather than commonUtilityDal. Each row becomes a PackageCompensationDTO, and its
        /// Products XML column, when present, becomes the package's product list.
        /// </summary>
        public CustomResponse<List<PackageCompensationDTO>> FetchPackageCompensation(string areaID, string artistID)
        {
            CustomResponse<List<PackageCompensationDTO>> outClass = new CustomResponse<List<PackageCompensationDTO>>();
            List<PackageCompensationDTO> packages = new List<PackageCompensationDTO>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_FetchPackageCompensation", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                if (!String.IsNullOrEmpty(areaID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "areaID",
                        Value = areaID,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(artistID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "artistID",
                        Value = artistID,
                        DbType = DbType.String
                    });
                }
                SqlDataAdapter sqlSdr = new SqlDataAdapter(sqlCmd);
                DataSet selectedDs = new DataSet();
                // Open is called before Fill and Close right after it, so on success sqlCon is
                // already closed when the finally block checks it.
                sqlCon.Open();
                sqlSdr.Fill(selectedDs);
                sqlCon.Close();
                // Only table 0 is read; a result with no tables throws here and surfaces as a
                // GenericException.
                for (int i = 0; i < selectedDs.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = selectedDs.Tables[0].Rows[i];
                    PackageCompensationDTO package = new PackageCompensationDTO();
                    package.PackageName = Convert.ToString(dr["PackageName"]);
                    package.PackageID = Convert.ToString(dr["PackageID"]);
                    package.PackageDescription = Convert.ToString(dr["PackageDescription"]);
                    package.IsActive = Convert.ToBoolean(dr["IsActive"]);
                    package.IsDefault = Convert.ToBoolean(dr["IsDefault"]);
                    package.PackagePrice = Convert.ToString(dr["PackagePrice"]);
                    package.DefaultCompensation = Convert.ToString(dr["DefaultCompensation"]);
                    // A null IsPercentage is treated as false. A null IsActive, IsDefault or
                    // IsRequired instead makes Convert.ToBoolean throw, which aborts the whole
                    // call.
                    if (dr.IsNull("IsPercentage"))
                    {
                        package.IsPercentage = false;
                    }
                    else
                    {
                        package.IsPercentage = Convert.ToBoolean(dr["IsPercentage"]);
                    }
                    package.IsRequired = Convert.ToBoolean(dr["IsRequired"]);
                    // Products stays null when the column is null; otherwise it becomes a list,
                    // possibly empty.
                    if (!dr.IsNull("Products"))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With XmlResolver set to null, loading resolves no external entities or
                        // DTDs. Malformed XML makes LoadXml throw an XmlException, which is
                        // rethrown as a GenericException.
                        doc.XmlResolver = null;
                        doc.LoadXml(Convert.ToString(dr["Products"]));
                        // GetElementsByTagName finds Product elements at any depth, in document
                        // order. GetAttribute returns an empty string for a missing attribute, so
                        // absent values become empty strings rather than null.
                        XmlNodeList booksList = doc.GetElementsByTagName("Product");
                        package.Products = new List<ProductCompensationDTO>();
                        for (int x = 0; x < booksList.Count; x++)
                        {
                            XmlElement element = (XmlElement)booksList[x];
                            ProductCompensationDTO prod = new ProductCompensationDTO();
                            prod.ProductName = element.GetAttribute("ProductName");
                            prod.ProductID = element.GetAttribute("ProductID");
                            prod.ProductDescription = element.GetAttribute("ProductDescription");
                            prod.ProductTypeID = element.GetAttribute("ProductTypeID");
                            prod.ProductPrice = element.GetAttribute("ProductPrice");
                            prod.DefaultCompensation = element.GetAttribute("DefaultCompensation");
                            // An empty value or "0" gives false, and any other text, such as "1",
                            // gives true.
                            if (String.IsNullOrEmpty(element.GetAttribute("IsPercentage")))
                            {
                                prod.IsPercentage = false;
                            }
                            else if (element.GetAttribute("IsPercentage") == "0")
                            {
                                prod.IsPercentage = false;
                            }
                            else
                            {
                                prod.IsPercentage = true;
                            }
                            package.Products.Add(prod);
                        }

                    }
                    packages.Add(package);
                }
            }
            catch (CustomApplicationException sqlex)
            {
                outClass.RCode = sqlex.Message;
                throw new CustomApplicationException("GenericException", sqlex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                outClass.RCode = ex.Message;
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // After the Close on the success path, this check finds the connection closed and
                // skips disposal. It closes and disposes sqlCon only when an exception left it
                // open, for example a failure inside Fill or during mapping.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                        sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            outClass.RData = packages;
            return outClass;
        }
    }
}
