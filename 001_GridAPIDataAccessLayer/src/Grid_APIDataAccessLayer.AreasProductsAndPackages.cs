/*
 * Reads and writes areas, products, packages, brokerage firms, work orders and report lists
 * through stored procedures. Most methods get a command from ProcCommand, add named parameters
 * taken from a DTO, and run it through FetchProc when result tables are needed or AddUpdateProc
 * for writes. Result rows are mapped field by field with Convert.ToString. Most methods turn any
 * failure into GenericException and throw it. The two folder-mapping methods instead open their
 * own connection and return the error text in RCode, and AuditWorkOrder lets exceptions through
 * unchanged. Lists of offices and artist schedules are sent as XML strings built with LINQ to XML.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Newtonsoft.Json;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        #region Areas, products and packages
        /// <summary>
        /// Adds an area with its location; the fields are those UpdateArea sends.
        /// </summary>
        public CustomResponse<string> AddArea(AreaDTO area)
        {
            // Any failure inside this block is rethrown as GenericException, including a
            // NullReferenceException when area or area.AreaObj is null.
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // AddWithValue keeps a null property as a parameter whose Value is null, and
                // ADO.NET does not send such a parameter. The procedure then uses its default for
                // it, or reports the parameter missing if it has none.
                sqlCmd.Parameters.AddWithValue("@areaName", area.AreaName);
                sqlCmd.Parameters.AddWithValue("@clientID", area.ClientID);
                sqlCmd.Parameters.AddWithValue("@areaShortName", area.AreaShortName);
                sqlCmd.Parameters.AddWithValue("@areaZipCode", area.AreaZipCode);
                sqlCmd.Parameters.AddWithValue("@userID", area.UserID);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", area.ArtistFirmID);
                // AreaObj must be set, because the location fields are read from it with no null
                // check.
                sqlCmd.Parameters.AddWithValue("@locationDetail", area.AreaObj.LocationDetail);
                sqlCmd.Parameters.AddWithValue("@geoCode", area.AreaObj.GeoCode);
                sqlCmd.Parameters.AddWithValue("@city", area.AreaObj.City);
                sqlCmd.Parameters.AddWithValue("@country", area.AreaObj.Country);
                sqlCmd.Parameters.AddWithValue("@searchText", area.AreaObj.SearchText);
                sqlCmd.Parameters.AddWithValue("@latitude", area.AreaObj.Latitude);
                sqlCmd.Parameters.AddWithValue("@longitude", area.AreaObj.Longitude);
                sqlCmd.Parameters.AddWithValue("@state", area.AreaObj.State);
                sqlCmd.Parameters.AddWithValue("@ishomeLocation", area.AreaObj.IsHomeLocation);
                // The procedure's outcome from AddUpdateProc is wrapped by RCodeResponse into the
                // CustomResponse returned to the caller.
                return RCodeResponse(AddUpdateProc("Proc_Grid_Area_AddRecord", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Adds a product. Message is the procedure's result code and ProductData holds the new
        /// product's id.
        /// </summary>
        public ProductInfo<ProductDetailsDTO> AddProduct(ProductDTO product)
        {
            // Created outside the try block so that the same instance is filled inside it and
            // returned after it.
            ProductInfo<ProductDetailsDTO> productInfo = new ProductInfo<ProductDetailsDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@productName", product.ProductName);
                sqlCmd.Parameters.AddWithValue("@productDescription", product.ProductDescription);
                sqlCmd.Parameters.AddWithValue("@productPrice", product.ProductPrice);
                sqlCmd.Parameters.AddWithValue("@productTime", product.ProductTime);
                sqlCmd.Parameters.AddWithValue("@productTypeID", product.ProductTypeID);
                sqlCmd.Parameters.AddWithValue("@experience", product.Experience);
                sqlCmd.Parameters.AddWithValue("@isPackage", product.IsPackage);
                sqlCmd.Parameters.AddWithValue("@clientID", product.ClientID);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", product.ArtistFirmID);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", product.ModifiedBy);
                // FetchProc is used rather than AddUpdateProc because the caller needs the row the
                // procedure returns, which carries the new id.
                ResponseDTO<DataSet> response = FetchProc("Proc_Grid_Product_AddRecord", sqlCmd);
                // Each row replaces ProductData, so the last row wins. If there are no rows,
                // ProductData is never assigned here and keeps whatever ProductInfo's constructor
                // gave it.
                foreach (DataRow dr in FirstTable(response).Rows)
                {
                    productInfo.ProductData = new ProductDetailsDTO();
                    productInfo.ProductData.ProductID = Convert.ToString(dr["ProductID"]);
                }
                // Message carries the procedure's result code, not a readable message.
                productInfo.Message = response.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return productInfo;
        }

        /// <summary>
        /// Sends only the product id and the modifying user, so the new status is decided by the
        /// procedure. Unlike the other writers, it returns the bare result code string rather than
        /// a CustomResponse.
        /// </summary>
        public string ChangeProductStatus(ProductDTO product)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@productId", product.ProductID);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", product.ModifiedBy);
                return AddUpdateProc("Proc_Grid_Product_ChangeStatus", sqlCmd).RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Lists the firm's products, each row read as FetchProductByID reads its product.
        /// </summary>
        public ProductDetailsDTOList FetchAllProducts(string artistFirmID)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirmID);
                ProductDetailsDTOList productList = new ProductDetailsDTOList();
                // The list exists before the loop, so a firm with no products yields an empty list
                // rather than null.
                productList.ProductList = new List<ProductDTO>();
                foreach (DataRow dr in FirstTable(FetchProc("Proc_Grid_Product_FetchAllProducts", sqlCmd)).Rows)
                {
                    productList.ProductList.Add(ProductFromRow(dr));
                }
                return productList;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Adds a package. Message is the procedure's result code, the new package id on success,
        /// and PackageData holds the new package's id, as AddProduct's ProductData does.
        /// </summary>
        public PackageInfo<PackageDetailsDTO> AddPackage(PackageDTO package)
        {
            PackageInfo<PackageDetailsDTO> packageInfo = new PackageInfo<PackageDetailsDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@packageName", package.PackageName);
                sqlCmd.Parameters.AddWithValue("@packageDescription", package.PackageDescription);
                sqlCmd.Parameters.AddWithValue("@packagePrice", package.PackagePrice);
                sqlCmd.Parameters.AddWithValue("@packageTime", package.PackageTime);
                sqlCmd.Parameters.AddWithValue("@clientID", package.ClientID);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", package.ArtistFirmID);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", package.ModifiedBy);
                // As in AddProduct, FetchProc is used so that the row holding the new id can be
                // read back.
                ResponseDTO<DataSet> response = FetchProc("Proc_Grid_Package_AddRecord", sqlCmd);
                // The last row wins. With no rows, PackageData is left as PackageInfo's
                // constructor set it.
                foreach (DataRow dr in FirstTable(response).Rows)
                {
                    packageInfo.PackageData = new PackageDetailsDTO();
                    packageInfo.PackageData.PackageID = Convert.ToString(dr["PackageID"]);
                }
                packageInfo.Message = response.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return packageInfo;
        }

        /// <summary>
        /// Works the same way as ChangeProductStatus: only the package id and the modifying user
        /// are sent, and the raw result code string is returned.
        /// </summary>
        public string ChangePackageStatus(PackageDTO package)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@packageId", package.PackageID);
                sqlCmd.Parameters.AddWithValue("@modifiedBy", package.ModifiedBy);
                return AddUpdateProc("Proc_Grid_Package_ChangeStatus", sqlCmd).RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Lists the firm's packages, each row read as FetchPackageByID reads its package.
        /// </summary>
        public PackageDetailsDTOList FetchAllPackages(string artistFirmID)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@artistFirmID", artistFirmID);
                PackageDetailsDTOList packageList = new PackageDetailsDTOList();
                // Created before the loop, so an empty result gives an empty list, not null.
                packageList.PackageList = new List<PackageDTO>();
                foreach (DataRow dr in FirstTable(FetchProc("Proc_Grid_Package_FetchAllPackages", sqlCmd)).Rows)
                {
                    packageList.PackageList.Add(PackageFromRow(dr));
                }
                return packageList;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Reads a package (table 0) with its products (table 1) and areas (table 2).
        /// </summary>
        public CustomResponse<PackageDTO> FetchPackageByID(string packageID)
        {
            CustomResponse<PackageDTO> response = new CustomResponse<PackageDTO>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@packageID", packageID);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Package_FetchPackageByID", sqlCmd);
                // The whole DataSet is kept because the products and areas come from the second
                // and third tables, which FirstTable does not reach.
                DataSet dataset = responseData.RData;
                // Stays an empty PackageDTO when table 0 has no rows. Any product and area lists
                // below are still attached to it.
                PackageDTO packageObj = new PackageDTO();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    // Each row replaces packageObj, so with several rows the last one is returned.
                    packageObj = PackageFromRow(dr);
                }
                // The table count guards against a result with fewer tables. When the products
                // table is absent, Product stays unset. When it is present but empty, Product is
                // an empty list. For example, three tables with zero product rows and two area
                // rows give Product = [] and two Area entries.
                if (dataset != null && dataset.Tables.Count > 1)
                {
                    packageObj.Product = new List<ProductDTO>();
                    foreach (DataRow dr in dataset.Tables[1].Rows)
                    {
                        ProductDTO productObj = new ProductDTO();
                        // Product rows carry only four columns, so the other ProductDTO fields are
                        // left at their defaults.
                        productObj.ProductID = Convert.ToString(dr["ProductID"]);
                        productObj.ProductName = Convert.ToString(dr["ProductName"]);
                        productObj.ProductPrice = Convert.ToString(dr["ProductPrice"]);
                        productObj.ProductQuantity = Convert.ToString(dr["ProductQuantity"]);
                        packageObj.Product.Add(productObj);
                    }
                }
                // Same guard for the third table. With only two tables, Area is never assigned.
                if (dataset != null && dataset.Tables.Count > 2)
                {
                    packageObj.Area = new List<AreaDTO>();
                    foreach (DataRow dr in dataset.Tables[2].Rows)
                    {
                        AreaDTO areaObj = new AreaDTO();
                        areaObj.AreaId = Convert.ToString(dr["AreaID"]);
                        areaObj.AreaName = Convert.ToString(dr["AreaName"]);
                        // AreaPackagePrice is the package's price in that area, read from the area
                        // row rather than from the package's own PackagePrice.
                        areaObj.AreaPackagePrice = Convert.ToString(dr["AreaPackagePrice"]);
                        packageObj.Area.Add(areaObj);
                    }
                }
                response.RData = packageObj;
                // Status and RCode are copied from the procedure response even when no package row
                // was found, so the caller has to check RCode or the returned fields.
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // A package row of the package procedures.
        private static PackageDTO PackageFromRow(DataRow dr)
        {
            PackageDTO packageObj = new PackageDTO();
            packageObj.PackageID = Convert.ToString(dr["PackageID"]);
            packageObj.PackageName = Convert.ToString(dr["PackageName"]);
            packageObj.PackageDescription = Convert.ToString(dr["PackageDescription"]);
            packageObj.PackagePrice = Convert.ToString(dr["PackagePrice"]);
            packageObj.PackageTime = Convert.ToString(dr["PackageTime"]);
            packageObj.ArtistFirmID = Convert.ToString(dr["ArtistFirmID"]);
            packageObj.ClientID = Convert.ToString(dr["ClientID"]);
            return packageObj;
        }

        /// <summary>
        /// Lists the packages offered in an area, mapped as FetchPreferredPackages maps its rows.
        /// </summary>
        public AreaPackageListDTO FetchPackagesPerArea(string areaId, string searchType)
        {
            AreaPackageListDTO response = new AreaPackageListDTO();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@areaID", areaId);
                sqlCmd.Parameters.AddWithValue("@searchType", searchType);
                // The table is kept in a local so that its row count can be reported after the
                // loop.
                DataTable dt = FirstTable(FetchProc("Proc_Grid_Area_FetchPackages", sqlCmd));
                response.AreaPackageList = new List<AreaPackageDTO>();
                foreach (DataRow dr in dt.Rows)
                {
                    AreaPackageDTO areaPackageDTO = new AreaPackageDTO();
                    areaPackageDTO.AreaPackageID = Convert.ToString(dr["AreaPackageID"]);
                    areaPackageDTO.AreaID = Convert.ToString(dr["AreaID"]);
                    areaPackageDTO.PackageID = Convert.ToString(dr["PackageID"]);
                    areaPackageDTO.PackageName = Convert.ToString(dr["PackageName"]);
                    // Price is taken from the area-specific AreaPackagePrice column, not from the
                    // package's base price.
                    areaPackageDTO.Price = Convert.ToString(dr["AreaPackagePrice"]);
                    areaPackageDTO.PackageTime = Convert.ToString(dr["PackageTime"]);
                    areaPackageDTO.PackageDescription = Convert.ToString(dr["PackageDescription"]);
                    areaPackageDTO.PackagetypeID = Convert.ToString(dr["PackageTypeID"]);
                    // Convert.ToBoolean throws InvalidCastException on a NULL IsDefault, so one
                    // such row makes the whole call end in GenericException.
                    areaPackageDTO.IsDefault = Convert.ToBoolean(dr["IsDefault"]);
                    response.AreaPackageList.Add(areaPackageDTO);
                }
                // Count always equals the number of rows mapped, because every row is added to the
                // list.
                response.Count = dt.Rows.Count;
                // Message is set to an empty string, so a successful call returns "" rather than a
                // result code.
                response.Message = "";
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Lists the add-on products for an area from the first result table. Unlike
        /// FetchPackagesPerArea, it sets no Count or Message.
        /// </summary>
        public AreaAdOnDTOListDTO Fetch_WorkOrderProductAdOnsPerArea(string areaId)
        {
            AreaAdOnDTOListDTO response = new AreaAdOnDTOListDTO();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@areaID", areaId);
                // Created before the query, so an area with no add-ons yields an empty list.
                response.AreaAdOnList = new List<AreaAdOnDTO>();
                foreach (DataRow dr in FirstTable(FetchProc("Proc_Grid_Area_FetchWorkOrderProductAdOns", sqlCmd)).Rows)
                {
                    AreaAdOnDTO adOn = new AreaAdOnDTO();
                    adOn.ProductID = Convert.ToString(dr["ProductID"]);
                    adOn.ProductName = Convert.ToString(dr["ProductName"]);
                    adOn.ProductTime = Convert.ToString(dr["ProductTime"]);
                    // The add-on price comes from a column named Price, not ProductPrice.
                    adOn.Price = Convert.ToString(dr["Price"]);
                    response.AreaAdOnList.Add(adOn);
                }
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        // The three associations below work as AssociateAreaToProducts does: the XML is passed
        // through as it is, and left out when empty.
        public CustomResponse<string> AssociatePackagesToProducts(PackageDTO package, string productXml)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                // An empty or null XML string leaves the parameter out entirely, so the
                // procedure's default for it applies. The string is passed on unparsed and
                // unchecked.
                if (!string.IsNullOrEmpty(productXml))
                {
                    sqlCmd.Parameters.AddWithValue("@productIDs", productXml);
                }
                // PackageID, ClientID and UserID are read without null checks, so a null package
                // ends in GenericException.
                sqlCmd.Parameters.AddWithValue("@packageID", package.PackageID);
                sqlCmd.Parameters.AddWithValue("@clientID", package.ClientID);
                sqlCmd.Parameters.AddWithValue("@userID", package.UserID);
                return RCodeResponse(AddUpdateProc("Proc_Grid_Package_AssociateProduct", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        public CustomResponse<string> AssociatePackagesToArea(PackageDTO package, string areaXml)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                if (!string.IsNullOrEmpty(areaXml))
                {
                    sqlCmd.Parameters.AddWithValue("@areaIDs", areaXml);
                }
                sqlCmd.Parameters.AddWithValue("@packageID", package.PackageID);
                sqlCmd.Parameters.AddWithValue("@clientID", package.ClientID);
                sqlCmd.Parameters.AddWithValue("@userID", package.UserID);
                return RCodeResponse(AddUpdateProc("Proc_Grid_Package_AssociateArea", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        /// <summary>
        /// Unlike the two package associations, the acting user is taken from ModifiedBy rather
        /// than UserID.
        /// </summary>
        public CustomResponse<string> AssociateProductToArea(ProductDTO products, string productXml)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                if (!string.IsNullOrEmpty(productXml))
                {
                    sqlCmd.Parameters.AddWithValue("@areaIDs", productXml);
                }
                sqlCmd.Parameters.AddWithValue("@productID", products.ProductID);
                sqlCmd.Parameters.AddWithValue("@clientID", products.ClientID);
                sqlCmd.Parameters.AddWithValue("@userID", products.ModifiedBy);
                return RCodeResponse(AddUpdateProc("Proc_Grid_Product_AssociateArea", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }
        #endregion

        #region Brokerage
        /// <summary>
        /// Adds a brokerage firm with its offices (sent as XML, one Office element each).
        /// </summary>
        public CustomResponse<string> AddBrokerageFirm(BrokerageDTO brokerage)
        {
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@brokerageFirmName", brokerage.BrokerageFirmName);
                sqlCmd.Parameters.AddWithValue("@brokerageWebsite", brokerage.BrokerageWebsite);
                sqlCmd.Parameters.AddWithValue("@brokerageEmailId", brokerage.BrokerageEmailId);
                sqlCmd.Parameters.AddWithValue("@brokerageContactNumber", brokerage.BrokerageContactNumber);
                sqlCmd.Parameters.AddWithValue("@brokerageLogo", brokerage.AgentBrokerageLogo);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", brokerage.ArtistFirmID);
                sqlCmd.Parameters.AddWithValue("@clientID", brokerage.ClientID);
                // PackageIds is sent as a single value, with no splitting or validation here.
                sqlCmd.Parameters.AddWithValue("@packageIds", brokerage.PackageIds);
                sqlCmd.Parameters.AddWithValue("@editPreference", brokerage.EditPreference);
                sqlCmd.Parameters.AddWithValue("@isLeadGen", brokerage.LeadGen);
                sqlCmd.Parameters.AddWithValue("@isPreferredPartner", brokerage.IsPreferredPartner);
                sqlCmd.Parameters.AddWithValue("@tokenID", brokerage.TokenID);
                // Adds @officeXml only when there are offices, so a firm without offices is saved
                // with the parameter left out.
                AddOfficeXml(sqlCmd, brokerage);
                return RCodeResponse(AddUpdateProc("Proc_Grid_Brokerage_AddRecord", sqlCmd));
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
        }

        // The offices as XML, one Office element each, sent by AddBrokerageFirm and UpdateBrokerageFirm.
        private static void AddOfficeXml(SqlCommand sqlCmd, BrokerageDTO brokerage)
        {
            // A null or empty office list adds no parameter at all, instead of sending an empty
            // root element.
            if (brokerage.BrokerageOffices != null && brokerage.BrokerageOffices.Count > 0)
            {
                // Two offices named A and B, the second with a null number, give <root><Office
                // OfficeName="A" OfficeNumber="1" /><Office OfficeName="B" OfficeNumber=""
                // /></root>. Null values become empty attributes, because XAttribute does not
                // accept a null value.
                sqlCmd.Parameters.AddWithValue("@officeXml", new XElement("root",
                    from office in brokerage.BrokerageOffices
                    select new XElement("Office", new XAttribute("OfficeName", office.OfficeName ?? ""), new XAttribute("OfficeNumber", office.OfficeNumber ?? ""))).ToString());
            }
        }
        #endregion

        #region Work orders
        /// <summary>
        /// Saves a new work order with its property, address and artist schedules (sent as XML).
        /// Message is the procedure's result code; Data lists the new work order ids, comma separated.
        /// </summary>
        public WorkOrderResponse<string> AddWorkOrder(AddWorkOrderDTO workOrderObj)
        {
            // ProcCommand is evaluated as an argument before SaveWorkOrder's try block, so a
            // failure there is not turned into GenericException.
            return SaveWorkOrder("Proc_Grid_WorkOrder_AddWorkOrder", ProcCommand(), workOrderObj);
        }

        /// <summary>
        /// Saves the work order workOrderId names with the values AddWorkOrder sends; without
        /// basicWorkOrderInfo only the work order's own values are sent.
        /// </summary>
        public WorkOrderResponse<string> EditWorkOrder(string workOrderId, AddWorkOrderDTO workOrderObj)
        {
            // Built outside any try block. The work order id is added first, and SaveWorkOrder
            // adds the rest; parameters are matched by name, so the order does not matter.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.AddWithValue("@workOrderId", workOrderId);
            return SaveWorkOrder("Proc_Grid_WorkOrder_EditWorkOrder", sqlCmd, workOrderObj);
        }

        private WorkOrderResponse<string> SaveWorkOrder(string storedProc, SqlCommand sqlCmd, AddWorkOrderDTO workOrderObj)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                // basicWorkOrderInfo may be null. workOrderDTO may not, because its fields are
                // read next without a check.
                WorkOrderBasicInfo basic = workOrderObj.basicWorkOrderInfo;
                WorkOrderDTO workOrder = workOrderObj.workOrderDTO;
                sqlCmd.Parameters.AddWithValue("@clientId", workOrder.ClientId);
                sqlCmd.Parameters.AddWithValue("@createdBy", workOrder.UserId);
                sqlCmd.Parameters.AddWithValue("@tokenID", workOrder.TokenID);
                // Without basic info, none of the agent, date, discount or test parameters are
                // sent, so the procedure works with its defaults for them.
                if (basic != null)
                {
                    sqlCmd.Parameters.AddWithValue("@agentId", basic.AgentId);
                    sqlCmd.Parameters.AddWithValue("@coListerId", basic.CoListerId);
                    sqlCmd.Parameters.AddWithValue("@artistFirmId", basic.ArtistFirmId);
                    sqlCmd.Parameters.AddWithValue("@workOrderName", basic.WorkOrderName);
                    sqlCmd.Parameters.AddWithValue("@startDate", basic.StartDate);
                    sqlCmd.Parameters.AddWithValue("@startTime", basic.StartTime);
                    sqlCmd.Parameters.AddWithValue("@endDate", basic.EndDate);
                    sqlCmd.Parameters.AddWithValue("@endTime", basic.EndTime);
                    sqlCmd.Parameters.AddWithValue("@couponId", basic.CouponId);
                    sqlCmd.Parameters.AddWithValue("@hasDiscount", basic.HasDiscount);
                    sqlCmd.Parameters.AddWithValue("@discountAmount", basic.DiscountAmount);
                    sqlCmd.Parameters.AddWithValue("@discountDescription", basic.DiscountDescription);
                    sqlCmd.Parameters.AddWithValue("@discountApprovedBy", basic.DiscountApprovedBy);
                    sqlCmd.Parameters.AddWithValue("@isAgentPayed", basic.IsAgentPayed);
                    sqlCmd.Parameters.AddWithValue("@isTestWo", basic.IsTestWo);
                }
                sqlCmd.Parameters.AddWithValue("@packageId", workOrder.PackageId);
                // ProductIds is sent as one value under the singular name @productId.
                sqlCmd.Parameters.AddWithValue("@productId", workOrder.ProductIds);
                sqlCmd.Parameters.AddWithValue("@regionId", workOrder.RegionId);
                sqlCmd.Parameters.AddWithValue("@workorderPrice", workOrder.WorkOrderPrice);
                sqlCmd.Parameters.AddWithValue("@workOrderAmountPaid", workOrder.WorkOrderAmountPaid);
                sqlCmd.Parameters.AddWithValue("@additionalItemsPrice", workOrder.AdditionalItemsPrice);
                sqlCmd.Parameters.AddWithValue("@generalNotes", workOrder.GeneralNotes);
                sqlCmd.Parameters.AddWithValue("@artistNotes", workOrder.ArtistNotes);
                sqlCmd.Parameters.AddWithValue("@editorNotes", workOrder.EditorNotes);
                sqlCmd.Parameters.AddWithValue("@miscDescription", workOrder.MiscDescription);
                sqlCmd.Parameters.AddWithValue("@note", workOrder.Note);
                sqlCmd.Parameters.AddWithValue("@isOnline", workOrder.IsOnline);
                sqlCmd.Parameters.AddWithValue("@isAllDay", workOrder.IsAllDay);
                // A missing PropertyObj leaves all property parameters out rather than sending
                // them as empty.
                if (workOrder.PropertyObj != null)
                {
                    sqlCmd.Parameters.AddWithValue("@propertyAddress", workOrder.PropertyObj.PropertyTitle);
                    sqlCmd.Parameters.AddWithValue("@propertyType", workOrder.PropertyObj.PropertType);
                    sqlCmd.Parameters.AddWithValue("@subPropertyType", workOrder.PropertyObj.SubPropertType);
                    sqlCmd.Parameters.AddWithValue("@propertyPrice", workOrder.PropertyObj.PropertyPrice);
                    sqlCmd.Parameters.AddWithValue("@totalBedroomCount", workOrder.PropertyObj.TotalBedroomCount);
                    sqlCmd.Parameters.AddWithValue("@totalBathRoomCount", workOrder.PropertyObj.TotalBathRoomCount);
                    sqlCmd.Parameters.AddWithValue("@totalHalfBathRoomCount", workOrder.PropertyObj.TotalHalfBathRoomCount);
                    sqlCmd.Parameters.AddWithValue("@totalSquarFootLand", workOrder.PropertyObj.TotalSquarFootLand);
                    sqlCmd.Parameters.AddWithValue("@totalSquareFootHouse", workOrder.PropertyObj.TotalSquareFootHouse);
                    sqlCmd.Parameters.AddWithValue("@misNumber", workOrder.PropertyObj.MISNumber);
                    sqlCmd.Parameters.AddWithValue("@listingStatus", workOrder.PropertyObj.ListingStatus);
                    sqlCmd.Parameters.AddWithValue("@propertyDescription", workOrder.PropertyObj.PropertyDescription);
                }
                // Address parameters are likewise added only when AddresObj is present.
                if (workOrder.AddresObj != null)
                {
                    sqlCmd.Parameters.AddWithValue("@addressLine1", workOrder.AddresObj.AddressLine1);
                    sqlCmd.Parameters.AddWithValue("@addressLine2", workOrder.AddresObj.AddressLine2);
                    sqlCmd.Parameters.AddWithValue("@city", workOrder.AddresObj.City);
                    sqlCmd.Parameters.AddWithValue("@state", workOrder.AddresObj.State);
                    sqlCmd.Parameters.AddWithValue("@country", workOrder.AddresObj.Country);
                    sqlCmd.Parameters.AddWithValue("@zipcode", workOrder.AddresObj.ZipCode);
                    sqlCmd.Parameters.AddWithValue("@latitude", workOrder.AddresObj.Latitude);
                    sqlCmd.Parameters.AddWithValue("@longitude", workOrder.AddresObj.Longitude);
                    sqlCmd.Parameters.AddWithValue("@searchText", workOrder.AddresObj.SearchText);
                }
                // A null or empty schedule list sends no @artistScheduleXml parameter.
                if (workOrder.ArtistScheduleObj != null && workOrder.ArtistScheduleObj.Count > 0)
                {
                    // Builds one Artist element per schedule with a Product child per speciality.
                    // For example, one artist with two specialities gives <root><Artist ArtistId=…
                    // IsFullDay="true" …><Product ProductTypeId=… ProductQuantity=… /><Product …
                    // /></Artist></root>. IsFullDay is written as "true" or "false". A null
                    // speciality list gives an Artist element with no Product children.
                    sqlCmd.Parameters.AddWithValue("@artistScheduleXml", new XElement("root",
                        from schedule in workOrder.ArtistScheduleObj
                        select new XElement("Artist",
                            new XAttribute("ArtistId", schedule.ArtistId ?? ""),
                            new XAttribute("ArtistUserId", schedule.ArtistUserId ?? ""),
                            new XAttribute("StartDate", schedule.ArtistStartDate ?? ""),
                            new XAttribute("StartTime", schedule.ArtistStartTime ?? ""),
                            new XAttribute("EndDate", schedule.ArtistEndDate ?? ""),
                            new XAttribute("EndTime", schedule.ArtistEndTime ?? ""),
                            new XAttribute("CalendarStartDateTime", schedule.ArtistCalendarStartDateTime ?? ""),
                            new XAttribute("CalendarEndDateTime", schedule.ArtistCalendarEndDateTime ?? ""),
                            new XAttribute("IsFullDay", schedule.IsFullDay),
                            new XAttribute("ArtistNotes", schedule.ArtistNotes ?? ""),
                            from speciality in schedule.ArtistWorkOrderSpecialityList ?? new List<ArtistWorkOrderSpeciality>()
                            select new XElement("Product",
                                new XAttribute("ProductTypeId", speciality.ProductTypeId ?? ""),
                                new XAttribute("ProductQuantity", speciality.ProductQuantity ?? "")))).ToString());
                }
                // FetchProc is used because the procedure returns rows holding the saved work
                // order ids.
                ResponseDTO<DataSet> responseData = FetchProc(storedProc, sqlCmd);
                // Joins every WorkOrderID in the first table. Rows "a" and "b" give "a,b", and no
                // rows give "".
                response.Data = string.Join(",", FirstTable(responseData).Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr["WorkOrderID"])));
                // As in AddProduct, Message holds the procedure's result code.
                response.Message = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// The work order is saved the same way for the business layer's AddWorkOrder_BL; only the
        /// calendar entries it makes afterwards differ.
        /// </summary>
        public WorkOrderResponse<string> AddWorkOrder_BL(AddWorkOrderDTO workOrderObj)
        {
            // Passes straight through to AddWorkOrder, so the same procedure and parameters are
            // used.
            return AddWorkOrder(workOrderObj);
        }

        /// <summary>
        /// Checks whether a work order already has its folder, as CheckWorkOrderFolderMappingArtist
        /// does; RData is the folder id or "notfound".
        /// </summary>
        public CustomResponse<string> CheckWorkOrderFolderMapping(WorkOrderFolderDetails workOrderForm)
        {
            CustomResponse<string> obj = new CustomResponse<string>();
            // The command and connection are created before the try block, so a missing
            // "GridConnection" entry throws to the caller instead of being reported in RCode.
            SqlCommand sqlCmd = ProcCommand();
            SqlConnection sqlConn = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
            try
            {
                // Opening inside the try block means a connection failure is returned as RCode
                // text rather than thrown.
                sqlConn.Open();
                sqlCmd.Connection = sqlConn;
                // Parameters are typed explicitly here, so the id strings are converted to Guid
                // before the call.
                sqlCmd.Parameters.Add("@assetName", SqlDbType.NVarChar).Value = workOrderForm.AssetName;
                if (!string.IsNullOrEmpty(workOrderForm.ParentId))
                {
                    // ParentId is optional. When it is empty, @parentId is not sent at all.
                    sqlCmd.Parameters.Add("@parentId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ParentId);
                }
                // Guid.Parse throws on a null or malformed id, and the catch block below turns
                // that into an RCode message.
                sqlCmd.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ClientId);
                sqlCmd.Parameters.Add("@tokenID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.TokenID);
                sqlCmd.Parameters.Add("@userUniqueID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.UserUniqueID);
                sqlCmd.Parameters.Add("@WorkOrderId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.WorkOrderId);
                // Output parameter of up to 50 characters, filled by the procedure and read after
                // the call.
                sqlCmd.Parameters.Add("@FolderID", SqlDbType.NVarChar, 50);
                sqlCmd.Parameters["@FolderID"].Direction = ParameterDirection.Output;

                // The command is passed by ref, so the output value is read from whichever command
                // the call leaves in sqlCmd.
                commonUtilityDal.AddUpdateData("Proc_CheckWorkOrderFolderMapping", ref sqlCmd);

                // If the procedure leaves the output NULL, Convert.ToString yields "".
                obj.RData = Convert.ToString(sqlCmd.Parameters["@FolderID"].Value);
                // Set only after the call returns, so "success" means the procedure ran without
                // throwing, not that a folder was found.
                obj.RCode = "success";
            }
            catch (Exception e)
            {
                // On failure RCode holds the exception message and RData is not set. Nothing is
                // thrown, so callers must compare RCode with "success".
                obj.RCode = e.Message;
                LogHelper.LogException(e);
            }
            finally
            {
                // Runs on every path. Close can be called on a connection that never opened
                // without raising an error.
                sqlConn.Close();
            }
            return obj;
        }

        /// <summary>
        /// Records the folder created for a work order (AssetId) against the work order.
        /// </summary>
        public CustomResponse<string> AddWorOrderFolderMapping(WorkOrderFolderDetails workOrderForm)
        {
            CustomResponse<string> obj = new CustomResponse<string>();
            SqlCommand sqlCmd = ProcCommand();
            // Outside the try block, as in CheckWorkOrderFolderMapping, so a missing connection
            // string is thrown to the caller.
            SqlConnection sqlConn = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
            try
            {
                sqlConn.Open();
                sqlCmd.Connection = sqlConn;
                sqlCmd.Parameters.Add("@WorkOrderId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.WorkOrderId);
                // The caller's AssetId is stored under the @FolderID name.
                sqlCmd.Parameters.Add("@FolderID", SqlDbType.NVarChar, 50).Value = workOrderForm.AssetId;
                sqlCmd.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.ClientId);
                sqlCmd.Parameters.Add("@userUniqueID", SqlDbType.UniqueIdentifier).Value = Guid.Parse(workOrderForm.UserUniqueID);

                commonUtilityDal.AddUpdateData("Proc_AddWorkOrderFolderMapping", ref sqlCmd);

                // RData echoes the AssetId that was sent, not a value read back from the database.
                obj.RData = workOrderForm.AssetId;
                obj.RCode = "success";
            }
            catch (Exception e)
            {
                // Errors, including a Guid.Parse failure, end up as the message in RCode together
                // with a log entry.
                obj.RCode = e.Message;
                LogHelper.LogException(e);
            }
            finally
            {
                sqlConn.Close();
            }
            return obj;
        }

        /// <summary>
        /// Stores the work order as it was before a change, under the given audit type. A
        /// SqlException reaches the caller as it is.
        /// </summary>
        public void AuditWorkOrder(string workOrderId, string userId, string auditType, WorkOrderViewDTO workOrder)
        {
            // This method has no try block, so any exception raised here, not only SqlException,
            // reaches the caller unchanged.
            SqlCommand sqlCmd = ProcCommand();
            sqlCmd.Parameters.AddWithValue("@workOrderId", workOrderId);
            sqlCmd.Parameters.AddWithValue("@userId", userId);
            sqlCmd.Parameters.AddWithValue("@auditType", auditType);
            // The whole view DTO is stored as one JSON string. A null workOrder serializes to
            // "null".
            sqlCmd.Parameters.AddWithValue("@workOrderDetails", JsonConvert.SerializeObject(workOrder));
            commonUtilityDal.AddUpdateData("Proc_Grid_WorkOrder_Audit", sqlCmd, true, true);
        }
        #endregion

        #region Reports
        /// <summary>
        /// Returns one page of areas for a firm. The page size and number come from searchObj,
        /// which must not be null.
        /// </summary>
        public CustomResponse<List<AreaDTO>> FetchAreasReport(string firmId, string areaid, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<AreaDTO>> response = new CustomResponse<List<AreaDTO>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@pageSize", searchObj.Pagesize);
                sqlCmd.Parameters.AddWithValue("@pageNumber", searchObj.PageNumber);
                sqlCmd.Parameters.AddWithValue("@firmId", firmId);
                // With no areaid, @areaId is left out rather than sent as empty.
                if (!string.IsNullOrEmpty(areaid))
                {
                    sqlCmd.Parameters.AddWithValue("@areaId", areaid);
                }
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Reports_FetchAreas", sqlCmd);
                response.RData = new List<AreaDTO>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    AreaDTO areaDTO = new AreaDTO();
                    areaDTO.AreaId = Convert.ToString(dr["AreaID"]);
                    areaDTO.AreaName = Convert.ToString(dr["AreaName"]);
                    areaDTO.AreaShortName = Convert.ToString(dr["AreaShortName"]);
                    areaDTO.AreaZipCode = Convert.ToString(dr["AreaZipCode"]);
                    areaDTO.ArtistFirmID = Convert.ToString(dr["ArtistFirmID"]);
                    // Only these six columns are mapped, so the location fields of AreaDTO stay
                    // unset.
                    areaDTO.State = Convert.ToString(dr["State"]);
                    response.RData.Add(areaDTO);
                }
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Returns one page of a firm's packages from the first result table.
        /// </summary>
        public CustomResponse<List<PackageDTO>> FetchPackagesReport(string firmId, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PackageDTO>> response = new CustomResponse<List<PackageDTO>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@pageSize", searchObj.Pagesize);
                sqlCmd.Parameters.AddWithValue("@pageNumber", searchObj.PageNumber);
                sqlCmd.Parameters.AddWithValue("@firmId", firmId);
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Reports_FetchPackages", sqlCmd);
                response.RData = new List<PackageDTO>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    // Mapped here rather than with PackageFromRow because this report does not
                    // read ClientID.
                    PackageDTO packageObj = new PackageDTO();
                    packageObj.PackageID = Convert.ToString(dr["PackageID"]);
                    packageObj.PackageName = Convert.ToString(dr["PackageName"]);
                    packageObj.PackageDescription = Convert.ToString(dr["PackageDescription"]);
                    packageObj.PackagePrice = Convert.ToString(dr["PackagePrice"]);
                    packageObj.PackageTime = Convert.ToString(dr["PackageTime"]);
                    packageObj.ArtistFirmID = Convert.ToString(dr["ArtistFirmID"]);
                    response.RData.Add(packageObj);
                }
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }

        /// <summary>
        /// Lists cancelled and on-hold shoots (title picks which), with the filters of
        /// FetchCustomerShootReport.
        /// </summary>
        public CustomResponse<List<ShootReport>> FetchCancellationAndOnHoldShoot(string title, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid)
        {
            // Returns one page of cancelled or on-hold shoots. Status and RCode are copied from
            // the procedure response.
            CustomResponse<List<ShootReport>> response = new CustomResponse<List<ShootReport>>();
            try
            {
                SqlCommand sqlCmd = ProcCommand();
                sqlCmd.Parameters.AddWithValue("@pageSize", searchObj.Pagesize);
                sqlCmd.Parameters.AddWithValue("@pageNumber", searchObj.PageNumber);
                // title is always sent. Every other filter below is added only when it is
                // non-empty.
                sqlCmd.Parameters.AddWithValue("@title", title);
                if (!string.IsNullOrEmpty(startDate))
                {
                    sqlCmd.Parameters.AddWithValue("@startDate", startDate);
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    sqlCmd.Parameters.AddWithValue("@endDate", endDate);
                }
                if (!string.IsNullOrEmpty(speciality))
                {
                    sqlCmd.Parameters.AddWithValue("@speciality", speciality);
                }
                if (!string.IsNullOrEmpty(areaid))
                {
                    sqlCmd.Parameters.AddWithValue("@areaId", areaid);
                }
                if (!string.IsNullOrEmpty(customerid))
                {
                    sqlCmd.Parameters.AddWithValue("@customerId", customerid);
                }
                ResponseDTO<DataSet> responseData = FetchProc("Proc_Grid_Reports_FetchCancellationAndOnHoldShoots", sqlCmd);
                response.RData = new List<ShootReport>();
                foreach (DataRow dr in FirstTable(responseData).Rows)
                {
                    ShootReport shoot = new ShootReport();
                    // CustomerID and UserID are both filled from the same UserID column.
                    shoot.CustomerID = Convert.ToString(dr["UserID"]);
                    shoot.CustomerName = Convert.ToString(dr["UserName"]);
                    shoot.CustomerPhoneNumber = Convert.ToString(dr["PhoneNumber"]);
                    shoot.CustomerBrokerageName = Convert.ToString(dr["BrokerageFirmName"]);
                    shoot.WorkorderID = Convert.ToString(dr["WorkOrderID"]);
                    shoot.WorkorderIdentity = Convert.ToString(dr["WorkOrderIdentity"]);
                    shoot.ShootAddress = Convert.ToString(dr["WorkOrderName"]);
                    shoot.ShootPrice = Convert.ToString(dr["WorkOrderPrice"]);
                    shoot.ShootSpecialities = Convert.ToString(dr["WorkOrderProductTypes"]);
                    shoot.RegionName = Convert.ToString(dr["RegionName"]);
                    shoot.RegionId = Convert.ToString(dr["RegionId"]);
                    shoot.WorkOrderStatus = Convert.ToString(dr["WorkOrderStatus"]);
                    // CancellationFee comes from the CancellationAmount column.
                    shoot.CancellationFee = Convert.ToString(dr["CancellationAmount"]);
                    // IsPaid is kept as text, so a NULL becomes "" instead of failing as a boolean
                    // conversion would.
                    shoot.IsPaid = Convert.ToString(dr["IsPaid"]);
                    shoot.UserID = Convert.ToString(dr["UserID"]);
                    response.RData.Add(shoot);
                }
                response.Status = responseData.Status;
                response.RCode = responseData.RCode;
            }
            catch (Exception ex)
            {
                throw GenericException(ex);
            }
            return response;
        }
        #endregion
    }
}
