/*
 * Exposes the product, package, area, subscription and user-registration operations of the
 * Grid_API service as thin wrappers. Each call creates a fresh Grid_APIBusinessLayer, or in a few
 * cases a data access layer object, and returns its result. Methods that return plain types
 * (string, the list DTOs, PackageInfo, SubscriptionInfo) only log or hand off exceptions and
 * return whatever default they started with. The CustomResponse methods check a token through
 * CommonUtility.IsTokenValid and report failure in the body with Status 1 and a message in RCode.
 * Saving a package or an area is two steps: the entity is saved first, and only when that save
 * reports success are the nested product or area lists serialized to an XML string and saved as
 * links. The registration and artist-bio methods instead signal a bad token through the HTTP
 * status on responseCtx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarolio.Service_DTO;
using Grid_API.DTO;
using Grid_API.BusinessLayer;
using Grid_API.DataAccessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DataAccessLayer;
using System.ServiceModel.Web;
using System.Net;


namespace Grid_API.ServiceLayer
{
    /// <summary>
    /// This service provides APIs related to Grid_API
    /// </summary>
    public partial class GridAPIService : IGridAPIService
    {
        #region Product APIs

        /// <summary>
        /// Changes Product status
        /// </summary>
        /// <param name="product">ProductDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public string ChangeProductStatus(ProductDTO product)
        {
            // results keeps string.Empty unless the business call returns a value. This operation
            // does no token check of its own.
            string results = string.Empty;
            try
            {
                // Each call creates its own Grid_APIBusinessLayer instance rather than reusing one
                // held by the service.
                results = new Grid_APIBusinessLayer().ChangeProductStatus(product);
            }
            catch (CustomApplicationException exCustom)
            {
                // Custom exceptions go to ExceptionUtility while all others are only logged; in
                // both cases the local result is left as initialized.
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            // The caller gets the business layer's string on success; a non-custom exception
            // leaves string.Empty.
            return results;
        }

        /// <summary>
        /// Fetches Product details for a Artist firm
        /// </summary>
        /// <param name="artistFirmID">Artist Firm ID</param>
        /// <returns>Product info</returns>
        public ProductDetailsDTOList FetchAllProducts(string artistFirmID)
        {
            // An empty list is the fallback, so a non-custom exception that is only logged still
            // returns a ProductDetailsDTOList instance rather than null.
            ProductDetailsDTOList productInfo = new ProductDetailsDTOList();
            try
            {
                // artistFirmID is passed through unchanged; this layer does no token check or
                // validation.
                productInfo = new Grid_APIBusinessLayer().FetchAllProducts(artistFirmID);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return productInfo;
        }

        /// <summary>
        /// Fetches Product details by ID
        /// </summary>
        /// <param name="productID">Product ID</param>
        /// <returns>Product info</returns>
        public CustomResponse<ProductDTO> FetchProductByID(string productID, string tokenID)
        {
            // Status and RCode carry the outcome. On an invalid token, a custom exception or any
            // other exception, Status becomes 1 and RCode holds unAuthorized or the exception
            // message, while RData is left as initialized.
            CustomResponse<ProductDTO> productInformation = new CustomResponse<ProductDTO>();
            Grid_APIBusinessLayer productBusinessObj = new Grid_APIBusinessLayer();
            try
            {
                // The token is checked before the business layer is touched, so a request with an
                // invalid token never reaches FetchProductByID.
                if (CommonUtility.IsTokenValid(tokenID))
                    //Fetch the product information from business layer
                    productInformation = productBusinessObj.FetchProductByID(productID);
                else
                {
                    // Only Status and RCode are set here; RData stays as the new CustomResponse
                    // holds it.
                    productInformation.Status = 1;
                    productInformation.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                // Status and RCode are filled in before the handler is called, so the response
                // already describes the failure whatever the handler then does.
                productInformation.Status = 1;
                productInformation.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<ProductDTO>(exCustom);
            }
            catch (Exception ex)
            {
                productInformation.Status = 1;
                productInformation.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return productInformation;
        }

        #endregion

        #region Package APIs

        /// <summary>
        /// Add Package
        /// </summary>
        /// <param name="package">PackageDTO object with data</param> 
        /// <returns>Saved information</returns>
        public PackageInfo<PackageDetailsDTO> AddPackage(PackageDTO package)
        {
            // A new PackageInfo is the fallback. If the save throws, Message stays as the new
            // instance holds it, and the association blocks below then run only if that Message is
            // non-null and contains '-'.
            PackageInfo<PackageDetailsDTO> results = new PackageInfo<PackageDetailsDTO>();
            try
            {
                results = new Grid_APIBusinessLayer().AddPackage(package);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }

            // Success is inferred from Message: when the save returns a value containing a hyphen,
            // that value is taken as the new package's ID. For example, a Message of "ab-12" with
            // two Products sets PackageID to "ab-12" and saves both product links, while a message
            // with no '-' skips linking entirely.
            if ((package.Product != null) && (package.Product.Count > 0) && (results.Message != null) && (results.Message.IndexOf('-') != -1))
            {
                //Upon successful Package creation, associate it with Products
                package.PackageID = results.Message;
                package.UserID = package.ModifiedBy;
                // The CustomResponse from the association is neither checked nor returned, so the
                // result of AddPackage reflects only the package save.
                AssociatePackagesToProducts(package);
            }

            // Area links are saved separately from product links, using the same hyphen test, so a
            // package can get both, either or neither. ModifiedBy is copied into UserID so the
            // links are recorded under the user who saved the package.
            if ((package.Area != null) && (package.Area.Count > 0) && (results.Message != null) && (results.Message.IndexOf('-') != -1))
            {
                //Upon successful Package creation, associate it with Areas
                package.PackageID = results.Message;
                package.UserID = package.ModifiedBy;
                AssociatePackagesToArea(package);
            }

            return results;
        }

        /// <summary>
        /// Update Package
        /// </summary>
        /// <param name="package">PackageDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public string UpdatePackage(PackageDTO package)
        {
            // Starts empty, so the success text checked below is never matched after a failed
            // update.
            string results = string.Empty;
            try
            {
                // The package's Product and Area lists are used again after this call to decide
                // whether links are resaved.
                results = new Grid_APIBusinessLayer().UpdatePackage(package);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }

            // Relinking depends on the exact text "Package updated successfully" returned by the
            // business layer. Any other result, including string.Empty after an exception, skips
            // relinking. The package keeps its existing PackageID, since an update produces no new
            // ID.
            if ((package.Product.Count > 0) && (results.Equals("Package updated successfully")))
            {
                //Upon successful Package update, associate it with Products
                package.PackageID = package.PackageID;
                package.UserID = package.ModifiedBy;
                // Products are relinked before areas, and each association call checks
                // package.TokenID again on its own.
                AssociatePackagesToProducts(package);
            }

            // Area links use the same success text, so they are resaved after an update only when
            // the products' condition on results also holds.
            if ((package.Area.Count > 0) && (results.Equals("Package updated successfully")))
            {
                //Upon successful Package update, associate it with Areas
                package.PackageID = package.PackageID;
                package.UserID = package.ModifiedBy;
                AssociatePackagesToArea(package);
            }
            return results;
        }

        /// <summary>
        /// Changes Package status
        /// </summary>
        /// <param name="package">PackageDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public string ChangePackageStatus(PackageDTO package)
        {
            // No token check here; the business layer's string is returned, or string.Empty after
            // a non-custom exception.
            string results = string.Empty;
            try
            {
                // The status change is forwarded as is, with no association step afterwards,
                // unlike AddPackage and UpdatePackage.
                results = new Grid_APIBusinessLayer().ChangePackageStatus(package);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Fetches Package details for a Artist firm
        /// </summary>
        /// <param name="artistFirmID">Artist Firm ID</param>
        /// <returns>Package info</returns>
        public PackageDetailsDTOList FetchAllPackages(string artistFirmID)
        {
            // An empty PackageDetailsDTOList is returned when a non-custom exception is logged.
            PackageDetailsDTOList packageInfo = new PackageDetailsDTOList();
            try
            {
                // This fetch requires no token at this layer, unlike FetchPackageByID.
                packageInfo = new Grid_APIBusinessLayer().FetchAllPackages(artistFirmID);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return packageInfo;
        }

        /// <summary>
        /// Fetches Package details by ID
        /// </summary>
        /// <param name="packageID">Package ID</param>
        /// <returns>Package info</returns>
        public CustomResponse<PackageDTO> FetchPackageByID(string packageID, string tokenID)
        {
            // Failure is reported the same way as in FetchProductByID: Status 1, with RCode set to
            // unAuthorized or the exception message.
            CustomResponse<PackageDTO> packageInformation = new CustomResponse<PackageDTO>();
            Grid_APIBusinessLayer productBusinessObj = new Grid_APIBusinessLayer();
            try
            {
                // An invalid token short-circuits before any business-layer lookup.
                if (CommonUtility.IsTokenValid(tokenID))
                    //Fetch the package information from business layer
                    packageInformation = productBusinessObj.FetchPackageByID(packageID);
                else
                {
                    packageInformation.Status = 1;
                    // unAuthorized is the shared failure code used by every token-guarded method
                    // in the service.
                    packageInformation.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                packageInformation.Status = 1;
                packageInformation.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<PackageDTO>(exCustom);
            }
            catch (Exception ex)
            {
                packageInformation.Status = 1;
                packageInformation.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return packageInformation;
        }

        #endregion

        #region Area APIs

        /// <summary>
        /// Fetches Adhoc Product info based on Area
        /// </summary>
        /// <param name="areaId">The Area Id</param>
        /// <returns>An instance of AreaAdOnDTOListDTO type</returns>
        public AreaAdOnDTOListDTO FetchProductAdOnsPerArea(string areaId)
        {
            // Returns an empty AreaAdOnDTOListDTO when a non-custom exception is logged; no token
            // is required.
            AreaAdOnDTOListDTO productInfo = new AreaAdOnDTOListDTO();
            try
            {
                productInfo = new Grid_APIBusinessLayer().FetchProductAdOnsPerArea(areaId);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaAdOnDTOListDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return productInfo;
        }

        /// <summary>
        /// Same shape as FetchProductAdOnsPerArea, but it calls the business layer's
        /// Fetch_WorkOrderProductAdOnsPerArea and returns that result without change.
        /// </summary>
        public AreaAdOnDTOListDTO Fetch_WorkOrderProductAdOnsPerArea(string areaId)
        {
            AreaAdOnDTOListDTO productInfo = new AreaAdOnDTOListDTO();
            try
            {
                productInfo = new Grid_APIBusinessLayer().Fetch_WorkOrderProductAdOnsPerArea(areaId);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaAdOnDTOListDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return productInfo;
        }

        /// <summary>
        /// Fetches Package info based on Area
        /// </summary>
        /// <param name="areaId">The Area Id</param>
        /// <param name="searchType">Email,City,Agent</param>
        /// <returns>An instance of AreaPackageListDTO type</returns>
        public AreaPackageListDTO FetchPackagesPerArea(string areaId, string searchType)
        {
            // An empty AreaPackageListDTO is the fallback result on a logged exception.
            AreaPackageListDTO productInfo = new AreaPackageListDTO();
            try
            {
                // searchType is passed through unchanged; this layer does not check it against the
                // values named in the summary.
                productInfo = new Grid_APIBusinessLayer().FetchPackagesPerArea(areaId, searchType);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaPackageListDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return productInfo;
        }


        /// <summary>
        /// Token-guarded like the other CustomResponse methods, but it calls
        /// Grid_APIDataAccessLayer directly and skips the business layer.
        /// </summary>
        public CustomResponse<List<ArtistScheduleDTO>> FetchArtistScheduleByWorkOrder(string WorkOrderID, string tokenId)
        {
            CustomResponse<List<ArtistScheduleDTO>> productInfo = new CustomResponse<List<ArtistScheduleDTO>>();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    // WorkOrderID goes to the data access layer as received.
                    productInfo = new Grid_APIDataAccessLayer().FetchArtistScheduleByWorkOrder(WorkOrderID);
                }
                else
                {
                    // An invalid token clears RData explicitly and sets Status 1 with RCode
                    // unAuthorized.
                    productInfo.RData = null;
                    productInfo.Status = 1;
                    productInfo.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                // Unlike the fetch-by-ID methods, neither catch block sets Status or RCode, so a
                // failure returns the response as it stood before the call.
                ExceptionUtility.HandleCustomApplicationException<ArtistScheduleDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return productInfo;
        }

        #endregion

        #region AssociatePackagesToProducts

        /// <summary>
        /// Associates the Selected Packages To Products
        /// </summary>
        /// <param name="package">An instance of PackageDTO type containing the details</param>
        /// <returns>PackageID</returns>
        public CustomResponse<string> AssociatePackagesToProducts(PackageDTO package)
        {
            // productInfoXMLString stays empty when package.Product is null, and that empty string
            // is still passed to the business layer.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            string productInfoXMLString = string.Empty;
            try
            {
                // The token is read from the package itself, so callers such as AddPackage and
                // UpdatePackage must leave TokenID set on the DTO they pass in. A null package
                // throws inside the try and comes back as Status 1 with the exception message.
                if (CommonUtility.IsTokenValid(package.TokenID))
                {
                    if (package.Product != null)
                    {
                        // For two products the string takes the shape <root><PackageProduct
                        // ProductID="p1" ProductQuantity="2" ProductPrice="10"/><PackageProduct
                        // .../></root>, with each value inserted in its string form. An empty list
                        // yields <root></root>.
                        productInfoXMLString = "<root>";
                        for (int index = 0; index < package.Product.Count; index++)
                        {
                            productInfoXMLString += "<PackageProduct ProductID=\"" + package.Product[index].ProductID +
                                                            "\" ProductQuantity=\"" + package.Product[index].ProductQuantity +
                                                            "\" ProductPrice=\"" + package.Product[index].ProductPrice +
                                                            "\"";
                            // Closing each element on its own gives a self-closing tag, so each
                            // product is one empty element that carries only attributes.
                            productInfoXMLString += "/>";
                        }
                        // The root is closed after the loop so the string is a single document
                        // however many products there are.
                        productInfoXMLString += "</root>";
                    }
                    //Save the package information through the business layer
                    results = gridAPIBusinessLayer.AssociatePackagesToProducts(package, productInfoXMLString);
                }
                else
                {
                    // On an invalid token RData, Status and RCode are all set, so a caller
                    // checking either RData or Status sees the failure.
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                // The exception message is copied into both RData and RCode before the handler
                // runs.
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }
        #endregion

        #region AssociatePackagesToArea

        /// <summary>
        /// Associates the Selected Packages To Area
        /// </summary>
        /// <param name="package">An instance of PackageDTO type containing the details</param>
        /// <returns>PackageID</returns>
        public CustomResponse<string> AssociatePackagesToArea(PackageDTO package)
        {
            // Works like AssociatePackagesToProducts, but serializes the package's areas along
            // with each area's own product list.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            string productInfoXMLString = string.Empty;
            try
            {
                // A null package or Area list is handled as in the product association: the token
                // check or the null test decides what reaches the business layer.
                if (CommonUtility.IsTokenValid(package.TokenID))
                {
                    if (package.Area != null)
                    {
                        // One PackageArea element per area, with AreaID and AreaPackagePrice
                        // attributes. For example, area A1 priced 50 with product P1 at 5 gives
                        // <root><PackageArea AreaID="A1"
                        // AreaPackagePrice="50"><AreaPackageProducts><Product ProductID="P1"
                        // ProductPrice="5" /></AreaPackageProducts></PackageArea></root>.
                        productInfoXMLString = "<root>";
                        for (int index = 0; index < package.Area.Count; index++)
                        {
                            productInfoXMLString += "<PackageArea AreaID=\"" + package.Area[index].AreaId +
                                                            "\" AreaPackagePrice=\"" + package.Area[index].AreaPackagePrice +
                                                            "\">";

                            // A null or empty product list leaves PackageArea with no children
                            // rather than an empty AreaPackageProducts wrapper.
                            if ((package.Area[index].Product != null) && package.Area[index].Product.Count > 0)
                            {
                                productInfoXMLString += "<AreaPackageProducts>";

                                // index_ walks the current area's products while index walks the
                                // areas.
                                for (int index_ = 0; index_ < package.Area[index].Product.Count; index_++)
                                {
                                    productInfoXMLString += "<Product ProductID=\"" + package.Area[index].Product[index_].ProductID +
                                                            "\" ProductPrice=\"" + package.Area[index].Product[index_].ProductPrice + "\" />";
                                }
                                productInfoXMLString += "</AreaPackageProducts>";
                            }
                            // Each PackageArea is closed after its optional product block so the
                            // nesting stays balanced.
                            productInfoXMLString += "</PackageArea>";
                        }
                        // When Area is non-null but empty, the result is just <root></root>.
                        productInfoXMLString += "</root>";
                    }
                    //Save the package information through the business layer
                    results = gridAPIBusinessLayer.AssociatePackagesToArea(package, productInfoXMLString);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }
        #endregion

        #region AddArea
        /// <summary>
        /// Add Area
        /// </summary>
        /// <param name="area">AreaDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public CustomResponse<string> AddArea(AreaDTO area)
        {
            // The area must be saved before its products can be linked, because the new area's ID
            // comes back in RData.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // The token comes from the AreaDTO, and AssociateAreaToProducts checks the same
                // token again.
                if (CommonUtility.IsTokenValid(area.TokenID))
                {
                    // On success the business layer's response is returned unchanged to the
                    // caller.
                    results = grid_APIBusinessLayer.AddArea(area);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            // Status 0 is treated as success, and every failure path above sets Status to 1, so
            // linking follows only a business-layer result with Status 0. For example, RData "A7"
            // with Status 0 sets area.AreaId to "A7" and then saves the area's products under it.
            if (results.Status == 0)
            {
                area.AreaId = results.RData;
                // The association's own response is not returned; results still holds the AddArea
                // outcome.
                AssociateAreaToProducts(area);
            }
            return results;
        }

        /// <summary>
        /// Fetches Area details by ID
        /// </summary>
        /// <param name="areaID">Area ID</param>
        /// <returns>Area information</returns>
        public CustomResponse<AreaDTO> FetchAreaByID(string areaID, string tokenID)
        {

            // Failure is reported through Status 1 and RCode, leaving RData as initialized.
            CustomResponse<AreaDTO> areaInformation = new CustomResponse<AreaDTO>();
            Grid_APIBusinessLayer grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // Only a valid token lets the lookup reach the business layer.
                if (CommonUtility.IsTokenValid(tokenID))
                    //Fetch the area information from business layer
                    areaInformation = grid_APIBusinessLayer.FetchAreaByID(areaID);
                else
                {
                    areaInformation.Status = 1;
                    areaInformation.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                areaInformation.Status = 1;
                areaInformation.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                areaInformation.Status = 1;
                areaInformation.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return areaInformation;
        }

        public CustomResponse<string> DeleteArea(string areaID, string tokenID)
        {
            // Failure is reported in RData, Status and RCode alike, as in AddArea.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer grid_APIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // An invalid token leaves the area untouched, because DeleteArea is only called
                // after the check.
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    results = grid_APIBusinessLayer.DeleteArea(areaID);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Mark Area as Artist/Agent Home Location
        /// </summary>
        /// <param name="areaID">Area ID</param>
        /// <returns>Result information</returns>
        public CustomResponse<string> MarkAsHomeLocation(string areaID, string tokenID)
        {
            CustomResponse<string> results = new CustomResponse<string>();
            // Goes straight to Grid_APIDataAccessLayer rather than the business layer.
            Grid_APIDataAccessLayer dataAccessLayerObj = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // areaID is passed as received, and the data access layer's response is
                    // returned unchanged.
                    results = dataAccessLayerObj.MarkAsHomeLocation(areaID);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Update Area
        /// </summary>
        /// <param name="area">AreaDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public CustomResponse<string> UpdateArea(AreaDTO area)
        {
            // Same token and error handling as AddArea, but no ID is taken from the result.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(area.TokenID))
                {
                    // The AreaId already on the DTO identifies the area being updated.
                    results = gridAPIBusinessLayer.UpdateArea(area);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }

            // Relinking reuses the DTO's existing AreaId and, as in AddArea, happens only when
            // Status is 0; its response is discarded.
            if (results.Status == 0)
            {
                AssociateAreaToProducts(area);
            }
            return results;
        }
        #endregion

        #region AssociateAreaToProducts

        /// <summary>
        /// Associates the Selected Products To Area
        /// </summary>
        /// <param name="area">An instance of AreaDTO type containing the details</param>
        /// <returns>Result information</returns>
        public CustomResponse<string> AssociateAreaToProducts(AreaDTO area)
        {
            // Called by AddArea and UpdateArea after a successful save, and also callable on its
            // own, since it checks area.TokenID itself.
            CustomResponse<string> results = new CustomResponse<string>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            string productInfoXMLString = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(area.TokenID))
                {
                    // A null Product list sends an empty string to the business layer, while an
                    // empty list sends <root></root>.
                    if (area.Product != null)
                    {
                        productInfoXMLString = "<root>";
                        for (int index = 0; index < area.Product.Count; index++)
                        {
                            // Each AreaProduct carries only ProductID and ProductPrice, with no
                            // quantity, e.g. <root><AreaProduct ProductID="P1"
                            // ProductPrice="5"/></root>.
                            productInfoXMLString += "<AreaProduct ProductID=\"" + area.Product[index].ProductID +
                                                            "\" ProductPrice=\"" + area.Product[index].ProductPrice +
                                                            "\"";
                            productInfoXMLString += "/>";
                        }
                        productInfoXMLString += "</root>";
                    }
                    // AreaId must already be set on the DTO; AddArea assigns it from the save
                    // result before calling here.
                    results = gridAPIBusinessLayer.AssociateAreaToProducts(area, productInfoXMLString);
                }
                else
                {
                    results.RData = unAuthorized;
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.RData = exCustom.Message;
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(exCustom);
            }
            catch (Exception ex)
            {
                results.RData = ex.Message;
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }
        #endregion

        #region FetchAreaBasedOnArtistFirm
        /// <summary>
        /// Fetches the Artists based on Artist firm
        /// </summary>
        /// <param name="artistFirmID">Artist Firm ID</param>
        /// <returns>List of artists</returns>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArtistFirm(string artistFirmID, string tokenID, string searchText)
        {
            // Failure is reported with Status 1 and RCode, and RData is left as initialized.
            CustomResponse<List<ArtistDTO>> results = new CustomResponse<List<ArtistDTO>>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // searchText is passed to the business layer together with artistFirmID without
                // being checked here.
                if (CommonUtility.IsTokenValid(tokenID))
                    //Fetch the artist information from business layer
                    results = gridAPIBusinessLayer.FetchArtistBasedOnArtistFirm(artistFirmID, searchText);
                else
                {
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(exCustom);
            }
            catch (Exception ex)
            {
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Fetches the Area based on Artist firm
        /// </summary>
        /// <param name="artistFirmID">Artist Firm ID</param>
        /// <returns>List of areas</returns>
        public CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirm(string artistFirmID, string tokenID, string searchText, string artistId)
        {
            CustomResponse<List<AreaDTO>> results = new CustomResponse<List<AreaDTO>>();
            Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_APIBusinessLayer();
            try
            {
                // artistId is one more filter passed along with artistFirmID and searchText.
                if (CommonUtility.IsTokenValid(tokenID))
                    //Fetch the area information from business layer
                    results = gridAPIBusinessLayer.FetchAreaBasedOnArtistFirm(artistFirmID, searchText, artistId);
                else
                {
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<AreaDTO>>(exCustom);
            }
            catch (Exception ex)
            {
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Takes all of its inputs, including the token, in one NearestAreaInputDTO and calls the
        /// data access layer directly. A null inputObj throws inside the try and comes back as
        /// Status 1 with the exception message.
        /// </summary>
        public CustomResponse<List<AreaDTO>> FetchNearestAreaBasedOnArtistFirm(NearestAreaInputDTO inputObj)
        {
            CustomResponse<List<AreaDTO>> results = new CustomResponse<List<AreaDTO>>();
            Grid_APIDataAccessLayer dataAccessLayerObj = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(inputObj.TokenId))
                    //Fetch the area information from data access layer
                    results = dataAccessLayerObj.FetchNearestAreaBasedOnArtistFirm(inputObj);
                else
                {
                    results.Status = 1;
                    results.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException exCustom)
            {
                results.Status = 1;
                results.RCode = exCustom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<AreaDTO>>(exCustom);
            }
            catch (Exception ex)
            {
                results.Status = 1;
                results.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return results;
        }
        #endregion

        #region Subscription APIs

        /// <summary>
        /// Add Subscription (Includes create client (prospect),create Invoice, Billing subscription, mark Quote as Converted
        /// </summary>
        /// <param name="subscription">SubscriptionDTO object with data</param> 
        /// <returns>Saved information</returns>
        public SubscriptionInfo<SubscriptionDetailsDTO> AddSubscription(SubscriptionDTO subscription)
        {
            // No token check and no association step. This layer only forwards the DTO and returns
            // the business layer's SubscriptionInfo, or an empty one after a logged non-custom
            // exception.
            SubscriptionInfo<SubscriptionDetailsDTO> results = new SubscriptionInfo<SubscriptionDetailsDTO>();
            try
            {
                results = new Grid_APIBusinessLayer().AddSubscription(subscription);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDetailsDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Update Subscription
        /// </summary>
        /// <param name="subscription">SubscriptionDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public string UpdateSubscription(SubscriptionDTO subscription)
        {
            // Returns string.Empty when a non-custom exception is logged.
            string results = string.Empty;
            try
            {
                results = new Grid_APIBusinessLayer().UpdateSubscription(subscription);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return results;
        }


        /// <summary>
        /// Change Subscription status
        /// </summary>
        /// <param name="subscription">SubscriptionDTO object with data</param> 
        /// <returns>Saved information in string format</returns>
        public string ChangeSubscriptionStatus(SubscriptionDTO subscription)
        {
            // As with the other status changes, the business layer's string is returned without
            // interpretation.
            string results = string.Empty;
            try
            {
                results = new Grid_APIBusinessLayer().ChangeSubscriptionStatus(subscription);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDTO>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return results;
        }

        /// <summary>
        /// Fetches Subscription details for a Home Owner
        /// </summary>
        /// <param name="clientId">Home Owner ID</param>
        /// <returns>Subscription info</returns>
        public SubscriptionDetailsDTOList FetchAllSubscriptions(string clientId)
        {
            // An empty list is the fallback for a failed fetch.
            SubscriptionDetailsDTOList subscriptionInfo = new SubscriptionDetailsDTOList();
            try
            {
                subscriptionInfo = new Grid_APIBusinessLayer().FetchAllSubscriptions(clientId);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDetailsDTOList>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return subscriptionInfo;
        }

        /// <summary>
        /// Fetches Subscription details for Agent
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        /// <returns>list of active subscription</returns>
        public AgentSubscriptionPackagesList FetchAgentSubscriptions(string agentId)
        {
            // Returns an empty AgentSubscriptionPackagesList when a non-custom exception is
            // logged.
            AgentSubscriptionPackagesList subscriptionInfo = new AgentSubscriptionPackagesList();
            try
            {
                subscriptionInfo = new Grid_APIBusinessLayer().FetchAgentSubscriptions(agentId);
            }
            catch (CustomApplicationException exCustom)
            {
                ExceptionUtility.HandleCustomApplicationException<AgentSubscriptionPackagesList>(exCustom);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
            return subscriptionInfo;
        }

        #endregion

        #region UserManagementAPIs
        /// <summary>
        /// Registers a user
        /// </summary>
        /// <param name="user">ArtistDTO Object</param>
        /// <returns>User's Registration information</returns>
        public UserRegistrationDTO RegisterUser(ArtistDTO user)
        {
            // registrationUserData is the only object returned. It stays empty when the token is
            // invalid, and the 401 is signalled through responseCtx rather than in the body.
            UserRegistrationDTO registrationUserData = new UserRegistrationDTO();
            if (CommonUtility.IsTokenValid(user.TokenID))
            {
                UserRegistrationDTO registedUserData = new UserRegistrationDTO();
                UserResponse<UserDTO> userResonse = new UserResponse<UserDTO>();
                UserManagementDataAccessLayer userManagementDALObj = new UserManagementDataAccessLayer();
                try
                {
                    // The base user record is created first. Its UserData, Message and StatusCode
                    // are copied into registedUserData, the working object that the role-specific
                    // step may replace.
                    userResonse = userManagementDALObj.AddUserInformation(user);
                    registedUserData.UserData = userResonse.UserData;
                    registedUserData.Message = userResonse.Message;
                    registedUserData.StatusCode = userResonse.StatusCode;

                    // A null UserData means no base user came back, so no artist or agent record
                    // is added and only the message and status code are returned.
                    if (registedUserData.UserData != null)
                    {
                        // The role is chosen by substring match with ARTST tested first, so a
                        // UserType containing both markers is registered as an artist. A type
                        // containing neither leaves registedUserData as the base result.
                        if (user.UserType.Contains("ARTST"))
                        {
                            // IsFirm is forwarded only for artists; the data access call returns a
                            // new registration object that replaces the working one.
                            registedUserData = new Grid_APIDataAccessLayer().AddArtist(registedUserData, user.IsFirm);
                        }
                        else if (user.UserType.Contains("AGENT"))
                        {
                            Grid_APIDataAccessLayer gridAPIDataAccessLayerObj = new Grid_APIDataAccessLayer();
                            // Agents are added from the same working object, without the firm
                            // flag.
                            registedUserData = gridAPIDataAccessLayerObj.AddAgent(registedUserData);
                        }
                        // RegisteredUserData comes from the role step, and the user type it
                        // reports replaces the type on the base user data before that data is
                        // returned.
                        registrationUserData.RegisteredUserData = registedUserData.RegisteredUserData;
                        userResonse.UserData.UserType = registedUserData.UserData.UserType;
                        registrationUserData.UserData = userResonse.UserData;
                    }
                    // Message and StatusCode come from the last step that ran: the artist or agent
                    // call when it ran, otherwise the base user creation.
                    registrationUserData.Message = registedUserData.Message;
                    registrationUserData.StatusCode = registedUserData.StatusCode;
                }
                catch (CustomApplicationException exCustom)
                {
                    // StatusCode false marks failure in this response type, in place of the Status
                    // 1 used by CustomResponse.
                    registrationUserData.Message = exCustom.Message;
                    registrationUserData.StatusCode = false;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(exCustom);
                }
                catch (Exception ex)
                {
                    registrationUserData.Message = ex.Message;
                    registrationUserData.StatusCode = false;
                    LogHelper.LogException(ex);
                }
            }
            else
            {
                // The HTTP response itself carries the refusal; the returned body has no message
                // or status code set.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return registrationUserData;
        }

        /// <summary>
        /// Updates Artist bio.
        /// </summary>
        /// <param name="bio">The bio text</param>
        /// <returns>Success Or Failure</returns>
        public WorkOrderResponse<string> UpdateArtistBio(string bio, string artistId, string userId, string tokenId)
        {
            WorkOrderResponse<string> results = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The trailing true selects the bio-text form of UpdateArtistBioVideoOrText.
                    // The token is passed on after being checked here.
                    results = new Grid_APIDataAccessLayer().UpdateArtistBioVideoOrText(bio, artistId, userId, tokenId, true);
                }
                catch (CustomApplicationException exCustom)
                {
                    // A custom exception only sets Message and leaves the HTTP status unchanged,
                    // unlike the generic catch below.
                    results.Message = exCustom.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(exCustom);
                }
                catch (Exception ex)
                {
                    results.Message = ex.Message;
                    LogHelper.LogException(ex);
                    // A non-custom failure sets HTTP status 454 with the description "Error",
                    // along with the message in the body.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // An invalid token returns an empty WorkOrderResponse with HTTP 401.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return results;
        }

        /// <summary>
        /// Updates the artist bio video URL.
        /// </summary>
        /// <param name="bioVideoUrl">The bio video URL.</param>
        /// <param name="artistId">The artist identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="tokenId">The token identifier.</param>
        public WorkOrderResponse<string> UpdateArtistBioVideoUrl(string bioVideoUrl, string artistId, string userId, string tokenId)
        {
            WorkOrderResponse<string> results = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // false selects the video URL form of the shared data access call that
                    // UpdateArtistBio also uses.
                    results = new Grid_APIDataAccessLayer().UpdateArtistBioVideoOrText(bioVideoUrl, artistId, userId, tokenId, false);
                }
                catch (CustomApplicationException exCustom)
                {
                    results.Message = exCustom.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(exCustom);
                }
                catch (Exception ex)
                {
                    results.Message = ex.Message;
                    LogHelper.LogException(ex);
                    // Error handling matches UpdateArtistBio: 454 for a non-custom exception, and
                    // the HTTP status is left unchanged for a custom one.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return results;
        }

        #endregion

    }
}
