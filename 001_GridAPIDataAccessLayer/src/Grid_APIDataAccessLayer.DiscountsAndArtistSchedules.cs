/*
 * Reads and writes sales-associate, discount, artist-pay, artist-schedule and work-order upload
 * data through stored procedures, and turns the result tables into DTOs. Each method builds a
 * SqlCommand with named parameters and hands it to commonUtilityDal's FetchData or AddUpdateData.
 * Optional parameters are added only when their argument is non-empty. Fetch methods read the
 * returned DataSet by table index and copy columns row by row, matching child rows to parents by
 * ID when a second or third table is present. Most methods wrap any failure in a
 * CustomApplicationException and, in a finally block, close and dispose the class-level sqlCon
 * whenever its state is anything other than Closed.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel.Web; 


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Builds a paged list of sales associates for a firm, each with its address, mailing
        /// address and areas attached. The result is read as up to three tables: associates in
        /// table 0, address rows in table 1 and area rows in table 2. Each child table holds rows
        /// for every associate, and they are matched back by ID. Status and RCode come from the
        /// procedure response. RData is set only after the try block completes, so on any failure
        /// the caller gets an exception, not a partial list.
        /// </summary>
        public CustomResponse<List<SalesAssociateDTO>> FetchSalesAssociateReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string areaid, string salesId)
        {
            CustomResponse<List<SalesAssociateDTO>> customResponse = new CustomResponse<List<SalesAssociateDTO>>();
            DataSet dsSalesAssociate = new DataSet();
            List<SalesAssociateDTO> salesAssociateList = new List<SalesAssociateDTO>();

            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Page size and number are sent typed as strings, whatever type the search object
                // holds them in. A null searchObj fails here with a NullReferenceException, which
                // the general catch wraps.
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = System.Data.DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = System.Data.DbType.String });
                cmd.Parameters.Add(new SqlParameter { ParameterName = "firmId", Value = firmId, DbType = System.Data.DbType.String });
              
                // Dates, area and sales ID are optional: a null or empty argument leaves the
                // parameter out of the command entirely instead of sending an empty value.
                if (!string.IsNullOrEmpty(startDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = startDate, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = endDate, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(areaid))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "areaid", Value = areaid, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(salesId))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "salesId", Value = salesId, DbType = System.Data.DbType.String });
                }

                ResponseDTO<DataSet> salesAssociate = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchSalesAssociate", cmd, true, true);
                // If the response carries no DataSet, reading Tables below throws, and the catch
                // turns that into a GenericException.
                dsSalesAssociate = salesAssociate.RData;

                // With no tables the list stays empty, but Status and RCode are still copied, so
                // an empty RData with the procedure's status is a normal outcome.
                if (dsSalesAssociate.Tables.Count > 0)
                {
                    DataTable salesAssociateData = dsSalesAssociate.Tables[0];
                    for (int i = 0; i < salesAssociateData.Rows.Count; i++)
                    {
                        SalesAssociateDTO salesAssociate1 = new SalesAssociateDTO();
                        DataRow dr = salesAssociateData.Rows[i];
                        salesAssociate1.UserID = Convert.ToString(dr["UserID"]);
                        salesAssociate1.UserName = Convert.ToString(dr["UserName"]);
                        salesAssociate1.FirstName = Convert.ToString(dr["FirstName"]);
                        salesAssociate1.LastName = Convert.ToString(dr["LastName"]);
                        salesAssociate1.DisplayName = Convert.ToString(dr["DisplayName"]);
                        salesAssociate1.EmailID = Convert.ToString(dr["EmailID"]);
                        salesAssociate1.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                        // IsActive must hold a value convertible to bool. A database null here
                        // makes Convert.ToBoolean throw InvalidCastException, which aborts the
                        // whole report.
                        salesAssociate1.Isactive = Convert.ToBoolean(dr["IsActive"]);
                        salesAssociate1.AlternateEmailAddress = Convert.ToString(dr["AlternateEmailAddress"]);
                        salesAssociate1.PhoneNumber = Convert.ToString(dr["PhoneNumber"]);
                        salesAssociate1.AlternatePhoneNumber = Convert.ToString(dr["AlternatePhoneNumber"]);
                        salesAssociate1.SalesAssociateID = Convert.ToString(dr["SalesAssociateID"]);
                        // Address and MailAddress objects are created only when an address table
                        // exists, so with a one-table result both stay at their DTO defaults.
                        if (dsSalesAssociate.Tables.Count > 1)
                        {
                            DataTable salesAssociateAddress = dsSalesAssociate.Tables[1];
                            salesAssociate1.Address = new AddressDTO();
                            salesAssociate1.MailAddress = new MailAddressDTO();
                            // The flag is true when the associate row's MailingAddressID is null
                            // or empty, since a DBNull converts to an empty string. It decides how
                            // matching address rows are split between Address and MailAddress
                            // below.
                            bool isMailingAddressId= false;
                            if (string.IsNullOrEmpty(Convert.ToString(dr["MailingAddressID"])))
                            {
                                isMailingAddressId = true;
                            }
                            // Counts this associate's matching address rows so far. It is compared
                            // with 1 to tell the first match from later ones.
                            int addressCount = 0;
                            for (int j = 0; j < salesAssociateAddress.Rows.Count; j++)
                            {
                                DataRow drAddress = salesAssociateAddress.Rows[j];
                                // Both the associate's ID and the row value are lower-cased
                                // before comparing. For example "ABC" matches a row holding
                                // "abc" or "ABC".
                                if (salesAssociate1.SalesAssociateID.ToLower().Equals(Convert.ToString(drAddress["SalesAssociateID"]).ToLower()))
                                {
                                    addressCount++;
                                    // When the flag is set, every matching row goes to Address, so
                                    // the last match wins and MailAddress keeps only its defaults.
                                    // For example, with three matching rows and no
                                    // MailingAddressID, Address ends up holding the third row.
                                    if (isMailingAddressId)
                                    {
                                        // AddressID goes through Convert.ToInt32, so a database
                                        // null or non-numeric value throws and aborts the report,
                                        // here and in the two branches below.
                                        salesAssociate1.Address.AddressID = Convert.ToInt32(drAddress["AddressID"]);
                                        salesAssociate1.Address.AddressLine1 = Convert.ToString(drAddress["AddressLine1"]);
                                        salesAssociate1.Address.AddressLine2 = Convert.ToString(drAddress["AddressLine2"]);
                                        salesAssociate1.Address.City = Convert.ToString(drAddress["City"]);
                                        salesAssociate1.Address.State = Convert.ToString(drAddress["State"]);
                                        salesAssociate1.Address.Country = Convert.ToString(drAddress["Country"]);
                                        salesAssociate1.Address.PostalCode = Convert.ToString(drAddress["PostalCode"]);
                                        salesAssociate1.Address.Latitude = Convert.ToString(drAddress["Latitude"]);
                                        salesAssociate1.Address.Longitude = Convert.ToString(drAddress["Longitude"]);
                                        salesAssociate1.Address.SearchText = Convert.ToString(drAddress["searchText"]);
                                    }
                                    else if (addressCount==1)
                                    {
                                        // Reached only when a MailingAddressID is present and this
                                        // is the first matching row, because addressCount has just
                                        // become 1. That row fills Address.
                                        salesAssociate1.Address.AddressID = Convert.ToInt32(drAddress["AddressID"]);
                                        salesAssociate1.Address.AddressLine1 = Convert.ToString(drAddress["AddressLine1"]);
                                        salesAssociate1.Address.AddressLine2 = Convert.ToString(drAddress["AddressLine2"]);
                                        salesAssociate1.Address.City = Convert.ToString(drAddress["City"]);
                                        salesAssociate1.Address.State = Convert.ToString(drAddress["State"]);
                                        salesAssociate1.Address.Country = Convert.ToString(drAddress["Country"]);
                                        salesAssociate1.Address.PostalCode = Convert.ToString(drAddress["PostalCode"]);
                                        salesAssociate1.Address.Latitude = Convert.ToString(drAddress["Latitude"]);
                                        salesAssociate1.Address.Longitude = Convert.ToString(drAddress["Longitude"]);
                                        salesAssociate1.Address.SearchText = Convert.ToString(drAddress["searchText"]);
                                    }
                                    else
                                    {
                                        // Every later match in that case overwrites MailAddress.
                                        // With matching rows R1, R2 and R3, Address holds R1 and
                                        // MailAddress holds R3.
                                        salesAssociate1.MailAddress.AddressID = Convert.ToInt32(drAddress["AddressID"]);
                                        salesAssociate1.MailAddress.AddressLine1 = Convert.ToString(drAddress["AddressLine1"]);
                                        salesAssociate1.MailAddress.AddressLine2 = Convert.ToString(drAddress["AddressLine2"]);
                                        salesAssociate1.MailAddress.City = Convert.ToString(drAddress["City"]);
                                        salesAssociate1.MailAddress.State = Convert.ToString(drAddress["State"]);
                                        salesAssociate1.MailAddress.Country = Convert.ToString(drAddress["Country"]);
                                        salesAssociate1.MailAddress.PostalCode = Convert.ToString(drAddress["PostalCode"]);
                                        salesAssociate1.MailAddress.Latitude = Convert.ToString(drAddress["Latitude"]);
                                        salesAssociate1.MailAddress.Longitude = Convert.ToString(drAddress["Longitude"]);
                                        salesAssociate1.MailAddress.SearchText = Convert.ToString(drAddress["searchText"]);
                                    }
                                }
                            }
                        }
                        // Areas come from the third table and are matched on its ArtistID column
                        // against the associate's SalesAssociateID. The Area list is created only
                        // when this table exists, so with a two-table result Area stays null
                        // rather than empty.
                        if (dsSalesAssociate.Tables.Count > 2)
                        {
                            DataTable salesAssociateArea = dsSalesAssociate.Tables[2];
                            salesAssociate1.Area = new List<AreaDTO>();
                            // Each associate rescans every area row, and likewise every address
                            // row above, so the work grows with the number of associates times the
                            // number of child rows.
                            for (int k = 0; k < salesAssociateArea.Rows.Count; k++)
                            {
                                DataRow drArea = salesAssociateArea.Rows[k];
                                // The same two-sided lower-casing applies here as for addresses.
                                if (salesAssociate1.SalesAssociateID.ToLower().Equals(Convert.ToString(drArea["ArtistID"]).ToLower()))
                                {
                                    AreaDTO area = new AreaDTO();
                                    area.AreaId = Convert.ToString(drArea["AreaID"]);
                                    area.AreaName = Convert.ToString(drArea["AreaName"]);
                                    area.IsHomeLocation = Convert.ToBoolean(drArea["IsHomeLocation"]);
                                    salesAssociate1.Area.Add(area);
                                }
                            }
                        }
                        // The associate is added only after both child tables are processed, so
                        // the output keeps the procedure's row order.
                        salesAssociateList.Add(salesAssociate1);

                    }

                }
                // int.Parse requires the response status to read as a whole number. Anything else
                // throws FormatException, which the general catch wraps.
                customResponse.Status = int.Parse(Convert.ToString(salesAssociate.Status));
                customResponse.RCode = Convert.ToString(salesAssociate.RCode);
            }
            catch (CustomApplicationException ex)
            {
                // Both catch blocks wrap the error the same way, as a GenericException not marked
                // as an application error. An incoming CustomApplicationException therefore ends
                // up nested inside a new one.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The condition reduces to any state other than Closed, since Open and Broken
                    // already differ from Closed. sqlCon is a class field shared with the other
                    // methods here, so this closes and disposes it for the instance, not just for
                    // this call.
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Placed after the finally block, so it runs only when no exception escaped.
            customResponse.RData = salesAssociateList;
            return customResponse;
        }
        /// <summary>
        /// Saves default package compensation in one call. The XML payload, if present, and the ID
        /// of the user making the change go to the procedure through AddUpdateData. The procedure's
        /// RCode is returned both as RData and as RCode, and Status is its status parsed as an int,
        /// which throws if not numeric.
        /// </summary>
        public CustomResponse<string> SetDefaultPackageCompensation(ListPackageCompensation packComp, string packageXml)
        {
            CustomResponse<string> customResponse = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                // Unlike the fetch methods, this command is given the class-level sqlCon directly
                // before it is passed on.
                cmd.Connection = sqlCon;
                cmd.CommandType = CommandType.StoredProcedure;
                // A null or empty XML string leaves regionPackages out altogether, while the user
                // ID parameter is always sent. A null packComp throws when CreatedBy is read, and
                // the catch wraps that error.
                if (!string.IsNullOrEmpty(packageXml))
                {
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter { ParameterName = "regionPackages", Value = packageXml, DbType = System.Data.DbType.String });
                }
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter { ParameterName = "loggedinUserID", Value = packComp.CreatedBy, DbType = System.Data.DbType.String });
                var response = commonUtilityDal.AddUpdateData("Proc_Grid_Package_SetDefaultCompensation", cmd, true, true);
                customResponse.Status = int.Parse(Convert.ToString(response.Status));
                customResponse.RData = response.RCode;
                customResponse.RCode = Convert.ToString(response.RCode);
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return customResponse;
        }

        /// <summary>
        /// Lists the discounts on file for an agent, a brokerage or both. Either ID may be empty
        /// and is then left out of the call. Unlike most methods in this class, it has no finally
        /// block, leaves sqlCon alone and catches only SqlException, so other errors reach the
        /// caller unwrapped.
        /// </summary>
        public WorkOrderResponse<List<BrokerageAgentDiscount>> FetchCustomerDiscounts(string agentID, string brokerageID)
        {
            WorkOrderResponse<List<BrokerageAgentDiscount>> customResponse = new WorkOrderResponse<List<BrokerageAgentDiscount>>();
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // Guid.Parse runs before the try block, so a non-empty ID that is not a valid GUID
            // throws a plain FormatException to the caller rather than a
            // CustomApplicationException.
            if (!string.IsNullOrEmpty(agentID))
            {
                cmd.Parameters.AddWithValue("@agentID", Guid.Parse(agentID));
            }
            if (!string.IsNullOrEmpty(brokerageID))
            {
                cmd.Parameters.AddWithValue("@brokerageID", Guid.Parse(brokerageID));
            }
            // Starts as an empty table, so when the procedure returns no tables the loop below
            // yields an empty list rather than null.
            DataTable brokerageCust = new DataTable();
            try
            {
                ResponseDTO<DataSet> brokerageDet = commonUtilityDal.FetchData("Proc_Grid_FetchCustomerDiscount", cmd, false, false);
                DataSet dsBokerageCust = brokerageDet.RData;
                if (dsBokerageCust.Tables.Count > 0)
                {
                    brokerageCust = dsBokerageCust.Tables[0];
                }

            }

            catch (SqlException sEx)
            {
                // The SqlException is logged and rethrown as an application error labelled
                // SQLException. customResponse is never returned on this path.
                customResponse.Message = sEx.Message;
                LogHelper.LogException(sEx);
                throw new CustomApplicationException("SQLException", sEx) { IsApplicationError = true, IsHandled = false };

            }
            // This is still true when no table came back, because brokerageCust was initialised
            // above, so Data is an empty list, not null, in that case.
            if (brokerageCust != null)
            {
                List<BrokerageAgentDiscount> brokerageAgentDiscounts = new List<BrokerageAgentDiscount>();
                for (int i = 0; i < brokerageCust.Rows.Count; i++)
                {
                    BrokerageAgentDiscount custobj = new BrokerageAgentDiscount();
                    // PackageTypeID and DiscountType call ToString on the raw cell, so a database
                    // null gives an empty string rather than throwing.
                    custobj.PackageTypeID = brokerageCust.Rows[i]["PackageTypeID"].ToString();
                    // Amount, IsPercentage and FlatAmount are copied only when the column is
                    // non-null and non-empty; otherwise the DTO keeps its default. This also keeps
                    // Convert.ToBoolean from ever receiving a database null, which it cannot
                    // convert.
                    if (!string.IsNullOrEmpty(Convert.ToString(brokerageCust.Rows[i]["Amount"])))
                    {
                        custobj.Amount = brokerageCust.Rows[i]["Amount"].ToString();
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(brokerageCust.Rows[i]["IsPercentage"])))
                    {
                        custobj.IsPercentage = Convert.ToBoolean(brokerageCust.Rows[i]["IsPercentage"]);
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(brokerageCust.Rows[i]["FlatAmount"])))
                    {
                        custobj.FlatAmount = brokerageCust.Rows[i]["FlatAmount"].ToString();
                    }
                    custobj.DiscountType = brokerageCust.Rows[i]["DiscountType"].ToString();
                    custobj.PackageTypeName = Convert.ToString(brokerageCust.Rows[i]["PackageTypeName"]);
                    brokerageAgentDiscounts.Add(custobj);
                }
                customResponse.Data = brokerageAgentDiscounts;
            }
            return customResponse;
        }
        /// <summary>
        /// Stores customer discounts from an XML payload with the same shape as
        /// SetDefaultPackageCompensation: discountsXml is optional, loggedinUserID comes from
        /// CreatedBy, RCode is returned twice and sqlCon is closed afterwards.
        /// </summary>
        public CustomResponse<string> AddCustomerDiscounts(ListBrokerageAgentDiscount custDiscounts, string discountsXml)
        {
            CustomResponse<string> customResponse = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlCon;
                cmd.CommandType = CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(discountsXml))
                {
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "discountsXml", Value = discountsXml, DbType = System.Data.DbType.String });
                }
                cmd.Parameters.Add(new SqlParameter { ParameterName = "loggedinUserID", Value = custDiscounts.CreatedBy, DbType = System.Data.DbType.String });
                var response = commonUtilityDal.AddUpdateData("Proc_Grid_AddCustomerDiscounts", cmd, true, true);
                customResponse.Status = int.Parse(Convert.ToString(response.Status));
                customResponse.RData = response.RCode;
                customResponse.RCode = Convert.ToString(response.RCode);
            }
          
     

            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return customResponse;
        }
        /// <summary>
        /// Returns the artists assigned to a work order, one DTO per row of the first result table.
        /// The ID is sent as a string with no GUID check. When no table comes back, the list is
        /// empty and the procedure's own status is still returned.
        /// </summary>
        public CustomResponse<List<ArtistScheduleDTO>> FetchWorkorderArtists(string workorderId)
        {
            CustomResponse<List<ArtistScheduleDTO>> customResponse = new CustomResponse<List<ArtistScheduleDTO>>();
            DataSet dsArtists = new DataSet();
            List<ArtistScheduleDTO> artistsList = new List<ArtistScheduleDTO>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter { ParameterName = "@workorderId", Value = workorderId, DbType = System.Data.DbType.String });
                ResponseDTO<DataSet> artists = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_FetchArtist", cmd, true, true);
                dsArtists = artists.RData;
                if (dsArtists.Tables.Count > 0)
                {
                    DataTable artistData = dsArtists.Tables[0];
                    for (int i = 0; i < artistData.Rows.Count; i++)
                    {
                        ArtistScheduleDTO artistSch = new ArtistScheduleDTO();
                        DataRow dr = artistData.Rows[i];
                        artistSch.UserName = Convert.ToString(dr["UserName"]);
                        artistSch.ArtistId = Convert.ToString(dr["ArtistID"]);
                        artistSch.ArtistName = Convert.ToString(dr["ArtistName"]);
                        artistSch.FirstName = Convert.ToString(dr["FirstName"]);
                        artistSch.UserID = Convert.ToString(dr["UserID"]);
                        artistSch.LastName = Convert.ToString(dr["LastName"]);
                        artistSch.EmailID = Convert.ToString(dr["EmailID"]);
                        artistsList.Add(artistSch);
                    }

                }
                customResponse.Status = int.Parse(Convert.ToString(artists.Status));
                customResponse.RCode = Convert.ToString(artists.RCode);
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            customResponse.RData = artistsList;
            return customResponse;
        }
        /// <summary>
        /// Saves custom artist pay from an XML payload in the same way as the other write methods
        /// here: artistPay is optional, loggedinUserID is required, RCode is copied into both RData
        /// and RCode, and sqlCon is closed in the finally block.
        /// </summary>
        public CustomResponse<string> SetCustomArtistPay(ListCustomArtistPay artList, string artistPayXml)
        {
            CustomResponse<string> customResponse = new CustomResponse<string>();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlCon;
                cmd.CommandType = CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(artistPayXml))
                {
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter { ParameterName = "artistPay", Value = artistPayXml, DbType = System.Data.DbType.String });
                }
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter { ParameterName = "loggedinUserID", Value = artList.CreatedBy, DbType = System.Data.DbType.String });
                var response = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_CustomPay", cmd, true, true);
                customResponse.Status = int.Parse(Convert.ToString(response.Status));
                customResponse.RData = response.RCode;
                customResponse.RCode = Convert.ToString(response.RCode);
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return customResponse;
        }


        /// <summary>
        /// Builds the artist schedule for one work order, merging rows for the same artist and time
        /// slot and working out the overall start and end of the work order. The GUID is parsed
        /// inside the try, so a malformed ID surfaces as a GenericException. Status and RCode are
        /// fixed at 200 and success rather than taken from the procedure response.
        /// </summary>
        public CustomResponse<List<ArtistScheduleDTO>> FetchArtistScheduleByWorkOrder(string WorkOrderID)
        {
            CustomResponse<List<ArtistScheduleDTO>> customResponse = new CustomResponse<List<ArtistScheduleDTO>>();
            DataSet dsArtistSchedule = new DataSet();
            List<ArtistScheduleDTO> artistsList = new List<ArtistScheduleDTO>();
            
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter { ParameterName = "@WorkorderID", Value = Guid.Parse(WorkOrderID), DbType = System.Data.DbType.Guid });
                    ResponseDTO<DataSet> artistsSchedule = commonUtilityDal.FetchData("Proc_Grid_FetchArtistScheduleByWorkorderID", cmd, false, false);
                    dsArtistSchedule = artistsSchedule.RData;
                    if (dsArtistSchedule.Tables.Count > 0)
                    {
                        DataTable artistsScheduleData = dsArtistSchedule.Tables[0];
                    // Both bounds start at a year-1900 marker meaning not yet set. The first row
                    // replaces them, and later rows can only move the start earlier and the end
                    // later.
                    DateTime dtWorkOrderStartDate = new DateTime(1900, 1, 1);
                    DateTime dtWorkOrderEndDate = new DateTime(1900, 1, 1);

                    for (int i = 0; i < artistsScheduleData.Rows.Count; i++)
                        {
                            ArtistScheduleDTO artistScheduleDTO = new ArtistScheduleDTO();
                            DataRow dr = artistsScheduleData.Rows[i];
                        // UserName is filled from the DisplayName column, the same source as
                        // DisplayName below.
                        artistScheduleDTO.UserName = Convert.ToString(dr["DisplayName"]);
                        artistScheduleDTO.ArtistId = Convert.ToString(dr["ArtistID"]);
                        artistScheduleDTO.DisplayName = Convert.ToString(dr["DisplayName"]);
                        artistScheduleDTO.UserPhoto = Convert.ToString(dr["UserPhoto"]);
                        artistScheduleDTO.UserID = Convert.ToString(dr["UserID"]);
                        artistScheduleDTO.ArtistStartDate = Convert.ToString(dr["ArtistStartDate"]);
                            artistScheduleDTO.ArtistEndDate = Convert.ToString(dr["ArtistEndDate"]);
                            artistScheduleDTO.ArtistStartTime = Convert.ToString(dr["ArtistStartTime"]);
                            artistScheduleDTO.ArtistEndTime = Convert.ToString(dr["ArtistEndTime"]);
                            artistScheduleDTO.ArtistProductTypes = Convert.ToString(dr["ArtistProducts"]);                        
                            artistScheduleDTO.WorkOrderProductTypes = Convert.ToString(dr["WorkOrderProductTypes"]);
                            artistScheduleDTO.ArtistWorkOrderProductTypes = Convert.ToString(dr["ArtistWorkorderProducts"]);
                            artistScheduleDTO.GeneralDetails = Convert.ToString(dr["GeneralNotes"]);
                            // IsFullDay must be convertible to bool. A database null here throws,
                            // and the catch wraps the error for the whole call.
                            artistScheduleDTO.IsFullDay = Convert.ToBoolean(dr["IsFullDay"]);
                            artistScheduleDTO.CSNote = Convert.ToString(dr["CSNote"]);
                            // A DataRow returns DBNull rather than null for a missing value, and
                            // Convert.ToString turns DBNull into an empty string, so these four
                            // fields end up empty for a missing value either way.
                            artistScheduleDTO.CustomerSupportID = dr["CS_ID"] != null ? Convert.ToString(dr["CS_ID"]) : "";
                            artistScheduleDTO.CustomerSupportReason = dr["CSReason"] != null ? Convert.ToString(dr["CSReason"]) : "";
                            artistScheduleDTO.ArtistShootTypes = dr["ArtistShootTypes"] != null ? Convert.ToString(dr["ArtistShootTypes"]) : "";
                            artistScheduleDTO.ArtistNotes = dr["NoteToArtist"] != null ? Convert.ToString(dr["NoteToArtist"]) : "";

                            // True only before the first row has set the bounds. Each date string
                            // is cut at its first space to drop any time part, joined with the
                            // separate time string and parsed by Convert.ToDateTime under the
                            // current culture. Text that does not parse throws, and the whole call
                            // fails.
                            if (dtWorkOrderStartDate.Year == 1900 && dtWorkOrderEndDate.Year == 1900)
                            {
                                dtWorkOrderStartDate = Convert.ToDateTime(artistScheduleDTO.ArtistStartDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistStartTime);
                                dtWorkOrderEndDate = Convert.ToDateTime(artistScheduleDTO.ArtistEndDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistEndTime);
                            }

                            // The first row also passes through these comparisons, but only
                            // against itself, so it changes nothing. For example, rows running
                            // 9:00 to 11:00 and 8:00 to 10:00 on the same day give a span of 8:00
                            // to 11:00.
                            if (Convert.ToDateTime(artistScheduleDTO.ArtistStartDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistStartTime) < dtWorkOrderStartDate)

                            {
                                dtWorkOrderStartDate = Convert.ToDateTime(artistScheduleDTO.ArtistStartDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistStartTime);
                            }
                            if (Convert.ToDateTime(artistScheduleDTO.ArtistEndDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistEndTime) > dtWorkOrderEndDate)
                            {
                                dtWorkOrderEndDate = Convert.ToDateTime(artistScheduleDTO.ArtistEndDate.Split(' ')[0] + " " + artistScheduleDTO.ArtistEndTime);
                            }

                            // Rows with the same UserID and identical start and end date and time
                            // strings count as one slot. The later row's work-order product text
                            // is appended after a comma to the entry already in the list instead
                            // of becoming a new entry, so rows with products A and B for one slot
                            // yield a single entry holding A,B. Because such a duplicate is never
                            // added, at most one entry can match.
                            bool isExist = false;

                            if (artistsList.Count > 0)
                            {
                                for (int j = 0; j < artistsList.Count; j++)
                                {
                                    if (artistsList[j].UserID == artistScheduleDTO.UserID && artistsList[j].ArtistStartDate ==
                                        artistScheduleDTO.ArtistStartDate && artistsList[j].ArtistStartTime ==
                                        artistScheduleDTO.ArtistStartTime && artistsList[j].ArtistEndDate == artistScheduleDTO.ArtistEndDate
                                        && artistsList[j].ArtistEndTime == artistScheduleDTO.ArtistEndTime)
                                    {
                                        string wkOrders = artistsList[j].ArtistWorkOrderProductTypes;
                                        wkOrders = wkOrders + "," + artistScheduleDTO.ArtistWorkOrderProductTypes;
                                        artistsList[j].ArtistWorkOrderProductTypes = wkOrders;
                                        isExist = true;
                                    }
                                }
                            }
                            if (!isExist)
                            {
                                artistsList.Add(artistScheduleDTO);
                            }
                        }
                    // The work-order span is stored only on the first entry, as text in the
                    // current culture. Other entries leave those fields unset, and with no rows
                    // the markers are never written anywhere.
                    if (artistsList.Count > 0)
                    {
                        artistsList[0].WorkOrderStartDate = Convert.ToString(dtWorkOrderStartDate);
                        artistsList[0].WorkOrderEndDate = Convert.ToString(dtWorkOrderEndDate);
                    }
                    }
                    // These are set even when no table came back, in which case RData is an empty
                    // list.
                    customResponse.Status = 200;
                    customResponse.RCode = "success";
                }
                catch (CustomApplicationException ex)
                {
                    throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
                }
                catch (Exception ex)
                {
                    throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
                }
                finally
                {
                    if (sqlCon != null)
                    {
                        if (sqlCon.State != System.Data.ConnectionState.Closed || sqlCon.State == System.Data.ConnectionState.Open || sqlCon.State == System.Data.ConnectionState.Broken)
                        {
                            sqlCon.Close();
                            sqlCon.Dispose();
                        }
                    }
                }
                customResponse.RData = artistsList;
                return customResponse;
            }
        /// <summary>
        /// Logs an upload for a work order with its expected image and video counts and the numbers
        /// uploaded. It returns the first cell of the first row the procedure gives back, or an
        /// empty string when there is no row. It catches only SqlException and does not touch
        /// sqlCon.
        /// </summary>
        public string WorkOrderUploadAdd(string workOrderId, int noOfImages, int noOfVideos, int ImagesUploaded, int VideosUploaded)
        {
            // customResponse only holds the SQL error code in the catch block and is never
            // returned.
            PackageInfo<PackageDetailsDTO> customResponse = new PackageInfo<PackageDetailsDTO>();

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@workorderId", workOrderId);
            cmd.Parameters.AddWithValue("@NoOfImages", noOfImages);
            cmd.Parameters.AddWithValue("@NoOfVideos", noOfVideos);
            // An int always converts to a non-empty string, so both upload counts are always sent,
            // including zero.
            if (!string.IsNullOrEmpty(Convert.ToString(ImagesUploaded)))
            {
                cmd.Parameters.AddWithValue("@ImagesUploaded", ImagesUploaded);
            }
            if (!string.IsNullOrEmpty(Convert.ToString(VideosUploaded)))
            {
                cmd.Parameters.AddWithValue("@VideosUploaded", VideosUploaded);
            }
            DataTable table = new DataTable();
            try
            {

                ResponseDTO<DataSet> responceUploadAdd = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_UploadLogAdd", cmd, true, false);
                DataSet data = new DataSet();
                data = responceUploadAdd.RData;
                // Expects at least one result table. With none, this indexer throws an exception
                // that the SqlException handler does not catch.
                table = data.Tables[0];
            }
            catch (SqlException sEx)
            {
                customResponse.Message = sEx.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", sEx) { IsApplicationError = true, IsHandled = false };
            }
            if (table != null && table.Rows.Count > 0)
            {
                // Whatever type the first column holds is returned as its ToString text, and a
                // database null yields an empty string.
                return table.Rows[0][0].ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// function to update workorder upload
        /// </summary>
        /// <param name="uploadId"></param>
        /// <param name="workOrderId"></param>
        /// <param name="noOfImagesUploaded"></param>
        /// <param name="noOfVideosUploaded"></param>
        /// <param name="userId"></param>
        /// <param name="editorsNotes"></param>
        /// <returns></returns>
        public string WorkOrderUploadEdit(string uploadId, string workOrderId, int noOfImagesUploaded, int noOfVideosUploaded, string userId, string editorsNotes, string tokenID)
        {
            // Returns the procedure's RCode only when it reads exactly "Updated Successfully", and
            // an empty string for any other outcome. Only SqlException is caught, and it is
            // rethrown as is rather than wrapped, so callers see the raw SQL error. customResponse
            // here only collects that error code.
            PackageInfo<PackageDetailsDTO> customResponse = new PackageInfo<PackageDetailsDTO>();
          

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@uploadId", uploadId);
            cmd.Parameters.AddWithValue("@workorderId", workOrderId);
            cmd.Parameters.AddWithValue("@ImagesUploaded", noOfImagesUploaded);
            // The video count is sent as @VideoUploaded, a different name from the @VideosUploaded
            // used by WorkOrderUploadAdd. tokenId is sent as well, although the summary above does
            // not list it.
            cmd.Parameters.AddWithValue("@VideoUploaded", noOfVideosUploaded);
            cmd.Parameters.AddWithValue("@EditorsNotes", editorsNotes);
            cmd.Parameters.AddWithValue("@tokenId", tokenID);
            DataTable table = new DataTable();
            try
            {

                
                ResponseDTO<DataSet> responceUploadAdd = commonUtilityDal.FetchData("Proc_Grid_WorkOrder_UploadLogEdit", cmd, true, false);
                DataSet data = new DataSet();
                data = responceUploadAdd.RData;
                // The first table, if any, is read into table, but the return value depends only
                // on RCode.
                if (data.Tables.Count > 0)
                {
                    table = data.Tables[0];
                }
                
                // The comparison is exact and case-sensitive, so a success message worded any
                // other way returns an empty string.
                if(responceUploadAdd.RCode=="Updated Successfully")
                    return responceUploadAdd.RCode;

            }
            catch (SqlException sEx)
            {
                customResponse.Message = sEx.ErrorCode.ToString();
                // throw sEx rethrows the same exception object, which resets its stack trace to
                // this line.
                throw sEx;
            }
           
            return string.Empty;
        }
    }
}
