/*
 * Reads and writes preferred-broker data (agent events, volume-buy credit, broker settings, volume
 * transactions and a credit report) by calling stored procedures on the shared sqlCon connection
 * field of this partial class. Each method follows the same path: it builds a SqlCommand, adds
 * only the parameters that have values, opens sqlCon, fills a DataSet and maps the result tables
 * into DTOs wrapped in a CustomResponse. Fetch methods also read output parameters after Fill,
 * such as the total row count, which they return in RCode; write methods return "Success". Every
 * failure is rethrown as a CustomApplicationException, and a finally block closes and disposes
 * sqlCon if it was left open. Because all methods share one connection, only one call may run at a
 * time per instance: calling Open on a connection that is already open throws.
 */
using System;
using System.Xml;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Data.SqlClient;
using Brarolio.Helper;
using System.Web.Configuration;


using Newtonsoft.Json;

using System.Net.Mail;
using Grid_API.DTO;
using PayPal.Api;

using Stripe;
using ZXing;


using Brarolio.Service_DTO;

using Brarolio.Service_DataAccessLayer;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Runs the delete-event procedure for one event ID and reports success once the procedure
        /// finishes without an exception; it reads nothing back from the database.
        /// </summary>
        public CustomResponse<string> DeletePreferredAgentEvent(string eventID)
        {
            // Starts as a failure response (Status 0, null code and data); only the success path
            // at the end of the try block changes it.
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;

            try
            {
                // The command is built inline and handed straight to the adapter, so the adapter
                // is the only way to reach it; the single EventID parameter is passed through
                // unchecked.
                SqlDataAdapter sqlDa = new SqlDataAdapter(new SqlCommand("Proc_Grid_PreferredAgent_DeleteEvent", sqlCon)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                    new SqlParameter
                        {
                            ParameterName = "EventID",
                            Value = eventID,
                            DbType = System.Data.DbType.String
                        }
                    }
                });

                DataSet ds = new DataSet();
                // Fill is used only to execute the procedure; any tables it returns land in ds and
                // are discarded.
                sqlCon.Open();
                sqlDa.Fill(ds);
                sqlCon.Close();

                // Status 1 with "Success" in both RCode and RData is the success contract shared
                // by the write methods here.
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException CAL)
            {
                result.RCode = CAL.Message;
                // The RCode set just above never reaches the caller, because the method exits by
                // throwing; the caller gets a GenericException whose inner exception is the
                // original.
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {
                result.RCode = CAL.Message;
                // Any other exception, such as a SqlException from the procedure or an error
                // opening the connection, is wrapped the same way, so callers see a single
                // exception type.
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // This reduces to "the connection is not closed". On the success path sqlCon
                    // was already closed after Fill, so nothing happens here; only when an
                    // exception left it open is the shared connection closed and disposed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one page of volume transactions for a broker and/or agent, filtered by the
        /// charged/used flags and by the text filters in searchObj, with the total matching row
        /// count returned as a string in RCode.
        /// </summary>
        public CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactionsMultiple(string brokerID, string agentUserID, bool isCharged, bool isUsed, PreferredBrokerSearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBrokerVolumeTransaction>> result = new CustomResponse<List<PreferredBrokerVolumeTransaction>>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredBroker_FetchVolumeTransactions_Multiple", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                // Optional filters are added only when non-empty, so the procedure receives no
                // parameter at all for them and falls back to its own default rather than
                // receiving an empty string.
                if (!string.IsNullOrEmpty(brokerID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "BrokerID",
                        Value = brokerID,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(agentUserID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "AgentUserID",
                        Value = agentUserID,
                        DbType = System.Data.DbType.String
                    });
                }
                // IsCharged and IsUsed are always sent, so a caller cannot leave these two filters
                // out.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "IsCharged",
                    Value = isCharged,
                    DbType = System.Data.DbType.Boolean
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "IsUsed",
                    Value = isUsed,
                    DbType = System.Data.DbType.Boolean
                });

                // searchObj is dereferenced without a null check; passing null raises a
                // NullReferenceException, which is wrapped as GenericException below.
                if (!string.IsNullOrEmpty(searchObj.BrokerageFirmName))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "BrokerageFirmName",
                        Value = searchObj.BrokerageFirmName,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.AgentName))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "AgentName",
                        Value = searchObj.AgentName,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.WorkorderName))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "WorkorderName",
                        Value = searchObj.WorkorderName,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.OfficeName))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "OfficeName",
                        Value = searchObj.OfficeName,
                        DbType = System.Data.DbType.String
                    });
                }
                // Start and end dates are passed as the raw strings the caller supplied; no
                // parsing or validation happens here, so format errors surface in the procedure.
                if (!string.IsNullOrEmpty(searchObj.StartDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "StartDate",
                        Value = searchObj.StartDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.EndDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "EndDate",
                        Value = searchObj.EndDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(searchObj.OrderBy))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "OrderBy",
                        Value = searchObj.OrderBy,
                        DbType = System.Data.DbType.String
                    });
                }

                // Page size and number are always sent as Int32 from searchObj, even when zero, so
                // the procedure's paging logic decides what a zero page size means.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "PageSize",
                    Value = searchObj.Pagesize,
                    DbType = System.Data.DbType.Int32
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "PageNumber",
                    Value = searchObj.PageNumber,
                    DbType = System.Data.DbType.Int32
                });
                // The output parameter is declared after all inputs; its value is filled in only
                // once the procedure's results have been fully read, which Fill does before
                // returning.
                sqlCmd.Parameters.Add("@RowCount", System.Data.SqlDbType.Int, 4);
                sqlCmd.Parameters["@RowCount"].Direction = System.Data.ParameterDirection.Output;

                SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sqlDa.Fill(ds);
                // The connection is closed before mapping, because the output value and the
                // DataSet are both already in memory.
                sqlCon.Close();

                List<PreferredBrokerVolumeTransaction> ePreferredBrokerVolumeTransactions = new List<PreferredBrokerVolumeTransaction>();
                // If the procedure returns no result set, the method still succeeds with an empty
                // list.
                if (ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow ePreferredBrokerVolumeTransactionRow = ds.Tables[0].Rows[i];

                        PreferredBrokerVolumeTransaction ePreferredBrokerVolumeTransaction = new PreferredBrokerVolumeTransaction();
                        ePreferredBrokerVolumeTransaction.VolumeTransactionID = ePreferredBrokerVolumeTransactionRow["VolumeTransactionID"].ToString();
                        ePreferredBrokerVolumeTransaction.BrokerageFirmID = ePreferredBrokerVolumeTransactionRow["BrokerageFirmID"].ToString();
                        ePreferredBrokerVolumeTransaction.BrokerageFirmName = ePreferredBrokerVolumeTransactionRow["BrokerageFirmName"].ToString();
                        ePreferredBrokerVolumeTransaction.TransactionID = ePreferredBrokerVolumeTransactionRow["TransactionID"].ToString();
                        ePreferredBrokerVolumeTransaction.Description = ePreferredBrokerVolumeTransactionRow["Description"].ToString();
                        ePreferredBrokerVolumeTransaction.Amount = string.Format("{0:0.00}", Convert.ToDouble(ePreferredBrokerVolumeTransactionRow["Amount"].ToString()));
                        ePreferredBrokerVolumeTransaction.Discount = string.Format("{0:0.00}", Convert.ToDouble(ePreferredBrokerVolumeTransactionRow["Discount"].ToString()));
                        ePreferredBrokerVolumeTransaction.AgentID = ePreferredBrokerVolumeTransactionRow["AgentID"].ToString();
                        ePreferredBrokerVolumeTransaction.AgentName = ePreferredBrokerVolumeTransactionRow["AgentName"].ToString();
                        ePreferredBrokerVolumeTransaction.AgentPhotoUrl = ePreferredBrokerVolumeTransactionRow["AgentPhotoUrl"].ToString();
                        ePreferredBrokerVolumeTransaction.WorkorderID = ePreferredBrokerVolumeTransactionRow["WorkorderID"].ToString();
                        ePreferredBrokerVolumeTransaction.WorkorderIdentity = ePreferredBrokerVolumeTransactionRow["WorkorderIdentity"].ToString();
                        ePreferredBrokerVolumeTransaction.WorkorderName = ePreferredBrokerVolumeTransactionRow["WorkorderName"].ToString();
                        // CreatedOn is the column's default string form, so its text depends on
                        // the column type and the server's current culture rather than on a fixed
                        // format.
                        ePreferredBrokerVolumeTransaction.CreatedOn = ePreferredBrokerVolumeTransactionRow["CreatedOn"].ToString();
                        ePreferredBrokerVolumeTransaction.OfficeName = ePreferredBrokerVolumeTransactionRow["OfficeName"].ToString();

                        ePreferredBrokerVolumeTransactions.Add(ePreferredBrokerVolumeTransaction);
                    }
                }

                result.RData = ePreferredBrokerVolumeTransactions;
                // RCode carries the total matching row count from @RowCount, for example "57",
                // rather than a message; callers use it for paging while RData holds only the
                // current page.
                result.RCode = sqlCmd.Parameters["@RowCount"].Value.ToString();
                result.Status = 1;
            }
            catch (CustomApplicationException CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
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

            return result;

        }

        /// <summary>
        /// Builds the broker volume-buy credit report: one ShootReport per work order from the
        /// first table, a scheduled date joined in from the second table, and a final summary entry
        /// that carries only the total credit owed.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchBrokerVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            CustomResponse<List<ShootReport>> result = new CustomResponse<List<ShootReport>>();
            DataSet ds = new DataSet();
            List<ShootReport> eShootReports = new List<ShootReport>();
            try
            {

                // The command has no connection yet; one is attached after sqlCon is opened
                // further down.
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.CommandType = CommandType.StoredProcedure;
                // Unlike the other paged methods, pageSize and pageNumber are sent with
                // DbType.String, so the procedure receives them as text.
                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageSize",
                    Value = searchObj.Pagesize,
                    DbType = System.Data.DbType.String
                });

                sqlComm.Parameters.Add(new SqlParameter
                {
                    ParameterName = "pageNumber",
                    Value = searchObj.PageNumber,
                    DbType = System.Data.DbType.String
                });

                if (!string.IsNullOrEmpty(startDate))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "startDate",
                        Value = startDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "endDate",
                        Value = endDate,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "speciality",
                        Value = speciality,
                        DbType = System.Data.DbType.String
                    });
                }

                if (!string.IsNullOrEmpty(areaid))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "areaId",
                        Value = areaid,
                        DbType = System.Data.DbType.String
                    });
                }

                if (!string.IsNullOrEmpty(customerid))
                {
                    sqlComm.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "customerId",
                        Value = customerid,
                        DbType = System.Data.DbType.String
                    });
                }


                // Three output parameters carry the procedure's message, status code and total
                // owed; all three are read after Fill, and the last two are parsed, so the
                // procedure must set them.
                sqlComm.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                sqlComm.Parameters["@returnMessage"].Direction = System.Data.ParameterDirection.Output;
                sqlComm.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                sqlComm.Parameters["@statusCode"].Direction = System.Data.ParameterDirection.Output;
                sqlComm.Parameters.Add("@totalOwed", System.Data.SqlDbType.Float, 50);
                sqlComm.Parameters["@totalOwed"].Direction = System.Data.ParameterDirection.Output;

                sqlComm.CommandText = "Proc_Grid_Reports_BrokerVolumeBuyTransaction";
                sqlCon.Open();

                // The connection is attached only after it has been opened; the adapter uses it as
                // it stands.
                sqlComm.Connection = sqlCon;
                SqlDataAdapter sqlda = new SqlDataAdapter(sqlComm);

                // There is no Close after Fill in this method, so on the success path the finally
                // block is what closes and disposes sqlCon.
                sqlda.Fill(ds);
                if (ds.Tables.Count > 0)
                {
                   
                    DataTable dt = ds.Tables[0];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ShootReport eShootReport = new ShootReport();
                        DataRow dr = dt.Rows[i];
                        // CustomerID and UserID are both filled from the same UserID column.
                        eShootReport.CustomerID = Convert.ToString(dr["UserID"]);
                        eShootReport.CustomerName = Convert.ToString(dr["UserName"]);
                        eShootReport.WorkorderID = Convert.ToString(dr["WorkOrderID"]);
                        eShootReport.WorkorderIdentity = Convert.ToString(dr["WorkOrderIdentity"]);
                        eShootReport.ShootAddress = Convert.ToString(dr["WorkOrderName"]);
                        eShootReport.ShootPrice = string.Format("{0:0.00}", Convert.ToDouble(dr["WorkOrderPrice"]));
                        // AverageWorkOrderPrice is filled from the TotalCreditAmount column, not
                        // from an average computed here.
                        eShootReport.AverageWorkOrderPrice = string.Format("{0:0.00}", Convert.ToDouble(dr["TotalCreditAmount"]));
                        eShootReport.RegionName = Convert.ToString(dr["RegionName"]);
                        eShootReport.RegionId = Convert.ToString(dr["RegionId"]);
                        eShootReport.UserID = Convert.ToString(dr["UserID"]);
                        eShootReport.IsActive = Convert.ToString(dr["IsActive"]);
                        eShootReport.IsPaid = Convert.ToString(dr["IsPaid"]);

                        // For each report row, the whole second table is scanned, so the cost
                        // grows with the product of the two tables' row counts.
                        if (ds.Tables.Count > 1)
                        {
                            DataTable dtShootDateTime = ds.Tables[1];
                            for (int j = 0; j < dtShootDateTime.Rows.Count; j++)
                            {
                                DataRow drShootDateTime = dtShootDateTime.Rows[j];
                                // Only the left side is lowercased, so a row matches only when the
                                // second table's WorkOrderID text already equals the lowercased ID
                                // exactly; an ID stored with upper-case letters on that side never
                                // matches.
                                if (eShootReport.WorkorderID.ToLower().Equals(Convert.ToString(drShootDateTime["WorkOrderID"])))
                                {
                                    WorkOrderBasicInfo eBasicInfo = new WorkOrderBasicInfo();
                                    eBasicInfo.WorkOrderId = Convert.ToString(drShootDateTime["WorkOrderID"]);
                                    eBasicInfo.EndDate = Convert.ToString(drShootDateTime["EndDate"]);
                                    eBasicInfo.EndTime = Convert.ToString(drShootDateTime["EndTime"]);
                                    // EndDate and EndTime are joined with one space; if several
                                    // rows match, the last one scanned wins, and with no match
                                    // ShootSchduledDate is left unset.
                                    eShootReport.ShootSchduledDate = eBasicInfo.EndDate + " " + eBasicInfo.EndTime;
                                }
                            }
                         }

                        eShootReports.Add(eShootReport);
                    }
                }

                // The summary entry is always appended, even when there are no rows, so RData has
                // one more element than the report rows and callers must treat the last element as
                // the total; a NULL @totalOwed becomes "" and throws a FormatException.
                eShootReports.Add(new ShootReport()
                {
                    TotalCreditOwed = string.Format("{0:0.00}", Convert.ToDouble(sqlComm.Parameters["@totalOwed"].Value.ToString())),
                });

                // Status comes from the procedure's @statusCode rather than being fixed at 1, and
                // int.Parse throws if the procedure leaves it NULL, because the value then becomes
                // an empty string.
                result.Status = int.Parse(sqlComm.Parameters["@statusCode"].Value.ToString());
                result.RCode = sqlComm.Parameters["@returnMessage"].Value.ToString();
            }
            
            catch (CustomApplicationException CAL)
            {

                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {

                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // Because the try block never closes the connection, this condition is true
                    // after a successful run and after most failures.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            // RData is assigned only after the finally block, so it is set only when no exception
            // was thrown.
            result.RData = eShootReports;
            return result;
        }

        /// <summary>
        /// Fetches preferred brokers by ID, nickname or search text, along with each broker's admin
        /// agents parsed from an XML column and, when present, the offices from a second result
        /// set; the total row count is returned in RCode.
        /// </summary>
        public CustomResponse<List<PreferredBroker>> FetchPreferredBrokers(string brokerID, string brokerNickname, bool isPreferredBroker, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredBroker>> result = new CustomResponse<List<PreferredBroker>>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredBroker_Fetch", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                if (!string.IsNullOrEmpty(brokerID))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "BrokerID",
                        Value = brokerID,
                        DbType = System.Data.DbType.String
                    });
                }
                if (!string.IsNullOrEmpty(brokerNickname))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "BrokerNickname",
                        Value = brokerNickname,
                        DbType = System.Data.DbType.String
                    });
                }
                // IsPreferredBroker is always sent, so every lookup is filtered by this flag.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "IsPreferredBroker",
                    Value = isPreferredBroker,
                    DbType = System.Data.DbType.Boolean
                });

                // searchObj may be null here; in that case no paging or search parameters are sent
                // and the procedure uses its own defaults for them.
                if (searchObj != null)
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "Pagesize",
                        Value = searchObj.Pagesize,
                        DbType = System.Data.DbType.Int32
                    });
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "PageNumber",
                        Value = searchObj.PageNumber,
                        DbType = System.Data.DbType.Int32
                    });

                    if (!string.IsNullOrEmpty(searchObj.SearchInput))
                    {
                        sqlCmd.Parameters.Add(new SqlParameter
                        {
                            ParameterName = "SearchInput",
                            Value = searchObj.SearchInput,
                            DbType = System.Data.DbType.String
                        });
                    }
                }

                // The declared size 8 has no effect on an Int parameter; @RowCount is read after
                // Fill in the same way as in the other fetch methods.
                sqlCmd.Parameters.Add("@RowCount", System.Data.SqlDbType.Int, 8);
                sqlCmd.Parameters["@RowCount"].Direction = System.Data.ParameterDirection.Output;

                SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sqlDa.Fill(ds);
                sqlCon.Close();

                List<PreferredBroker> ePreferredBrokers = new List<PreferredBroker>();
                if (ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow ePreferredBrokerRow = ds.Tables[0].Rows[i];

                        PreferredBroker ePreferredBroker = new PreferredBroker();
                        ePreferredBroker.BrokerageFirmId = Convert.ToString(ePreferredBrokerRow["BrokerageFirmId"]);
                        ePreferredBroker.BrokerageFirmName = Convert.ToString(ePreferredBrokerRow["BrokerageFirmName"]);
                        ePreferredBroker.BrokerageWebsite = Convert.ToString(ePreferredBrokerRow["BrokerageWebsite"]);
                        ePreferredBroker.BrokerageEmailId = Convert.ToString(ePreferredBrokerRow["BrokerageEmailId"]);
                        ePreferredBroker.BrokerageContactNumber = Convert.ToString(ePreferredBrokerRow["BrokerageContactNumber"]);
                        ePreferredBroker.ArtistFirmID = Convert.ToString(ePreferredBrokerRow["ArtistFirmID"]);
                        ePreferredBroker.AgentBrokerageLogo = Convert.ToString(ePreferredBrokerRow["BrokerageLogo"]);
                        // The nullable flag and volume-buy columns are copied only when non-NULL,
                        // so a NULL leaves the property at whatever default PreferredBroker gives
                        // it.
                        if (!ePreferredBrokerRow.IsNull("IsLeadGen"))
                        {
                            ePreferredBroker.LeadGen = Convert.ToBoolean(ePreferredBrokerRow["IsLeadGen"]);
                        }
                        if (!ePreferredBrokerRow.IsNull("IsPreferredPartner"))
                        {
                            ePreferredBroker.IsPreferredPartner = Convert.ToBoolean(ePreferredBrokerRow["IsPreferredPartner"]);
                        }
                        if (!ePreferredBrokerRow.IsNull("IsEnabled"))
                        {
                            ePreferredBroker.IsEnabled = Convert.ToBoolean(ePreferredBrokerRow["IsEnabled"]);
                        }
                        if (!ePreferredBrokerRow.IsNull("VolumeBuyBalance"))
                        {
                            ePreferredBroker.VolumeBuyBalance = Convert.ToDouble(ePreferredBrokerRow["VolumeBuyBalance"]);
                        }
                        if (!ePreferredBrokerRow.IsNull("VolumeBuyDiscount"))
                        {
                            ePreferredBroker.VolumeBuyDiscount = Convert.ToDouble(ePreferredBrokerRow["VolumeBuyDiscount"]);
                        }
                        if (!ePreferredBrokerRow.IsNull("VolumeBuyPercent"))
                        {
                            ePreferredBroker.VolumeBuyPercent = Convert.ToDouble(ePreferredBrokerRow["VolumeBuyPercent"]);
                        }
                        ePreferredBroker.ThemeColor = Convert.ToString(ePreferredBrokerRow["ThemeColor"]);
                        ePreferredBroker.Nickname = Convert.ToString(ePreferredBrokerRow["Nickname"]);
                        ePreferredBroker.BioVideoUrl = Convert.ToString(ePreferredBrokerRow["BioVideoUrl"]);
                        ePreferredBroker.BioVideoSDUrl = Convert.ToString(ePreferredBrokerRow["BioVideoSDUrl"]);
                        ePreferredBroker.BioHeroUrl = Convert.ToString(ePreferredBrokerRow["BioHeroUrl"]);
                        // These two columns are not guarded: Convert.ToBoolean on DBNull throws
                        // InvalidCastException, so the procedure must return a value for them on
                        // every row.
                        ePreferredBroker.PayableAuthorized = Convert.ToBoolean(ePreferredBrokerRow["PayableAuthorized"]);
                        ePreferredBroker.HideAmountPaidConfirmation = Convert.ToBoolean(ePreferredBrokerRow["HideBrokerAmountPaidConfirmation"]);

                        //Adds admin agents
                        if (!ePreferredBrokerRow.IsNull("AdminAgents"))
                        {
                            // The AdminAgents column holds XML text; LoadXml throws on malformed
                            // text, and GetElementsByTagName finds AdminAgent elements at any
                            // depth, each becoming one agent entry.
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(ePreferredBrokerRow["AdminAgents"].ToString());
                            XmlNodeList elemList = xmlDoc.GetElementsByTagName("AdminAgent");
                            // A new list is created only when the column is non-NULL; otherwise
                            // AdminAgents keeps its default from PreferredBroker.
                            ePreferredBroker.AdminAgents = new List<PreferredBrokerAgent>();
                            for (int j = 0; j < elemList.Count; j++)
                            {
                                XmlElement adminAgentNode = (XmlElement)elemList[j];
                                PreferredBrokerAgent ePreferredBrokerAgent = new PreferredBrokerAgent();
                                // GetAttribute returns an empty string for a missing attribute, so
                                // absent string attributes become "" rather than null.
                                ePreferredBrokerAgent.UserID = adminAgentNode.GetAttribute("UserID");
                                ePreferredBrokerAgent.AgentID = adminAgentNode.GetAttribute("AgentID");
                                ePreferredBrokerAgent.AgentName = adminAgentNode.GetAttribute("AgentName");
                                ePreferredBrokerAgent.AgentEmailAddress = adminAgentNode.GetAttribute("AgentEmailAddress");
                                ePreferredBrokerAgent.AgentPhoneNumber = adminAgentNode.GetAttribute("AgentPhoneNumber");
                                ePreferredBrokerAgent.AgentPhotoUrl = adminAgentNode.GetAttribute("AgentPhotoUrl");
                                ePreferredBrokerAgent.BioVideoUrl = adminAgentNode.GetAttribute("BioVideoUrl");
                                ePreferredBrokerAgent.BioVideoSDUrl = adminAgentNode.GetAttribute("BioVideoSDUrl");
                                ePreferredBrokerAgent.BioHeroUrl = adminAgentNode.GetAttribute("BioHeroUrl");
                                ePreferredBrokerAgent.PreferredAgentID = adminAgentNode.GetAttribute("PreferredAgentID");
                                ePreferredBrokerAgent.Nickname = adminAgentNode.GetAttribute("Nickname");
                                // The flags are true only for the exact text "1"; "true", "True"
                                // or a missing attribute all give false.
                                ePreferredBrokerAgent.IsEnabled = adminAgentNode.GetAttribute("IsEnabled") == "1";
                                ePreferredBrokerAgent.IsAdminNotification = adminAgentNode.GetAttribute("IsAdminNotification") == "1";
                                ePreferredBrokerAgent.VolumeBuyDiscount = Convert.ToDouble(adminAgentNode.GetAttribute("VolumeBuyDiscount"));
                                ePreferredBrokerAgent.VolumeBuyPercent = Convert.ToDouble(adminAgentNode.GetAttribute("VolumeBuyPercent"));
                                // An agent gets an Office object only when OfficeID is non-empty;
                                // the other office attributes are read only in that case.
                                if (!string.IsNullOrEmpty(adminAgentNode.GetAttribute("OfficeID")))
                                {
                                    ePreferredBrokerAgent.Office = new BrokerageOffice();
                                    ePreferredBrokerAgent.Office.OfficeID = adminAgentNode.GetAttribute("OfficeID");
                                    ePreferredBrokerAgent.Office.OfficeName = adminAgentNode.GetAttribute("OfficeName");
                                    ePreferredBrokerAgent.Office.OfficeNumber = adminAgentNode.GetAttribute("OfficeNumber");
                                    ePreferredBrokerAgent.Office.IsDeleted = adminAgentNode.GetAttribute("OfficeIsDeleted") == "1";
                                }
                                ePreferredBroker.AdminAgents.Add(ePreferredBrokerAgent);
                            }
                        }

                        ePreferredBrokers.Add(ePreferredBroker);
                    }
                }

                // Every office in the second table is attached to the first broker in the list,
                // whatever the number of brokers returned; with three brokers, the second and
                // third get no offices here.
                if (ds.Tables.Count > 1 && ePreferredBrokers.Count > 0)
                {
                    PreferredBroker ePreferredBroker = ePreferredBrokers[0];
                    ePreferredBroker.BrokerageOffices = new List<BrokerageOffice>();
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        DataRow eBrokerageOfficeRow = ds.Tables[1].Rows[i];

                        BrokerageOffice eBrokerageOffice = new BrokerageOffice();
                        eBrokerageOffice.OfficeID = Convert.ToString(eBrokerageOfficeRow["OfficeID"]);
                        eBrokerageOffice.OfficeName = Convert.ToString(eBrokerageOfficeRow["OfficeName"]);
                        eBrokerageOffice.OfficeNumber = Convert.ToString(eBrokerageOfficeRow["OfficeNumber"]);
                        ePreferredBroker.BrokerageOffices.Add(eBrokerageOffice);
                    }
                }

                result.RData = ePreferredBrokers;
                // As in the transaction fetch, RCode holds the total row count and RData holds the
                // current page.
                result.RCode = sqlCmd.Parameters["@RowCount"].Value.ToString();
                result.Status = 1;
            }
            catch (CustomApplicationException CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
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

            return result;

        }

        /// <summary>
        /// Records a volume-buy credit payment against a broker by calling the add-credit procedure
        /// with the payment type, external transaction ID and amount; the procedure decides how the
        /// balance changes.
        /// </summary>
        public CustomResponse<String> AddPreferredBrokerVolumeBuyCredit(string brokerID, string paymentType, string transactionID, float paymentAmount)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;

            try
            {
                // All four parameters are always sent. The amount travels as a single-precision
                // float, which holds only about seven significant digits: 1234567.89 arrives as
                // 1234567.875.
                SqlDataAdapter sqlda = new SqlDataAdapter(new SqlCommand("Proc_Grid_PreferredBroker_AddVolumeBuyCredit", sqlCon)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                         new SqlParameter{ ParameterName = "BrokerID", Value = brokerID, DbType = System.Data.DbType.String} ,
                         new SqlParameter{ ParameterName = "PaymentType", Value = paymentType, DbType = System.Data.DbType.String} ,
                         new SqlParameter{ ParameterName = "TransactionID", Value = transactionID, DbType = System.Data.DbType.String} ,
                         new SqlParameter{ ParameterName = "PaymentAmount", Value = paymentAmount, DbType = System.Data.DbType.Single}
                    }
                });

                DataSet ds = new DataSet();
                sqlCon.Open();
                sqlda.Fill(ds);
                sqlCon.Close();

                // Success means only that the procedure ran without an exception; no balance or
                // status is read back.
                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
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

            return result;
        }

        /// <summary>
        /// Saves a broker's settings: the enabled flag, admin and notification agent lists,
        /// volume-buy discount and percent, payable and confirmation flags, and the ChangeForAll
        /// flag, which is passed to the procedure as given.
        /// </summary>
        public CustomResponse<String> EditPreferredBrokerSettings(string brokerID, bool isEnabled, List<string> adminAgentIDs, List<string> notificationIDs, float volumeBuyDiscount, float volumeBuyPercent, bool payableAuthorized, bool hideAmountPaidConfirmation, bool changeForAll)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            result.RCode = null;
            result.RData = null;
            result.Status = 0;

            try
            {
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_PreferredBroker_EditBrokerSettings", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "BrokerID",
                    Value = brokerID,
                    DbType = System.Data.DbType.String
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "IsEnabled",
                    Value = isEnabled,
                    DbType = System.Data.DbType.Boolean
                });
                // The ID lists are sent as one comma-separated string, for example ["a1","b2"]
                // becomes "a1,b2". An empty list sends "", while null leaves the parameter out
                // entirely, so those two cases reach the procedure differently; no escaping is
                // applied to IDs that contain commas.
                if (adminAgentIDs != null)
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "AdminAgentIDs",
                        Value = string.Join(",", adminAgentIDs),
                        DbType = System.Data.DbType.String
                    });
                }
                if (notificationIDs != null)
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "NotificationIDs",
                        Value = string.Join(",", notificationIDs),
                        DbType = System.Data.DbType.String
                    });
                }
                // The float arguments are sent with DbType.Double, so they are widened and carry
                // float rounding: 0.1f arrives as about 0.10000000149.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "VolumeBuyDiscount",
                    Value = volumeBuyDiscount,
                    DbType = System.Data.DbType.Double
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "VolumeBuyPercent",
                    Value = volumeBuyPercent,
                    DbType = System.Data.DbType.Double
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "PayableAuthorized",
                    Value = payableAuthorized,
                    DbType = System.Data.DbType.Boolean
                });
                // The hideAmountPaidConfirmation argument is sent under the name
                // HidePaidConfirmation, which is the name the procedure receives.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "HidePaidConfirmation",
                    Value = hideAmountPaidConfirmation,
                    DbType = System.Data.DbType.Boolean
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "ChangeForAll",
                    Value = changeForAll,
                    DbType = System.Data.DbType.Boolean
                });

                SqlDataAdapter sqlda = new SqlDataAdapter(sqlCmd);
                DataSet ds = new DataSet();
                sqlCon.Open();
                sqlda.Fill(ds);
                // The connection is closed right after Fill, so on success the finally block finds
                // it closed and does not dispose it.
                sqlCon.Close();

                result.RData = "Success";
                result.RCode = "Success";
                result.Status = 1;
            }
            catch (CustomApplicationException CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception CAL)
            {
                result.RCode = CAL.Message;
                throw new Brarolio.Helper.CustomApplicationException("GenericException", CAL) { IsApplicationError = false, IsHandled = false };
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

            return result;
        }
    }
}
