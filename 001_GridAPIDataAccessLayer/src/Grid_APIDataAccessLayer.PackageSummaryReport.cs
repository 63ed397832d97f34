/*
 * Runs three stored-procedure calls over the class's shared `sqlCon` connection: updating a
 * shared-customer flag, building a work-order count summary per package type for an optional date
 * range, and reading a work order's cancellation type. UpdateSharedCustomer and
 * GetCancellationType bind the command to `sqlCon` directly and read output parameters. The report
 * goes through `commonUtilityDal.FetchData` and maps the first returned table into DTOs. The first
 * two methods close and dispose `sqlCon` in their finally blocks, while GetCancellationType only
 * closes it.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Linq;
using System.Web;
using ZXing;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        public WorkOrderResponse<string> UpdateSharedCustomer(string userId, string sharedCustomerId, bool status)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            SqlCommand dcmd = new SqlCommand();
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@userId", userId);
            dcmd.Parameters.AddWithValue("@sharedCustomerId", sharedCustomerId);
            // The explicit Boolean DbType makes the flag go to the server as a bit value.
            dcmd.Parameters.Add(new SqlParameter { ParameterName = "status", Value = status, DbType = DbType.Boolean });
            dcmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 500);
            dcmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
            dcmd.Parameters.Add("@statusCode", SqlDbType.Int, 50);
            dcmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;
            try
            {
                sqlCon.Open();
                dcmd.Connection = sqlCon;
                dcmd.CommandText = "dbo.Proc_Update_Black_Friday_Shared_Customer";
                dcmd.ExecuteNonQuery();
                // A DBNull output turns into an empty string here rather than throwing.
                response.RCode = dcmd.Parameters["@statusCode"].Value.ToString();
                response.Message = "success";
            }
            catch (Exception serverException)
            {
                LogHelper.LogException(serverException);
                // Every failure, including one from Open, is logged and rethrown wrapped as an
                // application-level "SQLException", so callers see CustomApplicationException
                // instead of the raw type.
                throw new CustomApplicationException("SQLException", serverException) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The first test alone is true for Open and Broken, so in effect the
                    // connection is closed whenever it is not already closed.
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
        /// Returns per-package-type work-order counts together with the requested dates; the status
        /// and RCode come straight from the FetchData result.
        /// </summary>
        public CustomResponse<SummaryPackageTypeWorkOrderData> Report_FetchSummaryPackageTypeWorkOrder(string startDate, string endDate)
        {
            CustomResponse<SummaryPackageTypeWorkOrderData> response = new CustomResponse<SummaryPackageTypeWorkOrderData>();
            DataSet dsWorkOrder = new DataSet();
            List<PackageTypeWorkOrder> PackageTypeWorkOrders = new List<PackageTypeWorkOrder>();
            try
            {
                SqlCommand dcmd = new SqlCommand();
                dcmd.CommandType = CommandType.StoredProcedure;
                ResponseDTO<DataSet> result = new ResponseDTO<DataSet>();
                // Empty or null dates are left out of the command entirely instead of being sent
                // as null parameters.
                if (!String.IsNullOrEmpty(startDate))
                {
                    dcmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    dcmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                }
                try
                {
                    result = commonUtilityDal.FetchData("Proc_Grid_Reports_FetchWorkOrderByPackage", dcmd, true, true);
                }
                catch (Exception workOrderServiceProceudureException)
                {
                    // This wrapper is caught by the outer CustomApplicationException handler and
                    // wrapped a second time, so callers get a GenericException nested inside
                    // another.
                    throw new CustomApplicationException("GenericException", workOrderServiceProceudureException) { IsApplicationError = false, IsHandled = false };
                }
                dsWorkOrder = result.RData;
                //if any rows returned in datase then fetch rows from result 0th index.
                if (dsWorkOrder.Tables.Count > 0)
                {
                    // Only the first table is mapped; any further tables the procedure returns are
                    // ignored.
                    DataTable dtWorkOrders = dsWorkOrder.Tables[0];
                    for (int i = 0; i < dtWorkOrders.Rows.Count; i++)
                    {
                        DataRow dr = dtWorkOrders.Rows[i];
                        PackageTypeWorkOrder PackageTypeWorkOrder = new PackageTypeWorkOrder();
                        // Convert.ToString maps DBNull to an empty string, so null columns never
                        // throw here; the counts stay strings.
                        PackageTypeWorkOrder.PackageTypeId = Convert.ToString(dr["PackageTypeID"]);
                        PackageTypeWorkOrder.PackageType = Convert.ToString(dr["PackageType"]);
                        PackageTypeWorkOrder.WorkOrderCount = Convert.ToString(dr["WorkOrderCount"]);
                        PackageTypeWorkOrders.Add(PackageTypeWorkOrder);
                    }
                }
                // Status is round-tripped through a string, so a null Status gives "" and
                // int.Parse throws a FormatException, which the outer catch wraps.
                response.Status = int.Parse(Convert.ToString(result.Status));
                response.RCode = Convert.ToString(result.RCode);
                response.RData = new SummaryPackageTypeWorkOrderData();
                // The dates are echoed back exactly as passed, including null or empty values that
                // were not sent to the procedure.
                response.RData.StartDate = startDate;
                response.RData.EndDate = endDate;
                response.RData.PackageTypeWorkOrders = PackageTypeWorkOrders.ToList();
            }
            catch (CustomApplicationException customHandledException)
            {
                throw new CustomApplicationException("GenericException", customHandledException) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception serverException)
            {
                throw new CustomApplicationException("GenericException", serverException) { IsApplicationError = false, IsHandled = false };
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
            return response;
        }

        public string GetCancellationType(string workOrderId)
        {
            string deliveryMethod = "";
            if (workOrderId != null)
            {
                SqlCommand dcmd = new SqlCommand("Proc_Grid_WorkOrder_GetCancellationType", sqlCon);
                dcmd.CommandType = CommandType.StoredProcedure;
                dcmd.Parameters.AddWithValue("@workorderId", workOrderId);
                // The message output holds at most 50 characters.
                dcmd.Parameters.Add("@returnMessage", SqlDbType.NVarChar, 50);
                dcmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                // This bit output is registered but never read.
                dcmd.Parameters.Add("@statusCode", SqlDbType.Bit);
                dcmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                try
                {

                    dcmd.Connection = sqlCon;
                    DataSet dsWorkOrder = new DataSet();
                    SqlDataAdapter sqlAdapter = new SqlDataAdapter(dcmd);
                    sqlCon.Open();
                    // Fill on an already open connection leaves it open, which is why the explicit
                    // Close follows; output parameter values become readable once Fill has
                    // finished reading the results.
                    sqlAdapter.Fill(dsWorkOrder);

                    // The finally block below also closes the connection when any exception is
                    // thrown.
                    sqlCon.Close();
                    deliveryMethod = dcmd.Parameters["@returnMessage"].Value.ToString();
                }
                catch (SqlException serverException)
                {
                    LogHelper.LogException(serverException);
                    throw new CustomApplicationException("SQLException", serverException) { IsApplicationError = true, IsHandled = false };
                }
                finally
                {
                    // Calling Close on a connection that is already closed is harmless, so this
                    // repeat after the normal-path Close does no damage.
                    sqlCon.Close();
                }
            }
            return deliveryMethod;
        }
    }
}
