/*
 * Report and invoice queries for volume-credit purchases and work orders. Each method runs one
 * stored procedure directly over the class-level sqlCon connection and maps the returned tables
 * into DTOs wrapped in a CustomResponse or WorkOrderResponse. Each method builds a
 * stored-procedure SqlCommand, opens sqlCon, attaches it, fills a DataSet or DataTable through
 * SqlDataAdapter, maps the rows, and closes the connection in finally. The three report methods
 * take paging values from SearchByQueryDTO, add filters only when they are supplied, read status
 * and message output parameters after the fill, and wrap any failure in a
 * CustomApplicationException. SearchProperty and GenerateInvoiceByCriteria catch only
 * SqlException: they set an HTTP status on responseCtx, log, and rethrow. The invoice method also
 * renders an HTML invoice and can email it with a PDF attachment.
 */
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Grid_API.DTO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.ServiceModel.Web;
using System.Web;
using System.Xml.Serialization;
using PayPal;
using PayPal.Api;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Builds the volume-buy transaction report. It adds one entry per row of the first result
        /// set, and each entry can be stamped with a scheduled date from the second result set. It
        /// then adds one extra entry that carries only TotalCreditOwed. Status and RCode come from
        /// the procedure's output parameters, and RData is set only when no exception escapes.
        /// </summary>
        public CustomResponse<List<VolumeBuyTransactionReport>> FetchVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<VolumeBuyTransactionReport>> customResponse = new CustomResponse<List<VolumeBuyTransactionReport>>();
            DataSet data = new DataSet();
            List<VolumeBuyTransactionReport> volumeBuyTransactionReport = new List<VolumeBuyTransactionReport>();
            try
            {
                // The command gets its connection only after sqlCon is opened below, so building
                // the parameters never touches the database.
                SqlCommand sqlCommand = new SqlCommand()
                {
                    CommandType = CommandType.StoredProcedure
                };
                // Paging values come from searchObj and are sent with DbType.String whatever their
                // CLR type. A null searchObj raises NullReferenceException here, which the catch
                // blocks wrap as GenericException.
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = System.Data.DbType.String
                });
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = System.Data.DbType.String
                });
                // Each optional filter is added only when it is non-null and non-empty. Null and
                // an empty string both leave the parameter out, so the procedure sees it as not
                // supplied.
                if (!string.IsNullOrEmpty(startDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = System.Data.DbType.String
                    });
                }
                // The searchObj dates go out as shootStartDate and shootEndDate, separate from the
                // startDate and endDate arguments, so the two pairs filter independently.
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "shootStartDate",
                        Value = searchObj.StartDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "shootEndDate",
                        Value = searchObj.EndDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "speciality",
                        Value = speciality,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(areaid))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(customerid))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "customerId",
                        Value = customerid,
                        DbType = System.Data.DbType.String
                    });
                }
                // Output parameters are returnMessage (up to 500 characters), statusCode (int) and
                // totalOwed (float). Their values are readable only after Fill has consumed every
                // result set.
                sqlCommand.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                sqlCommand.Parameters["@returnMessage"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                sqlCommand.Parameters["@statusCode"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add("@totalOwed", System.Data.SqlDbType.Float, 50);
                sqlCommand.Parameters["@totalOwed"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.CommandText = "Proc_Grid_Reports_VolumeBuyTransaction";
                // The connection is opened before it is attached. Because it is already open,
                // SqlDataAdapter.Fill leaves it open, and the finally block is what closes it.
                sqlCon.Open();
                sqlCommand.Connection = sqlCon;
                (new SqlDataAdapter(sqlCommand)).Fill(data);
                // If the procedure returns no result set, no rows are mapped, but the summary
                // entry below is still added.
                if (data.Tables.Count > 0)
                {
                    DataTable item = data.Tables[0];
                    for (int i = 0; i < item.Rows.Count; i++)
                    {
                        VolumeBuyTransactionReport volumeBuyTransactionReport1 = new VolumeBuyTransactionReport();
                        DataRow dataRow = item.Rows[i];
                        // CustomerID and UserID are both filled from the same UserID column.
                        volumeBuyTransactionReport1.CustomerID = Convert.ToString(dataRow["UserID"]);
                        volumeBuyTransactionReport1.CustomerName = Convert.ToString(dataRow["UserName"]);
                        volumeBuyTransactionReport1.WorkorderID = Convert.ToString(dataRow["WorkOrderID"]);
                        volumeBuyTransactionReport1.WorkorderIdentity = Convert.ToString(dataRow["WorkOrderIdentity"]);
                        volumeBuyTransactionReport1.ShootAddress = Convert.ToString(dataRow["WorkOrderName"]);
                        // "{0:0.00}" rounds to two decimals using the current culture's separator,
                        // e.g. 12.5 becomes "12.50" and 7.456 becomes "7.46".
                        volumeBuyTransactionReport1.ShootPrice = string.Format("{0:0.00}", Convert.ToDouble(dataRow["WorkOrderPrice"]));
                        // AverageWorkOrderPrice carries the TotalCreditAmount column, not a
                        // computed average.
                        volumeBuyTransactionReport1.AverageWorkOrderPrice = string.Format("{0:0.00}", Convert.ToDouble(dataRow["TotalCreditAmount"]));
                        volumeBuyTransactionReport1.RegionName = Convert.ToString(dataRow["RegionName"]);
                        volumeBuyTransactionReport1.RegionId = Convert.ToString(dataRow["RegionId"]);
                        volumeBuyTransactionReport1.UserID = Convert.ToString(dataRow["UserID"]);
                        volumeBuyTransactionReport1.IsActive = Convert.ToString(dataRow["IsActive"]);
                        volumeBuyTransactionReport1.IsPaid = Convert.ToString(dataRow["IsPaid"]);
                        volumeBuyTransactionReport1.IsBlackFridayVolumeUsed = Convert.ToString(dataRow["IsBlackFridayVolumeUsed"]);
                        volumeBuyTransactionReport1.SharedAgentUserId = Convert.ToString(dataRow["SharedAgentUserId"]);
                        volumeBuyTransactionReport1.IsNewYearVolumeUsed = Convert.ToString(dataRow["IsNewYearVolumeUsed"]);
                        // Table 1 is scanned in full for every table-0 row. A row matches only
                        // when its WorkOrderID string equals the lowercased ID exactly, since
                        // Equals here is case-sensitive. When several rows match, the last one's
                        // date wins, and with no match ShootSchduledDate stays unset.
                        if (data.Tables.Count > 1)
                        {
                            DataTable dataTable = data.Tables[1];
                            for (int j = 0; j < dataTable.Rows.Count; j++)
                            {
                                DataRow item1 = dataTable.Rows[j];
                                if (volumeBuyTransactionReport1.WorkorderID.ToLower().Equals(Convert.ToString(item1["WorkOrderID"])))
                                {
                                    WorkOrderBasicInfo workOrderBasicInfo = new WorkOrderBasicInfo()
                                    {
                                        WorkOrderId = Convert.ToString(item1["WorkOrderID"]),
                                        EndDate = Convert.ToString(item1["EndDate"]),
                                        EndTime = Convert.ToString(item1["EndTime"])
                                    };
                                    // The scheduled date is the end date and end time joined by a
                                    // single space.
                                    volumeBuyTransactionReport1.ShootSchduledDate = string.Concat(workOrderBasicInfo.EndDate, " ", workOrderBasicInfo.EndTime);
                                }
                            }
                        }
                        volumeBuyTransactionReport.Add(volumeBuyTransactionReport1);
                    }
                }
                volumeBuyTransactionReport.Add(new VolumeBuyTransactionReport()
                {
                    TotalCreditOwed = string.Format("{0:0.00}", Convert.ToDouble(sqlCommand.Parameters["@totalOwed"].Value.ToString()))
                });
                // int.Parse needs statusCode to have been set by the procedure; a DBNull value
                // becomes an empty string and fails with FormatException.
                customResponse.Status = int.Parse(sqlCommand.Parameters["@statusCode"].Value.ToString());
                customResponse.RCode = sqlCommand.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException customApplicationException)
            {
                // Both catch blocks wrap the error in a new CustomApplicationException with the
                // "GenericException" key and IsApplicationError false. An incoming
                // CustomApplicationException therefore ends up nested as the inner exception
                // rather than rethrown as is.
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
                if (sqlCon != null)
                {
                    // The condition holds for every state other than Closed, so an open or broken
                    // connection is closed and then disposed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // Reached only when the try block completes, because every catch rethrows.
            customResponse.RData = volumeBuyTransactionReport;
            return customResponse;
        }

        /// <summary>
        /// Builds the volume-buy agent report, one entry per row of the first result set. Amounts
        /// are formatted to two decimals and the purchase time is shown in US Central time. Unlike
        /// the transaction report, no summary entry is appended; each row carries its own
        /// TotalPurchaseAmount.
        /// </summary>
        public CustomResponse<List<VolumeBuyAgentReport>> FetchVolumeBuyAgentReport(SearchByQueryDTO searchObj, string startDate, string endDate, string areaid, string customerid)
        {
            CustomResponse<List<VolumeBuyAgentReport>> customResponse = new CustomResponse<List<VolumeBuyAgentReport>>();
            DataSet data = new DataSet();
            List<VolumeBuyAgentReport> volumeBuyAgentReport = new List<VolumeBuyAgentReport>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand()
                {
                    CommandType = CommandType.StoredProcedure
                };
                // Same paging and optional-filter rules as the transaction report: parameters with
                // null or empty values are left out.
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = System.Data.DbType.String
                });
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = System.Data.DbType.String
                });
                if (!string.IsNullOrEmpty(startDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(areaid))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(customerid))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "customerId",
                        Value = customerid,
                        DbType = System.Data.DbType.String
                    });
                }
                // The message and status outputs are read after Fill returns and become RCode and
                // Status.
                sqlCommand.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                sqlCommand.Parameters["@returnMessage"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                sqlCommand.Parameters["@statusCode"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add("@totalPurchaseAmount", System.Data.SqlDbType.Int, 50);
                sqlCommand.Parameters["@totalPurchaseAmount"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.CommandText = "Proc_Grid_Reports_VolumeBuyAgent";
                sqlCon.Open();
                sqlCommand.Connection = sqlCon;
                (new SqlDataAdapter(sqlCommand)).Fill(data);
                // With no result set the list stays empty, but Status and RCode are still read
                // from the output parameters.
                if (data.Tables.Count > 0)
                {
                    DataTable item = data.Tables[0];
                    for (int i = 0; i < item.Rows.Count; i++)
                    {
                        VolumeBuyAgentReport volumeBuyAgentReport1 = new VolumeBuyAgentReport();
                        DataRow dataRow = item.Rows[i];
                        volumeBuyAgentReport1.CustomerName = Convert.ToString(dataRow["UserName"]);
                        volumeBuyAgentReport1.PurchaseAmount = string.Format("{0:0.00}", Convert.ToDouble(dataRow["PurchaseAmount"]));
                        // ReaminingAmount is taken from the VolumeBuyAmount column. The two
                        // sale-specific remaining amounts come from their own columns, each
                        // formatted to two decimals.
                        volumeBuyAgentReport1.ReaminingAmount = string.Format("{0:0.00}", Convert.ToDouble(dataRow["VolumeBuyAmount"]));
                        volumeBuyAgentReport1.BlackFridaySaleReaminingAmount = string.Format("{0:0.00}", Convert.ToDouble(dataRow["BlackFridaySaleReaminingAmount"]));
                        volumeBuyAgentReport1.NewYearSaleReaminingAmount = string.Format("{0:0.00}", Convert.ToDouble(dataRow["NewYearSaleReaminingAmount"]));
                        // VolumeType carries the PaymentText column.
                        volumeBuyAgentReport1.VolumeType = Convert.ToString(dataRow["PaymentText"]);
                        // "Central Standard Time" is a Windows time-zone ID that also covers
                        // daylight time. A CreditedOn of 18:30 UTC shows as 12:30 PM in winter and
                        // 01:30 PM in summer. The zone is looked up again for every row.
                        TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                        // CreditedOn is round-tripped through a string, so parsing follows the
                        // current culture. The parsed value has an unspecified kind, which
                        // ConvertTimeFromUtc treats as UTC.
                        DateTime dateTimeFromUtc = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(Convert.ToString(dataRow["CreditedOn"])), timeZoneInfo);
                        // "hh" with "tt" gives a 12-hour clock with AM/PM, and the slashes follow
                        // the culture's date separator.
                        volumeBuyAgentReport1.PurchaseDate = dateTimeFromUtc.ToString("yyyy/MM/dd hh:mm tt");
                        volumeBuyAgentReport1.TotalPurchaseAmount = string.Format("{0:0.00}", Convert.ToDouble(dataRow["TotalPurchaseAmount"]));
                        volumeBuyAgentReport.Add(volumeBuyAgentReport1);
                    }
                }
                // Status and RCode are read here, after the rows are mapped, so a failure while
                // mapping skips them and goes to the catch blocks.
                customResponse.Status = int.Parse(sqlCommand.Parameters["@statusCode"].Value.ToString());
                customResponse.RCode = sqlCommand.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException customApplicationException)
            {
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
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            customResponse.RData = volumeBuyAgentReport;
            return customResponse;
        }

        /// <summary>
        /// Lists a customer's volume-credit purchases from Proc_Grid_VolumePurchasedByCustomer,
        /// reusing ShootReport fields to hold purchase data. When at least one row came back, it
        /// appends a "Total" entry summing the purchase amounts.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchVolumePurchasedByCustomer(SearchByQueryDTO searchObj, string customerId)
        {
            CustomResponse<List<ShootReport>> customResponse = new CustomResponse<List<ShootReport>>();
            DataSet data = new DataSet();
            List<ShootReport> shootReport = new List<ShootReport>();
            try
            {
                SqlCommand sqlCommand = new SqlCommand()
                {
                    CommandType = CommandType.StoredProcedure
                };
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = System.Data.DbType.String
                });
                sqlCommand.Parameters.Add(new SqlParameter()
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = System.Data.DbType.String
                });
                // Without a customerId the parameter is omitted, and the procedure receives no
                // customer value.
                if (!string.IsNullOrEmpty(customerId))
                {
                    sqlCommand.Parameters.Add(new SqlParameter()
                    {
                        ParameterName = "customerId",
                        Value = customerId,
                        DbType = System.Data.DbType.String
                    });
                }
                sqlCommand.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                sqlCommand.Parameters["@returnMessage"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                sqlCommand.Parameters["@statusCode"].Direction = System.Data.ParameterDirection.Output;
                sqlCommand.CommandText = "Proc_Grid_VolumePurchasedByCustomer";
                sqlCon.Open();
                sqlCommand.Connection = sqlCon;
                (new SqlDataAdapter(sqlCommand)).Fill(data);
                if (data.Tables.Count > 0)
                {
                    DataTable item = data.Tables[0];
                    for (int i = 0; i < item.Rows.Count; i++)
                    {
                        ShootReport shootReport1 = new ShootReport();
                        DataRow dataRow = item.Rows[i];
                        shootReport1.CustomerID = Convert.ToString(dataRow["UserID"]);
                        shootReport1.CustomerName = Convert.ToString(dataRow["UserName"]);
                        // ShootPrice holds TotalAmount unformatted, because the total row below
                        // parses these strings back into numbers.
                        shootReport1.ShootPrice = Convert.ToString(dataRow["TotalAmount"]);
                        shootReport1.IsActive = Convert.ToString(dataRow["IsActive"]);
                        // Same Central-time conversion as the agent report: CreditedOn is read as
                        // UTC and shown as "yyyy/MM/dd hh:mm tt".
                        TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                        DateTime dateTimeFromUtc = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(Convert.ToString(dataRow["CreditedOn"])), timeZoneInfo);
                        shootReport1.ShootSchduledDate = dateTimeFromUtc.ToString("yyyy/MM/dd hh:mm tt");
                        // AverageWorkOrderPrice, TotalCreditOwed, TotalNYCreditOwed and
                        // TotalBrandCreditOwed hold the Available_Amount, Available_Amount_BF,
                        // Available_Amount_NY and AmbassadorCreditAmount columns. Each is
                        // formatted to two decimals.
                        shootReport1.AverageWorkOrderPrice = string.Format("{0:0.00}", Convert.ToDouble(dataRow["Available_Amount"]));
                        shootReport1.TotalCreditOwed = string.Format("{0:0.00}", Convert.ToDouble(dataRow["Available_Amount_BF"]));
                        shootReport1.TotalNYCreditOwed = string.Format("{0:0.00}", Convert.ToDouble(dataRow["Available_Amount_NY"]));
                        shootReport1.TotalBrandCreditOwed = string.Format("{0:0.00}", Convert.ToDouble(dataRow["AmbassadorCreditAmount"]));
                        // ShootAddress carries the PaymentText column rather than an address.
                        shootReport1.ShootAddress = Convert.ToString(dataRow["PaymentText"]);
                        shootReport.Add(shootReport1);
                    }
                    // The total is added only when rows exist, so an empty result returns an empty
                    // list. Each ShootPrice is parsed with the current culture, e.g. "100" and
                    // "50.5" give "150.5". sum.ToString() is not forced to two decimals.
                    if (shootReport.Count > 0)
                    {
                        double sum = shootReport.Sum<ShootReport>((ShootReport x) => Convert.ToDouble(x.ShootPrice));
                        shootReport.Add(new ShootReport()
                        {
                            ShootPrice = sum.ToString(),
                            CustomerName = "Total"
                        });
                    }
                }
                // Status and RCode come from the output parameters whether or not any rows were
                // returned.
                customResponse.Status = int.Parse(sqlCommand.Parameters["@statusCode"].Value.ToString());
                customResponse.RCode = sqlCommand.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException customApplicationException)
            {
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
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            customResponse.RData = shootReport;
            return customResponse;
        }

        /// <summary>
        /// Looks up work orders matching searchText through Proc_Grid_WorkOrder_SearchProperty and
        /// maps each row of the single result table to a WorkOrderBasicInfo.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> SearchProperty(string searchText)
        {
            WorkOrderResponse<List<WorkOrderBasicInfo>> workOrderResponse = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            SqlCommand parameters = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };
            // AddWithValue infers the SQL type from searchText. The command is built before the
            // try block, so nothing here touches the connection.
            parameters.Parameters.AddWithValue("@searchTag", searchText);
            parameters.CommandText = "Proc_Grid_WorkOrder_SearchProperty";
            DataTable item = new DataTable();
            try
            {
                // The connection is closed in the finally block below.
                sqlCon.Open();
                parameters.Connection = sqlCon;
                (new SqlDataAdapter(parameters)).Fill(item);
                // When no rows match, Data is never assigned and keeps its default, so callers
                // receive a response without a list.
                if (item != null && item.Rows.Count > 0)
                {
                    List<WorkOrderBasicInfo> workOrderBasicInfos = new List<WorkOrderBasicInfo>();
                    for (int i = 0; i < item.Rows.Count; i++)
                    {
                        // ToString on a DBNull column returns an empty string, so missing values
                        // map to "" rather than throwing.
                        WorkOrderBasicInfo workOrderBasicInfo = new WorkOrderBasicInfo()
                        {
                            AgentId = item.Rows[i]["AgentId"].ToString(),
                            WorkOrderName = item.Rows[i]["WorkOrderName"].ToString(),
                            WorkOrderId = item.Rows[i]["WorkOrderId"].ToString(),
                            WorkOrderIdentity = item.Rows[i]["WorkOrderIdentity"].ToString(),
                            WorkOrderStatus = Convert.ToString(item.Rows[i]["WorkOrderStatus"])
                        };
                        workOrderBasicInfo.WorkOrderPrice = item.Rows[i]["WorkOrderPrice"].ToString();
                        workOrderBasicInfos.Add(workOrderBasicInfo);
                    }
                    workOrderResponse.Data = workOrderBasicInfos;
                }
            }
            catch (SqlException sqlException)
            {
                // Only SqlException is caught. The outgoing HTTP response gets status 453 and
                // "Invalid Input", the exception is logged, and a CustomApplicationException with
                // the "SQLException" key and IsApplicationError true is thrown. Other exception
                // types propagate unchanged.
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(sqlException);
                throw new CustomApplicationException("SQLException", sqlException)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }
            finally
            {
                // The connection is closed here without being disposed, unlike in the report
                // methods.
                sqlCon.Close();
            }
            return workOrderResponse;
        }

        /// <summary>
        /// Builds an HTML invoice for one work order from three result sets (work order, package,
        /// products) plus the customer record, and returns the HTML in RData. When sendMail is true
        /// it also emails the invoice with a PDF copy attached.
        /// </summary>
        public CustomResponse<string> GenerateInvoiceByCriteria(string customerId, string propertyId, string regionId, string packageId, bool sendMail)
        {
            CustomResponse<string> customResponse = new CustomResponse<string>();
            SqlCommand sqlCommand = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };
            // customerId is sent as @customerName and propertyId as @PropertyTitle. propertyId is
            // passed again below to fetch the customer.
            sqlCommand.Parameters.AddWithValue("@customerName", customerId);
            sqlCommand.Parameters.AddWithValue("@PropertyTitle", propertyId);
            sqlCommand.Parameters.AddWithValue("@regionId", regionId);
            sqlCommand.Parameters.AddWithValue("@packageId", packageId);
            sqlCommand.CommandText = "Proc_Grid_WorkOrder_GenerateInvoiceByCriteria";
            DataSet data = new DataSet();
            WorkOrderViewDTO workOrderViewDTO = new WorkOrderViewDTO();
            try
            {
                sqlCon.Open();
                sqlCommand.Connection = sqlCon;
                (new SqlDataAdapter(sqlCommand)).Fill(data);
                // Only the first row of table 0 is used; extra rows are ignored. If the table is
                // empty, WorkorderInfo stays null and the method returns an empty invoice.
                if (data != null && data.Tables.Count > 0)
                {
                    DataTable item = data.Tables[0];
                    if (item.Rows.Count > 0)
                    {
                        WorkOrderBasicInfo workOrderBasicInfo = new WorkOrderBasicInfo();
                        WorkOrderDTO workOrderDTO = new WorkOrderDTO();
                        workOrderBasicInfo.WorkOrderId = item.Rows[0]["WorkOrderID"].ToString();
                        workOrderBasicInfo.WorkOrderName = item.Rows[0]["WorkOrderName"].ToString();
                        workOrderBasicInfo.WorkOrderStatus = item.Rows[0]["WorkOrderStatus"].ToString();
                        workOrderBasicInfo.WorkOrderIdentity = item.Rows[0]["WorkOrderIdentity"].ToString();
                        workOrderBasicInfo.AgentId = item.Rows[0]["AgentID"].ToString();
                        // ColisterId goes through Convert.ToString, so a DBNull becomes an empty
                        // string instead of throwing.
                        workOrderBasicInfo.CoListerId = Convert.ToString(item.Rows[0]["ColisterId"]);
                        workOrderBasicInfo.AgentName = item.Rows[0]["AgenName"].ToString();
                        workOrderBasicInfo.StartDate = item.Rows[0]["StartDate"].ToString();
                        workOrderBasicInfo.EndDate = item.Rows[0]["EndDate"].ToString();
                        workOrderBasicInfo.StartTime = item.Rows[0]["StartTime"].ToString();
                        workOrderBasicInfo.EndTime = item.Rows[0]["EndTime"].ToString();
                        // Convert.ToBoolean throws on DBNull for these flags. Only
                        // IsCancellationOrOnHoldFeesPaid checks for DBNull, and it falls back to
                        // false.
                        workOrderBasicInfo.IsAgentPayed = Convert.ToBoolean(item.Rows[0]["IsAgentPayed"]);
                        workOrderBasicInfo.HLpayementStatus = Convert.ToBoolean(item.Rows[0]["HLPayementStatus"]);
                        workOrderBasicInfo.CorporateAmountPaid = Convert.ToString(item.Rows[0]["CorporateAmountPaid"]);
                        workOrderBasicInfo.IsTestWo = Convert.ToBoolean(item.Rows[0]["IsTest"]);
                        workOrderBasicInfo.IsCancellationOrOnHoldFeesPaid = (item.Rows[0]["IsCancellationOrOnHoldFeesPaid"] != DBNull.Value ? Convert.ToBoolean(item.Rows[0]["IsCancellationOrOnHoldFeesPaid"]) : false);
                        workOrderViewDTO.WorkorderInfo = workOrderBasicInfo;
                        workOrderViewDTO.CancellationType = Convert.ToString(item.Rows[0]["CancellationType"]);
                        workOrderViewDTO.CancellationAmount = Convert.ToString(item.Rows[0]["CancellationAmount"]);
                        workOrderDTO.RegionId = item.Rows[0]["RegionID"].ToString();
                        workOrderDTO.Note = item.Rows[0]["Note"].ToString();
                        workOrderDTO.IsAllDay = Convert.ToBoolean(item.Rows[0]["IsFullDay"]);
                        workOrderDTO.AddresObj = new AddressDTO()
                        {
                            Address = item.Rows[0]["AddressLine1"].ToString(),
                            City = item.Rows[0]["City"].ToString(),
                            Latitude = item.Rows[0]["Latitude"].ToString(),
                            Longitude = item.Rows[0]["Longitude"].ToString(),
                            State = item.Rows[0]["State"].ToString(),
                            Country = item.Rows[0]["Country"].ToString(),
                            ZipCode = item.Rows[0]["PostalCode"].ToString()
                        };
                        workOrderDTO.WorkOrderPrice = item.Rows[0]["WorkOrderPrice"].ToString();
                        workOrderDTO.WorkOrderAmountPaid = item.Rows[0]["PaidAmount"].ToString();
                        workOrderDTO.ArtistNotes = item.Rows[0]["NoteToArtist"].ToString();
                        workOrderDTO.EditorNotes = item.Rows[0]["NoteToEditor"].ToString();
                        // MiscDescription is set only when the column is non-empty; otherwise the
                        // DTO keeps its default value.
                        if (!string.IsNullOrEmpty(Convert.ToString(item.Rows[0]["MiscDescription"])))
                        {
                            workOrderDTO.MiscDescription = Convert.ToString(item.Rows[0]["MiscDescription"]);
                        }
                        // WorkOrderObj is set in the same block as WorkorderInfo. That lets the
                        // email code below read WorkOrderObj.AddresObj whenever WorkorderInfo is
                        // non-null.
                        workOrderViewDTO.WorkOrderObj = workOrderDTO;
                    }
                    // Only the first package row is used. PackageObj stays unset when the table is
                    // missing or empty.
                    if (data.Tables.Count > 1)
                    {
                        DataTable dataTable = data.Tables[1];
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // IsDefault is parsed from the column's string form, so "True" or
                            // "False" in any case is accepted. A DBNull value yields an empty
                            // string, which throws FormatException.
                            AreaPackageDTO areaPackageDTO = new AreaPackageDTO()
                            {
                                AreaPackageID = dataTable.Rows[0]["AreaPackageID"].ToString(),
                                AreaID = dataTable.Rows[0]["AreaID"].ToString(),
                                PackageID = dataTable.Rows[0]["PackageID"].ToString(),
                                PackageName = dataTable.Rows[0]["PackageName"].ToString(),
                                Price = dataTable.Rows[0]["AreaPackagePrice"].ToString(),
                                PackageTime = dataTable.Rows[0]["PackageTime"].ToString(),
                                IsDefault = Convert.ToBoolean(dataTable.Rows[0]["IsDefault"].ToString())
                            };
                            workOrderViewDTO.PackageObj = areaPackageDTO;
                        }
                    }
                    // Every row of table 2 becomes a product, and ProductList stays unset when
                    // there are none.
                    if (data.Tables.Count > 2)
                    {
                        DataTable item1 = data.Tables[2];
                        if (item1 != null && item1.Rows.Count > 0)
                        {
                            List<ProductDTO> productDTOs = new List<ProductDTO>();
                            foreach (DataRow row in item1.Rows)
                            {
                                ProductDTO productDTO = new ProductDTO()
                                {
                                    ProductID = row["ProductId"].ToString(),
                                    ProductName = row["ProductName"].ToString(),
                                    ProductDescription = row["ProductDescription"].ToString(),
                                    ProductTypeID = row["ProductTypeId"].ToString(),
                                    ProductTime = row["ProductTime"].ToString(),
                                    ProductPrice = row["Price"].ToString()
                                };
                                productDTOs.Add(productDTO);
                            }
                            workOrderViewDTO.ProductList = productDTOs;
                        }
                    }
                }
                WorkOrderResponse<CustomerDetailForMail> workOrderResponse = new WorkOrderResponse<CustomerDetailForMail>();
                // The customer lookup runs on every call, before checking whether a work order was
                // found. Its Data supplies the recipient address and display name used below.
                workOrderResponse = (new Grid_PaymentDataAccessLayer()).FetchCustomerByWorkOrderId(propertyId, null, "CUST");
                // RCode is "1" in both branches; only an empty RData signals that no work order
                // matched.
                if (workOrderViewDTO.WorkorderInfo != null)
                {
                    // The invoice template is rendered whether or not mail is sent, and this HTML
                    // is what RData returns.
                    string str = (new InvoiceGenerator()).PrepareInvoiceTemplate(workOrderResponse.Data, workOrderViewDTO);
                    if (sendMail)
                    {
                        EmailDTO emailDTO = new EmailDTO();
                        emailDTO.Type = "InvoiceForShoot";
                        Dictionary<string, string> strs = new Dictionary<string, string>();
                        emailDTO.ToList = new List<string>()
                        {
                            workOrderResponse.Data.EmailID
                        };
                        strs.Add("Name", workOrderResponse.Data.DisplayName);
                        strs.Add("Location", workOrderViewDTO.WorkorderInfo.WorkOrderName);
                        // ShootDate reads "From <start date> <start time> To <end date> <end
                        // time>". The dates are reparsed and shortened in the current culture, and
                        // the times are kept as stored.
                        strs.Add("ShootDate", string.Concat(new string[] { "From ", Convert.ToDateTime(workOrderViewDTO.WorkorderInfo.StartDate).ToShortDateString(), " ", workOrderViewDTO.WorkorderInfo.StartTime, " To ", Convert.ToDateTime(workOrderViewDTO.WorkorderInfo.EndDate).ToShortDateString(), " ", workOrderViewDTO.WorkorderInfo.EndTime }));
                        strs.Add("PropertyAddress", workOrderViewDTO.WorkOrderObj.AddresObj.Address);
                        // The payment link is the webUrl app setting plus "/Payement.aspx?w=" and
                        // the work order ID. A missing setting makes ToString throw
                        // NullReferenceException, which is not caught here.
                        strs.Add("PaymentLink", string.Concat(ConfigurationManager.AppSettings["webUrl"].ToString(), "/Payement.aspx?w=", workOrderViewDTO.WorkorderInfo.WorkOrderId));
                        emailDTO.Parameters = strs;
                        // str is passed by ref, so whatever the converter leaves in it is what
                        // RData returns below. The attachment is found by taking the returned
                        // path's file name and looking in the PDFs folder under the application
                        // base directory.
                        string str1 = ConvertHtmlContentToPdf(ref str, workOrderViewDTO.WorkorderInfo.WorkOrderName);
                        FileAttachments fileAttachment = new FileAttachments()
                        {
                            FilePath = string.Concat(AppDomain.CurrentDomain.BaseDirectory, "PDFs\\"),
                            FileName = Path.GetFileName(str1)
                        };
                        emailDTO.AttachmentsObj = new List<FileAttachments>();
                        emailDTO.AttachmentsObj.Add(fileAttachment);
                        // The email is sent before the response is filled in, so an exception from
                        // sending propagates and RData is never set.
                        emailDTO.IsAttachment = true;
                        (new EmailService()).SendEmail(emailDTO);
                    }
                    customResponse.RData = str;
                    customResponse.RCode = "1";
                }
                else
                {
                    customResponse.RData = string.Empty;
                    customResponse.RCode = "1";
                }
            }
            catch (SqlException sqlException)
            {
                // Same SqlException handling as SearchProperty; other exception types pass through
                // unchanged.
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(sqlException);
                throw new CustomApplicationException("SQLException", sqlException)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }
            finally
            {
                // Closes the shared connection without disposing it.
                sqlCon.Close();
            }
            return customResponse;
        }
    }
}
