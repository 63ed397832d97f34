/*
 * These service operations put a token check in front of each profile action and then hand the
 * work to a newly built data-access or business-layer object, returning whatever response that
 * object produces. Methods that return WorkOrderResponse report failure through the shared
 * responseCtx: an invalid token sets 401 with "Requires Authentication", and an unexpected
 * exception sets status 454 and copies the exception text into Message. Methods that return
 * CustomResponse leave the HTTP status alone and instead set Status to 1, with RCode holding
 * either the class's unAuthorized value or the exception message. CustomApplicationException is
 * always caught apart from other exceptions: it goes to ExceptionUtility, its message is copied
 * into the response, and the HTTP status is not changed. The update operations chain a second
 * step: after the add/update call succeeds, they link the saved record to areas or products
 * through the Associate helpers.
 */
using Grid_API.BusinessLayer;
using Grid_API.DTO;
using Grid_API.ServiceLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;

namespace Grid_API.ServiceLayer 
{
    public partial class GridAPIService : IGridAPIService
    {
        #region ManageArtistProduct

        /// <summary>
        /// Associate Artist with Product
        /// </summary>
        /// <param name="artistDetails"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistProducts>> AssociateArtistWithProduct(AssociateProducts artistDetails)
        {
            // Created before the token check so that a rejected or failed call still returns a
            // non-null response object; on success it is replaced wholesale by the data layer's
            // response.
            WorkOrderResponse<List<ArtistProducts>> rsp = new WorkOrderResponse<List<ArtistProducts>>();
            // TokenID is read outside the try block, so artistDetails must be non-null; the catch
            // blocks below only cover the data-layer call.
            if (CommonUtility.IsTokenValid(artistDetails.TokenID))
            {
                try
                {
                    // The product collection is first passed through ArtistProductXml and its
                    // result goes to the data layer alongside the whole DTO; that argument is
                    // evaluated inside the try, so anything it throws lands in the same handlers.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().AssociateArtistWithProduct(artistDetails, ArtistProductXml(artistDetails.Product));
                }
                catch (CustomApplicationException ex)
                {
                    // A CustomApplicationException keeps rsp as the empty object built above,
                    // because the assignment never completed; only Message is filled and the
                    // outgoing status is left as it was.
                    ExceptionUtility.HandleCustomApplicationException<ArtistProducts>(ex);
                    rsp.Message = ex.Message;
                    
                }
                catch (Exception ex)
                {
                    // Any other exception is logged, and the caller gets the empty response with
                    // the exception text as Message.
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                     // 454 is not one of the named HttpStatusCode values, so it is set by casting
                     // the integer; clients have to recognise this exact code to tell this failure
                     // apart from success.
                     this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // An invalid token skips the data layer entirely and returns the empty response
                // created at the top, with 401 as the only signal.
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }


        /// <summary>
        /// Fetch Artist Products
        /// </summary>
        /// <param name="artistId"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistProducts>> FetchArtistProducts(string artistId, string userId, string tokenID)
        {
            // Same fallback pattern: the empty response survives only when the token is rejected
            // or the data call throws.
            WorkOrderResponse<List<ArtistProducts>> rsp = new WorkOrderResponse<List<ArtistProducts>>();
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // tokenID is used twice, once for the gate above and once as an argument
                    // passed unchanged to the data layer together with the artist and user ids.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().FetchArtistProducts(artistId, userId, tokenID);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistProducts>(ex);
                    // The message is copied after the handler runs, so the caller sees the raw
                    // exception text whatever the handler does with it.
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    // Same non-standard 454 status as the other operations, so a client can treat
                    // every unexpected failure from this service the same way.
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        #endregion

        #region UpdateCoverpicPath
        /// <summary>
        /// Stores a cover image URL for an artist; all five strings go unchanged to
        /// UpdateArtistCoverImage, and tokenId is both checked here and forwarded.
        /// </summary>
        public WorkOrderResponse<string> UpdateCoverImage(string coverImageUrl, string artistId, string clientId, string userId, string tokenId)
        {
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().UpdateArtistCoverImage(coverImageUrl, artistId, clientId, userId, tokenId);
                }
                catch (CustomApplicationException ex)
                {
                    // The handler's type argument only tells ExceptionUtility which type to use;
                    // the response's own type is still WorkOrderResponse of string.
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        #endregion

        #region ManageArtistMaster
        /// <summary>
        /// Update User information 
        /// </summary>
        /// <param name="user"></param> 
        /// <returns>Returns Responses  0 User details update failed
        /// 1. If any request parameters are null
        /// 2. Record Added 
        /// </returns>
        public WorkOrderResponse<string> UpdateUserInformation(UserDTO user)
        {
            // Data is never assigned on this path, so callers should read only Message, which
            // holds the string returned by the user-management update or the exception text.
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            //Checking Token Authentication
            if (CommonUtility.IsTokenValid(user.TokenID))
            {
                try
                {
                    // This update goes through UserManagementDataAccessLayer rather than the Grid
                    // data layer, and it runs before the user-type step; if it throws, user types
                    // are not touched.
                    rsp.Message = new UserManagementDataAccessLayer().UpdateUserInformation(user);
                    //manage User Accesses
                    if (!string.IsNullOrEmpty(user.UserType))
                    {
                        Grid_API.DataAccessLayer.Grid_APIDataAccessLayer gridApiDataAccessLayer = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer();
                        // The result of ManageUserUserTypes is discarded. If it throws, the main
                        // update has already been done and Message is overwritten with the
                        // exception text, so the caller cannot tell the two steps apart.
                        gridApiDataAccessLayer.ManageUserUserTypes(user);
                    }
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    // This is the only handler in these operations that carries an inline note; it
                    // behaves exactly like the others, logging and then setting 454.
                    LogHelper.LogException(ex);  //Log any unhandled exceptions
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        /// <summary>
        /// Update Artist address information
        /// </summary>
        /// <param name="addressDtoObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateArtistAddress(AddressDTO addressDtoObj, string tokenID, MailAddressDTO mailaddressDtoObj = null)
        {
            // mailaddressDtoObj defaults to null, so callers may omit the mailing address and only
            // the main address is sent.
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            //Checking Token Authentication
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The literal "Artist" tells the shared UpdateUserAddress which kind of user
                    // the address belongs to; the trailing null fills its last parameter, which
                    // this operation never supplies.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().UpdateUserAddress(addressDtoObj, tokenID, "Artist", mailaddressDtoObj, null);
                }
                catch (CustomApplicationException ex)
                {
                    // AddressDTO is the handler's type argument here, matching the input rather
                    // than the response type.
                    ExceptionUtility.HandleCustomApplicationException<AddressDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }


        /// <summary>
        /// Adding Artist area
        /// </summary>
        /// <param name="artistAreaDtoObj"></param>
        /// <returns>Returns string response
        /// 1 - When area already exist for artist
        /// "New artist region id" - When record is successfully added in database
        /// "" - If any error occurs
        /// </returns>
        public WorkOrderResponse<List<ArtistArea>> AddArtistArea(ArtistArea artistAreaDtoObj, string tokenID)
        {
            // The documented results (1 for an existing area, the new region id, or empty on
            // error) come from the data layer's response, which is returned as is.
            WorkOrderResponse<List<ArtistArea>> rsp = new WorkOrderResponse<List<ArtistArea>>();
            //Checking Token Authentication
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // The token is forwarded to AddArtistArea as well as checked here; the artist
                    // area DTO is passed through untouched.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().AddArtistArea(artistAreaDtoObj, tokenID);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistArea>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        /// <summary>
        /// removing Artist area
        /// </summary>
        /// <param name="artistRegionId"></param>
        /// <param name="artistId"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistArea>> RemoveArtistArea(int artistRegionId, string artistId, string tokenID)
        {
            // On failure the caller gets an empty list response, not the current area list,
            // because rsp is never reassigned.
            WorkOrderResponse<List<ArtistArea>> rsp = new WorkOrderResponse<List<ArtistArea>>();
            //Checking Token Authentication
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // artistRegionId is an int while artistId stays a string; both are forwarded
                    // unchanged and the region is looked up by the data layer.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().RemoveArtistArea(artistRegionId, artistId, tokenID);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistArea>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }


        /// <summary>
        /// Add Customer
        /// </summary>
        /// <param name="agent"></param>
        /// <param name="operationType"></param>
        /// <param name="addressDtoObj"></param>
        /// <param name="mailaddressDtoObj"></param>
        /// <param name="businessAddressDtoObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<CustomerDTO> AddCustomer(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj, AddressDTO businessAddressDtoObj)
        {
            // Token comes from agent.TokenID, so agent must be non-null before the try block
            // starts.
            WorkOrderResponse<CustomerDTO> rsp = new WorkOrderResponse<CustomerDTO>();
            if (CommonUtility.IsTokenValid(agent.TokenID))
            {
                try
                {
                    // Adding and updating share AddUpdateCustomer; operationType decides which one
                    // the business layer does, and this method returns its full CustomerDTO
                    // response.
                    rsp = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateCustomer(agent, operationType, addressDtoObj, mailaddressDtoObj, businessAddressDtoObj);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        /// <summary>
        /// Update Customer
        /// </summary>
        /// <param name="agent"></param>
        /// <param name="operationType"></param>
        /// <param name="addressDtoObj"></param>
        /// <param name="mailaddressDtoObj"></param>
        /// <param name="businessAddressDtoObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateCustomer(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj, AddressDTO businessAddressDtoObj)
        {
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            // Holds the typed business-layer result so that its Data can be read for the area step
            // while the caller gets only a string response.
            WorkOrderResponse<CustomerDTO> objRes = new WorkOrderResponse<CustomerDTO>();
            if (CommonUtility.IsTokenValid(agent.TokenID))
            {
                try
                {
                    // Same business call as AddCustomer, but here the typed result is narrowed to
                    // its Message before it is returned.
                    objRes = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateCustomer(agent, operationType, addressDtoObj, mailaddressDtoObj, businessAddressDtoObj);
                    rsp.Message = objRes.Message;
                    // The area step runs only when the message is non-null, is not exactly "User
                    // already exists" (an ordinal, case-sensitive comparison), and an Area was
                    // supplied. For example, a duplicate user returns that message with no area
                    // linking.
                    if (rsp.Message != null && rsp.Message != "User already exists" && agent.Area != null)
                    {
                        // objRes.Data is dereferenced here, so a result that has a message but no
                        // data ends in the general catch below with status 454. The id is copied
                        // so the association uses the saved record.
                        agent.AgentId = objRes.Data.AgentId;
                        // The association result is discarded; rsp.Data is never set, so only
                        // Message reaches the caller.
                        AssociateAgentToArea(agent);
                    }
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        /// <summary>
        /// Fetch my customer associated with artist
        /// </summary>
        /// <param name="customerSearchObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<CustomerPrimaryInfo>> FetchMyCustomer(SearchByQueryDTO customerSearchObj)
        {
            // The token comes from the search DTO's TokenId property, so the search object must be
            // non-null before the try.
            WorkOrderResponse<List<CustomerPrimaryInfo>> rsp = new WorkOrderResponse<List<CustomerPrimaryInfo>>();
            if (CommonUtility.IsTokenValid(customerSearchObj.TokenId))
            {
                try
                {
                    // The search criteria go to the data layer unchanged; filtering and paging, if
                    // any, are decided there.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().FetchMyCustomer(customerSearchObj);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        /// <summary>
        /// Fetch customer detail
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public WorkOrderResponse<CustomerDetails> FetchCustomerById(string userId, string tokenId, string artistFirmID, string brokerageID)
        {
            // tokenId is used only for the gate here; the data call below receives the user, firm
            // and brokerage ids but not the token.
            WorkOrderResponse<CustomerDetails> rsp = new WorkOrderResponse<CustomerDetails>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // artistFirmID and brokerageID are forwarded as given, so null or empty values
                    // reach the data layer unchanged.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().FetchCustomerById(userId, artistFirmID, brokerageID);
                }
                catch (CustomApplicationException ex)
                {
                    // CustomerDTO is the handler's type argument even though the response carries
                    // CustomerDetails.
                    ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        #region "Artist home location"

        /// <summary>
        /// Sets the order types default home location area when there are multiple default area
        /// </summary>
        /// <param name="userId">Artist Id</param>
        /// <param name="areaId">Default Area id</param>
        /// <param name="tokenID">Token key</param>
        /// <returns>Success, Failure on Artist linking for areas</returns>
        public WorkOrderResponse<string> SetArtistHomeLocation(string userId, string areaId, string tokenID)
        {
            // Pattern matches the other WorkOrderResponse operations; only the data-layer call
            // differs.
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            //Checking Token Authentication         
            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    // userId and areaId are forwarded as strings without parsing, so format checks
                    // on areaId happen in the data layer, not here.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().SetArtistHomeLocation(userId, areaId, tokenID);
                }
                catch (CustomApplicationException ex)
                {
                    // ArtistArea is passed as the handler's type argument, the same as for the
                    // other area operations.
                    ExceptionUtility.HandleCustomApplicationException<ArtistArea>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        #endregion
        /// <summary>
        /// Add Artist
        /// </summary>
        /// <param name="artist"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<ArtistDTO> AddArtist(ArtistDTO artist, string operationType)
        {
            // Returned unchanged on success, so the caller receives the full ArtistDTO response
            // from the business layer, including whatever Data it fills.
            WorkOrderResponse<ArtistDTO> rsp = new WorkOrderResponse<ArtistDTO>();

            if (CommonUtility.IsTokenValid(artist.TokenID))
            {
                try
                {
                    // AddUpdateArtist is the same entry point UpdateArtist uses; operationType
                    // selects the add or edit behaviour inside the business layer.
                    rsp = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateArtist(artist, operationType);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        #region Sales Associate

        /// <summary>
        /// Add Sales Associate
        /// </summary>
        /// <param name="saleAssociate"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<SalesAssociateDTO> AddSalesAssociate(SalesAssociateDTO saleAssociate, string operationType)
        {
            // Mirrors AddArtist for sales associates: token from the DTO, then one business-layer
            // call whose response is returned as is.
            WorkOrderResponse<SalesAssociateDTO> rsp = new WorkOrderResponse<SalesAssociateDTO>();

            if (CommonUtility.IsTokenValid(saleAssociate.TokenID))
            {
                try
                {
                    // operationType is passed through unchecked, so an unexpected value is
                    // handled, or not, by the business layer.
                    rsp = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateSalesAssociate(saleAssociate, operationType);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<SalesAssociateDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }


        /// <summary>
        /// Update Sales Associate
        /// </summary>
        /// <param name="saleAssociate"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateSalesAssociate(SalesAssociateDTO saleAssociate, string operationType)
        {
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            // Holds the typed business-layer result; only its Message is carried into the string
            // response.
            WorkOrderResponse<SalesAssociateDTO> objRes = new WorkOrderResponse<SalesAssociateDTO>();
            if (CommonUtility.IsTokenValid(saleAssociate.TokenID))
            {

                try
                {
                    // The add or edit happens first; everything after it only mirrors the message
                    // and, for edits, links areas.
                    objRes = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateSalesAssociate(saleAssociate, operationType);
                    rsp.Message = objRes.Message;
                    // Data and Message both carry the business-layer message, so callers reading
                    // either field see the same value.
                    rsp.Data = objRes.Message;
                    // The message string is written into SalesAssociateID for every operation
                    // type, not only for edits, because AssociateSalesAssociateToArea reads the id
                    // from the DTO.
                    saleAssociate.SalesAssociateID = rsp.Message;
                    // operationType must be non-null here, or Equals throws and the general catch
                    // sets 454 after the save has already happened. Only the exact, case-sensitive
                    // "Edit" triggers area linking; for example, "Add" skips it.
                    if (operationType.Equals("Edit") && rsp.Data != null && saleAssociate.Area != null)
                    {
                        // Its return value is ignored, so a failed area link is not reflected in
                        // the response.
                        AssociateSalesAssociateToArea(saleAssociate);
                    }
                }
                catch (CustomApplicationException ex)
                {
                    // ArtistDTO is the handler's type argument here although the input is a
                    // SalesAssociateDTO.
                    ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        #endregion


        #region Editors

        /// <summary>
        /// Add Editors
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<EditorsDTO> AddEditors(EditorsDTO editor, string operationType)
        {
            // Same shape as AddSalesAssociate, with EditorsDTO as the payload and handler type.
            WorkOrderResponse<EditorsDTO> rsp = new WorkOrderResponse<EditorsDTO>();

            if (CommonUtility.IsTokenValid(editor.TokenID))
            {
                try
                {
                    // The full typed response is returned, unlike UpdateEditors, which narrows it
                    // to a string.
                    rsp = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateEditors(editor, operationType);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<EditorsDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }


        /// <summary>
        /// Update Editors
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateEditors(EditorsDTO editor, string operationType)
        {
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            // Keeps the typed result separate from the string response sent back.
            WorkOrderResponse<EditorsDTO> objRes = new WorkOrderResponse<EditorsDTO>();
            if (CommonUtility.IsTokenValid(editor.TokenID))
            {

                try
                {
                    objRes = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateEditors(editor, operationType);
                    rsp.Message = objRes.Message;
                    // Message is mirrored into Data so that the null check before area linking can
                    // use Data.
                    rsp.Data = objRes.Message;
                    // EditorID takes the business-layer message as the editor's id before area
                    // linking, regardless of operationType.
                    editor.EditorID = rsp.Message;
                    // Linking happens only for an exact "Edit" with a non-null message and a
                    // supplied Area; a null operationType throws here and is reported as 454.
                    if (operationType.Equals("Edit") && rsp.Data != null && editor.Area != null)
                    {
                        // The association result is not checked; the response still carries the
                        // update's message.
                        AssociateEditorToArea(editor);
                    }
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }
        #endregion Editors
        /// <summary>
        /// Update Artist
        /// </summary>
        /// <param name="artist"></param>
        /// <param name="operationType"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateArtist(ArtistDTO artist, string operationType)
        {
            // The caller sees either the update's message or, when areas are linked, the area
            // association's result in its place.
            WorkOrderResponse<string> rsp = new WorkOrderResponse<string>();
            WorkOrderResponse<ArtistDTO> objRes = new WorkOrderResponse<ArtistDTO>();
            if (CommonUtility.IsTokenValid(artist.TokenID))
            {

                try
                {
                    // The save happens before any association, so a failure while linking does not
                    // undo the update.
                    objRes = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().AddUpdateArtist(artist, operationType);
                    rsp.Message = objRes.Message;
                    rsp.Data = objRes.Message;
                    // Only an exact "Edit" with a non-null message goes on to link areas and
                    // products; unlike the sales associate and editor paths, no id is copied from
                    // the message into the artist first.
                    if (operationType.Equals("Edit") && rsp.Data != null)
                    {
                        if (artist.Area != null)
                        {
                            // Area linking runs before product linking, so an exception here skips
                            // the products step.
                            CustomResponse<string> resp = AssociateArtistToArea(artist);
                            // RCode and RData replace the update's message and data, so a
                            // successful edit can be reported with the association's code instead.
                            rsp.Message = resp.RCode;
                            rsp.Data = resp.RData;
                        }

                        if (artist.Product != null)
                        {
                            // Products are linked last and the result is ignored, so the response
                            // reflects the area step or the update, never this one.
                            AssociateArtistsToProducts(artist);
                        }
                    }
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        #region Artist Status
        /// <summary>
        /// ChangeArtistStatus
        /// </summary>
        /// <param name="artist"></param>
        /// <returns></returns>
        public CustomResponse<string> ChangeArtistStatus(ArtistDTO artist)
        {
            // CustomResponse methods report failure in the body: Status 1 marks a failure and
            // RCode carries the reason, while the HTTP status stays untouched.
            CustomResponse<string> Rsp = new CustomResponse<string>();
            try
            {
                // The token check sits inside the try, so a null artist is caught by the general
                // handler and returns Status 1 instead of throwing out of the method.
                if (CommonUtility.IsTokenValid(artist.TokenID))
                {
                    // On success the business layer's CustomResponse is returned as is, including
                    // its own Status and RCode.
                    Rsp = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().ChangeArtistStatus(artist);
                }
                else
                {
                    Rsp.Status = 1;
                    // unAuthorized is a field of this class; its value is copied into RCode so
                    // callers can tell a rejected token from an exception message.
                    Rsp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                Rsp.Status = 1;
                // Status and RCode are set before the handler runs, so the response is already
                // marked failed whatever the handler does.
                Rsp.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged but produce the same Status 1 shape as custom
                // ones, with only RCode telling them apart.
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return Rsp;
        }
        #endregion
        /// <summary>
        /// Fetch my artists
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistDTO>> FetchMyArtists(string userId, string tokenId)
        {
            // Follows the WorkOrderResponse pattern: the empty list response is what the caller
            // sees on a bad token or failure.
            WorkOrderResponse<List<ArtistDTO>> rsp = new WorkOrderResponse<List<ArtistDTO>>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // Only userId reaches the data layer; the token is used just for the gate
                    // above.
                    rsp = new Grid_API.DataAccessLayer.Grid_APIDataAccessLayer().FetchMyArtists(userId);
                }
                catch (CustomApplicationException ex)
                {
                    ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
                    rsp.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    rsp.Message = ex.Message;
                    this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return rsp;
        }

        /// <summary>
        /// Fetching Artist details by Artist ID
        /// </summary>
        /// <param name="artistID"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public CustomResponse<ArtistDTO> FetchArtistByID(string artistID, string tokenID)
        {
            CustomResponse<ArtistDTO> Rsp = new CustomResponse<ArtistDTO>();
            // The business layer is built before the token check, so it is created even for calls
            // that are then rejected.
            Grid_API.BusinessLayer.Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_API.BusinessLayer.Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // artistID is forwarded as given; a lookup that finds nothing is reported by
                    // the business layer's response, not here.
                    Rsp = gridAPIBusinessLayer.FetchArtistByID(artistID);
                }
                else
                {
                    Rsp.Status = 1;
                    // Rejection is reported in the body with Status 1 and the unAuthorized code,
                    // and no 401 is set, unlike the WorkOrderResponse operations.
                    Rsp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
            }
            catch (Exception ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return Rsp;
        }

        /// <summary>
        /// Fetching Sales Associate details by Sale Associate ID
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public CustomResponse<SalesAssociateDTO> FetchSaleAssociateByID(string userID, string tokenID)
        {
            // Same CustomResponse pattern as FetchArtistByID, returning a SalesAssociateDTO.
            CustomResponse<SalesAssociateDTO> Rsp = new CustomResponse<SalesAssociateDTO>();
            // As in FetchArtistByID, this business-layer instance is created before the token is
            // checked.
            Grid_API.BusinessLayer.Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_API.BusinessLayer.Grid_APIBusinessLayer();


            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // userID is the sales associate's id here; it goes unchanged to
                    // FetchSaleAssociateByID.
                    Rsp = gridAPIBusinessLayer.FetchSaleAssociateByID(userID);
                }
                else
                {
                    Rsp.Status = 1;
                    Rsp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                // The handler is told SalesAssociateDTO, matching the response type.
                ExceptionUtility.HandleCustomApplicationException<SalesAssociateDTO>(ex);
            }
            catch (Exception ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return Rsp;
        }

        /// <summary>
        /// Fetching Editor details by Editor ID
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public CustomResponse<EditorsDTO> FetchEditorByID(string userID, string tokenID)
        {
            // Same pattern again, this time for editors; failures set Status 1 and RCode.
            CustomResponse<EditorsDTO> Rsp = new CustomResponse<EditorsDTO>();
            Grid_API.BusinessLayer.Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_API.BusinessLayer.Grid_APIBusinessLayer();


            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // userID identifies the editor and is forwarded without checks.
                    Rsp = gridAPIBusinessLayer.FetchEditorByID(userID);
                }
                else
                {
                    // A bad token yields Status 1 with RCode set to unAuthorized, leaving Data at
                    // its default.
                    Rsp.Status = 1;
                    Rsp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<EditorsDTO>(ex);
            }
            catch (Exception ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return Rsp;
        }

        /// <summary>
        /// Fetching Agent details by Agent ID
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        public CustomResponse<CustomerDTO> FetchAgentByID(string userID, string tokenID)
        {
            // Agent lookups share the CustomResponse pattern; the result type is CustomerDTO, the
            // same type the customer add and update methods use for agents.
            CustomResponse<CustomerDTO> Rsp = new CustomResponse<CustomerDTO>();
            Grid_API.BusinessLayer.Grid_APIBusinessLayer gridAPIBusinessLayer = new Grid_API.BusinessLayer.Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // FetchAgentByID receives only the user id; the token is not forwarded.
                    Rsp = gridAPIBusinessLayer.FetchAgentByID(userID);
                }
                else
                {
                    Rsp.Status = 1;
                    Rsp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
            }
            catch (Exception ex)
            {
                // The last fallback marks failure in the body, logs the exception, and returns the
                // partly filled response rather than throwing.
                Rsp.Status = 1;
                Rsp.RCode = ex.Message;
                LogHelper.LogException(ex);
            }
            return Rsp;
        }
        #endregion
    }
}
