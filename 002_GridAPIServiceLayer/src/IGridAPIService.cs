/*
 * Declares the WCF REST contract for work orders, scheduling, profiles, areas, packages, payments,
 * invoices, reports, preferred agents and brokers, and ambassadors, all returning JSON through
 * System.ServiceModel.Web attributes. WebGet operations take their inputs from the query string
 * through their UriTemplate. WebInvoke operations without a UriTemplate are reached at a path
 * equal to the method name and read a JSON body whose members are named exactly like the
 * parameters. BodyStyle sets the response shape: Wrapped returns {"MethodNameResult": value},
 * while WrappedRequest and the WebGet default return the value bare. Token parameters are spelled
 * tokenId, tokenID, TokenId or TokenID, so renaming any method or parameter changes what clients
 * must send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using Grid_API.DTO;
using Brarolio.Service_DTO;

namespace Grid_API.ServiceLayer
{
    /// <summary>
    /// With no Name or Namespace set, the contract takes the interface's own name, so renaming
    /// IGridAPIService changes the contract name in metadata. It does not change the HTTP paths,
    /// which come from each operation's name or UriTemplate. Every member below needs
    /// OperationContract to be exposed; a method added without it is ignored by the service host.
    /// </summary>
    [ServiceContract]
    public interface IGridAPIService
    {

        #region POST METHODS
        /// <summary>
        /// This WS method helps to create new work orders
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> AddWorkOrder(AddWorkOrderDTO workOrderObj);

        /// <summary>
        /// The body is {"workOrderObj": {...}} carrying a WorkOrderDTO, which is not the
        /// AddWorkOrderDTO used by AddWorkOrder and EditWorkOrder. Because the style is
        /// WrappedRequest, the WorkOrderResponse&lt;string&gt; comes back bare, with no
        /// UpdateWorkOrderResult wrapper around it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateWorkOrder(WorkOrderDTO workOrderObj);

        /// <summary>
        /// Helps to fetch work ordres based on a query string
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchWorkOrderDetails?workOrderId={workOrderId}&tokenId={tokenId}&clientId={clientId}&operation={operation}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderDetails(string workOrderId, string tokenId, string clientId,string operation);


        /// <summary>
        /// Feteches area details based on the input
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAreaDetails?clientId={clientId}&tokenId={tokenId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<AreaDTO>> FetchAreaDetails(string clientId, string tokenId);


        /// <summary>
        /// Feteches property types
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchPropertyTypes?clientId={clientId}&tokenId={tokenId}&parentId={parentId}&artistFirmId={artistFirmId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<PropertyTypeDTO>> FetchPropertyTypes(string clientId, string tokenId, string parentId, string artistFirmId);

        /// <summary>
        /// Helps to search for a user/consumer
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<UsersDetailsDTO>> SearchUser(UserSearchDTO userSearchObj);

        /// <summary>
        /// Helps to search agent
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<AgentDTO>> SearchAgent(UserSearchDTO userAgentObj);

        /// <summary>
        /// Helps to fetch the artist work order details based on work order id
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchArtistWorkOrderDetailsById?artistId={artistId}&workorderId={workorderId}&tokenId={tokenId}&clientId={clientId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistWorkOderDTO>> FetchArtistWorkOrderDetailsById(string artistId, string workorderId, string tokenId, string clientId);

        /// <summary>
        /// Helps to fetch all the artist work orders
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAllArtistWorkOrders?artistId={artistId}&tokenId={tokenId}&clientId={clientId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderBasicInfo>> FetchAllArtistWorkOrders(string artistId, string tokenId, string clientId);

        /// <summary>
        /// Helps to fetch work orders based on search inout string
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrdersBySearchString(SearchByQueryDTO workOrderSearchObj);

        /// <summary>
        /// Helps to fetch artist list based on artist schedule
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDate(ArtistScheduleInputDTO inputObj, string TokenId);

        /// <summary>
        /// Helps to fetch calendar info
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<CalendarDTO>> FetchCalendarDetails(CalendarDTO appointments);

        /// <summary>
        /// Helps to insert calendar data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> InsertCalendarDetails(CalendarDTO appointments);


        /// <summary>
        /// Helps to update calendar data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateCalendarDetails(CalendarDTO appointments);

        /// <summary>
        /// Helps to delete the calendar entries
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> DeleteCalendarEvents(CalendarDTO appointments);

        /// <summary>
        /// Add Property Details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateWorkOrderPropertyDetails(PropertyDTO propertyObj, string workorderId, string userId, string tokenId);

        /// <summary>
        /// Helps to update package details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdatePackageDetails(UpdatePackageDTO packageObj);

        /// <summary>
        /// Helps to fetch all packages and products based on the firm artist id
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<FreeToursDTO> FetchFirmFreeTours(string artistFirmId, string TokenId);


        /// <summary>
        /// Helps to validate the customer coupon code, and returns the information if the coupon code is valid or else returns the error message
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> ValidateCoupon(string artistFirmId, string userId, string TokenId, string couponCode);

        

        #endregion

        #region MRIS Web Service

        /// <summary>
        /// POST to the UpdateMRIS path with body members mlsnumber, userId, BrandedWebPageUrl and
        /// TokenId, spelled with exactly this casing; a member named tokenId would not bind and the
        /// parameter would arrive as null. Under WrappedRequest the CustomResponse&lt;string&gt; is
        /// returned bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateMRIS(string mlsnumber, string userId, string BrandedWebPageUrl, string TokenId);

       
        #endregion

        #region "Agent Operations"
        /// <summary>
        /// Takes the same four string members as UpdateMRIS plus an Address member holding a nested
        /// AddressDTO object. Because wrapped members bind by exact name, a client that reuses the
        /// UpdateMRIS body must add "Address" with a capital A.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateRealtor(string mlsnumber, string userId, string BrandedWebPageUrl, string TokenId, AddressDTO Address);

        #endregion


        #region Product Profile
        /// <summary>
        /// This is the first operation here with BodyStyle Wrapped, which wraps the response as
        /// well as the request. The client sends {"product": {...}, "tokenID": "..."} and reads the
        /// ProductInfo from {"AddProductResult": {...}}, not from the top level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        ProductInfo<ProductDetailsDTO> AddProduct(ProductDTO product, string tokenID);
        /// <summary>
        /// Bound to HTTP PUT, so a POST to this path matches the URI but not the method and gets
        /// 405 Method Not Allowed. The plain string result arrives wrapped as
        /// {"UpdateProductResult": "..."}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string UpdateProduct(ProductDTO product, string tokenID);

        /// <summary>
        /// Also PUT, with a single body member "product". Unlike UpdateProduct, the signature has
        /// no tokenID member, so the body has one member only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string ChangeProductStatus(ProductDTO product);

        /// <summary>
        /// GET with artistFirmID taken from the query string. If the key is left out of the URL the
        /// parameter binds as null. WebGet defaults to a bare body style, so the
        /// ProductDetailsDTOList is the whole response with no wrapper.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAllProducts?artistFirmID={artistFirmID}", ResponseFormat = WebMessageFormat.Json)]
        ProductDetailsDTOList FetchAllProducts(string artistFirmID);

        /// <summary>
        /// A read done through POST: productID and tokenID travel in the JSON body rather than in
        /// the URL. The CustomResponse&lt;ProductDTO&gt; is found under FetchProductByIDResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ProductDTO> FetchProductByID(string productID, string tokenID);

        #endregion

        #region Package Profile
        /// <summary>
        /// The body is {"package": {...}} with no separate token member. The
        /// PackageInfo&lt;PackageDetailsDTO&gt; result is wrapped under AddPackageResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        PackageInfo<PackageDetailsDTO> AddPackage(PackageDTO package);
        /// <summary>
        /// PUT with the same single "package" member as AddPackage. The string result is wrapped
        /// under UpdatePackageResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string UpdatePackage(PackageDTO package);

        /// <summary>
        /// PUT with exactly the same request shape as UpdatePackage. Only the path decides which of
        /// the two runs, so a client calling the wrong name sends a valid-looking request to the
        /// other operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string ChangePackageStatus(PackageDTO package);

        /// <summary>
        /// GET with artistFirmID in the query; the key is spelled artistFirmID in the template. The
        /// PackageDetailsDTOList is returned bare.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAllPackages?artistFirmID={artistFirmID}", ResponseFormat = WebMessageFormat.Json)]
        PackageDetailsDTOList FetchAllPackages(string artistFirmID);

        /// <summary>
        /// GET with areaId from the query. The id is bound as a string with no numeric check in the
        /// contract, so any text reaches the service class. The response is a bare
        /// AreaAdOnDTOListDTO.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchProductAdOnsPerArea?areaId={areaId}", ResponseFormat = WebMessageFormat.Json)]
        AreaAdOnDTOListDTO FetchProductAdOnsPerArea(string areaId);

        /// <summary>
        /// Has the same parameter and return type as FetchProductAdOnsPerArea. The two differ only
        /// by path, and the underscore in the name is part of the URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Fetch_WorkOrderProductAdOnsPerArea?areaId={areaId}", ResponseFormat = WebMessageFormat.Json)]
        AreaAdOnDTOListDTO Fetch_WorkOrderProductAdOnsPerArea(string areaId);

        /// <summary>
        /// POST with packageID and tokenID in the body. The result is read from
        /// {"FetchPackageByIDResult": {...}}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PackageDTO> FetchPackageByID(string packageID, string tokenID);

        #endregion

        #region POST XML METHODS

        #region "Area Profile"
        /// <summary>
        /// GET with two query keys, areaId and searchType. Either one left off the URL binds as
        /// null, and searchType is passed through as free text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchPackagesPerArea?areaId={areaId}&searchType={searchType}", ResponseFormat = WebMessageFormat.Json)]
        AreaPackageListDTO FetchPackagesPerArea(string areaId, string searchType);
        /// <summary>
        /// The body is {"package": {...}}, the same shape AssociatePackagesToArea takes. Which
        /// association is made depends only on the path called.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociatePackagesToProducts(PackageDTO package);
        /// <summary>
        /// Same PackageDTO request as AssociatePackagesToProducts. The CustomResponse&lt;string&gt;
        /// comes back under AssociatePackagesToAreaResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociatePackagesToArea(PackageDTO package);

        /// <summary>
        /// The body is {"area": {...}} with no separate token member. The result is wrapped under
        /// AddAreaResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddArea(AreaDTO area);
        /// <summary>
        /// Takes the same single "area" member as AddArea, so the path alone tells the service to
        /// update rather than create.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateArea(AreaDTO area);
        /// <summary>
        /// The member names are areaID and tokenID, with capital ID. Clients that send tokenId, as
        /// several other operations here use, would have the token bind as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<AreaDTO> FetchAreaByID(string areaID, string tokenID);
        /// <summary>
        /// Deletion is requested with POST, not the HTTP DELETE verb. The body is {"areaID": "...",
        /// "tokenID": "..."}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> DeleteArea(string areaID, string tokenID);
        /// <summary>
        /// Takes the same two members as DeleteArea, so a request built for one fits the other and
        /// only the path differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> MarkAsHomeLocation(string areaID, string tokenID);
        /// <summary>
        /// The body is {"area": {...}} carrying an AreaDTO. The CustomResponse&lt;string&gt; comes
        /// back under AssociateAreaToProductsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociateAreaToProducts(AreaDTO area);

        #endregion

        #region Artist Profile

        /// <summary>
        /// The only RequestFormat set so far is JSON, alongside WrappedRequest. The body member is
        /// named "user" although it holds an ArtistDTO. The UserRegistrationDTO is returned bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserRegistrationDTO RegisterUser(ArtistDTO user);



        /// <summary>
        /// Helps to update biography of artist
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateArtistBio(string bio, string artistId, string userId, string tokenId);


        /// <summary>
        /// Takes the same member set as UpdateArtistBio above, except that bioVideoUrl replaces
        /// bio. Both are Wrapped, so the results arrive under UpdateArtistBioVideoUrlResult and
        /// UpdateArtistBioResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateArtistBioVideoUrl(string bioVideoUrl, string artistId, string userId, string tokenId);

        /// <summary>
        /// Helps to associate products to the artist
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistProducts>> AssociateArtistWithProduct(AssociateProducts artistDetails);

        /// <summary>
        /// Helps to fetch the artist associated products
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistProducts>> FetchArtistProducts(string artistId, string userId, string tokenID);

        /// <summary>
        /// Helps to update the cover image of artist
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateCoverImage(string coverImageUrl, string artistId, string clientId, string userId, string tokenId);


        /// <summary>
        /// Helps to update profile information and social media details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateUserInformation(UserDTO user);


        /// <summary>
        /// Helps to update the artist address
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateArtistAddress(AddressDTO addressDtoObj, string tokenID, MailAddressDTO mailaddressDtoObj);


        /// <summary>
        /// Helps to remove the artist area
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistArea>> RemoveArtistArea(int artistRegionId, string artistId, string tokenID);


        /// <summary>
        /// Helps to add a new artist area
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistArea>> AddArtistArea(ArtistArea artistAreaDtoObj, string tokenID);
        #endregion

        #region Customer Profile

        /// <summary>
        /// There are five body members: agent (a CustomerDTO), operationType, addressDtoObj,
        /// mailaddressDtoObj with a lower-case a, and businessAddressDtoObj. An address member left
        /// out arrives as null. The created CustomerDTO is wrapped under AddCustomerResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<CustomerDTO> AddCustomer(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj, AddressDTO businessAddressDtoObj);
        /// <summary>
        /// PUT with the same five members as AddCustomer. It returns only a string, so the client
        /// does not get back an updated CustomerDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateCustomer(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj, AddressDTO businessAddressDtoObj);
        /// <summary>
        /// The body is {"customerSearchObj": {...}}. The customer list is read from
        /// FetchMyCustomerResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<CustomerPrimaryInfo>> FetchMyCustomer(SearchByQueryDTO customerSearchObj);

        /// <summary>
        /// Takes four string members whose casing differs: userId and tokenId end in lower-case d,
        /// while artistFirmID and brokerageID end in capital ID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<CustomerDetails> FetchCustomerById(string userId, string tokenId, string artistFirmID, string brokerageID);

        /// <summary>
        /// The delete is sent as PUT with six string members: userId, tokenId, agentId,
        /// artistFirmID, brokerageId and opType. The contract passes them through untouched.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> DeleteCustomer(string userId, string tokenId, string agentId, string artistFirmID, string brokerageId, string opType);
        #endregion

        #region Artist Profile

        /// <summary>
        /// The body is {"artist": {...}, "operationType": "..."}. The saved ArtistDTO is returned
        /// under AddArtistResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<ArtistDTO> AddArtist(ArtistDTO artist, string operationType);

        #endregion

        #region SalesAssociate Profile

        /// <summary>
        /// The body member is "saleAssociate", singular, although the type is SalesAssociateDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<SalesAssociateDTO> AddSalesAssociate(SalesAssociateDTO saleAssociate, string operationType);
        /// <summary>
        /// Sent as POST, unlike UpdateCustomer which uses PUT, so clients cannot assume one verb
        /// for every update in this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateSalesAssociate(SalesAssociateDTO saleAssociate, string operationType);
        #endregion

        #region Editors Profile

        /// <summary>
        /// The body is {"editor": {...}, "operationType": "..."}. The EditorsDTO comes back under
        /// AddEditorsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<EditorsDTO> AddEditors(EditorsDTO editor, string operationType);
        /// <summary>
        /// Takes the same two members as AddEditors but returns only a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateEditors(EditorsDTO editor, string operationType);

        #endregion

        #region Manage Artist Profile
        /// <summary>
        /// Takes the same body as AddArtist, {"artist": ..., "operationType": ...}, and differs
        /// from it only by path and by returning a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateArtist(ArtistDTO artist, string operationType);
        /// <summary>
        /// The members are userId, areaId and tokenID. The result is wrapped under
        /// SetArtistHomeLocationResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> SetArtistHomeLocation(string userId, string areaId, string tokenID);
        /// <summary>
        /// The schedule date travels as the string member Scheduledate, with a capital S. The
        /// contract does no date parsing, so its format is whatever the service class reads.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<ArtistArea> FetchArtistPrimaryLocation(string artistId, string searchType, string tokenID,string Scheduledate);
        /// <summary>
        /// PUT with a single "artist" member. The response is a CustomResponse, not the
        /// WorkOrderResponse used by UpdateArtist.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> ChangeArtistStatus(ArtistDTO artist);

        /// <summary>
        /// The body is {"userId": "...", "tokenId": "..."}. The artist list is read from
        /// FetchMyArtistsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistDTO>> FetchMyArtists(string userId, string tokenId);
        /// <summary>
        /// The path uses the capital B as written, ArtistDashBoard. The members are userId,
        /// artistId and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<ArtistDashboard> ArtistDashBoard(string userId, string artistId, string tokenId);

        /// <summary>
        /// Needs only userId and tokenId. The FirmDashboard is wrapped under FirmDashBoardResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<FirmDashboard> FirmDashBoard(string userId, string tokenId);
        #endregion
        #region Brokerage Profile

       /// <summary>
        /// Helps to search for a brokerage firm
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SearchBrokerageFirm?searchText={searchText}&tokenId={tokenId}&firmId={firmId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<BrokerageDTO>> SearchBrokerageFirm(string searchText, string tokenId, string firmId);

        #endregion
        /// <summary>
        /// Returns the CustomResponse envelope while neighbouring artist operations return
        /// WorkOrderResponse. Clients must parse each result by its declared type rather than by
        /// assuming one envelope for all.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociateArtistToArea(ArtistDTO artist);


        /// <summary>
        /// The path has the plural Artists, unlike AssociateArtistToArea above. The body is a
        /// single "artist" member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociateArtistsToProducts(ArtistDTO artist);

        /// <summary>
        /// searchText travels in the body next to areaID and tokenID. The list is read from
        /// FetchArtistBasedOnAreaResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArea(string areaID, string tokenID, string searchText);
        /// <summary>
        /// The members are artistID and tokenID. The ArtistDTO is wrapped under
        /// FetchArtistByIDResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ArtistDTO> FetchArtistByID(string artistID, string tokenID);

        /// <summary>
        /// The path is spelled FetchSaleAssociateByID, with Sale in the singular, and must be
        /// called exactly so. The body is userID and tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<SalesAssociateDTO> FetchSaleAssociateByID(string userID, string tokenID);

        /// <summary>
        /// Takes the same userID and tokenID members as FetchSaleAssociateByID and returns an
        /// EditorsDTO in the CustomResponse envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<EditorsDTO> FetchEditorByID(string userID, string tokenID);

        /// <summary>
        /// Returns the agent as a CustomerDTO, the same type that AddCustomer and UpdateCustomer
        /// take as their "agent" member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<CustomerDTO> FetchAgentByID(string userID, string tokenID);

        #region "Company Profile"
        /// <summary>
        /// The body is {"artistFirm": {...}} with no token member beside it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddArtistFirm(ArtistFirmDTO artistFirm);
        /// <summary>
        /// Takes the same single "artistFirm" member as AddArtistFirm.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateArtistFirm(ArtistFirmDTO artistFirm);
        /// <summary>
        /// The members are artistFirmID and tokenID. The ArtistFirmDTO is read from
        /// FetchArtistFirmByIDResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ArtistFirmDTO> FetchArtistFirmByID(string artistFirmID, string tokenID);
        /// <summary>
        /// Deletion is sent as POST with artistFirmID and tokenID in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> DeleteArtistFirm(string artistFirmID, string tokenID);
        #endregion

        #region Specialities Profile

        /// <summary>
        /// The member is "artistfirm", all lower case, unlike the "artistFirm" member of
        /// AddArtistFirm and UpdateArtistFirm. A body copied from those calls would not bind here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AssociateSpecialitiesToArtistFirm(ArtistFirmDTO artistfirm);

        #endregion

        #region Company Management Profile

        /// <summary>
        /// Returns a FirmDTO rather than the ArtistFirmDTO that FetchArtistFirmByID returns, and
        /// looks the firm up from userId and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<FirmDTO> FetchArtistFirmDetails(string userId, string tokenId);

        #endregion

        #region Common User Profile
        /// <summary>
        /// Fetch artists based on artist firm
        /// </summary>
        /// <param name="artistFirmID">UserId of the Login User</param>
        /// <param name="searchText">Artist Name or Email</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArtistFirm(string artistFirmID, string tokenID, string searchText);
        /// <summary>
        /// Fetch area based on artist firm
        /// </summary>
        /// <param name="artistFirmID">UserId of the Login User</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirm(string artistFirmID, string tokenID, string searchText,string artistId);
        /// <summary>
        /// Fetch nearest areas based on iplocation and artist firm
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<AreaDTO>> FetchNearestAreaBasedOnArtistFirm(NearestAreaInputDTO inputObj);
        #endregion


        #region Packages
        /// <summary>
        /// The body is {"subscription": {...}}. The SubscriptionInfo is wrapped under
        /// AddSubscriptionResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        SubscriptionInfo<SubscriptionDetailsDTO> AddSubscription(SubscriptionDTO subscription);
        /// <summary>
        /// PUT with the single "subscription" member. The string result is wrapped.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string UpdateSubscription(SubscriptionDTO subscription);

        /// <summary>
        /// PUT with exactly the same request shape as UpdateSubscription, so only the path selects
        /// which operation runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string ChangeSubscriptionStatus(SubscriptionDTO subscription);

        /// <summary>
        /// GET with clientId in the query. The SubscriptionDetailsDTOList is returned bare.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAllSubscriptions?clientId={clientId}", ResponseFormat = WebMessageFormat.Json)]
        SubscriptionDetailsDTOList FetchAllSubscriptions(string clientId);

        /// <summary>
        /// GET with agentId in the query. An absent key binds as null, and the
        /// AgentSubscriptionPackagesList is returned bare.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchAgentSubscriptions?agentId={agentId}", ResponseFormat = WebMessageFormat.Json)]
        AgentSubscriptionPackagesList FetchAgentSubscriptions(string agentId);

        #endregion

        /// <summary>
        /// The members are userObj, operationType and firmId. The string result is under
        /// AddFirmUserResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddFirmUser(UserDTO userObj, string operationType,string firmId);

        /// <summary>
        /// Returns a GenericUserDTO, a different shape from the ArtistDTO that FetchUserDetailsByID
        /// returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<GenericUserDTO> FetchUserById(string userId, string tokenId);


        /// <summary>
        /// The body is {"firmuserobj": {...}}, all lower case. The IList&lt;UserDTO&gt; is
        /// serialized as a JSON array inside FetchAllFirmUsersResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<IList<UserDTO>> FetchAllFirmUsers(FirmUsersFetchDTO firmuserobj);

        #region Branded Page Settings
        /// <summary>
        /// The members are ThemeColor, tokenID, AgentUserID and OperationType, with exactly this
        /// casing. String and string are the same type, so either spelling in the signature is
        /// identical on the wire.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> BrandedPageThemeForAgent(String ThemeColor, String tokenID, String AgentUserID, String OperationType);

        /// <summary>
        /// The path is BrandedPageZilloReviewForAgent as written, while the flag member is
        /// EnableZillowReview and must be a JSON true or false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> BrandedPageZilloReviewForAgent(String tokenID, String AgentUserID, String OperationType, bool EnableZillowReview);

        /// <summary>
        /// The default of "BP" for VideoType is a C# default only. It applies to C# callers
        /// compiled against this interface and is not part of the service contract that JSON
        /// clients see.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> BrandedPageVideoCounterForAgent(String tokenID, String AgentUserID, String OperationType, bool EnableVideoCounter, string VideoType = "BP");

        #endregion

        /// <summary>
        /// The members are tokenID, workorderId and colisterId. The CustomResponse&lt;String&gt; is
        /// wrapped under UpdateColisterResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdateColister(String tokenID, String workorderId, String colisterId);


        #region BaseSales Registration
        /// <summary>
        /// Helps register new firm into the system
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> BaseRegisterUser(ArtistFirmDTO registrationObj);

        /// <summary>
        /// Helps register new firm into the system
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> StandardRegisterUser(ArtistFirmDTO registrationObj);

        #endregion

        #region Left Navigation Panel
        /// <summary>
        /// Helps to fetch left navigation modules
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> FetchLeftNavigationModule(string userId, string userTypes, string TokenId);

        #endregion


        #region RedTrain Services

        /// <summary>
        /// Helps to Create New WorkOrder Folder
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddWorkOrderFolder(WorkOrderFolderDetails WorkOrderFolder);

        /// <summary>
        /// Helps to Create New WorkOrder extension from Artist Logged In
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddWorkOrderFolderArtist(WorkOrderFolderDetails WorkOrderFolder);

        /// <summary>
        /// Helps to Mark a WorkOrder As Complete
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> MarkWorkOrderAsComplete(WorkOrderFolderDetails WorkOrderFolder, string tokenID, string textSent);

        /// <summary>
        /// Helps to Publish WorkOrderExtension
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> PublishWorkOrder(WorkOrderFolderDetails WorkOrderFolder, string tokenID);

        /// <summary>
        /// Helps to Mark Image as a Hero Image
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> MakeHeroImage(WorkOrderExtension workOrderExtension, string tokenID);


        #endregion

        #region Fetch Work Order Tours
        /// <summary>
        /// Helps to fetch work orders based on search inout string
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrderTourDetails(string ClientID,string artitFirmID, string searchInput, string agentID,string operation, string brokerageFirmId,string tokenID,string UserID);

        /// <summary>
        /// Takes one SearchByQueryDTO member, "searchDTO", and returns WorkOrderViewDTO items.
        /// FetchWorkOrderTourDetails above takes eight loose strings and returns WorkOrderBasicInfo
        /// items instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderTourDetails_forArtist(SearchByQueryDTO searchDTO);
        #endregion


        /// <summary>
        /// The members are WorkOrder (capital W), ClientId and tokenID. The WorkOrder member is a
        /// WorkOrderBasicInfo object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> PushWorkOrderToMarketplace(WorkOrderBasicInfo WorkOrder, string ClientId, string tokenID);

        /// <summary>
        /// Takes four strings: ClientID, tokenID, workOrderIdentity and PropertyAliasName. The
        /// WorkOrderProperty is wrapped under FetchWorkOrderPropertyResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<WorkOrderProperty> FetchWorkOrderProperty(string ClientID, string tokenID, string workOrderIdentity, string PropertyAliasName);

        /// <summary>
        /// PUT with members workorder, a WorkOrderBasicInfo, and tokenID. The plain string result
        /// is wrapped under UpdatePropertyAliasNameResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        string UpdatePropertyAliasName(WorkOrderBasicInfo workorder, string tokenID);


    #region Stripe Base Package Purchase
        /// <summary>
        /// Helps register new firm into the system
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> BasePackagePurchased(ArtistFirmDTO registrationObj);

        /// <summary>
        /// Helps to fetch stripe connected account
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetConnectedAccount?tokenId={tokenId}&UserId={UserId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<ConnectedAccountDetailFromStripe> GetConnectedAccount(string tokenId, string UserId);

        /// <summary>
        /// Helps to check whether a bid can be placed
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CanPlaceBid?tokenId={tokenId}&UserId={UserId}", ResponseFormat = WebMessageFormat.Json)]
        bool CanPlaceBid(string tokenId, string UserId);

        /// <summary>
        /// Helps to make payment for work orders
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> WorkOrderPayment(WorkOrder_Payment workOrderObj);

        /// <summary>
        /// WrappedRequest with a JSON RequestFormat, so the AgentPayementInvoiceDTO envelope comes
        /// back bare. The inputs are workOrderId, ClientId and TokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderInvoiceHtml(string workOrderId, string ClientId, string TokenId);

        /// <summary>
        /// Returns a plain string, and under WrappedRequest the whole response body is just that
        /// JSON string literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GenerateWorkOrderInvoicePdf(string workOrderId, string ClientId, string TokenId);

        /// <summary>
        /// Takes five string members, including StripeTokenId and agentUserId. The
        /// WorkOrderResponse&lt;string&gt; is returned bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> MakeShootPayment(string workOrderId, string ClientId, string TokenId, string StripeTokenId, string agentUserId);

        /// <summary>
        /// The members are workOrderObj, a WorkOrder_Payment, plus token, email and description.
        /// Here the member named "token" is not the API token, and no separate tokenId member is
        /// present.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> WorkOrderPaymentFromToken(WorkOrder_Payment workOrderObj, string token, string email, string description);

    #endregion

        #region BrokerageMethods

        /// <summary>
        /// Helps to add a new brokerage firm
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddBrokerageFirm(BrokerageDTO brokerage);


        /// <summary>
        /// Helps to update a brokerage firm
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateBrokerageFirm(BrokerageDTO brokerage);


        /// <summary>
        /// Helps to fetch  brokerage firm based on id
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<BrokerageDTO> FetchBrokerageFirmByID(string brokerageID, string tokenID);

        /// <summary>
        /// Helps to delete a brokerage firm
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> DeleteBrokerageHouse(string brokerageId, string tokenId);

        /// <summary>
        /// Helps to fetch all brokerage firms
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<IList<BrokerageDTO>> FetchAllBrokerageFirm(string artistFirmID, SearchByQueryDTO broSearchObj);

        #endregion

        #region MPAgentCreation
        /// <summary>
        /// Helps to register a new agent from the marketplace site
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> ConnectWithMarketPlace(ArtistDTO artist, Boolean ExistingUser, string MarketplaceUserID);

        /// <summary>
        /// The members are userID and tokenID. The CustomerArtistFirm is wrapped under
        /// FetchAgentArtistFirmsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<CustomerArtistFirm> FetchAgentArtistFirms(string userID, string tokenID);

        /// <summary>
        /// Returns the same CustomerArtistFirm type as FetchAgentArtistFirms, but takes firmID in
        /// place of a token member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<CustomerArtistFirm> FetchBrokerageArtistFirms(string userID, string firmID);

        #endregion

        #region InvoiceReport
        /// <summary>
        /// The body is a single "address" member holding an AddressDTO, with no token or work order
        /// id beside it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdateWorkOrderLocation(AddressDTO address);
        #endregion

        #region BillingHistory
        
        /// <summary>
        /// The body member is "transaction" and holds a Stripe_BillingInput. The BillingHistoryList
        /// comes back under FetchBillingHistoryResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<BillingHistoryList> FetchBillingHistory(Stripe_BillingInput transaction);
        #endregion

        #region "Common Methods"
        /// <summary>
        /// Takes only a "message" string and no token. The result is wrapped under
        /// LogExceptionFromMobileResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> LogExceptionFromMobile(string message);
        /// <summary>
        /// Takes a single userID member and no token. It returns an ArtistDTO, not the
        /// GenericUserDTO of FetchUserById.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ArtistDTO> FetchUserDetailsByID(string userID);
        #endregion

        #region Web Embed Code
        /// <summary>
        /// The members are userID and tokenID. The embed code list is a JSON array under
        /// FetchArtistWOEmbedCodeResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistWOEmbedCode>> FetchArtistWOEmbedCode(string userID, string tokenID);
        /// <summary>
        /// The body is {"embedCodeDetails": {...}}, an ArtistWOEmbedCode, which is the same type
        /// FetchArtistDetailsFromEmbedCode returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> GenerateWOEmbedCode(ArtistWOEmbedCode embedCodeDetails);
        /// <summary>
        /// Deletion is sent as POST with embedCodeID and tokenID in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> DeleteArtistEmbedCode(string embedCodeID, string tokenID);
        /// <summary>
        /// Takes three strings: embedCode, hostURL and tokenID. hostURL is passed as plain text and
        /// not parsed as a URI by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ArtistWOEmbedCode> FetchArtistDetailsFromEmbedCode(string embedCode, string hostURL, string tokenID);

        /// <summary>
        /// Helps to add work order from online scheduling
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> AddOnlineSchedulingWorkOrder(CustomerDTO agent, AddWorkOrderDTO workOrderObj,OnlineWorkOrder_NewAgent newagentObj);
        #endregion

        #region Field/Sales Associate Mapping
        /// <summary>
        /// The body is {"customerSearchObj": {...}}, the same member name FetchMyCustomer uses. The
        /// result is a list of CustomerSalesAssociateInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<CustomerSalesAssociateInfo>> FetchCustSaleInfo(SearchByQueryDTO customerSearchObj);

        /// <summary>
        /// The members are searchText and tokenId, with a lower-case d. The list is wrapped under
        /// SearchSalesAssociateResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<SalesAssociateDTO>> SearchSalesAssociate(string searchText, string tokenId);

        /// <summary>
        /// Takes three ids, agentID, saleID and tokenID, all ending in capital ID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> MapCustomerSalesAssociate(string agentID, string saleID, string tokenID);

        /// <summary>
        /// Takes the same searchText and tokenId members as SearchSalesAssociate but returns
        /// CustomerDTO items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<CustomerDTO>> SearchCustomers(string searchText, string tokenId);

        /// <summary>
        /// Takes the same two members as the other Search operations in this region and returns
        /// ArtistDTO items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistDTO>> SearchArtists(string searchText, string tokenId);

        /// <summary>
        /// Takes searchText and tokenId and returns PackageDTO items wrapped under
        /// SearchWorkOrderPackagesResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<PackageDTO>> SearchWorkOrderPackages(string searchText, string tokenId);

        /// <summary>
        /// Wrapped with an explicit JSON RequestFormat. The path must be spelled exactly as the
        /// method name, SendPaymetMailToAgent, and the body is {"workOrderObj": {...}}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> SendPaymetMailToAgent(WorkOrder_Payment workOrderObj);
        /// <summary>
        /// Helps to send email notification when artist uploads images and videos status is 1
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<bool> SendUploadStatusMailToArtist(string name, string receiverMailId, string ccList, string type, string workorderIdentity, string workorderName, string tokenId);

        #endregion

        #region REPORTS
        /// <summary>
        /// startDate and endDate are plain strings and are not parsed in the contract. userTypes is
        /// a single string rather than a list. The result is wrapped under FetchUsersReportResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistDTO>> FetchUsersReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string userTypes);
        /// <summary>
        /// The members are firmId, areaid (all lower case) and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<AreaDTO>> FetchAreasReport(string firmId, string areaid, SearchByQueryDTO searchObj);
        /// <summary>
        /// Takes only firmId and searchObj, with no date range members.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PackageDTO>> FetchPackagesReport(string firmId, SearchByQueryDTO searchObj);
        /// <summary>
        /// Takes seven members. Note the lower-case areaid beside the camel-case artistid; both
        /// must be sent with exactly that casing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistDTO>> FetchArtistReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string artistid);
        /// <summary>
        /// Takes the date range plus customerId, areaId and brokerageFirmId. Here areaId has a
        /// capital I, unlike the areaid member of the neighbouring reports.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<CustomerDTO>> FetchCustomerReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string areaId, string brokerageFirmId);
        /// <summary>
        /// Filters by customerId, artistId and propertyTitle on top of the date range. It returns
        /// WorkOrderBasicInfo items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderBasicInfo>> FetchWorkOrderReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string artistId, string propertyTitle);
        /// <summary>
        /// Takes the same date range and searchObj as the other reports, plus customerId and
        /// firmId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderBasicInfo>> FetchPaidUnPaidReport(string startDate, string endDate, SearchByQueryDTO searchObj, string customerId, string firmId);
        /// <summary>
        /// Takes searchObj, startDate and endDate. It returns a ListCustomArtistPay, the same type
        /// SetCustomArtistPay accepts as "artList".
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ListCustomArtistPay> FetchArtistCustomReport(SearchByQueryDTO searchObj, string startDate, string endDate);
        /// <summary>
        /// Takes the same three members as FetchArtistCustomReport but returns a
        /// ListCustomArtistPayroll.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ListCustomArtistPayroll> FetchArtistPayrollReport(SearchByQueryDTO searchObj, string startDate, string endDate);
        /// <summary>
        /// The body carries the notes object and, beside it, a separate TokenId member with capital
        /// T and I.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddWorkorderNotes(WorkOrderNotes notes, string TokenId);
        /// <summary>
        /// taskId is an int, so it must be sent as a JSON number. A quoted value such as "5" does
        /// not bind to an int member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderNotesAndProductQuantity>> FetchWorkorderNotes(string workorderId, int taskId, string TokenId);
        /// <summary>
        /// The body member is "rpComp" and holds a ListRegionPackageCompensation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SetDefaultCompensationForUsers(ListRegionPackageCompensation rpComp);
        /// <summary>
        /// The members are firmId, the date range, searchObj, areaid and salesId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<SalesAssociateDTO>> FetchSalesAssociateReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string areaid, string salesId);
        /// <summary>
        /// The body member is "packComp" and holds a ListPackageCompensation, a different type from
        /// the "rpComp" member of SetDefaultCompensationForUsers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SetDefaultPackageCompensation(ListPackageCompensation packComp);
        /// <summary>
        /// The members are BrokerageID, AgentID and tokenId, each with the casing shown. The
        /// discount list is under FetchCustomerDiscountsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<BrokerageAgentDiscount>> FetchCustomerDiscounts(string BrokerageID, string AgentID, String tokenId);
        /// <summary>
        /// The body member is "custDiscounts" and holds a ListBrokerageAgentDiscount. No token
        /// member is present.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddCustomerDiscounts(ListBrokerageAgentDiscount custDiscounts);
        /// <summary>
        /// Takes only workorderId and no token member. It returns ArtistScheduleDTO items, the same
        /// type FetchArtistScheduleByWorkOrder returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistScheduleDTO>> FetchWorkorderArtists(string workorderId);
        /// <summary>
        /// The body member is "artList" and holds a ListCustomArtistPay.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SetCustomArtistPay(ListCustomArtistPay artList);
        /// <summary>
        /// The members are WorkOrderID and TokenID, both with capital W and T. It returns the same
        /// item type as FetchWorkorderArtists.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ArtistScheduleDTO>> FetchArtistScheduleByWorkOrder(string WorkOrderID, string TokenID);
        /// <summary>
        /// Takes the same WorkOrderID and TokenID members as FetchArtistScheduleByWorkOrder. The
        /// history is wrapped under FetchWorkOrderHistoryResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderHistory>> FetchWorkOrderHistory(string WorkOrderID, string TokenID);
        /// <summary>
        /// The body is {"notes": {...}}; the token is notes.TokenID, not a separate member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddNotesAndUpdateStatus(WorkOrderNotes notes);
        /// <summary>
        /// Four of the members are ints (noOfImages, noOfVideos, ImagesUploaded, VideosUploaded)
        /// and must be JSON numbers. workOrderId, userId and searchType remain strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> WorkOrderUploadLog(string workOrderId,int noOfImages, int noOfVideos, int ImagesUploaded,int VideosUploaded, string userId, string searchType);
        /// <summary>
        /// Takes the same AddWorkOrderDTO as AddWorkOrder under the same member "workOrderObj", so
        /// the request body is the same shape. The path decides whether a new work order is made or
        /// an existing one is edited.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> EditWorkOrder(AddWorkOrderDTO workOrderObj);


        /// <summary>
        /// The path is AddHoeWorkOrderActionItems as written. The body member is "WorkOrderAction",
        /// with a capital W.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> AddHoeWorkOrderActionItems(WorkOrderActionRequired WorkOrderAction);

        /// <summary>
        /// WrappedRequest, so the CustomResponse&lt;string&gt; comes back bare. The body member is
        /// "CustomerSurveyAction".
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> InsertCustomerSurvey(CustomerSurvey CustomerSurveyAction);

        /// <summary>
        /// Takes eleven members: three date ranges (delivery, schedule and agent-created),
        /// searchObj, speciality, areaid, customerid and brokerageid. Each range is a pair of plain
        /// strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ShootReport>> FetchShootReport(string deliveryStartDate, string deliveryEndDate, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid, string brokerageid, string agentCreatedStartDate, string agentCreatedEndDate);

        /// <summary>
        /// Takes a subset of FetchShootReport's members, with no delivery or agent-created range
        /// and no brokerageid. It returns the same ShootReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ShootReport>> FetchCustomerShootReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// Takes only searchObj. It returns CustomerTotalShootReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<CustomerTotalShootReport>> FetchCustomerTotalShootReport(SearchByQueryDTO searchObj);

        /// <summary>
        /// byWeek is a string, not a bool, so whatever text is sent reaches the service class
        /// unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<ShootGraphData> Report_FetchShootChartByRegion(string startDate, string endDate, SearchByQueryDTO searchObj, string byWeek);

        /// <summary>
        /// The path is spelled NewShootAgentPayement. The charge member is a PaymentDto object sent
        /// next to workOrderId, workOrderTitle, agentUserId and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> NewShootAgentPayement(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// Returns a plain String, which Wrapped places under GetHeroImageByWIDResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        String GetHeroImageByWID(String workOrderId, String tokenId);

        /// <summary>
        /// The members are tokenID, areaID and artistID. The list of PackageCompensationDTO is
        /// under FetchPackageCompensationResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PackageCompensationDTO>> FetchPackageCompensation(string tokenID, string areaID, string artistID);

        /// <summary>
        /// Takes the same three members as FetchPackageCompensation and returns
        /// ProductCompensationDTO items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ProductCompensationDTO>> FetchProductCompensation(string tokenID, string areaID, string artistID);

        /// <summary>
        /// packageComp is a JSON array of PackageCompensationDTO, the item type
        /// FetchPackageCompensation returns. A client can therefore send back an edited fetch
        /// result.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SetPackageCompensation(string tokenID, string userID, string areaID, string artistID, List<PackageCompensationDTO> packageComp);

        /// <summary>
        /// Mirrors SetPackageCompensation for products, with productComp as a JSON array of
        /// ProductCompensationDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SetProductCompensation(string tokenID, string userID, string areaID, string artistID, List<ProductCompensationDTO> productComp);

        /// <summary>
        /// Takes only tokenID and userID, with no date range members.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CreateInvoices(String tokenID, String userID);

        /// <summary>
        /// Adds startDate and endDate as strings to the members of CreateInvoices.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CreateInvoices2(String tokenID, String userID, String startDate, String endDate);

        /// <summary>
        /// Has the same signature as CreateInvoices2. The two differ only by path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CreateInvoices3(String tokenID, String userID, String startDate, String endDate);

        /// <summary>
        /// Takes tokenID and userID and no invoice number. SendInvoice below adds invoiceNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SendInvoices(String tokenID, String userID);

        /// <summary>
        /// Adds an invoiceNo member to the members of SendInvoices.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SendInvoice(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// The filters statusID and sortColumn are plain strings, passed next to searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<InvoiceDTO>> FetchInvoices(String tokenID, String userID, String statusID, String sortColumn, SearchByQueryDTO searchObj);

        /// <summary>
        /// The members are tokenID, userID and invoiceNo. The InvoiceDetailDTO is under
        /// FetchInvoiceDetailResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<InvoiceDetailDTO> FetchInvoiceDetail(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// invoiceDetails takes the same InvoiceDetailDTO type FetchInvoiceDetail returns, so a
        /// fetched detail can be edited and sent back.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SaveInvoiceDetail(String tokenID, String userID, String invoiceNo, InvoiceDetailDTO invoiceDetails);

        /// <summary>
        /// Takes the same three members as FetchInvoiceDetail.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> AcceptInvoice(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// Takes invoiceDetails and rejectDescription on top of the three invoice identifiers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> RejectInvoice(String tokenID, String userID, String invoiceNo, InvoiceDetailDTO invoiceDetails, String rejectDescription);

        /// <summary>
        /// Takes the same three members as AcceptInvoice. Only the path separates approval by admin
        /// from acceptance.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> ApproveInvoiceByAdmin(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// Has the same members as RejectInvoice and is reached through its own path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> RejectInvoiceByAdmin(String tokenID, String userID, String invoiceNo, InvoiceDetailDTO invoiceDetails, String rejectDescription);

        /// <summary>
        /// The members are tokenID, userID and invoiceNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SetPaidInvoiceByAdmin(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// Returns a String rather than a list, under FetchInvoiceStatusResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> FetchInvoiceStatus(String tokenID, String userID, SearchByQueryDTO searchObj);

        /// <summary>
        /// Deletion is sent as POST with tokenID, userID and invoiceNo in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> DeleteInvoiceByAdmin(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// Takes exactly the members of DeleteInvoiceByAdmin, so only the path decides between
        /// deleting and restoring.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UndeleteInvoiceByAdmin(String tokenID, String userID, String invoiceNo);

        /// <summary>
        /// The discountCode member is a PreferredAgentDiscountCode, and the same type is returned
        /// under AddPreferredAgentDiscountCodeResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredAgentDiscountCode> AddPreferredAgentDiscountCode(string tokenID, PreferredAgentDiscountCode discountCode);

        /// <summary>
        /// The members are tokenID and searchObj. The codes come back as a JSON array.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentDiscountCode>> FetchPreferredAgentDiscountCodes(string tokenID, SearchByQueryDTO searchObj);

        /// <summary>
        /// Takes the same two members as AddPreferredAgentDiscountCode but returns only a String.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditPreferredAgentDiscountCode(string tokenID, PreferredAgentDiscountCode discountCode);

        /// <summary>
        /// The code is sent as a plain string member "code", next to tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredAgentDiscountCode> FetchPreferredAgentDiscountInfoForCode(string tokenID, string code);

        /// <summary>
        /// Takes six strings: tokenID, userID, type, codeID, curURL and hearFrom.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> StartSignupPreferredAgent(string tokenID, string userID, string type, string codeID, string curURL, string hearFrom);

        /// <summary>
        /// Here "token" is a separate member from tokenID, and both must be sent.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CompleteSignup1PreferredAgent(string tokenID, string userID, string token);

        /// <summary>
        /// friendEmails is a JSON array of strings. hearFrom is sent again at this step as well.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CompleteSignup2PreferredAgent(string tokenID, string userID, string token, string hearFrom, List<string> friendEmails);

        /// <summary>
        /// Takes the same three members as CompleteSignup1PreferredAgent.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CancelSignupPreferredAgent(string tokenID, string userID, string token);

        /// <summary>
        /// Takes only tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentSalesPerson>> FetchSalesPersons(string tokenID);

        /// <summary>
        /// The members are tokenID, userID and nickname. The PreferredAgent is under
        /// FetchPreferredAgentForUserResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredAgent> FetchPreferredAgentForUser(string tokenID, string userID, string nickname);

        /// <summary>
        /// The members are tokenID, clientID and paID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredAgentInfo> FetchPreferredAgentInfo(string tokenID, string clientID, string paID);

        /// <summary>
        /// Takes only tokenID and returns PreferredAgentDigitalFlyer items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentDigitalFlyer>> FetchDigitalFlyers(string tokenID);

        /// <summary>
        /// The html and qrcodeContent members are free text in the body. The String result is under
        /// ExportDigitalFlyerPDFResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> ExportDigitalFlyerPDF(string tokenID, string html, string qrcodeContent);

        /// <summary>
        /// The four flags brandedWebPage, preferredAgentPage, isForced and leadNotification must be
        /// JSON booleans.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SaveLightBoxLeadSetting(string tokenID, string userID, bool brandedWebPage, bool preferredAgentPage, bool isForced, bool leadNotification);

        /// <summary>
        /// The members are tokenID, userID, workorderID, emailAddress and phoneNumber, all strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> AddWebPageVisitor(string tokenID, string userID, string workorderID, string emailAddress, string phoneNumber);

        /// <summary>
        /// searchObj is a PreferredAgentLeadSearchByQueryDTO, not the SearchByQueryDTO most reports
        /// take.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentLead>> FetchLeadReport(string tokenID, string userID, PreferredAgentLeadSearchByQueryDTO searchObj);

        /// <summary>
        /// The members are tokenID, userID and nickname.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdatePreferredAgentNickname(string tokenID, string userID, string nickname);

        /// <summary>
        /// Takes three URL strings (videoUrl, videoSDUrl, heroUrl) and an operation string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdatePreferredAgentBioVideo(string tokenID, string userID, string videoUrl, string videoSDUrl, string heroUrl, string operation);

        /// <summary>
        /// Takes only tokenID and returns a single PreferredAgentCount object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredAgentCount> FetchPreferredAgentCountReport(string tokenID);

        /// <summary>
        /// Takes only tokenID. It returns PreferredAgentCommissionPricing items, the same item type
        /// both Save methods below take.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentCommissionPricing>> FetchPreferredAgentSalesCommission(string tokenID);

        /// <summary>
        /// The paging members pageNumber and pageSize are strings, not ints, so they must be sent
        /// as JSON strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentSignUpDTO>> FetchPreferredAgentSignUpReport(string startDate, string endDate, string searchText, string pageNumber, string pageSize, string tokenID);

        /// <summary>
        /// price is a JSON array of PreferredAgentCommissionPricing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SavePreferredAgentPricing(string tokenID, List<PreferredAgentCommissionPricing> price);

        /// <summary>
        /// Takes the same members as SavePreferredAgentPricing; only the path differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SavePreferredAgentSalesCommission(string tokenID, List<PreferredAgentCommissionPricing> price);

        /// <summary>
        /// orderIndex and orderOriginalIndex are ints and must be JSON numbers. visible is a JSON
        /// boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SavePreferredAgentWorkorder(string tokenID, string preferredAgentID, string workorderID, bool visible, int orderIndex, int orderOriginalIndex);

        /// <summary>
        /// The members are tokenID and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredAgentEvent>> FetchPreferredAgentEvent(string tokenID, SearchByQueryDTO searchObj);

        /// <summary>
        /// The dates are strings, while paType is an int and must be a JSON number.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> CreatePreferredAgentEvent(string tokenID, string eventName, string agentID, string brokerageID, string startDate, string endDate, int paType);

        /// <summary>
        /// Takes eventID, the date pair and paType. It does not take eventName, agentID or
        /// brokerageID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditPreferredAgentEvent(string tokenID, string eventID, string startDate, string endDate, int paType);

        /// <summary>
        /// isEnabled must be a JSON true or false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EnablePreferredAgentEvent(string tokenID, string eventID, bool isEnabled);

        /// <summary>
        /// The members are tokenID and eventID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> DeletePreferredAgentEvent(string tokenID, string eventID);

        /// <summary>
        /// Takes the date pair, searchObj, speciality, areaid and customerid, with no token member.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ShootReport>> FetchBrokerVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// searchObj is a PreferredBrokerSearchByQueryDTO here.
        /// FetchPreferredBrokerVolumeTransactions below has the same members but takes a
        /// SearchByQueryDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactionsMultiple(string tokenID, string brokerID, string agentUserID, bool isCharged, bool isUsed, PreferredBrokerSearchByQueryDTO searchObj);

        /// <summary>
        /// isPreferredBroker is a JSON boolean, sent beside brokerID, brokerNickname and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBroker>> FetchPreferredBrokers(string tokenID, string brokerID, string brokerNickname, bool isPreferredBroker, SearchByQueryDTO searchObj);

        /// <summary>
        /// paymentAmount is a single-precision float and keeps about seven significant digits; for
        /// example 12345.67 is held as 12345.669921875.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> AddPreferredBrokerVolumeBuyCredit(string tokenID, string brokerID, string paymentType, string transactionID, float paymentAmount);

        /// <summary>
        /// adminAgentIDs and notificationIDs are JSON string arrays. The two volume-buy values are
        /// floats, and four JSON booleans follow them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditPreferredBrokerSettings(string tokenID, string brokerID, bool isEnabled, List<string> adminAgentIDs, List<string> notificationIDs, float volumeBuyDiscount, float volumeBuyPercent, bool payableAuthorized, bool hideAmountPaidConfirmation, bool changeForAll);

        /// <summary>
        /// Takes the same members as NewShootAgentPayement, with charge as a PaymentDto. Only the
        /// path differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> PaymentEntryForWorkOrderFromBrokerVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// The members are tokenID and userID. The PreferredBroker is under
        /// FetchPreferredBrokerByUserIDResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredBroker> FetchPreferredBrokerByUserID(string tokenID, string userID);

        /// <summary>
        /// The members are tokenID, brokerID, themeColor and operationType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> PreferredBrokerThemeColor(string tokenID, string brokerID, string themeColor, string operationType);

        /// <summary>
        /// Takes tokenID, brokerID, officeID and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerAgent>> FetchPreferredBrokerAgents(string tokenID, string brokerID, string officeID, SearchByQueryDTO searchObj);

        /// <summary>
        /// isEnabled is a JSON boolean, and the two volume-buy values are floats.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditPreferredBrokerAgentSettings(string tokenID, string agentUserID, bool isEnabled, float volumeBuyDiscount, float volumeBuyPercent);

        /// <summary>
        /// Mirrors UpdatePreferredAgentBioVideo with brokerID in place of userID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdatePreferredBrokerBioVideo(string tokenID, string brokerID, string videoUrl, string videoSDUrl, string heroUrl, string operation);

        /// <summary>
        /// searchObj is a PropertySearchDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerListing>> FetchPreferredBrokerListings(string tokenID, PropertySearchDTO searchObj);

        /// <summary>
        /// Mirrors UpdatePreferredAgentNickname with brokerID in place of userID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdatePreferredBrokerNickname(string tokenID, string brokerID, string nickname);

        /// <summary>
        /// Takes tokenID and brokerID and returns a single PreferredBrokerCount object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<PreferredBrokerCount> FetchPreferredBrokerCountReport(string tokenID, string brokerID);

        /// <summary>
        /// Has the same members as FetchPreferredBrokerVolumeTransactionsMultiple except that
        /// searchObj is a SearchByQueryDTO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerVolumeTransaction>> FetchPreferredBrokerVolumeTransactions(string tokenID, string brokerID, string agentUserID, bool isCharged, bool isUsed, SearchByQueryDTO searchObj);

        /// <summary>
        /// The members are tokenID and brokerID. The neighborhood list is under
        /// FetchPreferredBrokerNeighborhoodsResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerNeighborhoods(string tokenID, string brokerID);

        /// <summary>
        /// nEnabled must be a JSON boolean. The three URL members and nTitle are strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditPreferredBrokerNeighborhood(string tokenID, string brokerID, string nID, string nTitle, bool nEnabled, string nVideoUrl, string nVideoSDUrl, string nHeroUrl);

        /// <summary>
        /// The members are tokenID, neighborhoodID and heroUrl.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdateNeighborhoodHero(string tokenID, string neighborhoodID, string heroUrl);

        /// <summary>
        /// Returns the same PreferredBrokerNeighborhood item type as
        /// FetchPreferredBrokerNeighborhoods but takes brokerageFirmId, and here tokenID comes
        /// second.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PreferredBrokerNeighborhood>> FetchPreferredBrokerBioListings(string brokerageFirmId, string tokenID);

        /// <summary>
        /// The members are agentUserId, charge (a PaymentDto) and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> BrokerVolumePurchase(string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// Takes tokenId and brokerageFirmId. The BrokerVolume it returns is the same type
        /// UpdateBrokerVolumePurchaseInfo accepts.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<BrokerVolume> FetchBrokerVolumePurchaseInfo(string tokenId, string brokerageFirmId);

        /// <summary>
        /// The body member is "brokerVolume". The edited fetch result can be sent back as-is.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdateBrokerVolumePurchaseInfo(string tokenId, BrokerVolume brokerVolume);

        /// <summary>
        /// Adds a title string to the usual report filters. It returns ShootReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ShootReport>> FetchCancellationAndOnHoldShoot(string title, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// WorkOrderId is a string array, so it is sent as a JSON array such as ["a","b"]. An empty
        /// array is passed through as length zero.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SendRemainderEmail(string TokenId, string[] WorkOrderId);

        /// <summary>
        /// Status is a Boolean and must be sent as a JSON true or false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdatePaymentStatus(string TokenId, string WorkOrderId, Boolean Status);

        /// <summary>
        /// Has the same members as UpdatePaymentStatus; only the path decides which flag is
        /// changed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> UpdatePropertyVisibilityStatus(string TokenId, string WorkOrderId, Boolean Status);

        /// <summary>
        /// WrappedRequest with a JSON RequestFormat, so the AgentPayementInvoiceDTO comes back
        /// bare, as with GetWorkOrderInvoiceHtml.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderCancellOnHoldInvoiceHtml(string workOrderId, string ClientId, string TokenId);

        /// <summary>
        /// Has the same five members as NewShootAgentPayement.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> PaymentEntryForWorkOrderFromVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// Has the same members as BrokerVolumePurchase.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> AgentVolumePurchase(string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// Takes the usual date range, searchObj, speciality, areaid and customerid, and returns
        /// VolumeBuyTransactionReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<VolumeBuyTransactionReport>> FetchVolumeBuyTransactionReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// Takes the same members as FetchVolumeBuyTransactionReport and returns
        /// VolumeBuyAgentReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<VolumeBuyAgentReport>> FetchVolumeBuyAgentReport(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// Takes the same members again and returns ShootReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<ShootReport>> FetchVolumePurchasedByCustomer(string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string customerid);

        /// <summary>
        /// The members are searchText and tokenId. The matches come back as WorkOrderBasicInfo
        /// items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<WorkOrderBasicInfo>> SearchProperty(string searchText, string tokenId);

        /// <summary>
        /// sendMail is a JSON boolean. The four ids are strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> GenerateInvoiceByCriteria(string tokenId, string customerId, string propertyId, string regionId, string packageId, bool sendMail);

        /// <summary>
        /// Takes only tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<PackageTypes>> FetchAllPackageType(string tokenId);


        /// <summary>
        /// Takes six strings: tokenId, emailId, name, workorderId, property and invoice.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SendInvoiceReport(string tokenId, string emailId, string name, string workorderId, string property, string invoice);

        

        /// <summary>
        /// The body member is "invoiceAdditionalItemsObj" and carries no separate token.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SaveInvoiceAdditionalItems(InvoiceAdditionalItems invoiceAdditionalItemsObj);

       

        /// <summary>
        /// The body member is "invoiceSearchCriteria". It returns CustomerDTO items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<CustomerDTO>> InvoiceSearchCustomer(InvoiceSearchCriteria invoiceSearchCriteria);

        /// <summary>
        /// Takes the same member as InvoiceSearchCustomer but returns WorkOrderBasicInfo items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderBasicInfo>> InvoiceSearchProperty(InvoiceSearchCriteria invoiceSearchCriteria);

        /// <summary>
        /// url is a plain string member, not parsed as a URI by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> GetZillowDetailsByAddress(string tokenId, string url);


        /// <summary>
        /// GET with no parameters at all, so the bare path is the whole request. The
        /// OnlinePackagesProductDTO comes back unwrapped.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchOnlinePackagesAndProducts", ResponseFormat = WebMessageFormat.Json)]
        OnlinePackageProductDTO FetchOnlinePackagesAndProducts();

        /// <summary>
        /// GET with four query keys. Any key left off binds as null. It returns the same bare
        /// AreaPackageListDTO type as FetchPackagesPerArea.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchPreferredPackages?userID={userID}&brokerageID={brokerageID}&artistFirmID={artistFirmID}&tokenId={tokenId}", ResponseFormat = WebMessageFormat.Json)]
        AreaPackageListDTO FetchPreferredPackages(string userID, string brokerageID, string artistFirmID, string tokenId);

        

        /// <summary>
        /// Takes the same members as FetchAreaBasedOnArtistFirm, minus tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirmWithoutToken(string artistFirmID,string searchText, string artistId);

        /// <summary>
        /// GET like SearchBrokerageFirm, but without the tokenId query key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SearchBrokerageFirmWithoutToken?searchText={searchText}&firmId={firmId}", ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<BrokerageDTO>> SearchBrokerageFirmWithoutToken(string searchText, string firmId);

        /// <summary>
        /// Takes four members, the same as AddCustomer without businessAddressDtoObj, and no token.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<CustomerDTO> AddCustomerWithoutToken(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj);


        /// <summary>
        /// WebInvoke with Method "GET" acts like WebGet: timebefore comes from the query string and
        /// there is no request body. Because BodyStyle is Wrapped, the response is still wrapped
        /// under SendWorkOrderRemainderEmailResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SendWorkOrderRemainderEmail?timebefore={timebefore}", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SendWorkOrderRemainderEmail(string timebefore);

        /// <summary>
        /// The members are workorderId, status and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SaveListingStatus(string workorderId, string status, string tokenId);


        /// <summary>
        /// Handles notification for model works progress
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> WorkOrderScheduleEmailNotification(String tokenID, String type, String AgentUserID, String OperationType, Boolean EnableNotification);

        /// <summary>
        /// Takes the same members, inputObj and TokenId, as FetchArtistsByScheduleDate, and the
        /// same WrappedRequest style, so its response is also bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDateOnline(ArtistScheduleInputDTO inputObj, string TokenId);

        /// <summary>
        /// SaveUploadedFile
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SaveUploadedFile(UploadFileInfo uploadFileInfo);
        /// <summary>
        /// The members are tokenID, user and pass.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SaveUserAuthData(String tokenID, String user, String pass);

        /// <summary>
        /// fileIds is a single string rather than an array.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> SendEmailToEditorForUneditedPhoto(string tokenID, string title, string fileIds);

        /// <summary>
        /// SettingsName is free text chosen by the caller, and Enable must be a JSON boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> BrandedPageSettingsForAgent(String tokenID, String AgentUserID, String SettingsName, String OperationType, Boolean Enable);

        /// <summary>
        /// WrappedRequest, so the response is bare. status must be a JSON boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<String> UpdateSharedCustomer(string tokenId, string userId, string sharedCustomerId, bool status);

        /// <summary>
        /// The members are tokenId and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<CustomerDTO>> FetchSharedCustomer(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// The members are message and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> PaymentErrorForWorkOrder(string message, string tokenId);

        /// <summary>
        /// Has the same five members as PaymentEntryForWorkOrderFromVolume.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> PaymentEntryForWorkOrderFromNewYearVolume(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// Takes the date pair and searchObj, and returns one SummaryPackageTypeWorkOrderData
        /// object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<SummaryPackageTypeWorkOrderData> Report_FetchSummaryPackageTypeWorkOrder(string startDate, string endDate, SearchByQueryDTO searchObj);
        #region Edit Schedule in Task

        /// <summary>
        /// Takes a single WorkOrderNotes member, "notes", just as AddNotesAndUpdateStatus does, and
        /// is reached through its own path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> AddNotesAndUpdateStatusByCustomer(WorkOrderNotes notes);
        #endregion
        #region "BrandAmbassador"
        /// <summary>
        /// WrappedRequest with a JSON RequestFormat. The returned string is the whole response
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GenerateAmbassadorAgreementPdf(string userId, string ClientId, string TokenId);


        /// <summary>
        /// The members are userId, userName, paymentTypeId, paypalEmail, userType and tokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> RequestForBrandAmbassador(string userId, string userName, string paymentTypeId, string paypalEmail, string userType, string tokenId);


        /// <summary>
        /// Helps to request payment of earning
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> RequestForBrandAmbassadorPayment(string userId, string userType, string tokenId);

        
        /// <summary>
        /// isProcessed must be a JSON boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> UpdateRequestForBrandAmbassadorPayment(string userId, bool isProcessed, string tokenId);

        /// <summary>
        /// The members are searchObj and tokenId, with searchObj first.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassador>> FetchBrandAmbassadorPaymentRequests(SearchByQueryDTO searchObj, string tokenId);

        /// <summary>
        /// approved is a JSON boolean, sent beside tokenId and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassador>> FetchBrandAmbassador(string tokenId, bool approved, SearchByQueryDTO searchObj);

        /// <summary>
        /// The members are tokenId, approved and userId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> ApproveBrandAmbassador(string tokenId, bool approved, string userId);

        /// <summary>
        /// Takes tokenId and searchObj and returns BrandAmbassadorEarning items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorEarningReport(string tokenId, SearchByQueryDTO searchObj);


        /// <summary>
        /// The members are tokenId, ambassadorUserId and agentUserId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> AddBrandAmbassadorSales(string tokenId, string ambassadorUserId, string agentUserId);


        

        /// <summary>
        /// Takes the same members as FetchBrandAmbassadorEarningReport.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorReportByUserId(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// Takes the same two members again, tokenId and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassadorEarning>> FetchBrandAmbassadorPaymentReport(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// paymentType is an int and must be a JSON number. operationType is a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> BrandAmbassadorPaymentMethod(string tokenId, string userID, string emailId, string operationType, int paymentType);

        /// <summary>
        /// Returns a single BrandAmbassadorSummary object rather than a list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<BrandAmbassadorSummary> FetchBrandAmbassadorSummaryReport(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// Takes the same UserSearchDTO member, "userAgentObj", and the same style as SearchAgent,
        /// so its response is bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<AgentDTO>> SearchAgentByAmbassador(UserSearchDTO userAgentObj);

        /// <summary>
        /// Takes tokenId and searchObj.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassadorEarning>> FetchAgentsSignedByBrandAmbassador(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// Takes the same members as FetchAgentsSignedByBrandAmbassador.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<BrandAmbassadorEarning>> FetchAgentListingsSignedByBrandAmbassador(string tokenId, SearchByQueryDTO searchObj);

        /// <summary>
        /// Has the same five members as the other PaymentEntryForWorkOrder operations, with charge
        /// as a PaymentDto.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<String> PaymentEntryForWorkOrderFromAmbassadorCredit(string workOrderId, string workOrderTitle, string agentUserId, PaymentDto charge, string tokenId);

        /// <summary>
        /// The members are userID and tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<BrandAmbassador> FetchBrandAmbassadorByID(string userID, string tokenID);

        

        /// <summary>
        /// WrappedRequest, so the response is bare. The members are tokenId and ambassador.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateBrandAmbassador(string tokenId, BrandAmbassador ambassador);


        /// <summary>
        /// The members are searchText and tokenId. It returns CustomerDTO items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<List<CustomerDTO>> SearchBrandAmbassador(string searchText, string tokenId);

        /// <summary>
        /// Takes the same members and style as UpdateBrandAmbassador; only the path differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WorkOrderResponse<string> UpdateBrandAmbassadorPayment(string tokenId, BrandAmbassador ambassador);

        /// <summary>
        /// isAmbassador must be a JSON boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> SendVerificationEmail(string userID, bool isAmbassador, string tokenID);

        /// <summary>
        /// Returns the ResponseDTO envelope, a third shape besides CustomResponse and
        /// WorkOrderResponse. The members are taskDetails, hide and TokenId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        ResponseDTO<String> HideClaimTask(TaskDetailsDTO taskDetails, bool hide, string TokenId);

        #endregion

        #region P9-Revenue-Shoot

        /// <summary>
        /// Takes only searchObj. It returns one RevenueShootGraphData object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<RevenueShootGraphData> FetchRevenueShootReport(SearchByQueryDTO searchObj);

        #endregion

        #region "RT-Marking-As-In-Complete"
        /// <summary>
        /// Helps to Mark a WorkOrder As InComplete
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> MarkWorkOrderAsInComplete(WorkOrderFolderDetails WorkOrderFolder, string tokenID, string textSent);

        #endregion

        /// <summary>
        /// Takes the same "invoiceSearchCriteria" member as InvoiceSearchProperty and returns the
        /// same item type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<WorkOrderBasicInfo>> PreferredBrokerSearchProperty(InvoiceSearchCriteria invoiceSearchCriteria);

        /// <summary>
        /// The members are WorkOrderID, ArtistID and TokenID. It returns the ResponseDTO envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        ResponseDTO<string> ConfirmWorkOrderByArtist(string WorkOrderID, string ArtistID, string TokenID);

        /// <summary>
        /// A GET whose query keys are W, U and A, each bound to the string parameter of the same
        /// name. The method returns void, so the response carries no body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ConfirmWorkOrderByEmail?W={W}&U={U}&A={A}", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        void ConfirmWorkOrderByEmail(string W, string U, string A);

        /// <summary>
        /// The body member is "refund", a WorkOrderBasicInfo, sent with tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> RefundWorkorderVolume(WorkOrderBasicInfo refund, string tokenID);

        /// <summary>
        /// Takes only searchObj. It returns CreditRefundReport items.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<List<CreditRefundReport>> FetchCreditRefundReport(SearchByQueryDTO searchObj);

        /// <summary>
        /// The members are woname and tokenID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<string> HasDuplicateWorkOrder(string woname, string tokenID);

        /// <summary>
        /// The members are workOrderId, userId, ClientId and tokenID. It returns the ResponseDTO
        /// envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        ResponseDTO<string> FinishArtistUpload(string workOrderId, string userId, string ClientId, string tokenID);

        /// <summary>
        /// newAmount and newDiscount are strings, not numbers, so the contract does no numeric
        /// parsing of them. It is Wrapped with a JSON RequestFormat.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResponseDTO<string> FinanceEditBrokerTransactionInvoice(string workOrderId, string userId, string transactionId, string tokenID, string newAmount, string newDiscount, string operationType);

        /// <summary>
        /// The members are workorderId and tokenID. It returns a FinanceInvoice.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<FinanceInvoice> FetchWorkOrderCreditInformation(string workorderId, string tokenID);

        /// <summary>
        /// All eight members are strings, including the amounts and discounts. brokerVolumeDiscount
        /// is written as String, which is the same type on the wire.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json)]
        CustomResponse<String> EditWorkOrderCreditInformation(string userId, string workorderId, string workorderPrice, string workorderDiscount, string brokerVolumeAmount, String brokerVolumeDiscount, string agentAmountPaid, string tokenID);

        #endregion

        #endregion
    }
}
