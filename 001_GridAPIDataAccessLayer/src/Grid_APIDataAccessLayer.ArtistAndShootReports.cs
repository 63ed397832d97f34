/*
 * Loads paged artist and shoot reports by running stored procedures through
 * commonUtilityDal.FetchData and turning the returned DataSet into DTO lists wrapped in a
 * CustomResponse. Each method builds a stored-procedure SqlCommand and always sends the page size
 * and page number. Each optional filter is added only when its string is non-empty, so the
 * procedure gets an omitted parameter rather than an empty string. Result tables are read by
 * position: table 0 holds the parent rows, and later tables are joined to them in memory by
 * comparing id text. Status and RCode are copied from the fetch response, and any failure is
 * rethrown as a CustomApplicationException named "GenericException". Each method's finally block
 * closes and disposes the class-level sqlCon if it is not closed, so that connection is state all
 * three methods share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;


namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Data Access Layer Class for Grid API
    /// </summary>
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Builds one ArtistDTO per row of result table 0. Tables 1 to 5 then fill in addresses,
        /// areas, product types, incomplete work orders and complete work orders. Each table is
        /// read only if the procedure returned it. The firmId is always sent, and the other filters
        /// only when they are non-empty.
        /// </summary>
        public CustomResponse<List<ArtistDTO>> FetchArtistReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string artistid)
        {
            var response = new CustomResponse<List<ArtistDTO>>();
            var dataset = new DataSet();
            // artistList goes into the response only after the try/finally completes. A thrown
            // exception therefore never hands back a partly built list.
            var artistList = new List<ArtistDTO>();
            try
            {
                // Only the command type and parameters are set here. The procedure name is passed
                // to FetchData separately, and no connection is attached to this command.
                var command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                // Both paging values are always sent and typed as DbType.String, whatever their
                // .NET type. A null searchObj throws here, and the generic catch below wraps that
                // exception.
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = DbType.String
                });
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = DbType.String
                });
                // firmId is added even when it is null or empty, unlike the filters that follow,
                // which are skipped when empty.
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "firmId",
                    Value = firmId,
                    DbType = DbType.String
                });
                // Each optional filter follows the same rule: null or "" leaves the parameter off
                // the command entirely.
                if (!String.IsNullOrEmpty(startDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "speciality",
                        Value = speciality,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(areaid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(artistid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "artistId",
                        Value = artistid,
                        DbType = DbType.String
                    });
                }
                // FetchData returns a response whose RData is the DataSet read below. Its Status
                // and RCode are copied into this method's response once the rows are mapped.
                var responseDTOResponse = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchArtists", command, true, true);
                dataset = responseDTOResponse.RData;

                // With no result tables the list stays empty, but Status and RCode are still
                // copied from the fetch response.
                if (dataset.Tables.Count > 0)
                {
                    var artistTable = dataset.Tables[0];
                    // Artists keep the row order of table 0. Each artist then scans every row of
                    // every child table, so the work grows with artists times child rows.
                    for (var i = 0; i < artistTable.Rows.Count; i++)
                    {
                        var artist = new ArtistDTO();
                        var userRow = artistTable.Rows[i];
                        artist.UserID = Convert.ToString(userRow["UserID"]);
                        artist.UserName = Convert.ToString(userRow["UserName"]);
                        artist.FirstName = Convert.ToString(userRow["FirstName"]);
                        artist.LastName = Convert.ToString(userRow["LastName"]);
                        artist.DisplayName = Convert.ToString(userRow["DisplayName"]);
                        artist.EmailID = Convert.ToString(userRow["EmailID"]);
                        artist.UserPhoto = Convert.ToString(userRow["UserPhoto"]);
                        // Convert.ToBoolean throws on a DBNull IsActive. The catch below reports
                        // that as a GenericException.
                        artist.Isactive = Convert.ToBoolean(userRow["IsActive"]);
                        artist.AlternateEmailAddress = Convert.ToString(userRow["AlternateEmailAddress"]);
                        artist.PhoneNumber = Convert.ToString(userRow["PhoneNumber"]);
                        artist.AlternatePhoneNumber = Convert.ToString(userRow["AlternatePhoneNumber"]);

                        // ArtistId is the join key for tables 1 to 5. It is lower-cased before
                        // comparison, and the child row's ArtistID text is used as is, so the two
                        // strings must match exactly after that.
                        artist.ArtistId = Convert.ToString(userRow["ArtistID"]);

                        // Address and MailAddress are created only when table 1 exists.
                        // MailAddress stays as an empty object if no row is routed to it.
                        if (dataset.Tables.Count > 1)
                        {
                            var addressTable = dataset.Tables[1];
                            artist.Address = new AddressDTO();
                            artist.MailAddress = new MailAddressDTO();
                            var isMailingAddressNull = false;

                            // Convert.ToString turns DBNull into "", so a null MailingAddressID
                            // counts as missing. That puts every matching row into Address.
                            if (string.IsNullOrEmpty(Convert.ToString(userRow["MailingAddressID"])))
                                isMailingAddressNull = true;

                            // Counts this artist's matching address rows so that the first match
                            // can be told apart from later ones when a mailing address id is
                            // present.
                            var artistAddressCount = 0;
                            for (var j = 0; j < addressTable.Rows.Count; j++)
                            {
                                var addressRow = addressTable.Rows[j];
                                // The comparison is ordinal and case-sensitive. A child row whose
                                // ArtistID text differs from the lower-cased id in any character
                                // is not attached to this artist.
                                if (artist.ArtistId.ToLower().Equals(Convert.ToString(addressRow["ArtistID"])))
                                {
                                    artistAddressCount++;

                                    if (isMailingAddressNull)
                                    {
                                        // With no mailing address id, every matching row
                                        // overwrites Address, so the last one wins. For example,
                                        // matching rows A then B leave Address holding B.
                                        // Convert.ToInt32 throws if AddressID is DBNull.
                                        artist.Address.AddressID = Convert.ToInt32(addressRow["AddressID"]);
                                        artist.Address.AddressLine1 = Convert.ToString(addressRow["AddressLine1"]);
                                        artist.Address.AddressLine2 = Convert.ToString(addressRow["AddressLine2"]);
                                        artist.Address.City = Convert.ToString(addressRow["City"]);
                                        artist.Address.State = Convert.ToString(addressRow["State"]);
                                        artist.Address.Country = Convert.ToString(addressRow["Country"]);
                                        artist.Address.PostalCode = Convert.ToString(addressRow["PostalCode"]);
                                        artist.Address.Latitude = Convert.ToString(addressRow["Latitude"]);
                                        artist.Address.Longitude = Convert.ToString(addressRow["Longitude"]);
                                        artist.Address.SearchText = Convert.ToString(addressRow["searchText"]);
                                    }
                                    else if (artistAddressCount == 1)
                                    {
                                        // When a mailing address id exists, only the first
                                        // matching row (count 1) fills Address.
                                        artist.Address.AddressID = Convert.ToInt32(addressRow["AddressID"]);
                                        artist.Address.AddressLine1 = Convert.ToString(addressRow["AddressLine1"]);
                                        artist.Address.AddressLine2 = Convert.ToString(addressRow["AddressLine2"]);
                                        artist.Address.City = Convert.ToString(addressRow["City"]);
                                        artist.Address.State = Convert.ToString(addressRow["State"]);
                                        artist.Address.Country = Convert.ToString(addressRow["Country"]);
                                        artist.Address.PostalCode = Convert.ToString(addressRow["PostalCode"]);
                                        artist.Address.Latitude = Convert.ToString(addressRow["Latitude"]);
                                        artist.Address.Longitude = Convert.ToString(addressRow["Longitude"]);
                                        artist.Address.SearchText = Convert.ToString(addressRow["searchText"]);                                       
                                    }
                                    else
                                    {
                                        // Every matching row after the first overwrites
                                        // MailAddress. With rows A, B, C, Address holds A and
                                        // MailAddress holds C.
                                        artist.MailAddress.AddressID = Convert.ToInt32(addressRow["AddressID"]);
                                        artist.MailAddress.AddressLine1 = Convert.ToString(addressRow["AddressLine1"]);
                                        artist.MailAddress.AddressLine2 = Convert.ToString(addressRow["AddressLine2"]);
                                        artist.MailAddress.City = Convert.ToString(addressRow["City"]);
                                        artist.MailAddress.State = Convert.ToString(addressRow["State"]);
                                        artist.MailAddress.Country = Convert.ToString(addressRow["Country"]);
                                        artist.MailAddress.PostalCode = Convert.ToString(addressRow["PostalCode"]);
                                        artist.MailAddress.Latitude = Convert.ToString(addressRow["Latitude"]);
                                        artist.MailAddress.Longitude = Convert.ToString(addressRow["Longitude"]);
                                        artist.MailAddress.SearchText = Convert.ToString(addressRow["searchText"]);
                                    }
                                }
                            }
                        }

                        if (dataset.Tables.Count > 2)
                        {
                            var areaTable = dataset.Tables[2];
                            // A fresh list is created for each artist only when table 2 exists.
                            // Otherwise Area keeps whatever value ArtistDTO gives it. An artist
                            // with no matching rows gets an empty list.
                            artist.Area = new List<AreaDTO>();
                            for (var j = 0; j < areaTable.Rows.Count; j++)
                            {
                                var areaRow = areaTable.Rows[j];
                                if (artist.ArtistId.ToLower().Equals(Convert.ToString(areaRow["ArtistID"])))
                                {
                                    var area = new AreaDTO();
                                    area.AreaId = Convert.ToString(areaRow["AreaID"]);
                                    area.AreaName = Convert.ToString(areaRow["AreaName"]);
                                    artist.Area.Add(area);
                                }                                    
                            }
                        }

                        if (dataset.Tables.Count > 3)
                        {
                            var productTable = dataset.Tables[3];
                            // Only the ProductTypeID column is copied into each ProductDTO.
                            // Matching uses the same lower-cased ArtistID rule.
                            artist.Product = new List<ProductDTO>();
                            for (var j = 0; j < productTable.Rows.Count; j++)
                            {
                                var productRow = productTable.Rows[j];
                                if (artist.ArtistId.ToLower().Equals(Convert.ToString(productRow["ArtistID"])))
                                {
                                    var product = new ProductDTO();
                                    product.ProductTypeID = Convert.ToString(productRow["ProductTypeID"]);
                                    artist.Product.Add(product);
                                }
                                   
                            }
                        }

                        if (dataset.Tables.Count > 4)
                        {
                            var inCompleteWorkOrders = dataset.Tables[4];
                            // Incomplete and complete work orders are split by table position (4
                            // and 5), not by the WorkOrderStatus column, which is only copied.
                            artist.WorkOrderInComplete = new List<WorkOrderBasicInfo>();
                            for (var j = 0; j < inCompleteWorkOrders.Rows.Count; j++)
                            {
                                var inCompleteWorkOrdersRow = inCompleteWorkOrders.Rows[j];
                                if (artist.ArtistId.ToLower().Equals(Convert.ToString(inCompleteWorkOrdersRow["ArtistID"])))
                                {
                                    var workOrder = new WorkOrderBasicInfo();
                                    workOrder.WorkOrderId = Convert.ToString(inCompleteWorkOrdersRow["WorkOrderID"]);
                                    workOrder.WorkOrderStatus = Convert.ToString(inCompleteWorkOrdersRow["WorkOrderStatus"]);
                                    artist.WorkOrderInComplete.Add(workOrder);
                                }
                            }
                        }

                        if (dataset.Tables.Count > 5)
                        {
                            var completeWorkOrders = dataset.Tables[5];
                            // Table 5 fills WorkOrderComplete the same way, with a new list per
                            // artist and one entry per matching row.
                            artist.WorkOrderComplete = new List<WorkOrderBasicInfo>();
                            for (var j = 0; j < completeWorkOrders.Rows.Count; j++)
                            {
                                var completeWorkOrdersRow = completeWorkOrders.Rows[j];
                                if (artist.ArtistId.ToLower().Equals(Convert.ToString(completeWorkOrdersRow["ArtistID"])))
                                {
                                    var workOrder = new WorkOrderBasicInfo();
                                    workOrder.WorkOrderId = Convert.ToString(completeWorkOrdersRow["WorkOrderID"]);
                                    workOrder.WorkOrderStatus = Convert.ToString(completeWorkOrdersRow["WorkOrderStatus"]);
                                    artist.WorkOrderComplete.Add(workOrder);
                                }
                            }
                        }

                        // The artist is added only after all child tables have been applied, so
                        // each list entry is complete.
                        artistList.Add(artist);
                    }
                }

                // int.Parse throws FormatException when Status is not integer text, including when
                // it is null and Convert.ToString gives "". Everything mapped above is then lost
                // to the generic exception.
                response.Status = int.Parse(Convert.ToString(responseDTOResponse.Status));
                response.RCode = Convert.ToString(responseDTOResponse.RCode);
                
            }
            catch (CustomApplicationException customApplicationException)
            {
                // An application exception raised inside is wrapped again. The original stays as
                // the inner exception, and the new one carries IsApplicationError and IsHandled
                // set to false.
                throw new CustomApplicationException("GenericException", customApplicationException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception exception)
            {
                // Any other failure, such as a SQL error, a cast on DBNull or a null RData, gets
                // the same GenericException wrapping.
                throw new CustomApplicationException("GenericException", exception)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                // sqlCon is a class member, not the command built above. This block closes
                // whatever connection the instance holds, whether or not this method used it.
                if (sqlCon != null)
                {
                    // The first test already covers the other two, so the block runs for every
                    // state except Closed.
                    if ((sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                            sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        // After Dispose the reference stays non-null. A later call sees the Closed
                        // state and skips this block.
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when the try block finished, so the returned data always comes with the
            // copied Status and RCode.
            response.RData = artistList;
            return response;
        }

        /// <summary>
        /// Maps shoot rows from table 0 and takes scheduled date and time from table 1. It sets an
        /// average price on the first row from a total and the RCode count. This version sends the
        /// widest set of optional filters.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchShootReport(string deliveryStartDate, string deliveryEndDate, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid, string brokerageid, string agentCreatedStartDate, string agentCreatedEndDate)
        {
            var response = new CustomResponse<List<ShootReport>>();
            var dataset = new DataSet();
            var listShoots = new List<ShootReport>();

            try
            {
                // Same command setup as the other reports. Every filter below is a string sent
                // only when non-empty.
                var command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = DbType.String
                });
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = DbType.String
                });
                if (!String.IsNullOrEmpty(startDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = DbType.String
                    });
                }
                // The payment date range comes from searchObj.StartDate and EndDate. The startDate
                // and endDate arguments are sent under their own names above.
                if(!String.IsNullOrEmpty(searchObj.StartDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "paymentStartDate",
                        Value = searchObj.StartDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(searchObj.EndDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "paymentEndDate",
                        Value = searchObj.EndDate,
                        DbType = DbType.String
                    });
                }
                // Delivery dates form a third, separate range, sent only when their strings are
                // non-empty.
                if (!String.IsNullOrEmpty(deliveryStartDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "deliveryStartDate",
                        Value = deliveryStartDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(deliveryEndDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "deliveryEndDate",
                        Value = deliveryEndDate,
                        DbType = DbType.String
                    });
                }
                // The status filter is read from searchObj.WorkOrderStatus, not from a method
                // argument.
                if (!string.IsNullOrEmpty(searchObj.WorkOrderStatus))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "status",
                        Value = searchObj.WorkOrderStatus,
                        DbType = DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "speciality",
                        Value = speciality,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(areaid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = DbType.String
                    });
                }
                // customerId and brokerageId narrow the shoots to one customer or brokerage when
                // supplied.
                if (!String.IsNullOrEmpty(customerid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "customerId",
                        Value = customerid,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(brokerageid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "brokerageId",
                        Value = brokerageid,
                        DbType = DbType.String
                    });
                }
                // The agent-created range is the fourth date pair. Either bound may be sent
                // without the other.
                if (!String.IsNullOrEmpty(agentCreatedStartDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "agentCreatedStartDate",
                        Value = agentCreatedStartDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(agentCreatedEndDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "agentCreatedEndDate",
                        Value = agentCreatedEndDate,
                        DbType = DbType.String
                    });
                }
                // This uses the same procedure as FetchCustomerShootReport, but passes more
                // optional filters.
                var responseDTOResponse = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchShoots", command, true, true);
                
                // totalPrice ends up holding the TotalWorkorderPrice of the last row of table 0,
                // or 0 when there are no rows.
                double totalPrice = 0;
                double averagePrice;
                // count comes from RCode after the rows are mapped. It is the divisor for the
                // average.
                int count;

                dataset = responseDTOResponse.RData;
                if (dataset.Tables.Count > 0)
                {
                    var shootDetails = dataset.Tables[0];
                    for (var i = 0; i < shootDetails.Rows.Count; i++)
                    {
                        var shoot = new ShootReport();
                        var shootDetailsRow = shootDetails.Rows[i];
                        // CustomerID and UserID are both filled from the UserID column.
                        shoot.CustomerID = Convert.ToString(shootDetailsRow["UserID"]);
                        shoot.CustomerName = Convert.ToString(shootDetailsRow["UserName"]);
                        shoot.CustomerCreatedOn = Convert.ToString(shootDetailsRow["CreatedOn"]);
                        shoot.CustomerPhoneNumber = Convert.ToString(shootDetailsRow["PhoneNumber"]);
                        shoot.CustomerBrokerageName = Convert.ToString(shootDetailsRow["BrokerageFirmName"]);
                        shoot.ShootAddressCity = Convert.ToString(shootDetailsRow["City"]);
                        shoot.ShootAddressState = Convert.ToString(shootDetailsRow["State"]);
                        shoot.ShootAddressCountry = Convert.ToString(shootDetailsRow["Country"]);
                        shoot.ShootAddressPostalCode = Convert.ToString(shootDetailsRow["PostalCode"]);
                        shoot.WorkorderID = Convert.ToString(shootDetailsRow["WorkOrderID"]);
                        shoot.WorkorderIdentity = Convert.ToString(shootDetailsRow["WorkOrderIdentity"]);
                        shoot.ShootSpecialities = Convert.ToString(shootDetailsRow["WorkOrderProductTypes"]);
                        shoot.ShootAddress = Convert.ToString(shootDetailsRow["WorkOrderName"]);
                        // ShootPrice stays as text and is not summed in this method. The average
                        // uses the procedure's TotalWorkorderPrice column instead.
                        shoot.ShootPrice = Convert.ToString(shootDetailsRow["WorkOrderPrice"]);
                        shoot.RegionName = Convert.ToString(shootDetailsRow["RegionName"]);
                        shoot.RegionId = Convert.ToString(shootDetailsRow["RegionId"]);
                        shoot.UserID = Convert.ToString(shootDetailsRow["UserID"]);
                        shoot.IsActive = Convert.ToString(shootDetailsRow["IsActive"]);
                        shoot.IsPaid = Convert.ToString(shootDetailsRow["IsPaid"]);
                        totalPrice = Convert.ToDouble(shootDetailsRow["TotalWorkorderPrice"]);
                        shoot.DeliveredProduct = Convert.ToString(shootDetailsRow["DeliveredProduct"]);
                        shoot.WorkOrderStatus = Convert.ToString(shootDetailsRow["WorkOrderStatus"]);
                        shoot.CancellationFee = Convert.ToString(shootDetailsRow["CancellationAmount"]);
                        shoot.IsCorporateAmountPaid = Convert.ToString(shootDetailsRow["IsCorporateAmountPaid"]);
                        shoot.CorporateAmountPaid = Convert.ToString(shootDetailsRow["CorporateAmountPaid"]);

                        if (dataset.Tables.Count > 1)
                        {
                            // Table 1 supplies end date and time per work order. Every shoot scans
                            // all of its rows.
                            var endDateAndTimeInfo = dataset.Tables[1];
                            for (var j = 0; j < endDateAndTimeInfo.Rows.Count; j++)
                            {
                                var endDateTimeInfo = endDateAndTimeInfo.Rows[j];
                                // WorkorderID is lower-cased and compared case-sensitively with
                                // the row's WorkOrderID text, in the same way as the artist joins.
                                if (shoot.WorkorderID.ToLower().Equals(Convert.ToString(endDateTimeInfo["WorkOrderID"])))
                                {
                                    var workOrder = new WorkOrderBasicInfo();
                                    workOrder.WorkOrderId = Convert.ToString(endDateTimeInfo["WorkOrderID"]);
                                    workOrder.EndDate = Convert.ToString(endDateTimeInfo["EndDate"]);
                                    workOrder.EndTime = Convert.ToString(endDateTimeInfo["EndTime"]);
                                    // Gives "EndDate EndTime" joined by one space. A later match
                                    // overwrites an earlier one. A shoot with no match keeps
                                    // ShootReport's default value. workOrder is only a holder here
                                    // and is not stored.
                                    shoot.ShootSchduledDate = workOrder.EndDate + " " + workOrder.EndTime;
                                }
                            }
                        }
                        listShoots.Add(shoot);
                    }
                }

                response.Status = int.Parse(Convert.ToString(responseDTOResponse.Status));
                response.RCode = Convert.ToString(responseDTOResponse.RCode);
                // Convert.ToInt32 on RCode gives 0 for null and throws FormatException for
                // non-numeric text. That failure reaches the generic catch after Status has been
                // set.
                count = Convert.ToInt32(responseDTOResponse.RCode);
                // When count is not positive or there are no rows, no average is set and no
                // placeholder row is added.
                if(count > 0 && listShoots.Count > 0)
                {
                    // For example, a TotalWorkorderPrice of 1000 and an RCode of 3 give
                    // 333.333..., which Math.Round turns into 333.33 (midpoints round to even).
                    // The text uses the current culture's format.
                    averagePrice = totalPrice / count;
                    listShoots[0].AverageWorkOrderPrice = Convert.ToString(Math.Round(averagePrice,2));
                }
            }
            catch (CustomApplicationException customApplicationException)
            {
                // Logs the exception, a marker line and its stack trace before wrapping. Only this
                // method logs; the other two rethrow without logging.
                LogHelper.WriteErrorLog(customApplicationException);
                LogHelper.WriteErrorLog("Writing StackTrace:");
                LogHelper.WriteErrorLog(customApplicationException.StackTrace);
                throw new CustomApplicationException("GenericException", customApplicationException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception exception)
            {
                // Non-application failures are logged the same way, then wrapped as
                // GenericException.
                LogHelper.WriteErrorLog(exception);
                LogHelper.WriteErrorLog("Writing StackTrace:");
                LogHelper.WriteErrorLog(exception.StackTrace);
                throw new CustomApplicationException("GenericException", exception)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                // Same shared-connection cleanup as the artist report. It closes and disposes
                // sqlCon in any state except Closed.
                if (sqlCon != null)
                {
                    if ((sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                            sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Set only on success, so callers never receive a partly filled list with the
            // exception.
            response.RData = listShoots;
            return response;
        }

        /// <summary>
        /// Customer-facing shoot report. It calls the same procedure with fewer filters, maps a
        /// smaller set of columns, and averages ShootPrice over the rows on this page.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchCustomerShootReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            var response = new CustomResponse<List<ShootReport>>();
            var dataset = new DataSet();
            var listShoots = new List<ShootReport>();

            try
            {
                // The command carries paging plus date, speciality, area and customer filters.
                // There are no payment, delivery, status, brokerage or agent filters here.
                var command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = DbType.String
                });
                command.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = DbType.String
                });
                // The date range goes out as startDate and endDate, each only when non-empty.
                if (!String.IsNullOrEmpty(startDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "speciality",
                        Value = speciality,
                        DbType = DbType.String
                    });
                }
                if (!String.IsNullOrEmpty(areaid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = DbType.String
                    });
                }
                // customerId narrows the result to one customer when it is supplied.
                if (!String.IsNullOrEmpty(customerid))
                {
                    command.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "customerId",
                        Value = customerid,
                        DbType = DbType.String
                    });
                }
                // Same procedure as FetchShootReport. Parameters not added here are omitted from
                // the call.
                var responseDTOResponse = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchShoots", command, true, true);
                dataset = responseDTOResponse.RData;
                double totalPrice = 0;
                double averagePrice;
                int count;

                if (dataset.Tables.Count > 0)
                {
                    var shootDetails = dataset.Tables[0];
                    for (var i = 0; i < shootDetails.Rows.Count; i++)
                    {
                        var shoot = new ShootReport();
                        var shootDetailsRow = shootDetails.Rows[i];
                        // CustomerID and UserID both come from the UserID column, as in the wider
                        // shoot report.
                        shoot.CustomerID = Convert.ToString(shootDetailsRow["UserID"]);
                        shoot.CustomerName = Convert.ToString(shootDetailsRow["UserName"]);
                        shoot.WorkorderID = Convert.ToString(shootDetailsRow["WorkOrderID"]);
                        shoot.WorkorderIdentity = Convert.ToString(shootDetailsRow["WorkOrderIdentity"]);
                        shoot.ShootSpecialities = Convert.ToString(shootDetailsRow["WorkOrderProductTypes"]);
                        shoot.ShootAddress = Convert.ToString(shootDetailsRow["WorkOrderName"]);
                        // This text is the value added into totalPrice below.
                        shoot.ShootPrice = Convert.ToString(shootDetailsRow["WorkOrderPrice"]);
                        shoot.RegionName = Convert.ToString(shootDetailsRow["RegionName"]);
                        shoot.RegionId = Convert.ToString(shootDetailsRow["RegionId"]);
                        shoot.UserID = Convert.ToString(shootDetailsRow["UserID"]);
                        shoot.IsActive = Convert.ToString(shootDetailsRow["IsActive"]);

                        // Empty prices are skipped, but any non-empty price must parse as a double
                        // or the call fails. The sum covers only the rows on this page, as does the
                        // count it is divided by below.
                        if (!string.IsNullOrEmpty(shoot.ShootPrice))
                        {
                            totalPrice += Convert.ToDouble(shoot.ShootPrice);
                        }

                        if (dataset.Tables.Count > 1)
                        {
                            var endDateAndTimeInfo = dataset.Tables[1];
                            for (var j = 0; j < endDateAndTimeInfo.Rows.Count; j++)
                            {
                                var endDateTimeInfo = endDateAndTimeInfo.Rows[j];
                                // Table 1 rows match on the lower-cased WorkorderID. The last
                                // matching row sets the scheduled date.
                                if (shoot.WorkorderID.ToLower().Equals(Convert.ToString(endDateTimeInfo["WorkOrderID"])))
                                {
                                    var workOrder = new WorkOrderBasicInfo();
                                    workOrder.WorkOrderId = Convert.ToString(endDateTimeInfo["WorkOrderID"]);
                                    workOrder.EndDate = Convert.ToString(endDateTimeInfo["EndDate"]);
                                    workOrder.EndTime = Convert.ToString(endDateTimeInfo["EndTime"]);
                                    // "EndDate EndTime" joined by one space. A shoot with no
                                    // matching row keeps ShootReport's default.
                                    shoot.ShootSchduledDate = workOrder.EndDate + " " + workOrder.EndTime;
                                }
                            }
                        }
                        listShoots.Add(shoot);
                    }
                }

                response.Status = int.Parse(Convert.ToString(responseDTOResponse.Status));
                // RCode is copied as text and then parsed below. Non-numeric text throws
                // FormatException before any average is set.
                response.RCode = Convert.ToString(responseDTOResponse.RCode);
                // For example, prices of 200 and 300 on a page of two rows give 500 / 2 =
                // 250.
                count = Convert.ToInt32(responseDTOResponse.RCode);
                // RCode only gates the average here. The divisor is the number of mapped rows, not
                // count.
                if (count > 0 && listShoots.Count > 0)
                {
                    averagePrice = totalPrice / listShoots.Count;
                    // Only the first row carries the average, rounded to two places (midpoints to
                    // even).
                    listShoots[0].AverageWorkOrderPrice = Convert.ToString(Math.Round(averagePrice, 2));
                }
                else
                {
                    // When the count is not positive or the page has no rows, a blank ShootReport is added to carry an
                    // average of "0". The caller then always has a row 0 to read, even when no
                    // shoots match.
                    var shoot = new ShootReport();
                    // Add appends the blank. When rows exist but RCode is not positive,
                    // listShoots[0] is the first real shoot, so it gets "0" and the list ends up
                    // one longer.
                    listShoots.Add(shoot);
                    listShoots[0].AverageWorkOrderPrice = "0";
                }
            }
            catch (CustomApplicationException customApplicationException)
            {
                // Unlike FetchShootReport, nothing is logged before the exception is wrapped as
                // GenericException.
                throw new CustomApplicationException("GenericException", customApplicationException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception exception)
            {
                throw new CustomApplicationException("GenericException", exception)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                // Closes and disposes the shared sqlCon unless it is already Closed, just as the
                // other two methods do.
                if (sqlCon != null)
                {
                    if ((sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open ||
                            sqlCon.State == ConnectionState.Broken))
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only on success. The list then always has at least one entry because of the
            // placeholder branch.
            response.RData = listShoots;
            return response;
        }
    }
}
