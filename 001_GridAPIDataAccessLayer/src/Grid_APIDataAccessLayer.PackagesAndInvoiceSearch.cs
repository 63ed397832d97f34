/*
 * Runs stored procedures for package types, preferred and online packages, invoice searches,
 * invoice add-on items, and area and brokerage lookups, then maps the returned rows into DTOs
 * inside CustomResponse or similar response objects. It also emails invoice PDFs and work-order
 * reminders. Most methods share the class-level sqlCon connection: each opens it, attaches it to a
 * new SqlCommand, fills a DataSet or DataTable through SqlDataAdapter, and closes it in a finally
 * block so the next call finds it closed. The area lookup and the brokerage search go through
 * commonUtilityDal.FetchData instead of opening sqlCon themselves. Rows are mostly read with
 * ToString, so SQL NULL columns become empty strings, while boolean and integer columns are
 * converted and need valid values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml;
using Grid_API.DTO;
using Brarolio.Email_Service.DTO;
using Brarolio.Email_Service;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System.ServiceModel.Web;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Status code put on responseCtx.OutgoingResponse, with the text "Invalid Input", whenever
        /// a method here catches a SqlException and rethrows it. The explicit cast lets a plain
        /// number be used as an HttpStatusCode.
        /// </summary>
        private const HttpStatusCode InvalidInputStatusCode = (HttpStatusCode)453;

        /// <summary>
        /// Returns every package type the stored procedure yields, as ID and name pairs. RData and
        /// RCode "1" are set only when the first result table has at least one row. With no rows,
        /// RData and RCode keep their defaults, so callers must test RCode rather than assume a
        /// list.
        /// </summary>
        public CustomResponse<List<PackageTypes>> FetchAllPackageType()
        {
            CustomResponse<List<PackageTypes>> response = new CustomResponse<List<PackageTypes>>();
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.CommandText = "Proc_Grid_PackageType_FetchAllPackageType";

            DataSet dataSet = new DataSet();
            var typeList = new List<PackageTypes>();
            try
            {
                // Open throws if sqlCon is already open, which is why the finally block below
                // closes it on every path.
                sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                var sda = new SqlDataAdapter(sqlCmd);
                sda.Fill(dataSet);
                if (dataSet != null & dataSet.Tables.Count > 0)
                {
                    // Only the first result table is read; any further result sets are ignored.
                    var dt = dataSet.Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            var types = new PackageTypes();
                            // The value goes through ToString before Convert.ToInt32, so a NULL ID
                            // becomes an empty string and raises a FormatException, which the
                            // SqlException handler below does not catch.
                            types.PackageTypeID = Convert.ToInt32(item["PackageTypeID"].ToString());
                            types.PackageTypeName = item["PackageTypeName"].ToString();
                            typeList.Add(types);
                        }
                        response.RData = typeList;
                        response.RCode = "1";
                    }
                }
            }
            catch (SqlException ex)
            {
                // The outgoing response gets the 453 code and its description, the exception is
                // logged, and it is then rethrown wrapped with IsApplicationError true and
                // IsHandled false.
                responseCtx.OutgoingResponse.StatusCode = InvalidInputStatusCode;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon.Close();
            }
            return response;
        }

        /// <summary>
        /// Renders the invoice HTML to a PDF through ConvertHtmlContentToPdf, then emails it to
        /// emailId as the only recipient, using the InvoiceForShoot type with Name, PropertyAddress
        /// and PaymentLink parameters. RData is set to a fixed success text once SendEmail returns.
        /// No query runs here, yet the finally block still closes sqlCon.
        /// </summary>
        public CustomResponse<string> SendInvoiceReport(string emailId, string name, string workorderId, string property, string invoice)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                var dictionary = new Dictionary<string, string>();
                EmailDTO emails = new EmailDTO();
                emails.Type = "InvoiceForShoot";

                emails.ToList = new List<string>() { emailId };
                // invoice is passed by ref, so the helper can replace the caller's HTML string;
                // only the file name of the returned path is used below.
                string filename=ConvertHtmlContentToPdf(ref invoice, "Invoice");
                /*Attachment*/
                FileAttachments attach = new FileAttachments();
                // The attachment is described by the base directory plus a PDFs subfolder and the
                // returned file's name alone, so any folder in the returned path is dropped.
                attach.FilePath = AppDomain.CurrentDomain.BaseDirectory + "PDFs"+ '\\';
                attach.FileName = Path.GetFileName(filename);

                dictionary.Add("Name", name);
                dictionary.Add("PropertyAddress", property);
                // PaymentLink is the webUrl app setting, then /Payement.aspx?w= and the raw work
                // order id. A missing webUrl key returns null from AppSettings, so ToString throws
                // a NullReferenceException.
                dictionary.Add("PaymentLink", ConfigurationManager.AppSettings["webUrl"].ToString() + "/Payement.aspx?w="+ workorderId);
                emails.Parameters = dictionary;
                emails.AttachmentsObj = new List<FileAttachments>();
                emails.AttachmentsObj.Add(attach);
                emails.IsAttachment = true;
                EmailService emailService = new EmailService();
                // Only SqlException is caught below; failures from PDF conversion, configuration
                // or sending reach the caller unchanged.
                emailService.SendEmail(emails);
                response.RData = "Invoice sent successfully";
                response.RCode = "1";               
            }
            catch (SqlException ex)
            {
                responseCtx.OutgoingResponse.StatusCode = InvalidInputStatusCode;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon.Close();
            }

            return response;
        }
        public CustomResponse<string> SaveInvoiceAdditionalItems(InvoiceAdditionalItems invoiceAdditionalItemsObj)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                // Every input is sent as DbType.String, so prices and IDs travel as text and
                // ProductIds travels as a single value.
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@clientId", Value = invoiceAdditionalItemsObj.ClientId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@workorderId", Value = invoiceAdditionalItemsObj.WorkOrderId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@additionalItemsPrice", Value = invoiceAdditionalItemsObj.AdditionalItemsPrice, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@agentId", Value = invoiceAdditionalItemsObj.AgentId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@userId", Value = invoiceAdditionalItemsObj.UserId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@packageId", Value = invoiceAdditionalItemsObj.PackageId, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@productIds", Value = invoiceAdditionalItemsObj.ProductIds, DbType = DbType.String });
                // Output parameters: @returnMessage takes up to 500 characters and @statusCode an
                // int. Both are read only after ExecuteNonQuery returns.
                sqlCmd.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                sqlCmd.Parameters["@returnMessage"].Direction = ParameterDirection.Output;
                sqlCmd.Parameters.Add("@statusCode", System.Data.SqlDbType.Int, 50);
                sqlCmd.Parameters["@statusCode"].Direction = ParameterDirection.Output;
                sqlCmd.CommandText = "Proc_Grid_WorkOrder_InvoiceAdditionalItems_Add";
                sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                sqlCmd.ExecuteNonQuery();
                // The finally block closes the connection again. The output values stay on the
                // parameter objects after the connection closes.
                sqlCon.Close();

                // A NULL @statusCode becomes an empty string and fails Convert.ToInt32. The
                // FormatException is caught below and wrapped.
                response.Status = Convert.ToInt32(sqlCmd.Parameters["@statusCode"].Value.ToString());
                response.RCode = sqlCmd.Parameters["@returnMessage"].Value.ToString();
            }
            catch (CustomApplicationException ex)
            {
                // Both handlers build the same wrapper, so an incoming CustomApplicationException
                // is wrapped a second time rather than passed through.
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
                    // The condition reduces to State not being Closed, since Open and Broken are
                    // both not Closed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Finds customers for invoicing by search tag, region and property, and maps the first
        /// result table into CustomerDTOs. Every column is read through ToString, so NULLs arrive
        /// as empty strings. RData and RCode "1" are set only when at least one row is returned.
        /// </summary>
        public CustomResponse<List<CustomerDTO>> InvoiceSearchCustomer(InvoiceSearchCriteria invoiceSearchCriteriaObj)
        {
            CustomResponse<List<CustomerDTO>> response = new CustomResponse<List<CustomerDTO>>();
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.CommandText = "Proc_Grid_Invoice_SearchCustomers";
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@searchTag", Value = invoiceSearchCriteriaObj.SearchTag, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@regionId", Value = invoiceSearchCriteriaObj.RegionId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@propertyId", Value = invoiceSearchCriteriaObj.PropertyId, DbType = DbType.String });
            DataSet dataSet = new DataSet();
            try
            {
                sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                var sda = new SqlDataAdapter(sqlCmd);
                sda.Fill(dataSet);
                if (dataSet != null & dataSet.Tables.Count > 0)
                {
                    var dt = dataSet.Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        List<CustomerDTO> customers = new List<CustomerDTO>();
                        foreach (DataRow item in dt.Rows)
                        {
                            var customer = new CustomerDTO();
                            customer.UserID = item["UserID"].ToString();
                            customer.FirstName = item["FirstName"].ToString();
                            customer.LastName = item["LastName"].ToString();
                            customer.DisplayName = item["DisplayName"].ToString();
                            customer.EmailID = item["EmailID"].ToString();
                            customer.UserPhoto = item["UserPhoto"].ToString();
                            customer.PhoneNumber = item["PhoneNumber"].ToString();
                            customer.AgentId = item["AgentId"].ToString();
                            customers.Add(customer);
                        }
                        response.RData = customers;
                        response.RCode = "1";
                    }
                }
            }
            catch (SqlException ex)
            {
                responseCtx.OutgoingResponse.StatusCode = InvalidInputStatusCode;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon.Close();
            }

            return response;
        }

        /// <summary>
        /// Finds work orders by search tag, region and customer, and maps each row to a
        /// WorkOrderBasicInfo holding agent, name, id, identity, status and price as strings.
        /// Filling a DataTable directly keeps only the first result set. With no rows, RData stays
        /// null and RCode stays unset.
        /// </summary>
        public CustomResponse<List<WorkOrderBasicInfo>> InvoiceSearchProperty(InvoiceSearchCriteria invoiceSearchCriteriaObj)
        {
            CustomResponse<List<WorkOrderBasicInfo>> response = new CustomResponse<List<WorkOrderBasicInfo>>();
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.CommandText = "Proc_Grid_Invoice_SearchProperty";
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@searchTag", Value = invoiceSearchCriteriaObj.SearchTag, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@regionId", Value = invoiceSearchCriteriaObj.RegionId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@customerId", Value = invoiceSearchCriteriaObj.CustomerId, DbType = DbType.String });
            DataTable dtable = new DataTable();
            try
            {
                sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                var sda = new SqlDataAdapter(sqlCmd);
                sda.Fill(dtable);
                // The finally block closes sqlCon after a successful query and after a failure,
                // so later callers can Open it again.
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    List<WorkOrderBasicInfo> properties = new List<WorkOrderBasicInfo>();

                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        WorkOrderBasicInfo property = new WorkOrderBasicInfo();
                        property.AgentId = dtable.Rows[i]["AgentId"].ToString();
                        property.WorkOrderName = dtable.Rows[i]["WorkOrderName"].ToString();
                        property.WorkOrderId = dtable.Rows[i]["WorkOrderId"].ToString();
                        property.WorkOrderIdentity = dtable.Rows[i]["WorkOrderIdentity"].ToString();
                        // Convert.ToString gives the same empty string as ToString when the status
                        // is DBNull.
                        property.WorkOrderStatus = Convert.ToString(dtable.Rows[i]["WorkOrderStatus"]);
                        property.WorkOrderPrice = dtable.Rows[i]["WorkOrderPrice"].ToString();
                        properties.Add(property);
                    }
                    response.RData = properties;
                    response.RCode = "1";
                }
            }
            catch (SqlException ex)
            {
                responseCtx.OutgoingResponse.StatusCode = InvalidInputStatusCode;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon.Close();
            }

            return response;
        }

        /// <summary>
        /// Returns an artist firm's areas, optionally narrowed by a LIKE pattern and an artist,
        /// through commonUtilityDal.FetchData rather than by opening sqlCon here. On success RData
        /// is set to the list after the try block, so no matching rows gives an empty list, not
        /// null. Any failure is rethrown as a GenericException.
        /// </summary>
        public CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirmWithoutToken(string artistFirmID,
        string searchText, string artistId)
        {
            CustomResponse<List<AreaDTO>> response = new CustomResponse<List<AreaDTO>>();
            DataSet ds = new DataSet();
            var list = new List<AreaDTO>();
            try
            {
                string storedProcedureName = "Proc_Grid_Area_FetchAreaByArtistFirm";

                var sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistFirmID", Value = artistFirmID, DbType = DbType.String });
                // An empty value and the literal text "null" both leave out the searchText
                // parameter. Otherwise the text is wrapped in percent signs, so salescomm becomes
                // %salescomm%.
                if (!String.IsNullOrEmpty(searchText) && searchText != "null")
                {
                    searchText = "%" + searchText + "%";
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "searchText", Value = searchText, DbType = DbType.String });
                }
                // The same three forms mark artistId as absent, but the parameter is still added,
                // with a null Value.
                if (artistId == null || artistId == "null" || artistId == "")
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistId", Value = null, DbType = DbType.String });
                }
                else
                {
                    sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "artistId", Value = artistId, DbType = DbType.String });
                }
                // Only the DataSet carried in RData is used; its first table holds the areas.
                ds = commonUtilityDal.FetchData(storedProcedureName, sqlCmd, false, false).RData;
                if (ds.Tables.Count > 0)
                {
                    DataTable dtArea = ds.Tables[0];
                    for (int i = 0; i < dtArea.Rows.Count; i++)
                    {
                        var areaArtist = new AreaDTO();
                        var row = dtArea.Rows[i];
                        areaArtist.AreaId = Convert.ToString(row["AreaID"]);
                        areaArtist.AreaName = Convert.ToString(row["AreaName"]);
                        areaArtist.SearchText = Convert.ToString(row["SearchText"]);
                        // Convert.ToBoolean rejects DBNull, so IsHomeLocation must be non-NULL in
                        // every row. The InvalidCastException is otherwise caught below and
                        // wrapped as a GenericException.
                        areaArtist.IsHomeLocation = Convert.ToBoolean(row["IsHomeLocation"]);
                        areaArtist.AreaZipCode = Convert.ToString(row["ZipCode"]);
                        // searchText already carries its percent signs, so the comparisons include
                        // them. Only the two commission keywords read Compensation and
                        // IsPercentage, and the rows for those searches must contain both columns.
                        // Every other search leaves the two fields at their defaults.
                        if (!String.IsNullOrEmpty(searchText))
                        {
                            if (searchText.Equals("%salescomm%"))
                            {
                                areaArtist.Compensation = Convert.ToString(row["Compensation"]);
                                areaArtist.IsPercentage = Convert.ToBoolean(row["IsPercentage"]);
                            }
                            else if (searchText.Equals("%artistsalescomm%"))//fetch artist Pay structure based on artist Id for a firm
                            {
                                areaArtist.Compensation = Convert.ToString(row["Compensation"]);
                                areaArtist.IsPercentage = Convert.ToBoolean(row["IsPercentage"]);
                            }
                        }

                        list.Add(areaArtist);

                    }
                }


            }
            catch (CustomApplicationException customApplicationException)
            {
                throw new CustomApplicationException("GenericException", customApplicationException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // When sqlCon is in any state other than Closed it is closed and also disposed
                    // here, not only closed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            response.RData = list;
            return response;
        }

        /// <summary>
        /// Loads the online package catalogue in one call: the first result table becomes
        /// AreaPackageList and the second, if present, becomes AreaAdOnList. Both lists are created
        /// before mapping, so missing tables or rows give empty lists rather than null. Message is
        /// set to an empty string on every normal return. Only a SqlException from the query is
        /// wrapped, and no response status is set; mapping runs after the connection is closed.
        /// </summary>
        public OnlinePackageProductDTO FetchOnlinePackagesAndProducts()
        {
            OnlinePackageProductDTO onlinePackageProductDTO = new OnlinePackageProductDTO();
            SqlCommand sCommand = new SqlCommand();
            sCommand.CommandType = CommandType.StoredProcedure;
            sCommand.CommandText = "Proc_Grid_FetchOnlinePackageProducts";

            DataSet dataSet = new DataSet();
            try
            {
                sqlCon.Open();
                sCommand.Connection = sqlCon;
                var sda = new SqlDataAdapter(sCommand);
                sda.Fill(dataSet);
            }
            catch (SqlException ex)
            {
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                sqlCon.Close();
            }

            onlinePackageProductDTO.AreaPackageList = new List<AreaPackageDTO>();
            onlinePackageProductDTO.AreaAdOnList = new List<AreaAdOnDTO>();

            if ((dataSet != null) & (dataSet.Tables.Count > 0))
            {
                DataTable dt = dataSet.Tables[0];
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        AreaPackageDTO AreaPackageDTO = new AreaPackageDTO();
                        AreaPackageDTO.PackageID = dt.Rows[i]["PackageID"].ToString();
                        AreaPackageDTO.PackageName = dt.Rows[i]["PackageName"].ToString();
                        AreaPackageDTO.Price = dt.Rows[i]["PackagePrice"].ToString();
                        AreaPackageDTO.PackageTime = dt.Rows[i]["PackageTime"].ToString();
                        AreaPackageDTO.PackageDescription = dt.Rows[i]["PackageDescription"].ToString();
                        // A NULL or empty IsPercentage defaults to true, since
                        // Convert.ToBoolean(1) is true. Otherwise the text must read True or
                        // False, as a bit column's ToString gives; for example, False yields
                        // false.
                        if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["IsPercentage"])))
                        {
                            AreaPackageDTO.IsPercentage = Convert.ToBoolean(1);
                        }
                        else
                        {
                            AreaPackageDTO.IsPercentage = Convert.ToBoolean(Convert.ToString(dt.Rows[i]["IsPercentage"]));
                        }
                        onlinePackageProductDTO.AreaPackageList.Add(AreaPackageDTO);
                    }
                }

                // The add-on table is optional; without a second result set AreaAdOnList stays
                // empty.
                if (dataSet.Tables.Count > 1)
                {
                    DataTable dt2 = dataSet.Tables[1];
                    if ((dt2 != null) && (dt2.Rows.Count > 0))
                    {
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            AreaAdOnDTO areaAdOnDTO = new AreaAdOnDTO();
                            areaAdOnDTO.ProductName = dt2.Rows[i]["ProductName"].ToString();
                            // An add-on's Price comes from its DefaultPrice column.
                            areaAdOnDTO.Price = dt2.Rows[i]["DefaultPrice"].ToString();
                            areaAdOnDTO.ProductID = dt2.Rows[i]["ProductID"].ToString();
                            areaAdOnDTO.ProductTime = dt2.Rows[i]["ProductTime"].ToString();
                            onlinePackageProductDTO.AreaAdOnList.Add(areaAdOnDTO);
                        }
                    }
                }
            }
            onlinePackageProductDTO.Message = "";

            return onlinePackageProductDTO;
        }

        /// <summary>
        /// Builds package data for a user under a brokerage and an artist firm from up to three
        /// result sets. These are area-priced packages with their products, extra packages appended
        /// to the same list with fewer fields, and the package types. AreaPackageList is created
        /// only when at least one table comes back, PackagesTypes only when the third table has
        /// rows, and Message is set to an empty string.
        /// </summary>
        public AreaPackageListDTO FetchPreferredPackages(string userID,string brokerageID, string artistFirmID)
        {
                AreaPackageListDTO response = new AreaPackageListDTO();
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.CommandText = "Proc_Grid_Brokerage_FetchPreferredPackages";
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@brokerageFirmId", Value = brokerageID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@artistfirmId", Value = artistFirmID, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter() { ParameterName = "@userID", Value = userID, DbType = DbType.String });
                DataSet dataSet = new DataSet();
                // Only SqlException is wrapped. Any other failure propagates unwrapped, and the
                // finally block closes sqlCon.
                try
                {
                    sqlCon.Open();
                    sqlCmd.Connection = sqlCon;
                    var sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(dataSet);
                }
                catch (SqlException ex)
                {
                    throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
                }
                finally
                {
                    sqlCon.Close();
                }

                // All mapping below runs after the connection is closed and outside the try block,
                // so errors here, such as malformed productDetails XML, reach the caller
                // unwrapped.
                if ((dataSet != null) & (dataSet.Tables.Count > 0))
                {
                    response.AreaPackageList = new List<AreaPackageDTO>();
                    DataTable dt = dataSet.Tables[0];
                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        // Count is the first table's row count plus one, so 3 rows give 4. Rows
                        // appended from the second table do not change it.
                        response.Count = dt.Rows.Count+1;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            AreaPackageDTO areaPackageDTO = new AreaPackageDTO();
                            areaPackageDTO.AreaPackageID = dt.Rows[i]["AreaPackageID"].ToString();
                            areaPackageDTO.AreaID = dt.Rows[i]["AreaID"].ToString();
                            areaPackageDTO.PackageID = dt.Rows[i]["PackageID"].ToString();
                            // The display name joins package and area, so Basic and North give
                            // Basic - North.
                            areaPackageDTO.PackageName = dt.Rows[i]["PackageName"].ToString()+" - " + dt.Rows[i]["AreaName"].ToString();
                            areaPackageDTO.Price = dt.Rows[i]["AreaPackagePrice"].ToString();
                            areaPackageDTO.PackageTime = dt.Rows[i]["PackageTime"].ToString();
                            areaPackageDTO.PackageDescription = dt.Rows[i]["PackageDescription"].ToString();
                            areaPackageDTO.Compensation = Convert.ToString(dt.Rows[i]["Compensation"]);
                            // IsDefaultOnline and OfferTypeID are converted from the raw object,
                            // so a NULL in either raises an InvalidCastException.
                            areaPackageDTO.IsDefaultOnline = Convert.ToBoolean(dt.Rows[i]["IsDefaultOnline"]);
                            areaPackageDTO.OfferTypeID = Convert.ToInt32(dt.Rows[i]["OfferTypeID"]);
                            if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["IsPercentage"])))
                            {
                                areaPackageDTO.IsPercentage = Convert.ToBoolean(1);
                            }
                            else
                            {
                                areaPackageDTO.IsPercentage = Convert.ToBoolean(Convert.ToString(dt.Rows[i]["IsPercentage"]));
                            }
                            areaPackageDTO.PackagetypeID = dt.Rows[i]["PackageTypeID"].ToString();
                            areaPackageDTO.PackageProductList = new List<PackageProducts>();
                            // productDetails holds XML with Product elements under a root element.
                            // An empty value leaves PackageProductList empty but not null.
                            if (dt.Rows[i]["productDetails"].ToString() != "")
                            {
                                XmlDocument doc = new XmlDocument();
                                // A null XmlResolver stops LoadXml from resolving external
                                // entities or DTDs.
                                doc.XmlResolver = null;
                                doc.LoadXml(dt.Rows[i]["productDetails"].ToString());
                                foreach (XmlNode node in doc.SelectNodes("root/Product"))
                                {
                                    PackageProducts ppp = new PackageProducts();
                                    // Every Product element must carry all five attributes. A
                                    // missing one returns a null attribute, and reading its Value
                                    // throws a NullReferenceException. productTypeId fills
                                    // ProductType.
                                    ppp.ProductId = node.Attributes["productId"].Value;
                                    ppp.ProductName = node.Attributes["productName"].Value;
                                    ppp.ProductPrice = node.Attributes["productPrice"].Value;
                                    ppp.ProductQuantity = node.Attributes["productQuantity"].Value;
                                    ppp.ProductType = node.Attributes["productTypeId"].Value;
                                    areaPackageDTO.PackageProductList.Add(ppp);
                                }
                            }
                            // A DataRow indexer returns DBNull for SQL NULL, never null, so this
                            // check compares against DBNull. A NULL IsDefault defaults to false.
                            if (dt.Rows[i]["IsDefault"]!=DBNull.Value)
                            {
                                areaPackageDTO.IsDefault = Convert.ToBoolean(dt.Rows[i]["IsDefault"].ToString());
                            }
                            else
                            {
                                areaPackageDTO.IsDefault = false;
                            }
                            response.AreaPackageList.Add(areaPackageDTO);
                        }
                    }
                    // Rows of the second table become extra entries with only ID, name, IsDefault
                    // and type set, added after all first-table entries. IsDefault is parsed from
                    // text with no DBNull check here, so it must be non-NULL.
                    if (dataSet.Tables.Count > 1)
                    {
                        DataTable dt2 = dataSet.Tables[1];
                        if ((dt2 != null) && (dt2.Rows.Count > 0))
                        {
                            foreach (DataRow item in dt2.Rows)
                            {
                                AreaPackageDTO areaPackageDTO = new AreaPackageDTO();
                                areaPackageDTO.PackageID = item["PackageID"].ToString();
                                areaPackageDTO.PackageName = item["PackageName"].ToString();
                                areaPackageDTO.IsDefault = Convert.ToBoolean(item["IsDefault"].ToString());
                                areaPackageDTO.PackagetypeID = item["PackageTypeID"].ToString();
                                response.AreaPackageList.Add(areaPackageDTO);
                            }
                        }
                    }
                    if (dataSet.Tables.Count > 2)
                    {
                        DataTable packageTypes = dataSet.Tables[2];
                        if ((packageTypes != null) && (packageTypes.Rows.Count > 0))
                        {
                            List<PackageTypes> typeList = new List<PackageTypes>();
                            foreach (DataRow item in packageTypes.Rows)
                            {
                                PackageTypes types = new PackageTypes();
                                // PackageTypeID is read as a 16-bit integer here, while
                                // FetchAllPackageType reads it with Convert.ToInt32.
                                types.PackageTypeID = Convert.ToInt16(item["PackageTypeID"]);
                                types.PackageTypeName = item["PackageTypeName"].ToString();
                                typeList.Add(types);
                            }

                            response.PackagesTypes = typeList;
                        }
                    }
                }
                response.Message = "";
            
            return response;
        }

        /// <summary>
        /// Searches brokerage firms by text and firm id through commonUtilityDal.FetchData and
        /// returns them ordered by firm name. Data stays null when no table or no rows come back.
        /// Only a SqlException is translated, with the invalid-input status and logging.
        /// </summary>
        public WorkOrderResponse<List<BrokerageDTO>> SearchBrokerageFirmWithoutToken(string searchText, string firmId)
        {
            WorkOrderResponse<List<BrokerageDTO>> workOrderResponse = new WorkOrderResponse<List<BrokerageDTO>>();

            SqlCommand sCmd = new SqlCommand();
            sCmd.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers each parameter's SQL type from the runtime value passed in.
            sCmd.Parameters.AddWithValue("@searchTag", searchText);
            sCmd.Parameters.AddWithValue("@firmId", firmId);

            DataTable dt = new DataTable();
            try
            {
                var commonResponseDs = commonUtilityDal.FetchData("Proc_Grid_SearchBrokerageFirm", sCmd, false, false);
                var ds = commonResponseDs.RData;
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
            }
            catch (SqlException ex)
            {
                responseCtx.OutgoingResponse.StatusCode = InvalidInputStatusCode;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                List<BrokerageDTO> brokerages = new List<BrokerageDTO>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BrokerageDTO brokerageDto = new BrokerageDTO();
                    brokerageDto.BrokerageFirmId = dt.Rows[i]["BrokerageFirmId"].ToString();
                    brokerageDto.BrokerageFirmName = dt.Rows[i]["BrokerageFirmName"].ToString();
                    brokerageDto.BrokerageWebsite = dt.Rows[i]["BrokerageWebsite"].ToString();
                    brokerageDto.BrokerageEmailId = dt.Rows[i]["BrokerageEmailId"].ToString();
                    brokerageDto.BrokerageContactNumber = dt.Rows[i]["BrokerageContactNumber"].ToString();
                    // The BrokerageLogo column fills the AgentBrokerageLogo property.
                    brokerageDto.AgentBrokerageLogo = dt.Rows[i]["BrokerageLogo"].ToString();
                    brokerages.Add(brokerageDto);
                }
                // OrderBy uses the default string comparer and is stable, so firms with equal
                // names keep their result order.
                workOrderResponse.Data = brokerages.OrderBy(x => x.BrokerageFirmName).ToList();
            }
            return workOrderResponse;
        }
        
        /// <summary>
        /// Sends reminder emails for work schedules falling within a chosen window, then records
        /// which ones were mailed. timebefore picks the window: 90Min selects the 90-minute
        /// procedure, 48Hr the 48-hour one, and any other value, null included, the 24-hour one.
        /// The matching timespan text goes to the email helpers. Errors are not thrown; the message
        /// goes into RData with Status 0.
        /// </summary>
        public CustomResponse<string> SendWorkOrderRemainderEmail(string timebefore)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            var dt = new DataTable();
            var dtUpdate = new DataTable();
            // dtUpdate collects WorkOrderID, ArtistID and StartDate for each schedule whose agent
            // and artist emails both succeed. StartDate is added without a type, which makes it a
            // string column, so the row value is stored as text.
            dtUpdate.Columns.Add("WorkOrderID", typeof(string));
            dtUpdate.Columns.Add("ArtistID", typeof(string));
            dtUpdate.Columns.Add("StartDate");
            try
            {
                SqlCommand sqlCommand;
                string timespan = "24 hours";
                if (timebefore == "90Min")
                {
                    // The command is bound to sqlCon without opening it; SqlDataAdapter.Fill opens
                    // a closed connection itself and closes it again afterwards.
                    sqlCommand = new SqlCommand("Proc_Grid_FetchWorkSchedulesBefore90Minutes", sqlCon) { CommandType = CommandType.StoredProcedure };
                    timespan = "90 minutes";
                }
                else if (timebefore=="48Hr")
                {
                    timespan = "48 hours";
                    sqlCommand = new SqlCommand("Proc_Grid_FetchWorkSchedulesBefore48Hours", sqlCon) { CommandType = CommandType.StoredProcedure };
                }
                else
                {
                    sqlCommand = new SqlCommand("Proc_Grid_FetchWorkSchedulesBefore24Hours", sqlCon) { CommandType = CommandType.StoredProcedure };
                }              
                var sqlDataAdapter = new SqlDataAdapter(sqlCommand);
                sqlDataAdapter.Fill(dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var row = dt.Rows[i];
                        // Both helpers run for every row before either result is checked, so a
                        // failed agent email does not stop the artist email.
                        bool isAgentEmailsend = SendEmailToAgent(row, timespan);
                        bool isArtistEmailsend = SendEmailToArtist(row, timespan);
                        // to send mails to confirmation support team
                        if(timespan=="48 hours")
                        {
                            // The support email's result has no effect on whether the row is
                            // recorded as sent.
                            SendEmailToConfrimationSupport(row, timespan);
                        }
                       
                        // For example, agent true and artist false leave the row out of dtUpdate,
                        // so that schedule is not passed on as mailed.
                        if (isAgentEmailsend && isArtistEmailsend)
                        {
                            dtUpdate.Rows.Add(Convert.ToString(row["WorkOrderID"]), Convert.ToString(row["ArtistID"]), row["StartDate"]);
                        }
                    }
                    // The update runs once after the loop with every collected row; if rows were
                    // fetched but none fully mailed, it receives an empty table. When the
                    // procedure returns no rows, nothing is updated and RData and Status keep
                    // their defaults.
                    UpdateWorkOrderScheduleMailSent(dtUpdate, timebefore);
                    response.RData = "Success";
                    response.Status = 1;
                }
            }
            catch (Exception ex)
            {
                // On any failure, the rows collected before the error are still passed to
                // UpdateWorkOrderScheduleMailSent. An exception thrown by that call inside the
                // handler is not caught and leaves the method.
                UpdateWorkOrderScheduleMailSent(dtUpdate, timebefore);
                response.RData = ex.Message;
                response.Status = 0;
            }
            return response;
        }
    }

}
