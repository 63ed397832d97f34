/*
 * Reads and writes product, package, user, artist, customer, brokerage and work-order records by
 * calling SQL Server stored procedures through helpers of the partial class
 * Grid_APIDataAccessLayer. Each method gets a command from ProcCommand and binds its inputs as
 * parameters. Reads then go through FetchProc or commonUtilityDal.FetchData, and the rows of the
 * first table are mapped into DTOs. Writes go through ExecuteUpdateProcedure, whose
 * CustomResponse<string> is returned whole or cut down to its RCode. Methods with a try block pass
 * every exception through GenericException, while those without one let exceptions from the
 * helpers reach the caller as raised. Results come in two shapes: CustomResponse with Status,
 * RCode and RData, and WorkOrderResponse with Message and Data, and ToWorkOrderResponse turns the
 * first into the second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Grid_API.DTO;
using Brarolio.Service_DTO;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Products and packages

        public AreaAdOnDTOListDTO FetchProductAdOnsPerArea(string areaID)
        {
            // The list is created before the try, so when the procedure returns no rows the caller
            // gets an empty AreaAdOnList rather than a null one.
            AreaAdOnDTOListDTO result = new AreaAdOnDTOListDTO();
            result.AreaAdOnList = new List<AreaAdOnDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // areaID is bound as given, with no check for null or empty text; DbType.String
                // sends it as nvarchar.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "areaID", Value = areaID, DbType = DbType.String });
                // Only the first result table is read, and each row becomes one AreaAdOnDTO in the
                // order the procedure returns them.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_Area_FetchProductAdOns", sqlCmd)).Rows)
                {
                    AreaAdOnDTO areaAdOn = new AreaAdOnDTO();
                    // Convert.ToString turns a DBNull column into an empty string, so absent
                    // values arrive as "" and not null. A column name the procedure does not
                    // return throws ArgumentException, which the catch hands to GenericException.
                    areaAdOn.ProductID = Convert.ToString(row["ProductID"]);
                    areaAdOn.ProductName = Convert.ToString(row["ProductName"]);
                    // Price and ProductTime stay text exactly as Convert.ToString formats the
                    // column values; nothing is parsed as a number here.
                    areaAdOn.Price = Convert.ToString(row["Price"]);
                    areaAdOn.ProductTime = Convert.ToString(row["ProductTime"]);
                    result.AreaAdOnList.Add(areaAdOn);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a mapping error part way through the rows, leaves through
                // GenericException, so a partly filled list is never returned.
                throw GenericException(ex);
            }
            return result;
        }

        /// <summary>
        /// Reads one product (table 0) and the areas it is offered in (table 1). RData stays null
        /// when the product is not found.
        /// </summary>
        public CustomResponse<ProductDTO> FetchProductByID(string productID)
        {
            CustomResponse<ProductDTO> response = new CustomResponse<ProductDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productID", Value = productID, DbType = DbType.String });
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_Product_FetchByID", sqlCmd);
                DataSet dataset = result.RData;
                // Both tests are needed: a procedure that returns no result set gives Tables.Count
                // 0, and reading Tables[0] then would throw.
                if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                {
                    // Only the first product row is used; any further rows in table 0 are ignored.
                    ProductDTO product = ProductFromRow(dataset.Tables[0].Rows[0]);
                    // The area list is built only when a second table exists. With one table, Area
                    // keeps whatever ProductDTO gives it by default, while an empty second table
                    // yields an empty list. Example: two tables, the second holding 3 rows, gives
                    // Area.Count 3.
                    if (dataset.Tables.Count > 1)
                    {
                        product.Area = new List<AreaDTO>();
                        foreach (DataRow areaRow in dataset.Tables[1].Rows)
                        {
                            AreaDTO area = new AreaDTO();
                            area.AreaId = Convert.ToString(areaRow["AreaID"]);
                            area.AreaName = Convert.ToString(areaRow["AreaName"]);
                            product.Area.Add(area);
                        }
                    }
                    response.RData = product;
                }
                // Status and RCode are copied whether or not a product row was found, so a lookup
                // with no match can still carry the procedure's own status.
                response.Status = result.Status;
                response.RCode = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // A product row of the product procedures.
        private static ProductDTO ProductFromRow(DataRow row)
        {
            // Every field is copied as text except IsPackage, so a DBNull column becomes an empty
            // string. IsPackage goes through Convert.ToBoolean, which throws on DBNull, so the
            // procedure has to return a non-null value for it.
            ProductDTO product = new ProductDTO();
            product.ProductID = Convert.ToString(row["ProductID"]);
            product.ProductName = Convert.ToString(row["ProductName"]);
            product.ProductDescription = Convert.ToString(row["ProductDescription"]);
            product.ProductPrice = Convert.ToString(row["ProductPrice"]);
            product.ProductTime = Convert.ToString(row["ProductTime"]);
            product.ProductTypeID = Convert.ToString(row["ProductTypeID"]);
            product.ProductQuantity = Convert.ToString(row["ProductQuantity"]);
            product.Experience = Convert.ToString(row["Experience"]);
            product.ArtistFirmID = Convert.ToString(row["ArtistFirmID"]);
            product.ClientID = Convert.ToString(row["ClientID"]);
            product.IsPackage = Convert.ToBoolean(row["IsPackage"]);
            return product;
        }

        /// <summary>
        /// Saves a product's own fields; its areas are linked afterwards by AssociateProductToArea.
        /// </summary>
        public string UpdateProduct(ProductDTO product)
        {
            // All twelve values are bound from the DTO as they stand, nulls included. Only
            // isPackage is typed Boolean; price, time, quantity and the ids all go as strings.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productID", Value = product.ProductID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productName", Value = product.ProductName, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productDescription", Value = product.ProductDescription, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productPrice", Value = product.ProductPrice, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productTime", Value = product.ProductTime, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productTypeID", Value = product.ProductTypeID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productQuantity", Value = product.ProductQuantity, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "experience", Value = product.Experience, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isPackage", Value = product.IsPackage, DbType = DbType.Boolean });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = product.ArtistFirmID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = product.ClientID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "modifiedBy", Value = product.ModifiedBy, DbType = DbType.String });
            // Only RCode is returned and the Status of the procedure response is dropped, so
            // callers can tell the outcome only from the code. No try block wraps this call, so
            // its exceptions reach the caller unchanged.
            return ExecuteUpdateProcedure("Proc_Grid_Product_UpdateRecord", sqlCmd).RCode;
        }

        /// <summary>
        /// Saves a package's own fields. The service links products and areas afterwards when
        /// the procedure answers "Package updated successfully".
        /// </summary>
        public string UpdatePackage(PackageDTO package)
        {
            // Eight string parameters are sent. Unlike UpdateProduct, no product type, quantity,
            // experience or package flag is bound.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packageID", Value = package.PackageID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packageName", Value = package.PackageName, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packageDescription", Value = package.PackageDescription, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packagePrice", Value = package.PackagePrice, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packageTime", Value = package.PackageTime, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = package.ArtistFirmID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = package.ClientID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "modifiedBy", Value = package.ModifiedBy, DbType = DbType.String });
            // As in UpdateProduct, only RCode comes back and Status is discarded.
            return ExecuteUpdateProcedure("Proc_Grid_Package_UpdateRecord", sqlCmd).RCode;
        }

        public WorkOrderResponse<List<PackageDTO>> SearchWorkOrderPackages(string searchText)
        {
            // Data is created before the try, so a search with no hits returns an empty list and
            // never null.
            WorkOrderResponse<List<PackageDTO>> response = new WorkOrderResponse<List<PackageDTO>>();
            response.Data = new List<PackageDTO>();
            try
            {
                // SearchCommand binds the text as @searchTag, and only the first table's rows are
                // mapped.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_Package_Search", SearchCommand(searchText))).Rows)
                {
                    // Only five package fields are read. ArtistFirmID, ClientID and the other
                    // PackageDTO members keep their defaults in search results.
                    PackageDTO package = new PackageDTO();
                    package.PackageID = Convert.ToString(row["PackageID"]);
                    package.PackageName = Convert.ToString(row["PackageName"]);
                    package.PackageDescription = Convert.ToString(row["PackageDescription"]);
                    package.PackagePrice = Convert.ToString(row["PackagePrice"]);
                    package.PackageTime = Convert.ToString(row["PackageTime"]);
                    response.Data.Add(package);
                }
                // The message is a fixed string, set only after every row has mapped; it is not
                // the procedure's RCode.
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        #endregion

        #region Users, artists and customers

        public CustomResponse<GenericUserDTO> FetchUserById(string userId, string tokenId)
        {
            CustomResponse<GenericUserDTO> response = new CustomResponse<GenericUserDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Guid.Parse throws ArgumentNullException for null and FormatException for text
                // that is not a GUID, and the catch below passes either through GenericException.
                // The id goes as a uniqueidentifier, unlike the userID parameters elsewhere in
                // this file, which are bound as strings.
                sqlCmd.Parameters.AddWithValue("@userID", Guid.Parse(userId));
                // This read calls commonUtilityDal.FetchData directly with both flags false
                // instead of going through FetchProc.
                ResponseDTO<DataSet> result = commonUtilityDal.FetchData("Proc_BOS_User_FetchBasicInformation", sqlCmd, false, false);
                // RData is only touched when table 0 has a row; otherwise response.RData stays
                // null while Status and RCode are still copied below.
                if (result.RData.Tables.Count > 0 && result.RData.Tables[0].Rows.Count > 0)
                {
                    // Row mapping is delegated to the generic UserFromRow of the user-management
                    // data layer, instantiated for GenericUserDTO; only the first row is used.
                    response.RData = Brarolio.Service_DataAccessLayer.UserManagementDataAccessLayer.UserFromRow<GenericUserDTO>(result.RData.Tables[0].Rows[0]);
                }
                response.Status = result.Status;
                response.RCode = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<List<ArtistDTO>> FetchUsersReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string userTypes)
        {
            CustomResponse<List<ArtistDTO>> response = new CustomResponse<List<ArtistDTO>>();
            List<ArtistDTO> userList = new List<ArtistDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The paging values are sent as strings. searchObj must not be null, or the
                // NullReferenceException raised here goes out through GenericException.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = DbType.String });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "firmId", Value = firmId, DbType = DbType.String });
                // The three filters are optional. Null and empty strings both leave the parameter
                // out of the command entirely. Example: startDate "" and endDate set add only
                // endDate.
                if (!string.IsNullOrEmpty(startDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "startDate", Value = startDate, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "endDate", Value = endDate, DbType = DbType.String });
                }
                if (!string.IsNullOrEmpty(userTypes))
                {
                    sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userTypes", Value = userTypes, DbType = DbType.String });
                }
                ResponseDTO<DataSet> result = FetchProc("Proc_Grid_Reports_FetchUsers", sqlCmd);
                // With no result table, RData is still set below to the empty list, not null.
                if (result.RData.Tables.Count > 0)
                {
                    foreach (DataRow userRow in result.RData.Tables[0].Rows)
                    {
                        ArtistDTO user = new ArtistDTO();
                        user.UserID = Convert.ToString(userRow["UserID"]);
                        user.UserName = Convert.ToString(userRow["UserName"]);
                        user.FirstName = Convert.ToString(userRow["FirstName"]);
                        user.LastName = Convert.ToString(userRow["LastName"]);
                        user.DisplayName = Convert.ToString(userRow["DisplayName"]);
                        user.EmailID = Convert.ToString(userRow["EmailID"]);
                        user.UserPhoto = Convert.ToString(userRow["UserPhoto"]);
                        user.UserType = Convert.ToString(userRow["UserType"]);
                        // IsActive is read with Convert.ToBoolean, which throws on DBNull; every
                        // other column here tolerates DBNull as an empty string.
                        user.Isactive = Convert.ToBoolean(userRow["IsActive"]);
                        user.PhoneNumber = Convert.ToString(userRow["PhoneNumber"]);
                        // CreatedOn is kept as text. If the column is a date, its format follows
                        // the current culture that Convert.ToString uses.
                        user.CreatedOn = Convert.ToString(userRow["CreatedOn"]);
                        userList.Add(user);
                    }
                }
                response.RData = userList;
                response.Status = result.Status;
                response.RCode = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public CustomResponse<string> ManageUserUserTypes(UserDTO user)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = user.UserID, DbType = DbType.String });
            // UserType is sent under the plural name userTypes, and CreatedBy is sent as the
            // modifier. The whole CustomResponse is returned, Status included.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userTypes", Value = user.UserType, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "modifiedBy", Value = user.CreatedBy, DbType = DbType.String });
            return ExecuteUpdateProcedure("Proc_Grid_Users_ManageUserTypes", sqlCmd);
        }

        public WorkOrderResponse<List<ArtistDTO>> SearchArtists(string searchText)
        {
            WorkOrderResponse<List<ArtistDTO>> response = new WorkOrderResponse<List<ArtistDTO>>();
            response.Data = new List<ArtistDTO>();
            try
            {
                // This uses the same flow as the other searches: SearchCommand builds the command,
                // FirstTable supplies the rows, and each row maps to one DTO.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_Artist_Search", SearchCommand(searchText))).Rows)
                {
                    ArtistDTO artist = new ArtistDTO();
                    // ArtistID and UserID are both copied, so a caller holds the artist's own id
                    // and its user id separately.
                    artist.ArtistId = Convert.ToString(row["ArtistID"]);
                    artist.UserID = Convert.ToString(row["UserID"]);
                    artist.FirstName = Convert.ToString(row["FirstName"]);
                    artist.LastName = Convert.ToString(row["LastName"]);
                    artist.DisplayName = Convert.ToString(row["DisplayName"]);
                    artist.EmailID = Convert.ToString(row["EmailID"]);
                    artist.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    artist.UserPhoto = Convert.ToString(row["UserPhoto"]);
                    response.Data.Add(artist);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public WorkOrderResponse<List<CustomerDTO>> SearchCustomers(string searchText)
        {
            WorkOrderResponse<List<CustomerDTO>> response = new WorkOrderResponse<List<CustomerDTO>>();
            response.Data = new List<CustomerDTO>();
            try
            {
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_Customer_Search", SearchCommand(searchText))).Rows)
                {
                    CustomerDTO customer = new CustomerDTO();
                    // The customer's own id is read from AgentID into AgentId;
                    // MapCustomerSalesAssociate and UpdateCustomer take the same value as agentID.
                    customer.AgentId = Convert.ToString(row["AgentID"]);
                    customer.UserID = Convert.ToString(row["UserID"]);
                    customer.FirstName = Convert.ToString(row["FirstName"]);
                    customer.LastName = Convert.ToString(row["LastName"]);
                    customer.DisplayName = Convert.ToString(row["DisplayName"]);
                    customer.EmailID = Convert.ToString(row["EmailID"]);
                    customer.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    customer.UserPhoto = Convert.ToString(row["UserPhoto"]);
                    response.Data.Add(customer);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public WorkOrderResponse<List<SalesAssociateDTO>> SearchSalesAssociate(string searchText)
        {
            WorkOrderResponse<List<SalesAssociateDTO>> response = new WorkOrderResponse<List<SalesAssociateDTO>>();
            response.Data = new List<SalesAssociateDTO>();
            try
            {
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_SalesAssociate_Search", SearchCommand(searchText))).Rows)
                {
                    SalesAssociateDTO salesAssociate = new SalesAssociateDTO();
                    // SalesAssociateID is the associate's own id; it is the value
                    // MapCustomerSalesAssociate expects as saleID.
                    salesAssociate.SalesAssociateID = Convert.ToString(row["SalesAssociateID"]);
                    salesAssociate.UserID = Convert.ToString(row["UserID"]);
                    salesAssociate.FirstName = Convert.ToString(row["FirstName"]);
                    salesAssociate.LastName = Convert.ToString(row["LastName"]);
                    salesAssociate.DisplayName = Convert.ToString(row["DisplayName"]);
                    salesAssociate.EmailID = Convert.ToString(row["EmailID"]);
                    salesAssociate.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    salesAssociate.UserPhoto = Convert.ToString(row["UserPhoto"]);
                    response.Data.Add(salesAssociate);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Pages through the customers, each with the sales associate MapCustomerSalesAssociate
        /// linked it to.
        /// </summary>
        public WorkOrderResponse<List<CustomerSalesAssociateInfo>> FetchCustSaleInfo(SearchByQueryDTO customerSearchObj)
        {
            WorkOrderResponse<List<CustomerSalesAssociateInfo>> response = new WorkOrderResponse<List<CustomerSalesAssociateInfo>>();
            response.Data = new List<CustomerSalesAssociateInfo>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // All six search values go through AddWithValue, so their SQL types are inferred
                // from the .NET values, and a null property gives a parameter whose Value is null.
                sqlCmd.Parameters.AddWithValue("@clientId", customerSearchObj.ClientId);
                sqlCmd.Parameters.AddWithValue("@searchInput", customerSearchObj.SearchInput);
                sqlCmd.Parameters.AddWithValue("@searchType", customerSearchObj.SearchType);
                sqlCmd.Parameters.AddWithValue("@orderBy", customerSearchObj.OrderBy);
                sqlCmd.Parameters.AddWithValue("@pageNumber", customerSearchObj.PageNumber);
                sqlCmd.Parameters.AddWithValue("@pageSize", customerSearchObj.Pagesize);
                // Here the first flag passed to FetchData is true, unlike FetchUserById's call.
                ResponseDTO<DataSet> result = commonUtilityDal.FetchData("Proc_Grid_Customer_FetchSalesAssociateInfo", sqlCmd, true, false);
                // FirstTable accepts this FetchData result just as it accepts FetchProc's, so the
                // same first-table mapping applies.
                foreach (DataRow row in FirstTable(result).Rows)
                {
                    CustomerSalesAssociateInfo info = new CustomerSalesAssociateInfo();
                    info.AgentId = Convert.ToString(row["AgentID"]);
                    info.UserID = Convert.ToString(row["UserID"]);
                    info.DisplayName = Convert.ToString(row["DisplayName"]);
                    info.EmailID = Convert.ToString(row["EmailID"]);
                    info.PhoneNumber = Convert.ToString(row["PhoneNumber"]);
                    // A DBNull associate column becomes an empty SalesAssociateID or
                    // SalesAssociateName instead of failing the row.
                    info.SalesAssociateID = Convert.ToString(row["SalesAssociateID"]);
                    info.SalesAssociateName = Convert.ToString(row["SalesAssociateName"]);
                    response.Data.Add(info);
                }
                // Message carries the procedure's RCode here, not the fixed text the search
                // methods set.
                response.Message = result.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public WorkOrderResponse<string> MapCustomerSalesAssociate(string agentID, string saleID)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentID", Value = agentID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "salesAssociateID", Value = saleID, DbType = DbType.String });
            // agentID names the customer and saleID is sent as salesAssociateID.
            // ToWorkOrderResponse reshapes the result so that Message holds the RCode.
            return ToWorkOrderResponse(ExecuteUpdateProcedure("Proc_Grid_Customer_MapSalesAssociate", sqlCmd));
        }

        /// <summary>
        /// Updates the customer (agent) record; the user record and the address are saved by the
        /// caller.
        /// </summary>
        public WorkOrderResponse<CustomerDTO> UpdateCustomer(CustomerDTO agent)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "agentID", Value = agent.AgentId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = agent.UserID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = agent.ClientID, DbType = DbType.String });
            // brokerageFirmID is added only when a Brokerage is attached, so with none the command
            // has no such parameter at all. officeID below is always added, and is null when there
            // is no office.
            if (agent.Brokerage != null)
            {
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageFirmID", Value = agent.Brokerage.BrokerageFirmId, DbType = DbType.String });
            }
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userTitle", Value = agent.UserTitle, DbType = DbType.String });
            // The conditional avoids a NullReferenceException when BrokerageOffice is null.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "officeID", Value = agent.BrokerageOffice == null ? null : agent.BrokerageOffice.OfficeID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userWebsite", Value = agent.UserWebsite, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "alternateEmailAddress", Value = agent.AlternateEmailAddress, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "alternatePhoneNumber", Value = agent.AlternatePhoneNumber, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "editPreference", Value = agent.EditPreference, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isZillowPremierAgent", Value = agent.IsZillowPremierAgent, DbType = DbType.Boolean });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "tokenID", Value = agent.TokenID, DbType = DbType.String });
            // No try block wraps the call, so exceptions from ExecuteUpdateProcedure reach the
            // caller as raised.
            CustomResponse<string> result = ExecuteUpdateProcedure("Proc_Grid_Customer_UpdateRecord", sqlCmd);
            WorkOrderResponse<CustomerDTO> response = new WorkOrderResponse<CustomerDTO>();
            // Data echoes the input DTO unchanged; nothing the procedure returns is read back into
            // it.
            response.Data = agent;
            // Message is the RCode, and the Status of the result is not carried over.
            response.Message = result.RCode;
            return response;
        }

        /// <summary>
        /// Updates the artist record; the user record is saved by the caller and addresses by
        /// UpdateUserAddress.
        /// </summary>
        public WorkOrderResponse<ArtistDTO> UpdateArtistDetails(ArtistDTO artist)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artist.ArtistId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = artist.UserID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = artist.ArtistFirmID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistType", Value = artist.ArtistType, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "primaryContactNumber", Value = artist.PrimaryContactNumber, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "alternateContactNumber", Value = artist.AlternateContactNumber, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "description", Value = artist.Description, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "coverImageUrl", Value = artist.CoverImageURL, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "bioVideoUrl", Value = artist.BioVideoURL, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "minimumRate", Value = artist.MinRate, DbType = DbType.String });
            // IsStaffArtist is the only Boolean here; MinRate and both contact numbers go as
            // strings.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isStaffArtist", Value = artist.IsStaffArtist, DbType = DbType.Boolean });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "tokenID", Value = artist.TokenID, DbType = DbType.String });
            // AddArtistProfileGroups adds its parameters to this same command. It must stay before
            // the ExecuteUpdateProcedure call, or those values are not sent.
            AddArtistProfileGroups(sqlCmd, artist);
            CustomResponse<string> result = ExecuteUpdateProcedure("Proc_Grid_Artist_UpdateRecord", sqlCmd);
            WorkOrderResponse<ArtistDTO> response = new WorkOrderResponse<ArtistDTO>();
            // As in UpdateCustomer, Data is the DTO that was passed in, and only the RCode comes
            // from the procedure.
            response.Data = artist;
            response.Message = result.RCode;
            return response;
        }

        /// <summary>
        /// Saves either the artist's bio text (isBio) or the bio video URL.
        /// </summary>
        public WorkOrderResponse<string> UpdateArtistBioVideoOrText(string bioValue, string artistId, string userId, string tokenId, bool isBio)
        {
            SqlCommand sqlCmd = ProcCommand();
            // The parameter's name depends on isBio: true binds bioValue as description, false
            // binds it as bioVideoUrl, so exactly one of the two is sent. Example: isBio false
            // with a video link adds bioVideoUrl and no description.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = isBio ? "description" : "bioVideoUrl", Value = bioValue, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artistId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userId, DbType = DbType.String });
            // isBio is also sent as its own Boolean parameter next to the value it selected.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isBio", Value = isBio, DbType = DbType.Boolean });
            return ToWorkOrderResponse(ExecuteUpdateProcedure("Proc_Grid_Artist_UpdateBioVideoOrText", sqlCmd));
        }

        public WorkOrderResponse<string> UpdateArtistCoverImage(string coverImageUrl, string artistId, string clientId, string userId, string tokenId)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "coverImageUrl", Value = coverImageUrl, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artistId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = clientId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userId, DbType = DbType.String });
            // Four string parameters are bound. ToWorkOrderResponse puts the RCode in Message and
            // the status text in Data.
            return ToWorkOrderResponse(ExecuteUpdateProcedure("Proc_Grid_Artist_UpdateCoverImage", sqlCmd));
        }

        /// <summary>
        /// Removes one of the artist's areas and returns the areas left.
        /// </summary>
        public WorkOrderResponse<List<ArtistArea>> RemoveArtistArea(int artistRegionId, string artistId, string tokenID)
        {
            WorkOrderResponse<List<ArtistArea>> response = new WorkOrderResponse<List<ArtistArea>>();
            response.Data = new List<ArtistArea>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The area to remove is picked by its integer ArtistRegionID, bound as Int32;
                // artistID goes with it as a string.
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistRegionID", Value = artistRegionId, DbType = DbType.Int32 });
                sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artistId, DbType = DbType.String });
                // Although this call changes data, it runs through FetchProc, because the
                // procedure answers with rows that are mapped below.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_Artist_RemoveArea", sqlCmd)).Rows)
                {
                    ArtistArea area = new ArtistArea();
                    area.ArtistRegionID = Convert.ToInt32(row["ArtistRegionID"]);
                    area.ArtistId = Convert.ToString(row["ArtistID"]);
                    area.RegionID = Convert.ToString(row["RegionID"]);
                    area.LocationDetail = Convert.ToString(row["LocationDetail"]);
                    area.GeoCode = Convert.ToString(row["GeoCode"]);
                    area.Latitude = Convert.ToDouble(row["Latitude"]);
                    area.Longitude = Convert.ToDouble(row["Longitude"]);
                    area.City = Convert.ToString(row["City"]);
                    area.State = Convert.ToString(row["State"]);
                    area.Country = Convert.ToString(row["Country"]);
                    area.ZipCode = Convert.ToString(row["ZipCode"]);
                    area.SearchText = Convert.ToString(row["SearchText"]);
                    area.IsHomeLocation = Convert.ToBoolean(row["IsHomeLocation"]);
                    response.Data.Add(area);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Saves a user's home address and, when given, the mailing and business addresses.
        /// Mailing parameters carry an "s" prefix and business ones a "b" prefix, as in AddArtist.
        /// </summary>
        public WorkOrderResponse<string> UpdateUserAddress(AddressDTO addressDtoObj, string tokenID, string userType, MailAddressDTO mailaddressDtoObj = null, AddressDTO businessAddressDtoObj = null)
        {
            SqlCommand sqlCmd = ProcCommand();
            // tokenID and userType are always bound. Each address block below is optional and adds
            // its parameters only when its object is given.
            sqlCmd.Parameters.AddWithValue("@tokenID", tokenID);
            sqlCmd.Parameters.AddWithValue("@userType", userType);
            // With no home address, the command carries no @userID or @addressID at all.
            if (addressDtoObj != null)
            {
                sqlCmd.Parameters.AddWithValue("@userID", addressDtoObj.UserID);
                sqlCmd.Parameters.AddWithValue("@addressID", addressDtoObj.AddressID);
                sqlCmd.Parameters.AddWithValue("@addressLine1", addressDtoObj.AddressLine1);
                sqlCmd.Parameters.AddWithValue("@addressLine2", addressDtoObj.AddressLine2);
                sqlCmd.Parameters.AddWithValue("@city", addressDtoObj.City);
                sqlCmd.Parameters.AddWithValue("@state", addressDtoObj.State);
                sqlCmd.Parameters.AddWithValue("@country", addressDtoObj.Country);
                sqlCmd.Parameters.AddWithValue("@postalCode", addressDtoObj.PostalCode);
                sqlCmd.Parameters.AddWithValue("@latitude", addressDtoObj.Latitude);
                sqlCmd.Parameters.AddWithValue("@longitude", addressDtoObj.Longitude);
                sqlCmd.Parameters.AddWithValue("@searchText", addressDtoObj.SearchText);
                // Convert.ToBoolean turns a null flag into false, so a missing same-as-home value
                // is sent as false.
                sqlCmd.Parameters.AddWithValue("@isMailSameAsHome", Convert.ToBoolean(addressDtoObj.IsMailingAddressSameAsHome));
            }
            // The mailing block sends only location fields; no address id or user id of its own is
            // bound.
            if (mailaddressDtoObj != null)
            {
                sqlCmd.Parameters.AddWithValue("@saddressLine1", mailaddressDtoObj.AddressLine1);
                sqlCmd.Parameters.AddWithValue("@saddressLine2", mailaddressDtoObj.AddressLine2);
                sqlCmd.Parameters.AddWithValue("@scity", mailaddressDtoObj.City);
                sqlCmd.Parameters.AddWithValue("@sstate", mailaddressDtoObj.State);
                sqlCmd.Parameters.AddWithValue("@scountry", mailaddressDtoObj.Country);
                sqlCmd.Parameters.AddWithValue("@spostalCode", mailaddressDtoObj.PostalCode);
                sqlCmd.Parameters.AddWithValue("@slatitude", mailaddressDtoObj.Latitude);
                sqlCmd.Parameters.AddWithValue("@slongitude", mailaddressDtoObj.Longitude);
                sqlCmd.Parameters.AddWithValue("@ssearchText", mailaddressDtoObj.SearchText);
            }
            // The business address is an AddressDTO like the home one, but only its location
            // fields are sent, not its ids or its mailing flag.
            if (businessAddressDtoObj != null)
            {
                sqlCmd.Parameters.AddWithValue("@baddressLine1", businessAddressDtoObj.AddressLine1);
                sqlCmd.Parameters.AddWithValue("@baddressLine2", businessAddressDtoObj.AddressLine2);
                sqlCmd.Parameters.AddWithValue("@bcity", businessAddressDtoObj.City);
                sqlCmd.Parameters.AddWithValue("@bstate", businessAddressDtoObj.State);
                sqlCmd.Parameters.AddWithValue("@bcountry", businessAddressDtoObj.Country);
                sqlCmd.Parameters.AddWithValue("@bpostalCode", businessAddressDtoObj.PostalCode);
                sqlCmd.Parameters.AddWithValue("@blatitude", businessAddressDtoObj.Latitude);
                sqlCmd.Parameters.AddWithValue("@blongitude", businessAddressDtoObj.Longitude);
                sqlCmd.Parameters.AddWithValue("@bsearchText", businessAddressDtoObj.SearchText);
            }
            // No try block wraps this call, so exceptions reach the caller as raised; the result
            // is reshaped by ToWorkOrderResponse.
            return ToWorkOrderResponse(ExecuteUpdateProcedure("Proc_Grid_Users_UpdateAddress", sqlCmd));
        }

        public CustomResponse<string> UpdateBrokerageFirm(BrokerageDTO brokerage)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageFirmID", Value = brokerage.BrokerageFirmId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageFirmName", Value = brokerage.BrokerageFirmName, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageWebsite", Value = brokerage.BrokerageWebsite, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageEmailId", Value = brokerage.BrokerageEmailId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageContactNumber", Value = brokerage.BrokerageContactNumber, DbType = DbType.String });
            // The logo comes from AgentBrokerageLogo and the lead-gen flag from LeadGen, so these
            // parameter names differ from the property names.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "brokerageLogo", Value = brokerage.AgentBrokerageLogo, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isPreferredPartner", Value = brokerage.IsPreferredPartner, DbType = DbType.Boolean });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "isLeadGen", Value = brokerage.LeadGen, DbType = DbType.Boolean });
            // PackageIds is sent as one string and is not split here.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "packageIds", Value = brokerage.PackageIds, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "editPreference", Value = brokerage.EditPreference, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "artistFirmID", Value = brokerage.ArtistFirmID, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = brokerage.ClientID, DbType = DbType.String });
            // AddOfficeXml adds the office parameters to this same command. It has to run before
            // the procedure executes on the next line.
            AddOfficeXml(sqlCmd, brokerage);
            return ExecuteUpdateProcedure("Proc_Grid_Brokerage_UpdateRecord", sqlCmd);
        }

        #endregion

        #region Work orders

        /// <summary>
        /// The artist's tours, one page of them, with the same columns as FetchWorkOrderTourDetails.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderTourDetails_forArtist(SearchByQueryDTO searchDTO)
        {
            WorkOrderResponse<List<WorkOrderViewDTO>> response = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            response.Data = new List<WorkOrderViewDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // Nine filter and paging values are bound with AddWithValue, so their SQL types
                // come from the .NET values of the search object.
                sqlCmd.Parameters.AddWithValue("@userID", searchDTO.UserId);
                sqlCmd.Parameters.AddWithValue("@clientID", searchDTO.ClientId);
                sqlCmd.Parameters.AddWithValue("@searchInput", searchDTO.SearchInput);
                sqlCmd.Parameters.AddWithValue("@workOrderStatus", searchDTO.WorkOrderStatus);
                sqlCmd.Parameters.AddWithValue("@startDate", searchDTO.StartDate);
                sqlCmd.Parameters.AddWithValue("@endDate", searchDTO.EndDate);
                sqlCmd.Parameters.AddWithValue("@orderBy", searchDTO.OrderBy);
                sqlCmd.Parameters.AddWithValue("@pageSize", searchDTO.Pagesize);
                sqlCmd.Parameters.AddWithValue("@pageNumber", searchDTO.PageNumber);
                // Each row becomes a WorkOrderBasicInfo, wrapped in its own WorkOrderViewDTO.
                foreach (DataRow row in FirstTable(FetchProc("Proc_Grid_WorkOrder_FetchTourDetailsForArtist", sqlCmd)).Rows)
                {
                    WorkOrderBasicInfo work = new WorkOrderBasicInfo();
                    // row[...].ToString() gives an empty string for DBNull, like Convert.ToString,
                    // so none of these throws on a null column; a column the procedure does not
                    // return still throws.
                    work.WorkOrderId = row["WorkOrderID"].ToString();
                    work.WorkOrderName = row["WorkOrderName"].ToString();
                    work.WorkOrderIdentity = row["WorkOrderIdentity"].ToString();
                    work.WorkOrderStatus = row["WorkOrderStatus"].ToString();
                    work.StartDate = row["StartDate"].ToString();
                    work.EndDate = row["EndDate"].ToString();
                    work.StartTime = row["StartTime"].ToString();
                    work.EndTime = row["EndTime"].ToString();
                    work.HeroImageUrl = row["HeroImageUrl"].ToString();
                    work.FolderID = row["FolderID"].ToString();
                    // The column is NoteToArtist while the property is NotesToArtist.
                    work.NotesToArtist = row["NoteToArtist"].ToString();
                    work.ProductTypes = row["ProductTypes"].ToString();
                    work.AgentId = row["AgentID"].ToString();
                    // The agent name is read from the column named AgenName; the key must match
                    // the procedure's column name exactly.
                    work.AgentName = row["AgenName"].ToString();
                    work.PackageName = Convert.ToString(row["PackageName"]);
                    work.PropertyAliasName = row["PropertyAliasName"].ToString();
                    work.UserId = row["UserID"].ToString();
                    work.ArtistId = row["ArtistID"].ToString();
                    // Only WorkorderInfo is set on the view, and its other members keep their
                    // defaults.
                    WorkOrderViewDTO view = new WorkOrderViewDTO();
                    view.WorkorderInfo = work;
                    response.Data.Add(view);
                }
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public WorkOrderResponse<WorkOrderProperty> FetchWorkOrderProperty(string tokenID, string workOrderIdentity, string propertyAliasName)
        {
            WorkOrderResponse<WorkOrderProperty> response = new WorkOrderResponse<WorkOrderProperty>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // The work order is looked up by its identity and its property alias, not by
                // WorkOrderID.
                sqlCmd.Parameters.AddWithValue("@workOrderIdentity", workOrderIdentity);
                sqlCmd.Parameters.AddWithValue("@propertyAliasName", propertyAliasName);
                DataTable dt = FirstTable(FetchProc("Proc_Grid_WorkOrder_FetchProperty", sqlCmd));
                // With no rows, Data stays null and only Message reports the miss, since no
                // exception is raised; callers have to check Data.
                if (dt.Rows.Count > 0)
                {
                    response.Data = new WorkOrderProperty();
                    // WorkOrderPropertyFromRow is given the table and row index 0, so only the
                    // first row is mapped.
                    response.Data.PropertyObj = WorkOrderPropertyFromRow(dt, 0);
                    response.Message = "Fetched Succesfully";
                }
                else
                {
                    response.Message = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        public string UpdatePropertyAliasName(WorkOrderBasicInfo workorder)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workorder.WorkOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "propertyAliasName", Value = workorder.PropertyAliasName, DbType = DbType.String });
            // Like UpdateProduct, this returns only RCode and drops the Status.
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_UpdatePropertyAliasName", sqlCmd).RCode;
        }

        public CustomResponse<string> UpdateWorkOrderLocation(AddressDTO address)
        {
            SqlCommand sqlCmd = ProcCommand();
            // Address and AddressLine1/2 are all sent, and so are PostalCode and ZipCode; each is
            // passed exactly as given.
            sqlCmd.Parameters.AddWithValue("@addressID", address.AddressID);
            sqlCmd.Parameters.AddWithValue("@userID", address.UserID);
            sqlCmd.Parameters.AddWithValue("@address", address.Address);
            sqlCmd.Parameters.AddWithValue("@addressLine1", address.AddressLine1);
            sqlCmd.Parameters.AddWithValue("@addressLine2", address.AddressLine2);
            sqlCmd.Parameters.AddWithValue("@city", address.City);
            sqlCmd.Parameters.AddWithValue("@state", address.State);
            sqlCmd.Parameters.AddWithValue("@country", address.Country);
            sqlCmd.Parameters.AddWithValue("@postalCode", address.PostalCode);
            sqlCmd.Parameters.AddWithValue("@zipCode", address.ZipCode);
            sqlCmd.Parameters.AddWithValue("@latitude", address.Latitude);
            sqlCmd.Parameters.AddWithValue("@longitude", address.Longitude);
            sqlCmd.Parameters.AddWithValue("@searchText", address.SearchText);
            // The full CustomResponse is returned, Status included, unlike the updates that return
            // only RCode.
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_UpdateLocation", sqlCmd);
        }

        public CustomResponse<string> PushWorkOrderToMarketplace(WorkOrderBasicInfo workOrder, string clientId, string tokenID)
        {
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "workOrderID", Value = workOrder.WorkOrderId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "clientID", Value = clientId, DbType = DbType.String });
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = workOrder.UserId, DbType = DbType.String });
            // The product types come from MrktplcProductTypes as one string. The user id comes
            // from the work order, while the client id comes from the separate argument.
            sqlCmd.Parameters.Add(new SqlParameter { ParameterName = "productTypes", Value = workOrder.MrktplcProductTypes, DbType = DbType.String });
            return ExecuteUpdateProcedure("Proc_Grid_WorkOrder_PushToMarketplace", sqlCmd);
        }

        /// <summary>
        /// Stores a new work-order embed code for the artist's user and the host it is for; RData
        /// is the code's id.
        /// </summary>
        public CustomResponse<string> GenerateWOEmbedCode(ArtistWOEmbedCode embedCodeDetails)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@userID", embedCodeDetails.UserID);
                sqlCmd.Parameters.AddWithValue("@hostURL", embedCodeDetails.HostURL);
                // @embedCodeID is an nvarchar(50) parameter added without a value, and the
                // procedure fills it.
                sqlCmd.Parameters.Add("@embedCodeID", SqlDbType.NVarChar, 50);
                // The direction must be Output for the procedure's value to come back in the
                // parameter after the call.
                sqlCmd.Parameters["@embedCodeID"].Direction = ParameterDirection.Output;
                // AddUpdateProc returns a ResponseDTO<int>; only its Status and RCode are used,
                // not its int payload.
                ResponseDTO<int> result = AddUpdateProc("Proc_Grid_Artist_GenerateWOEmbedCode", sqlCmd);
                response.Status = result.Status;
                response.RCode = result.RCode;
                // The output value can be read only after AddUpdateProc has run. If the procedure
                // leaves it unset, the DBNull becomes an empty string.
                response.RData = Convert.ToString(sqlCmd.Parameters["@embedCodeID"].Value);
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        #endregion

        private static SqlCommand SearchCommand(string searchText)
        {
            // The four Search methods share this, so each sends its text under the same @searchTag
            // name; null text gives a parameter whose Value is null.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.AddWithValue("@searchTag", searchText);
            return sqlCmd;
        }

        // Message carries the result code and Data the status, as SetArtistHomeLocation returns them.
        private static WorkOrderResponse<string> ToWorkOrderResponse(CustomResponse<string> result)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            response.Message = result.RCode;
            // Status is converted with Convert.ToString, so Data holds its text form, and the
            // input's RData is not carried over.
            response.Data = Convert.ToString(result.Status);
            return response;
        }
    }
}
