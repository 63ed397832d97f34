/*
 * Reads work orders and lookup lists from stored procedures and maps the returned DataSet rows,
 * column by column, into DTOs wrapped in a WorkOrderResponse. Each public method binds its inputs
 * as parameters on a SqlCommand, passes the command and a procedure name to
 * commonUtilityDal.FetchData, and walks the returned tables. FetchWorkOrderDetails reads up to
 * seven result tables by position and uses WorkOrderPropertyFromRow for the property columns of
 * the work order row. In each public method a SqlException from FetchData is logged and rethrown
 * as CustomApplicationException, and only FetchWorkOrderDetails catches that exception and other
 * errors again and turns them into a response message. Missing required input yields a response
 * with an explanatory message instead of a database call.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Fetch the details of a particular work order 
        /// </summary>
        public WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderDetails(string workOrderId, string clientId, string operation)
        {
            // Initialize response as List of WorkOrderViewDTO
            WorkOrderResponse<List<WorkOrderViewDTO>> responseWO = new WorkOrderResponse<List<WorkOrderViewDTO>>();

            // Initialize ResponseDTO Object 
            ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();

            // Initialize list of WorkOrderViewDTO object
            List<WorkOrderViewDTO> woViewItem = new List<WorkOrderViewDTO>();

            // Only a C# null is rejected here. The strings "null" and "" pass this check and are
            // turned into null below, so they reach the procedure instead of producing the "cannot
            // be null" message.
            if (workOrderId != null)
            {
                // Every exception raised inside this block ends in the catch below, including the
                // CustomApplicationException thrown for a SqlException. The method then returns
                // Data null with the error in Message: the SQL error text after a SQL error, the
                // exception's message (logged there) after any other error.
                try
                {
                    // The procedure returns multiple tables: the first holds the workorder details,
                    // the following ones hold packages, products, schedule, volume buy info, additional packages and additional products
                    string procedureName = "Proc_Grid_WorkOrder_FetchWorkOrder";
                    // The command carries only its type and parameters. The procedure name travels
                    // separately in the FetchData call.
                    SqlCommand command = new SqlCommand();

                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // The literal text "null" and an empty string are both treated as an absent
                    // id, so all three spellings bind the same null @workOrderId.
                    if (workOrderId == "null" || workOrderId == null || workOrderId == "")
                    {
                        workOrderId = null;
                    }
                    // AddWithValue infers each parameter's SQL type from the .NET value it is
                    // given, so the non-null arguments go out as strings.
                    command.Parameters.AddWithValue("@workOrderId", workOrderId);
                    command.Parameters.AddWithValue("@clientId", clientId);
                    // The operation text is passed through unchanged as @opType. This method never
                    // inspects it, so which rows come back for a given value depends on the
                    // procedure alone.
                    command.Parameters.AddWithValue("@opType", operation);
                    // FetchData's result replaces this empty DataSet. The empty instance only
                    // matters if the call throws, and then the method leaves through the catch
                    // anyway.
                    DataSet dsResult = new DataSet();

                    try
                    {
                        // Only RData of the FetchData response is kept, and any status it carries
                        // is not read. A null RData is caught by the check below and leads to the
                        // "No Records Found" branch.
                        dsResult = commonUtilityDal.FetchData(procedureName, command, false, false).RData;
                    }
                    catch (SqlException ex)
                    {
                        // Logging happens here. The outer catch logs only while Message is still
                        // null, so this error is not logged a second time after the rethrow.
                        LogHelper.LogException(ex);
                        responseWO.Message = ex.Message.ToString();
                        throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
                    }

                    // Check that the response holds any tables
                    if (dsResult != null && dsResult.Tables.Count > 0)
                    {
                        // One view object collects data from every result table. Each table below
                        // fills its own part of it, and it becomes the only element of the
                        // returned list.
                        WorkOrderViewDTO workOrderInfoObj = new WorkOrderViewDTO();

                        // Tables are read by position and columns by name, so the procedure's
                        // result sets must keep this order and these column names. A missing
                        // column makes the DataRow indexer throw ArgumentException, which ends in
                        // the outer catch.
                        DataTable dtWO = dsResult.Tables[0];

                        // Set workorder dtails 
                        if (dtWO != null && dtWO.Rows.Count > 0)
                        {
                            // Every row of table 0 writes into the same workOrderInfoObj, so with
                            // more than one row the fields end up holding the values of the last
                            // row read.
                            for (int i = 0; i < dtWO.Rows.Count; i++)
                            {
                                WorkOrderBasicInfo workOrderItem = new WorkOrderBasicInfo();

                                // A new WorkOrderDTO per row. It is attached to workOrderInfoObj
                                // further down and still receives fields after that assignment.
                                WorkOrderDTO workOrderObj = new WorkOrderDTO();

                                // ToString on a column value turns DBNull into an empty string, so
                                // these string fields are never null even when the database value
                                // is NULL.
                                workOrderItem.WorkOrderId = dtWO.Rows[i]["WorkOrderID"].ToString();
                                workOrderItem.WorkOrderName = dtWO.Rows[i]["WorkOrderName"].ToString();
                                workOrderItem.WorkOrderStatus = dtWO.Rows[i]["WorkOrderStatus"].ToString();
                                workOrderItem.WorkOrderIdentity = dtWO.Rows[i]["WorkOrderIdentity"].ToString();
                                workOrderItem.AgentId = dtWO.Rows[i]["AgentID"].ToString();
                                workOrderItem.CoListerId = Convert.ToString(dtWO.Rows[i]["ColisterId"]);
                                workOrderItem.CoListerName = Convert.ToString(dtWO.Rows[i]["CoListerName"]);

                                workOrderItem.AgentCreditRemaining = Convert.ToDouble(dtWO.Rows[i]["AgentCreditRemaining"].ToString());
                                workOrderItem.VolumePaymentAmount = Convert.ToDouble(dtWO.Rows[i]["VolumentAmount"].ToString());
                                workOrderItem.VolumeDiscountAmount = Convert.ToDouble(dtWO.Rows[i]["DiscountAmount"].ToString());
                                workOrderItem.AgentCreditRemaining20 = Convert.ToDouble(dtWO.Rows[i]["AgentCreditRemaining20"].ToString());
                                workOrderItem.AgentCreditRemaining15 = Convert.ToDouble(dtWO.Rows[i]["AgentCreditRemaining15"].ToString());
                                workOrderItem.AgentCreditRemaining10 = Convert.ToDouble(dtWO.Rows[i]["AgentCreditRemaining10"].ToString());
                                workOrderItem.SharedAgentCreditRemaining20 = Convert.ToDouble(dtWO.Rows[i]["SharedAgentCreditRemaining20"].ToString());
                                workOrderItem.SharedAgentCreditRemaining15 = Convert.ToDouble(dtWO.Rows[i]["SharedAgentCreditRemaining15"].ToString());
                                workOrderItem.SharedAgentCreditRemaining10 = Convert.ToDouble(dtWO.Rows[i]["SharedAgentCreditRemaining10"].ToString());
                                workOrderItem.VolumePaymentAmount20 = Convert.ToDouble(dtWO.Rows[i]["VolumeAmount20"].ToString());
                                workOrderItem.VolumeDiscountAmount20 = Convert.ToDouble(dtWO.Rows[i]["DiscountAmount20"].ToString());
                                workOrderItem.VolumePaymentAmount15 = Convert.ToDouble(dtWO.Rows[i]["VolumeAmount15"].ToString());
                                workOrderItem.VolumeDiscountAmount15 = Convert.ToDouble(dtWO.Rows[i]["DiscountAmount15"].ToString());
                                workOrderItem.VolumePaymentAmount10 = Convert.ToDouble(dtWO.Rows[i]["VolumeAmount10"].ToString());
                                workOrderItem.VolumeDiscountAmount10 = Convert.ToDouble(dtWO.Rows[i]["DiscountAmount10"].ToString());
                                // New Year
                                workOrderItem.NewYearSharedAgentCreditRemaining20 = Convert.ToDouble(dtWO.Rows[i]["NewYearSharedAgentCreditRemaining20"].ToString());
                                workOrderItem.NewYearSharedAgentCreditRemaining15 = Convert.ToDouble(dtWO.Rows[i]["NewYearSharedAgentCreditRemaining15"].ToString());
                                workOrderItem.NewYearSharedAgentCreditRemaining10 = Convert.ToDouble(dtWO.Rows[i]["NewYearSharedAgentCreditRemaining10"].ToString());
                                // The NewYear columns follow the same string-then-parse pattern.
                                // Each of them must be non-NULL, or the row fails to map and the
                                // fetch reports the FormatException message.
                                workOrderItem.NewYearAgentCreditRemaining20 = Convert.ToDouble(dtWO.Rows[i]["NewYearAgentCreditRemaining20"].ToString());
                                workOrderItem.NewYearAgentCreditRemaining15 = Convert.ToDouble(dtWO.Rows[i]["NewYearAgentCreditRemaining15"].ToString());
                                workOrderItem.NewYearAgentCreditRemaining10 = Convert.ToDouble(dtWO.Rows[i]["NewYearAgentCreditRemaining10"].ToString());
                                workOrderItem.NewYearVolumePaymentAmount20 = Convert.ToDouble(dtWO.Rows[i]["NewYearVolumeAmount20"].ToString());
                                workOrderItem.NewYearVolumeDiscountAmount20 = Convert.ToDouble(dtWO.Rows[i]["NewYearDiscountAmount20"].ToString());
                                workOrderItem.NewYearVolumePaymentAmount15 = Convert.ToDouble(dtWO.Rows[i]["NewYearVolumeAmount15"].ToString());
                                workOrderItem.NewYearVolumeDiscountAmount15 = Convert.ToDouble(dtWO.Rows[i]["NewYearDiscountAmount15"].ToString());
                                workOrderItem.NewYearVolumePaymentAmount10 = Convert.ToDouble(dtWO.Rows[i]["NewYearVolumeAmount10"].ToString());
                                workOrderItem.NewYearVolumeDiscountAmount10 = Convert.ToDouble(dtWO.Rows[i]["NewYearDiscountAmount10"].ToString());

                                // The ambassador values are parsed the same way as the volume
                                // amounts above, so they need non-NULL numeric text as well.
                                workOrderItem.AmbassadorCreditRemaining = Convert.ToDouble(dtWO.Rows[i]["AmbassadorCreditRemaining"].ToString());
                                workOrderItem.AmbassadorPaymentAmount = Convert.ToDouble(dtWO.Rows[i]["AmbassadorPaymentAmount"].ToString());

                                // The column is read under the name AgenName as it stands, so the
                                // result set must supply a column with that name.
                                workOrderItem.AgentName = dtWO.Rows[i]["AgenName"].ToString();
                                // Dates and times are kept as the column value's default string
                                // form. Their text format therefore follows the SQL type and the
                                // current culture, not a fixed pattern.
                                workOrderItem.StartDate = dtWO.Rows[i]["StartDate"].ToString();
                                workOrderItem.EndDate = dtWO.Rows[i]["EndDate"].ToString();
                                workOrderItem.StartTime = dtWO.Rows[i]["StartTime"].ToString();
                                workOrderItem.EndTime = dtWO.Rows[i]["EndTime"].ToString();
                                workOrderItem.AgentPhoneNumber = dtWO.Rows[i]["AgentPhoneNumber"].ToString();
                                // Convert.ToBoolean reads a bit value directly, and a NULL throws
                                // InvalidCastException. IsCancellationOrOnHoldFeesPaid below is
                                // the one flag in this row that maps NULL to false instead.
                                workOrderItem.IsAgentPayed = Convert.ToBoolean(dtWO.Rows[i]["IsAgentPayed"]);
                                workOrderItem.HLpayementStatus = Convert.ToBoolean(dtWO.Rows[i]["HLPayementStatus"]);
                                workOrderItem.CorporateAmountPaid = Convert.ToString(dtWO.Rows[i]["CorporateAmountPaid"]);
                                workOrderItem.BrokerageFirmId = Convert.ToString(dtWO.Rows[i]["BrokerageFirmId"]);
                                workOrderItem.BrokerageFirmName = Convert.ToString(dtWO.Rows[i]["BrokerageFirmName"]);
                                workOrderItem.IsCancellationOrOnHoldFeesPaid = dtWO.Rows[i]["IsCancellationOrOnHoldFeesPaid"] != DBNull.Value ? Convert.ToBoolean(dtWO.Rows[i]["IsCancellationOrOnHoldFeesPaid"]) : false;

                                // The refund values are converted straight from the column object
                                // without the ToString step. A NULL therefore throws
                                // InvalidCastException rather than FormatException, and either
                                // exception ends in the outer catch.
                                workOrderItem.AgentRefund = Convert.ToDouble(dtWO.Rows[i]["AgentRefund"]);
                                workOrderItem.AgentRefundDiscount = Convert.ToDouble(dtWO.Rows[i]["AgentRefundDiscount"]);
                                workOrderItem.BrokerRefund = Convert.ToDouble(dtWO.Rows[i]["BrokerRefund"]);
                                workOrderItem.BrokerRefundDiscount = Convert.ToDouble(dtWO.Rows[i]["BrokerRefundDiscount"]);

                                workOrderItem.IsTestWo = Convert.ToBoolean(dtWO.Rows[i]["IsTest"]);
                                workOrderItem.ShowPropertyPage = Convert.ToBoolean(dtWO.Rows[i]["ShowProperty"]);
                                // If the column holds a fractional number, Convert.ToInt32 rounds
                                // half to even: 12.5 becomes 12 and 13.5 becomes 14. A value
                                // outside the Int32 range throws OverflowException.
                                workOrderItem.AmountToBeChargedForAgent = Convert.ToInt32(dtWO.Rows[i]["AmountToBeChargedForAgent"]);

                                workOrderItem.HasDiscount = Convert.ToBoolean(dtWO.Rows[i]["HasDiscount"]);

                                // When DiscountAmt is NULL, DiscountAmount keeps the value a new
                                // WorkOrderBasicInfo starts with.
                                if (dtWO.Rows[i]["DiscountAmt"] != System.DBNull.Value)
                                {
                                    workOrderItem.DiscountAmount = Convert.ToDecimal(dtWO.Rows[i]["DiscountAmt"]);
                                }

                                // Discount Approved By
                                workOrderItem.DiscountApprovedBy = Convert.ToString(dtWO.Rows[i]["DiscountApprovedBy"]);
                                workOrderItem.DiscountDescription = Convert.ToString(dtWO.Rows[i]["DiscountDescription"]);
                                workOrderItem.IsLeadGenEnabled = Convert.ToBoolean(dtWO.Rows[i]["IsLeadGenEnabled"]);

                                workOrderInfoObj.WorkorderInfo = workOrderItem;

                                // Cancellation values stay strings. A NULL amount comes through as
                                // an empty string, not as zero.
                                workOrderInfoObj.CancellationType = Convert.ToString(dtWO.Rows[i]["CancellationType"]);
                                workOrderInfoObj.CancellationAmount = Convert.ToString(dtWO.Rows[i]["CancellationAmount"]);

                                workOrderInfoObj.CancellationAmountPaid = Convert.ToString(dtWO.Rows[i]["CancellationAmountPaid"]);

                                // Workorder property details
                                workOrderObj.PropertyObj = WorkOrderPropertyFromRow(dtWO, i);

                                workOrderObj.RegionId = dtWO.Rows[i]["RegionID"].ToString();
                                workOrderObj.Note = dtWO.Rows[i]["Note"].ToString();
                                
                                // The flag is read from the IsFullDay column and has no NULL
                                // check.
                                workOrderObj.IsAllDay = Convert.ToBoolean(dtWO.Rows[i]["IsFullDay"]);

                                // Property address details 
                                workOrderObj.AddresObj = new AddressDTO();
                                // All address fields, latitude and longitude included, are copied
                                // as text with no numeric check. NULL columns become empty
                                // strings.
                                workOrderObj.AddresObj.Address = dtWO.Rows[i]["AddressLine1"].ToString();
                                workOrderObj.AddresObj.City = dtWO.Rows[i]["City"].ToString();
                                workOrderObj.AddresObj.Latitude = dtWO.Rows[i]["Latitude"].ToString();
                                workOrderObj.AddresObj.Longitude = dtWO.Rows[i]["Longitude"].ToString();
                                workOrderObj.AddresObj.State = dtWO.Rows[i]["State"].ToString();
                                workOrderObj.AddresObj.Country = dtWO.Rows[i]["Country"].ToString();
                                workOrderObj.AddresObj.ZipCode = dtWO.Rows[i]["PostalCode"].ToString();

                                // Workorder payment details 
                                workOrderObj.WorkOrderPrice = dtWO.Rows[i]["WorkOrderPrice"].ToString();
                                // Price and paid amount are not parsed, so a NULL yields "" here
                                // rather than an exception.
                                workOrderObj.WorkOrderAmountPaid = dtWO.Rows[i]["PaidAmount"].ToString();
                                workOrderObj.ArtistNotes = dtWO.Rows[i]["NoteToArtist"].ToString();
                                workOrderObj.EditorNotes = dtWO.Rows[i]["NoteToEditor"].ToString();

                                // MiscDescription is copied only when it holds text. For NULL or
                                // "", the property keeps its initial value.
                                if (!string.IsNullOrEmpty(Convert.ToString(dtWO.Rows[i]["MiscDescription"])))
                                {
                                    workOrderObj.MiscDescription = Convert.ToString(dtWO.Rows[i]["MiscDescription"]);
                                }

                                workOrderInfoObj.WorkOrderObj = workOrderObj;

                                workOrderInfoObj.ArtistNames = dtWO.Rows[i]["ArtistNames"].ToString();
                                workOrderInfoObj.FirmName = dtWO.Rows[i]["FirmName"].ToString();

                                // These fields are set after workOrderObj was assigned to
                                // WorkOrderObj. They still appear in the result because both refer
                                // to the same object.
                                workOrderObj.AdditionalItemsPrice = dtWO.Rows[i]["AdditionalItemsPrice"].ToString();
                                workOrderObj.IsOnline = Convert.ToBoolean(dtWO.Rows[i]["IsOnline"]);


                            }
                        }

                        // Assign WorkOrder additional package object
                        if (dsResult.Tables.Count > 1)
                        {
                            // PackageObj is always built from the first row of table 1. The loop
                            // below is bounded by table 0's row count, so PackageObj stays unset
                            // when table 0 has no rows.
                            DataTable dtAdditionalPackage = dsResult.Tables[1];

                            if (dtAdditionalPackage != null && dtAdditionalPackage.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtWO.Rows.Count; i++)
                                {
                                    AreaPackageDTO areaPackageObj = new AreaPackageDTO();
                                    areaPackageObj.AreaPackageID = dtAdditionalPackage.Rows[0]["AreaPackageID"].ToString();
                                    areaPackageObj.AreaID = dtAdditionalPackage.Rows[0]["AreaID"].ToString();
                                    areaPackageObj.PackageID = dtAdditionalPackage.Rows[0]["PackageID"].ToString();
                                    areaPackageObj.PackageName = dtAdditionalPackage.Rows[0]["PackageName"].ToString();
                                    areaPackageObj.Price = dtAdditionalPackage.Rows[0]["AreaPackagePrice"].ToString();
                                    areaPackageObj.PackageTime = dtAdditionalPackage.Rows[0]["PackageTime"].ToString();
                                    // IsDefault goes through ToString, so a bit value becomes
                                    // "True" or "False", which Convert.ToBoolean parses. A NULL
                                    // gives "" and throws FormatException.
                                    areaPackageObj.IsDefault = Convert.ToBoolean(dtAdditionalPackage.Rows[0]["IsDefault"].ToString());
                                    workOrderInfoObj.PackageObj = areaPackageObj;
                                }
                            }

                        }

                        // Primary Product
                        if (dsResult.Tables.Count > 2)
                        {
                            DataTable dtWOProduct = dsResult.Tables[2];

                            // Each product row becomes one ProductDTO, in the order the procedure
                            // returns them. When table 2 has no rows, ProductList is left unset
                            // rather than set to an empty list.
                            if (dtWOProduct != null && dtWOProduct.Rows.Count > 0)
                            {
                                List<ProductDTO> lstProduct = new List<ProductDTO>();

                                foreach (DataRow drProduct in dtWOProduct.Rows)
                                {
                                    ProductDTO productItem = new ProductDTO();

                                    productItem.ProductID = drProduct["ProductId"].ToString();
                                    productItem.ProductName = drProduct["ProductName"].ToString();
                                    productItem.ProductDescription = drProduct["ProductDescription"].ToString();
                                    productItem.ProductTypeID = drProduct["ProductTypeId"].ToString();
                                    productItem.ProductTime = drProduct["ProductTime"].ToString();
                                    productItem.ProductPrice = drProduct["Price"].ToString();

                                    lstProduct.Add(productItem);


                                }

                                workOrderInfoObj.ProductList = lstProduct;
                            }
                        }



                        // Schedule 
                        if (dsResult.Tables.Count > 3)
                        {
                            DataTable dtSchedule = dsResult.Tables[3];

                            // schedule is assigned only when table 3 has rows. Otherwise it keeps
                            // the view object's initial value.
                            if (dtSchedule != null && dtSchedule.Rows.Count > 0)
                            {
                                List<ArtistScheduleDTO> lstSchedule = new List<ArtistScheduleDTO>();

                                foreach (DataRow drSchedule in dtSchedule.Rows)
                                {
                                    ArtistScheduleDTO scheduleObj = new ArtistScheduleDTO();

                                    // Convert.ToString maps NULL columns to empty strings, so a
                                    // schedule row with missing values still maps without
                                    // throwing.
                                    scheduleObj.ArtistId = Convert.ToString(drSchedule["ArtistID"]);
                                    scheduleObj.ArtistName = Convert.ToString(drSchedule["ArtistName"]);
                                    scheduleObj.ArtistStartDate = Convert.ToString(drSchedule["StartDate"]);
                                    scheduleObj.ArtistStartTime = Convert.ToString(drSchedule["StartTime"]);
                                    scheduleObj.ArtistEndDate = Convert.ToString(drSchedule["EndDate"]);
                                    scheduleObj.ArtistEndTime = Convert.ToString(drSchedule["EndTime"]);
                                    scheduleObj.ArtistNotes = Convert.ToString(drSchedule["NoteToArtist"]);
                                    scheduleObj.ProductTypeID = Convert.ToString(drSchedule["ProductTypeID"]);
                                    ((UserDTO)scheduleObj).UserPhoto = Convert.ToString(drSchedule["UserPhoto"]);


                                    lstSchedule.Add(scheduleObj);

                                }

                                workOrderInfoObj.schedule = lstSchedule;
                            }
                        }


                        if (dsResult.Tables.Count > 4)
                        {
                            DataTable preferredBrokerVolumeBuyDetails = dsResult.Tables[4];

                            // Unlike the other tables, table 4 is applied even when it has no
                            // rows. The zeroed defaults then reach PreferredBrokerVolumeBuyInfo,
                            // and PayableAuthorized keeps its type's initial value.
                            PreferredBrokerVolumeBuyDTO preferredBrokerVolumeBuyInfo = new PreferredBrokerVolumeBuyDTO()
                            {
                                Balance = 0.00,
                                Discount = 0.00,
                                Percent = 0.00,
                                PaymentAmount = 0.00,
                                PaymentDiscount = 0.00
                            };

                            // Only the first row of table 4 is read. Balance, Discount and Percent
                            // have no NULL check and throw InvalidCastException on NULL, while
                            // PaymentAmount and PaymentDiscount keep 0.00 when NULL.
                            if (preferredBrokerVolumeBuyDetails.Rows.Count > 0)
                            {
                                preferredBrokerVolumeBuyInfo.Balance = Convert.ToDouble(preferredBrokerVolumeBuyDetails.Rows[0]["VolumeBuyBalance"]);
                                preferredBrokerVolumeBuyInfo.Discount = Convert.ToDouble(preferredBrokerVolumeBuyDetails.Rows[0]["VolumeBuyDiscount"]);
                                preferredBrokerVolumeBuyInfo.Percent = Convert.ToDouble(preferredBrokerVolumeBuyDetails.Rows[0]["VolumeBuyPercent"]);
                                if (preferredBrokerVolumeBuyDetails.Rows[0]["PaymentAmount"] != DBNull.Value)
                                {
                                    preferredBrokerVolumeBuyInfo.PaymentAmount = Convert.ToDouble(preferredBrokerVolumeBuyDetails.Rows[0]["PaymentAmount"]);
                                }
                                if (preferredBrokerVolumeBuyDetails.Rows[0]["PaymentDiscount"] != DBNull.Value)
                                {
                                    preferredBrokerVolumeBuyInfo.PaymentDiscount = Convert.ToDouble(preferredBrokerVolumeBuyDetails.Rows[0]["PaymentDiscount"]);
                                }
                                // PayableAuthorized has no NULL check either, so a NULL here also
                                // ends in the outer catch.
                                preferredBrokerVolumeBuyInfo.PayableAuthorized = Convert.ToBoolean(preferredBrokerVolumeBuyDetails.Rows[0]["PayableAuthorized"]);
                            }

                            // WorkorderInfo is only set when table 0 had at least one row. If
                            // table 0 is empty but table 4 exists, this dereference throws and the
                            // exception's message is returned.
                            workOrderInfoObj.WorkorderInfo.PreferredBrokerVolumeBuyInfo = preferredBrokerVolumeBuyInfo;
                        }

                        if (dsResult.Tables.Count > 5)
                        {
                            DataTable dtAdditionalPackages = dsResult.Tables[5];

                            // Every row of table 5 becomes an AreaPackageDTO, using the same
                            // column mapping as the single package from table 1.
                            // AdditionalPackageList stays unset when table 5 is empty.
                            if (dtAdditionalPackages != null && dtAdditionalPackages.Rows.Count > 0)
                            {
                                List<AreaPackageDTO> addlPackages = new List<AreaPackageDTO>();

                                foreach (DataRow dr in dtAdditionalPackages.Rows)
                                {
                                    AreaPackageDTO areaPackageObj = new AreaPackageDTO();
                                    areaPackageObj.AreaPackageID = dr["AreaPackageID"].ToString();
                                    areaPackageObj.AreaID = dr["AreaID"].ToString();
                                    areaPackageObj.PackageID = dr["PackageID"].ToString();
                                    areaPackageObj.PackageName = dr["PackageName"].ToString();
                                    areaPackageObj.Price = dr["AreaPackagePrice"].ToString();
                                    areaPackageObj.PackageTime = dr["PackageTime"].ToString();
                                    // As with table 1, IsDefault is parsed from its string form,
                                    // so a NULL throws FormatException.
                                    areaPackageObj.IsDefault = Convert.ToBoolean(dr["IsDefault"].ToString());
                                    addlPackages.Add(areaPackageObj);
                                }

                                workOrderInfoObj.AdditionalPackageList = addlPackages;
                            }
                        }

                        if (dsResult.Tables.Count > 6)
                        {
                            DataTable dtAdditionalProduct = dsResult.Tables[6];

                            // Table 6 uses the same columns as the primary products in table 2 and
                            // fills AdditionalProductList. The list stays unset when the table is
                            // empty.
                            if (dtAdditionalProduct != null && dtAdditionalProduct.Rows.Count > 0)
                            {
                                List<ProductDTO> lstAdditionalProduct = new List<ProductDTO>();

                                foreach (DataRow drAdditionalProduct in dtAdditionalProduct.Rows)
                                {
                                    ProductDTO additionalItem = new ProductDTO();

                                    additionalItem.ProductID = drAdditionalProduct["ProductId"].ToString();
                                    additionalItem.ProductName = drAdditionalProduct["ProductName"].ToString();
                                    additionalItem.ProductDescription = drAdditionalProduct["ProductDescription"].ToString();
                                    additionalItem.ProductTypeID = drAdditionalProduct["ProductTypeId"].ToString();
                                    additionalItem.ProductTime = drAdditionalProduct["ProductTime"].ToString();
                                    additionalItem.ProductPrice = drAdditionalProduct["Price"].ToString();

                                    lstAdditionalProduct.Add(additionalItem);
                                }

                                workOrderInfoObj.AdditionalProductList = lstAdditionalProduct;
                            }
                        }

                        // On this path the list holds exactly one element. If table 0 had no rows
                        // and no table 4 was returned, that element carries only what the other
                        // tables filled in.
                        woViewItem.Add(workOrderInfoObj);

                        responseWO.Data = woViewItem;
                        // Success is reported whenever the data set has at least one table, even
                        // when table 0 is empty.
                        responseWO.Message = "WorkOrder details fetched succesfully";

                    }

                    else
                    {
                        // Reached when FetchData returns no data set, or one without tables.
                        responseWO.Data = null;
                        responseWO.Message = "No Records Found";
                    }
                }
                catch (Exception ex)
                {
                    // Data is assigned only after every table has been mapped. Any failure part
                    // way through therefore returns Data unset, even if earlier tables were read
                    // successfully.
                    if (responseWO.Message == null)
                    {
                        LogHelper.LogException(ex);
                        responseWO.Message = ex.Message;
                    }
                }
            }
            else
            {
                // Only a C# null reaches this branch. The strings "null" and "" were let through
                // by the check above.
                responseWO.Data = null;
                responseWO.Message = "WorkOrderId cannot be null";
            }

            return responseWO;
        }

        /// <summary>
        /// The property columns of row i of a work order table (FetchWorkOrderDetails,
        /// FetchWorkOrderProperty).
        /// </summary>
        private static PropertyDTO WorkOrderPropertyFromRow(DataTable dtWO, int i)
        {
            // Reads row i of dtWO, so i must be a valid row index or Rows[i] throws
            // IndexOutOfRangeException. Exceptions here reach whatever the caller does with them;
            // in FetchWorkOrderDetails that is the outer catch.
            PropertyDTO property = new PropertyDTO();
            // The counts use Convert.ToInt16. A NULL throws InvalidCastException, a fractional
            // value rounds half to even (2.5 becomes 2), and anything above 32767 throws
            // OverflowException.
            property.TotalBedroomCount = Convert.ToInt16(dtWO.Rows[i]["TotalBedroomCount"]);
            property.TotalBathRoomCount = Convert.ToInt16(dtWO.Rows[i]["TotalBathroomCount"]);

            property.ListingStatus = dtWO.Rows[i]["ListingStatus"].ToString();
            property.TotalSquarFootLand = dtWO.Rows[i]["TotalSquarefootLand"].ToString();
            property.TotalSquareFootHouse = dtWO.Rows[i]["TotalSquarefootHouse"].ToString();
            // The half-bath count stays a string and is copied only when non-empty, so a NULL
            // leaves the property's initial value.
            if (!string.IsNullOrEmpty(Convert.ToString(dtWO.Rows[i]["TotalHalfBathRooms"])))
            {
                property.TotalHalfBathRoomCount = Convert.ToString(dtWO.Rows[i]["TotalHalfBathRooms"]);
            }
            property.MISNumber = dtWO.Rows[i]["MLSNumber"].ToString();
            property.PropertyPrice = dtWO.Rows[i]["PropertyPrice"].ToString();
            // PropertyType is required: a NULL here throws, because it has no emptiness check.
            property.PropertType = Convert.ToInt16(dtWO.Rows[i]["PropertyType"]);
            // The sub-type, read from the column named SubPropetyType, is converted only when its
            // text is non-empty. For NULL or "", SubPropertType keeps its initial value.
            if (!string.IsNullOrEmpty(Convert.ToString(dtWO.Rows[i]["SubPropetyType"])))
            {
                property.SubPropertType = Convert.ToInt16(dtWO.Rows[i]["SubPropetyType"]);
            }
            return property;
        }




        /// <summary>
        /// Fetch areas
        /// </summary>
        public WorkOrderResponse<List<AreaDTO>> FetchAreaDetails(string clientId)
        {
            WorkOrderResponse<List<AreaDTO>> responseWO = new WorkOrderResponse<List<AreaDTO>>();

            // Initialize ResponseDTO Object 
            ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();

            // Initialize list of AreaDTO object
            List<AreaDTO> areaViewItem = new List<AreaDTO>();

            // Only null is rejected. An empty clientId is bound and sent to the procedure as it
            // is.
            if (clientId != null)
            {


                string procedureName = "Proc_Grid_FetchArea";
                SqlCommand command = new SqlCommand();

                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@clientId", clientId);
                // There is no outer try in this method. Besides the wrapped SqlException, any
                // failure while reading, such as a missing table or column, reaches the caller as
                // an exception.
                DataTable dtResult = new DataTable();
                try
                {
                    // Tables[0] is taken without a count check. A data set with no tables throws
                    // IndexOutOfRangeException, which is not a SqlException, so it is neither
                    // logged nor wrapped here.
                    dtResult = commonUtilityDal.FetchData(procedureName, command, false, false).RData.Tables[0];
                }
                catch (SqlException ex)
                {
                    LogHelper.LogException(ex);
                    responseWO.Message = ex.Message.ToString();
                    throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
                }

                // With no rows, neither Data nor Message is assigned. The caller receives both
                // with whatever values a new WorkOrderResponse holds.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        AreaDTO areaDTOObj = new AreaDTO();

                        // Reading data from datatable to dto object
                        areaDTOObj.AreaId = dtResult.Rows[i]["AreaID"].ToString();
                        areaDTOObj.AreaName = dtResult.Rows[i]["AreaName"].ToString();
                        areaDTOObj.AreaShortName = dtResult.Rows[i]["AreaShortName"].ToString();
                        areaDTOObj.AreaZipCode = dtResult.Rows[i]["AreaZipCode"].ToString();
                        // The column is read as lower-case "state". DataRow lookup by name falls
                        // back to a case-insensitive match when the name is unique.
                        areaDTOObj.State = dtResult.Rows[i]["state"].ToString();

                        areaViewItem.Add(areaDTOObj);


                    }
                    responseWO.Data = areaViewItem;
                    responseWO.Message = "Fetched Succesfully";
                }
            }
            else
            {
                responseWO.Message = "Please provide clientId";
            }


            return responseWO;
        }



        /// <summary>
        /// Fetch Property types
        /// </summary>
        public WorkOrderResponse<List<PropertyTypeDTO>> FetchPropertyTypes(string clientId, string parentId, string artistFirmId)
        {
            WorkOrderResponse<List<PropertyTypeDTO>> responseWO = new WorkOrderResponse<List<PropertyTypeDTO>>();

            // Initialize ResponseDTO Object 
            ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();

            // Initialize list of PropertyTypeDTO object
            List<PropertyTypeDTO> propertyTypeViewItem = new List<PropertyTypeDTO>();

            // Only clientId is checked. artistFirmId is bound as given, null included.
            if (clientId != null)
            {
                string procedureName = "Proc_Grid_FetchPropertyTypes";
                SqlCommand command = new SqlCommand();

                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@clientId", clientId);
                command.Parameters.AddWithValue("@artistFirmId", artistFirmId);


                // parentId is optional. For null or the text "null", no @parentId parameter is
                // added at all. Otherwise it is parsed as Int16, so "12" becomes 12, while "" or
                // "abc" throws FormatException and "40000" throws OverflowException. These
                // exceptions occur before the try and go straight to the caller.
                if (parentId != null && parentId != "null")
                {
                    command.Parameters.AddWithValue("@parentId", Convert.ToInt16(parentId));
                }
                DataTable dtResult = new DataTable();
                try
                {
                    // Tables[0] is taken without a count check, as in FetchAreaDetails, so a
                    // result without tables throws here.
                    dtResult = commonUtilityDal.FetchData(procedureName, command, false, false).RData.Tables[0];
                }
                catch (SqlException ex)
                {
                    LogHelper.LogException(ex);
                    responseWO.Message = ex.Message.ToString();
                    throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
                }

                // As in FetchAreaDetails, a result with no rows leaves Data and Message
                // unassigned.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        PropertyTypeDTO propertyObj = new PropertyTypeDTO();

                        // Reading data from datatable to dto object
                        propertyObj.PropertyTypeId = dtResult.Rows[i]["PropertyTypeId"].ToString();
                        propertyObj.PropertyTypeName = dtResult.Rows[i]["PropertyTypeName"].ToString();

                        propertyTypeViewItem.Add(propertyObj);


                    }
                    responseWO.Data = propertyTypeViewItem;
                    responseWO.Message = "Fetched Succesfully";
                }
            }
            else
            {
                responseWO.Message = "Please provide clientId";
            }


            return responseWO;
        }




        /// <summary>
        /// Search User
        /// </summary>
        public WorkOrderResponse<List<UsersDetailsDTO>> SearchUser(UserSearchDTO userSearchObj)
        {
            // Initialize response as WorkOrderResponse<List<UsersDetailsDTO>>
            WorkOrderResponse<List<UsersDetailsDTO>> response = new WorkOrderResponse<List<UsersDetailsDTO>>();

            // Initialize commonResponse as ResponseDTO<DataSet>
            ResponseDTO<DataSet> commonResponse = new ResponseDTO<DataSet>();

            // Initialize list of UsersDetailsDTO
            List<UsersDetailsDTO> userBasic = new List<UsersDetailsDTO>();

            // Only the search object itself is checked. Its fields are bound as they are, null
            // ones included.
            if (userSearchObj != null)
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;

                string procedureName = "Proc_BOS_WorkOrder_SearchUsers";

                command.Parameters.AddWithValue("@userId", userSearchObj.UserId);
                command.Parameters.AddWithValue("@clientId", userSearchObj.ClientId);
                command.Parameters.AddWithValue("@userTypeCode", userSearchObj.UserTypeCode);
                command.Parameters.AddWithValue("@searchTag", userSearchObj.SearchTag);

                DataTable dtResult = new DataTable();
                try
                {
                    // The whole FetchData response is kept here, not just RData, because its RCode
                    // becomes the returned Message. This is also the one call in this class that
                    // passes true as the third argument.
                    commonResponse = commonUtilityDal.FetchData(procedureName, command, true, false);
                    // Checking Tables.Count first means an empty data set leads to the no-match
                    // branch instead of an IndexOutOfRangeException.
                    if (commonResponse.RData.Tables.Count > 0)
                    {
                        dtResult = commonResponse.RData.Tables[0];
                    }
                }
                catch (SqlException ex)
                {
                    LogHelper.LogException(ex);
                    response.Message = ex.Message.ToString();
                    throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
                }

                // dtResult starts as an empty table and is replaced only by a real result table. A
                // result with no tables and one with no rows therefore both end in the else
                // branch.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        UsersDetailsDTO userObj = new UsersDetailsDTO();

                        // ToString maps NULL columns to empty strings, so every string on
                        // UsersDetailsDTO is non-null. DateOfBirth is the database value in its
                        // default string form, not a parsed date.
                        userObj.UserId = dtResult.Rows[i]["UserId"].ToString();
                        userObj.UserName = dtResult.Rows[i]["UserName"].ToString();
                        userObj.Title = dtResult.Rows[i]["Title"].ToString();
                        userObj.Salutation = dtResult.Rows[i]["Salutation"].ToString();
                        userObj.FirstName = dtResult.Rows[i]["FirstName"].ToString();
                        userObj.LastName = dtResult.Rows[i]["LastName"].ToString();
                        userObj.DisplayName = dtResult.Rows[i]["DisplayName"].ToString();
                        userObj.EmailId = dtResult.Rows[i]["EmailID"].ToString();
                        userObj.Gender = dtResult.Rows[i]["Gender"].ToString();
                        userObj.DateOfBirth = dtResult.Rows[i]["DateOfBirth"].ToString();
                        userObj.UserPhoto = dtResult.Rows[i]["UserPhoto"].ToString();
                        userObj.PhoneNumber = dtResult.Rows[i]["PhoneNumber"].ToString();
                        userBasic.Add(userObj);
                    }

                    response.Data = userBasic;
                    // Message carries FetchData's RCode rather than fixed text, both when users
                    // are found and when none are.
                    response.Message = commonResponse.RCode;
                }

                else
                {
                    // Data is null, not an empty list, when no user matches.
                    response.Data = null;
                    response.Message = commonResponse.RCode;
                }
            }
            else
            {
                response.Message = "Please provide valid data";
            }

            return response;
        }
    }
}
