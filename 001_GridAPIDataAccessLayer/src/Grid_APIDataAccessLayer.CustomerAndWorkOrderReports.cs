/*
 * Builds four report results by running reporting stored procedures and mapping the returned rows
 * into DTOs wrapped in CustomResponse objects. The total-shoot and artist-pay reports open the
 * shared sqlCon themselves and fill a DataSet through a SqlDataAdapter. The customer and
 * work-order reports pass their command to commonUtilityDal.FetchData and copy its Status and
 * RCode. The customer report joins several result tables by matching agent ids without regard to
 * case, and the work-order report merges repeated rows for one work order into a single entry
 * holding several artists. Every method wraps any exception in a CustomApplicationException named
 * GenericException, and in finally closes and disposes sqlCon if it was left in a non-closed
 * state.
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
using System.Linq;

using System.Drawing.Imaging;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region TotalReportFetch

        /// <summary>
        /// Customer Total Shoot Report
        /// </summary>
        /// <param name="searchObj"></param>
        /// <returns></returns>
        public CustomResponse<List<CustomerTotalShootReport>> FetchCustomerTotalShootReport(SearchByQueryDTO searchObj)
        {
            // The response starts empty, and RData is set only after the try/finally completes. A
            // successful call therefore carries customReport, while any failure leaves by throwing
            // instead of returning a partial response.
            CustomResponse<List<CustomerTotalShootReport>> AllTableData = new CustomResponse<List<CustomerTotalShootReport>>();
            DataSet result = new DataSet();
            List<CustomerTotalShootReport> customReport = new List<CustomerTotalShootReport>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                // The procedure name is set on the command here because this method runs the
                // procedure through its own adapter on sqlCon, not through FetchData.
                cmd.CommandText = "Proc_Grid_Reports_FetchTotalShoots";
                cmd.CommandType = CommandType.StoredProcedure;

                // The page size is sent as the procedure's topnumber argument and typed as a
                // string, so the procedure receives its text form.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "topnumber", Value = searchObj.Pagesize, DbType = DbType.String });
                // Each optional filter is added only when non-empty; if it is left out, the
                // procedure uses whatever default it declares for that parameter.
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = searchObj.StartDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = searchObj.EndDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(searchObj.SearchInput))
                {
                    // In this report, the SearchInput value is what gets sent as the @regionId
                    // filter.
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "@regionId", Value = searchObj.SearchInput, DbType = DbType.String });
                }

                // The @returnMessage and @statusCode output parameters are declared, but this
                // method does not read them back; the Status and RCode set below are fixed values.
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@statusCode", SqlDbType.Int, 50);
                cmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;

                // The connection is attached after the adapter is created; Fill only needs
                // cmd.Connection to be set by the time it runs.
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                sqlCon.Open();
                cmd.Connection = sqlCon;
                // Fill finds the connection already open and leaves it open, which is why the next
                // line closes it explicitly.
                da.Fill(result);
                sqlCon.Close();

                // Only the first result table is mapped. When no table comes back, the list stays
                // empty and the call still reports success.
                if (result.Tables.Count > 0)
                {
                    DataTable dt1 = result.Tables[0];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        CustomerTotalShootReport obj = new CustomerTotalShootReport();
                        DataRow dr1 = dt1.Rows[i];
                        // Counts and prices are kept as strings. Both Convert.ToString and
                        // DBNull.ToString yield an empty string for a null column, so null fields
                        // arrive as empty text.
                        obj.AgentID = Convert.ToString(dr1["AgentId"]);
                        obj.AgentName = Convert.ToString(dr1["AgentName"]);
                        obj.TotalWorkOrders = Convert.ToString(dr1["TotalWorkOrderCount"]);
                        obj.TotalWorkOrderPrice = Convert.ToString(dr1["TotalWorkOrderPrice"]);
                        obj.Email = dr1["EmailID"].ToString();
                        obj.PhoneNo = dr1["PhoneNumber"].ToString();
                        obj.AreaName = dr1["AreaName"].ToString();
                        customReport.Add(obj);
                    }
                }
                // Status 1 and RCode "ok" are set once the rows are mapped, regardless of what the
                // procedure returned in its output parameters.
                AllTableData.Status = 1;
                AllTableData.RCode = "ok";
            }
            catch (CustomApplicationException cEx)
            {
                // Both catch blocks wrap the exception the same way. The caller always sees a
                // CustomApplicationException named GenericException, with the original as its
                // inner exception and both flags false.
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // Open and Broken are themselves not Closed, so this test amounts to State !=
                    // Closed. On the normal path the connection was already closed above and
                    // nothing happens; a failure between Open and Close lands here, and the
                    // connection is closed and disposed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when nothing was thrown, so the mapped list is attached to a response
            // whose Status was already set.
            AllTableData.RData = customReport;
            return AllTableData;
        }

        /// <summary>
        /// Customer report fetching
        /// </summary>
        /// <param name="firmId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        /// <param name="customerId"></param>
        /// <param name="areaId"></param>
        /// <param name="brokerageFirmId"></param>
        /// <returns></returns>
        public CustomResponse<List<CustomerDTO>> FetchCustomerReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string areaId, string brokerageFirmId)
        {
            CustomResponse<List<CustomerDTO>> AllTableData = new CustomResponse<List<CustomerDTO>>();
            DataSet result = new DataSet();
            List<CustomerDTO> customReport = new List<CustomerDTO>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                // No command text is set here; the procedure name goes as the first argument to
                // commonUtilityDal.FetchData, which runs the command.
                cmd.CommandType = CommandType.StoredProcedure;
                // pageSize, pageNumber and firmId are always sent, even when null or empty. Only
                // the date, customer, area and brokerage filters are optional.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "firmId", Value = firmId, DbType = DbType.String });
                if (!string.IsNullOrEmpty(startDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(endDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(customerId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "customerId", Value = customerId, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(areaId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "areaId", Value = areaId, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(brokerageFirmId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageFirmId", Value = brokerageFirmId, DbType = DbType.String });
                }
                // The ResponseDTO returned by FetchData supplies the DataSet plus the Status and
                // RCode that are copied into the response; the two true flags are passed as given.
                ResponseDTO<DataSet> responseData = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchCustomers", cmd, true, true);
                result = responseData.RData;
                // The address, brokerage and area lists are filled from tables 1 to 3 before table
                // 0 is read, so each customer row can pick up its own related records.
                List<AddressDTO> addressList = new List<AddressDTO>();
                List<BrokerageDTO> brokerageList = new List<BrokerageDTO>();
                List<WorkOrderBasicInfo> workOrderInComplete = new List<WorkOrderBasicInfo>();
                List<WorkOrderBasicInfo> workOrderComplete = new List<WorkOrderBasicInfo>();
                List<WorkOrderBasicInfo> agentPaid = new List<WorkOrderBasicInfo>();
                List<WorkOrderBasicInfo> agentNotPaid = new List<WorkOrderBasicInfo>();
                List<AreaDTO> listArea = new List<AreaDTO>();
                // Table 1 holds addresses. Convert.ToInt32 on AddressID needs a non-null numeric
                // value, and a null throws InvalidCastException, which reaches the caller as
                // GenericException. The descending sort below depends on these ids.
                if (result.Tables.Count > 1)
                {
                    DataTable dt2 = result.Tables[1];
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        AddressDTO addCus = new AddressDTO();
                        DataRow dr2 = dt2.Rows[i];
                        addCus.AddressID = Convert.ToInt32(dr2["AddressID"]);
                        addCus.AddressLine1 = Convert.ToString(dr2["AddressLine1"]);
                        addCus.AddressLine2 = Convert.ToString(dr2["AddressLine2"]);
                        addCus.City = Convert.ToString(dr2["City"]);
                        addCus.State = Convert.ToString(dr2["State"]);
                        addCus.Country = Convert.ToString(dr2["Country"]);
                        addCus.PostalCode = Convert.ToString(dr2["PostalCode"]);
                        addCus.Latitude = Convert.ToString(dr2["Latitude"]);
                        addCus.Longitude = Convert.ToString(dr2["Longitude"]);
                        addCus.SearchText = Convert.ToString(dr2["searchText"]);
                        // The address row's AgentID is stored in UserID, which is the key the
                        // customer loop matches against.
                        addCus.UserID = Convert.ToString(dr2["AgentID"]);
                        addressList.Add(addCus);
                    }
                }
                // Table 2 holds brokerages, and each one carries its owning agent in ClientID.
                if (result.Tables.Count > 2)
                {
                    DataTable dt3 = result.Tables[2];
                    for (int i = 0; i < dt3.Rows.Count; i++)
                    {
                        DataRow dr2 = dt3.Rows[i];
                        BrokerageDTO brokerage = new BrokerageDTO();
                        brokerage.BrokerageFirmId = Convert.ToString(dr2["BrokerageFirmID"]);
                        brokerage.BrokerageFirmName = Convert.ToString(dr2["BrokerageFirmName"]);
                        brokerage.BrokerageEmailId = Convert.ToString(dr2["BrokerageEmailId"]);
                        brokerage.BrokerageWebsite = Convert.ToString(dr2["BrokerageWebsite"]);
                        brokerage.ClientID = Convert.ToString(dr2["AgentID"]);
                        brokerageList.Add(brokerage);
                    }
                }

                // Table 3 holds areas. The owner id is read from the ArtistID column but stored as
                // ClientID, and it is compared with the customer's AgentId just like the other
                // lookups.
                if (result.Tables.Count > 3)
                {
                    DataTable dt8 = result.Tables[3];
                    for (int i = 0; i < dt8.Rows.Count; i++)
                    {
                        DataRow dr2 = dt8.Rows[i];
                        AreaDTO area = new AreaDTO();
                        area.AreaId = Convert.ToString(dr2["AreaID"]);
                        area.AreaName = Convert.ToString(dr2["AreaName"]);
                        area.ClientID = Convert.ToString(dr2["ArtistID"]);
                        listArea.Add(area);
                    }
                }
                // Table 0 is the customer list itself and drives the output; customers are added
                // in the table's row order.
                if (result.Tables.Count > 0)
                {
                    DataTable dt1 = result.Tables[0];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        CustomerDTO alist = new CustomerDTO();
                        DataRow dr1 = dt1.Rows[i];

                        alist.UserID = Convert.ToString(dr1["UserID"]);
                        alist.UserName = Convert.ToString(dr1["UserName"]);
                        alist.FirstName = Convert.ToString(dr1["FirstName"]);
                        alist.LastName = Convert.ToString(dr1["LastName"]);
                        alist.DisplayName = Convert.ToString(dr1["DisplayName"]);
                        alist.EmailID = Convert.ToString(dr1["EmailID"]);
                        alist.UserPhoto = Convert.ToString(dr1["UserPhoto"]);
                        // A DBNull IsActive makes Convert.ToBoolean throw InvalidCastException,
                        // which the catch turns into GenericException.
                        alist.Isactive = Convert.ToBoolean(dr1["IsActive"]);
                        alist.AlternateEmailAddress = Convert.ToString(dr1["AlternateEmailAddress"]);
                        alist.PhoneNumber = Convert.ToString(dr1["PhoneNumber"]);
                        alist.AlternatePhoneNumber = Convert.ToString(dr1["AlternatePhoneNumber"]);
                        alist.AgentId = Convert.ToString(dr1["AgentID"]);
                        // An empty or null MailingAddressID marks the mailing address as the same
                        // as the home address, which suppresses the separate MailAddress below.
                        if (string.IsNullOrEmpty(Convert.ToString(dr1["MailingAddressID"])))
                        {
                            alist.IsMailingAddressSameAsHome = true;
                        }
                        // Both ids are lowercased before comparing, so "AB12" and "ab12" match.
                        // Both values come from Convert.ToString, so neither is null when ToLower
                        // runs.
                        var agentAddress = addressList.Where(x => x.UserID.ToLower() == alist.AgentId.ToLower()).ToList();
                        if (agentAddress != null && agentAddress.Count > 0)
                        {
                            // Addresses are ranked by AddressID in descending order: the highest
                            // id becomes the home Address and the next highest the mailing
                            // address. For ids 5, 9 and 12, Address gets 12, MailAddress gets 9,
                            // and 5 is not used.
                            agentAddress = agentAddress.OrderByDescending(x => x.AddressID).ToList();
                            alist.Address = agentAddress[0];
                            // A MailAddress is built only when the customer has a separate mailing
                            // address and a second address row exists; otherwise MailAddress keeps
                            // whatever CustomerDTO initialises it to.
                            if (!alist.IsMailingAddressSameAsHome && agentAddress.Count > 1)
                            {
                                // Fields are copied one by one because MailAddress is a
                                // MailAddressDTO, not the AddressDTO held in the list; UserID is
                                // not carried over.
                                alist.MailAddress = new MailAddressDTO();
                                alist.MailAddress.AddressID = agentAddress[1].AddressID;
                                alist.MailAddress.AddressLine1 = agentAddress[1].AddressLine1;
                                alist.MailAddress.AddressLine2 = agentAddress[1].AddressLine2;
                                alist.MailAddress.City = agentAddress[1].City;
                                alist.MailAddress.State = agentAddress[1].State;
                                alist.MailAddress.Country = agentAddress[1].Country;
                                alist.MailAddress.PostalCode = agentAddress[1].PostalCode;
                                alist.MailAddress.Latitude = agentAddress[1].Latitude;
                                alist.MailAddress.Longitude = agentAddress[1].Longitude;
                                alist.MailAddress.SearchText = agentAddress[1].SearchText;
                            }
                        }
                        // FirstOrDefault takes the first brokerage row for this agent in table
                        // order, so an agent with several brokerage rows gets only that first one.
                        alist.Brokerage = brokerageList.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).FirstOrDefault();
                        alist.WorkOrderInComplete = workOrderInComplete.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).ToList();
                        alist.WorkOrderComplete = workOrderComplete.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).ToList();
                        alist.AgentPaid = agentPaid.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).ToList();
                        alist.AgentNotPaid = agentNotPaid.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).ToList();
                        // Areas keep every match, so one agent can have many areas.
                        alist.Area = listArea.Where(x => x.ClientID.ToLower() == alist.AgentId.ToLower()).ToList();
                        // A missing brokerage is replaced by an empty BrokerageDTO, so callers
                        // always receive a brokerage object.
                        if (alist.Brokerage == null)
                        {
                            alist.Brokerage = new BrokerageDTO();
                        }
                        if (alist.WorkOrderInComplete == null)
                        {
                            alist.WorkOrderInComplete = new List<WorkOrderBasicInfo>();
                        }

                        if (alist.WorkOrderComplete == null)
                        {
                            alist.WorkOrderComplete = new List<WorkOrderBasicInfo>();
                        }

                        if (alist.AgentPaid == null)
                        {
                            alist.AgentPaid = new List<WorkOrderBasicInfo>();
                        }

                        if (alist.AgentNotPaid == null)
                        {
                            alist.AgentNotPaid = new List<WorkOrderBasicInfo>();
                        }

                        if (alist.Area == null)
                        {
                            alist.Area = new List<AreaDTO>();
                        }

                        customReport.Add(alist);
                    }
                }
                // If Status is null, Convert.ToString returns "" and int.Parse throws
                // FormatException, which is then wrapped as GenericException.
                AllTableData.Status = int.Parse(Convert.ToString(responseData.Status));
                AllTableData.RCode = Convert.ToString(responseData.RCode);
            }

            catch (CustomApplicationException cEx)
            {
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // This method does not open sqlCon itself; the block acts only if the shared
                // connection is in a non-closed state, and then closes and disposes it.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            AllTableData.RData = customReport;
            return AllTableData;
        }

        /// <summary>
        /// Work Order Report fetching 
        /// </summary>
        /// <param name="firmId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="searchObj"></param>
        /// <param name="customerId"></param>
        /// <param name="artistId"></param>
        /// <param name="propertyTitle"></param>
        /// <returns></returns>
        public CustomResponse<List<WorkOrderBasicInfo>> FetchWorkOrderReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string artistId, string propertyTitle)
        {
            CustomResponse<List<WorkOrderBasicInfo>> AllTableData = new CustomResponse<List<WorkOrderBasicInfo>>();
            DataSet result = new DataSet();
            List<WorkOrderBasicInfo> workOrderReport = new List<WorkOrderBasicInfo>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                // As in the customer report, the command has no connection or text of its own,
                // because FetchData runs it under the name passed below.
                cmd.CommandType = CommandType.StoredProcedure;
                // Paging and firmId are always sent; the date, customer, artist and property-title
                // filters are added only when non-empty.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "firmId", Value = firmId, DbType = DbType.String });
                if (!string.IsNullOrEmpty(startDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(endDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(customerId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "customerId", Value = customerId, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(artistId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "artistId", Value = artistId, DbType = DbType.String });
                }

                if (!string.IsNullOrEmpty(propertyTitle))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "propertyTitle", Value = propertyTitle, DbType = DbType.String });
                }
                ResponseDTO<DataSet> responseData = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchWorkOrders", cmd, true, true);
                result = responseData.RData;
                // Only table 0 is read. A work order with several artists can appear in several
                // rows that differ in ArtistID and ArtistName, and this loop merges those rows
                // into one entry per WorkOrderId.
                if (result.Tables.Count > 0)
                {
                    DataTable dt1 = result.Tables[0];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        // A new WorkOrderBasicInfo is built for every row, but it is added only
                        // when its WorkOrderId has not been seen. For a repeated id it is
                        // discarded once its artist has been attached to the existing entry.
                        WorkOrderBasicInfo alist = new WorkOrderBasicInfo();
                        DataRow dr1 = dt1.Rows[i];

                        alist.WorkOrderId = Convert.ToString(dr1["WorkOrderID"]);
                        alist.OrderCreatedDate = Convert.ToString(dr1["OrderCreatedDate"]);
                        alist.AgentId = Convert.ToString(dr1["AgentID"]);
                        alist.WorkOrderStatus = Convert.ToString(dr1["WorkOrderStatus"]);
                        alist.AgentName = Convert.ToString(dr1["AgenName"]);
                        // Convert.ToBoolean throws InvalidCastException on a DBNull IsAgentPayed
                        // or IsOnline, which fails the whole report.
                        alist.IsAgentPayed = Convert.ToBoolean(dr1["IsAgentPayed"]);
                        alist.WorkOrderName = Convert.ToString(dr1["WorkOrderName"]);
                        alist.StartDate = Convert.ToString(dr1["StartDate"]);
                        alist.StartTime = Convert.ToString(dr1["StartTime"]);
                        alist.WorkOrderIdentity = Convert.ToString(dr1["WorkOrderIdentity"]);
                        alist.WorkOrderPrice = Convert.ToString(dr1["WorkOrderPrice"]);
                        alist.RegionID = Convert.ToString(dr1["RegionID"]);
                        alist.AreaName = Convert.ToString(dr1["AreaName"]);
                        alist.IsOnline = Convert.ToBoolean(dr1["IsOnline"]);
                        alist.CreatedBy = Convert.ToString(dr1["CreatedBy"]);
                        alist.LastModifiedBy = Convert.ToString(dr1["LastModifiedBy"]);
                        // The artist list is created before any branch, so every entry added to
                        // the report has a non-null list holding at least one artist.
                        alist.artist = new List<ArtistScheduleDTO>();
                        // Example: rows (W1, A1), (W1, A2), (W2, A3) give two entries, W1 with
                        // artists A1 and A2 and W2 with A3. The first row always takes the outer
                        // else branch because the list is still empty.
                        if (workOrderReport.Count > 0)
                        {
                            // An entry is added only when no entry with the same id exists, so
                            // FindAll returns at most one match and the loop adds the artist once.
                            // The comparison is exact and case-sensitive, unlike the lowercased
                            // matching in the customer report.
                            var dataCom = workOrderReport.FindAll(x => x.WorkOrderId == alist.WorkOrderId);
                            if (dataCom.Count > 0)
                            {
                                for (int k = 0; k < dataCom.Count; k++)
                                {
                                    ArtistScheduleDTO artist = new ArtistScheduleDTO();
                                    // The artist is taken from the current row and appended to the
                                    // entry that was stored earlier.
                                    artist.ArtistId = Convert.ToString(dr1["ArtistID"]);
                                    artist.ArtistName = Convert.ToString(dr1["ArtistName"]);
                                    dataCom[k].artist.Add(artist);
                                }
                            }
                            else
                            {
                                // The first row for a new WorkOrderId keeps its own work-order
                                // fields and becomes the entry that later rows extend.
                                ArtistScheduleDTO artist = new ArtistScheduleDTO();
                                artist.ArtistId = Convert.ToString(dr1["ArtistID"]);
                                artist.ArtistName = Convert.ToString(dr1["ArtistName"]);
                                alist.artist.Add(artist);
                                workOrderReport.Add(alist);
                            }
                        }
                        else
                        {
                            ArtistScheduleDTO artist = new ArtistScheduleDTO();
                            artist.ArtistId = Convert.ToString(dr1["ArtistID"]);
                            artist.ArtistName = Convert.ToString(dr1["ArtistName"]);
                            alist.artist.Add(artist);
                            workOrderReport.Add(alist);
                        }

                    }
                }
                // Status and RCode come from FetchData; a null Status makes int.Parse throw, which
                // is wrapped as GenericException.
                AllTableData.Status = int.Parse(Convert.ToString(responseData.Status));
                AllTableData.RCode = Convert.ToString(responseData.RCode);
            }

            catch (CustomApplicationException cEx)
            {
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                // The same closing logic as the other methods: it acts only when sqlCon is in a
                // non-closed state, and then closes and disposes it.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            AllTableData.RData = workOrderReport;
            return AllTableData;
        }


        /// <summary>
        /// Artist Custom Pay Report
        /// </summary>
        /// <param name="searchObj"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public CustomResponse<ListCustomArtistPay> FetchArtistCustomReport(SearchByQueryDTO searchObj, string startDate, string endDate)
        {
            // The result wraps a ListCustomArtistPay, which holds the per-row pay list together
            // with a total price read from an output parameter.
            CustomResponse<ListCustomArtistPay> AllTableData = new CustomResponse<ListCustomArtistPay>();
            DataSet result = new DataSet();
            ListCustomArtistPay customListPay = new ListCustomArtistPay();
            List<CustomArtistPay> customPayList = new List<CustomArtistPay>();
            try
            {
                // The command is bound to sqlCon at construction and run through its own adapter,
                // so its output parameters can be read from cmd after the fill.
                SqlCommand cmd = new SqlCommand("Proc_Grid_Reports_FetchArtistCustomPay", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                // Paging values are typed Int16 and must fit in -32768 to 32767. searchType and
                // searchInput are always sent, even when empty.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.Int16 });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.Int16 });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "searchType", Value = searchObj.SearchType, DbType = DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "searchInput", Value = searchObj.SearchInput, DbType = DbType.String });
                // Convert.ToDateTime parses the strings using the current culture; a malformed
                // date throws FormatException before the query runs, and the caller sees
                // GenericException.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = Convert.ToDateTime(startDate) });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = Convert.ToDateTime(endDate) });
                cmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500);
                cmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@statusCode", SqlDbType.Int, 50);
                cmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                // @totalShoots is declared as an output, but only @totalPrice, @statusCode and
                // @returnMessage are copied into the response below.
                cmd.Parameters.Add("@totalShoots", SqlDbType.Int, 50);
                cmd.Parameters["@totalShoots"].Direction = ParameterDirection.Output;
                // The total price comes back as text of at most 15 characters and is passed on
                // unchanged.
                cmd.Parameters.Add("@totalPrice", SqlDbType.NVarChar, 15);
                cmd.Parameters["@totalPrice"].Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                sqlCon.Open();
                // The output parameter values are available once Fill has read all result sets,
                // which is why they are read only after this call.
                da.Fill(result);
                sqlCon.Close();

                // Only the first result table becomes pay rows; with no table, artistList is an
                // empty list, not null.
                if (result.Tables.Count > 0)
                {
                    DataTable dt1 = result.Tables[0];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        CustomArtistPay obj = new CustomArtistPay();
                        DataRow dr1 = dt1.Rows[i];
                        obj.ArtistID = Convert.ToString(dr1["ArtistID"]);
                        obj.WorkOrderID = Convert.ToString(dr1["WorkOrderId"]);
                        // WorkOrderIdentity is converted to Int32, so identities above 32767 are
                        // read without overflow.
                        obj.WorkOrderIdentity = Convert.ToInt32(dr1["WorkOrderIdentity"]);
                        obj.WorkorderName = Convert.ToString(dr1["WorkOrderName"]);
                        // BasicPay maps to Price, CustomPay to CustomPrice and TotalPay to
                        // TotalPrice, all kept as strings.
                        obj.Price = Convert.ToString(dr1["BasicPay"]);
                        obj.CustomPrice = Convert.ToString(dr1["CustomPay"]);
                        obj.TotalPrice = Convert.ToString(dr1["TotalPay"]);
                        obj.ArtistName = Convert.ToString(dr1["ArtistName"]);
                        obj.ProductTypes = Convert.ToString(dr1["ProductTypes"]);
                        obj.StartDate = Convert.ToString(dr1["StartDate"]);
                        obj.WorkorderPrice = Convert.ToString(dr1["WorkOrderPrice"]);
                        customPayList.Add(obj);
                    }
                }
                // Unlike the other methods, RData is set inside the try, together with the total
                // price.
                customListPay.artistList = customPayList;
                customListPay.TotalPrice = Convert.ToString(cmd.Parameters["@totalPrice"].Value);
                AllTableData.RData = customListPay;
                // If the procedure leaves @statusCode null, Convert.ToString gives "" and
                // int.Parse throws, so a missing status fails the whole call even when rows were
                // read.
                AllTableData.Status = int.Parse(Convert.ToString(cmd.Parameters["@statusCode"].Value));
                AllTableData.RCode = Convert.ToString(cmd.Parameters["@returnMessage"].Value);
            }
            catch (CustomApplicationException cEx)
            {
                throw new CustomApplicationException("GenericException", cEx) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // On success the connection was already closed after Fill, so this test is
                    // false; after a failure it closes and disposes sqlCon.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // RData was filled inside the try, so the response is returned as built, with the pay
            // rows and the total price.
            return AllTableData;
        }
        #endregion
    }
}
