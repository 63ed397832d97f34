/*
 * Exposes the service endpoints for artist and firm dashboards, brokerage search, area, product
 * and speciality associations, artist-firm records, firm users and base registration. Most of them
 * check a token and then hand the call to Grid_APIDataAccessLayer or Grid_APIBusinessLayer. Two
 * reply shapes are used. WorkOrderResponse methods report failure through Message, and most of
 * them also set the HTTP status on responseCtx: 401 for a bad token, 454 for an unexpected
 * exception. CustomResponse methods report failure in the body through RData, Status and RCode,
 * and leave HTTP alone. The association methods first flatten their DTO lists into an XML string
 * and pass it to the business layer together with the DTO, and a new layer object is created on
 * each call.
 */
using System;
using System.Net;
using System.Web;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

using Brarolio.Service_DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Stripe;


using Grid_API.DTO;
using Grid_API.DataAccessLayer;
using Grid_API.BusinessLayer;

namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region GRID API 
        /// <summary>
        /// Returns the data layer's dashboard for the given user and artist once the token passes.
        /// The reply built at the top is what the caller gets back when the token fails or the data
        /// call throws, so in those cases its Data stays at its constructed value.
        /// </summary>
        public WorkOrderResponse<ArtistDashboard> ArtistDashBoard(string userId, string artistId, string tokenId)
        {
            WorkOrderResponse<ArtistDashboard> response = new WorkOrderResponse<ArtistDashboard>();
            // The token check sits outside the try, so only exceptions from the data-access call
            // are turned into a reply here. An exception thrown by IsTokenValid itself leaves the
            // method.
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().ArtistDashBoard(userId, artistId);
                }
                catch (CustomApplicationException customex)
                {
                    // This runs only after the data-access call threw, so the assignment above
                    // never happened. The reply is still the fresh object and only its Message is
                    // filled in; the HTTP status is not changed for this exception type.
                    response.Message = customex.Message;
                    ExceptionUtility.HandleCustomApplicationException<ArtistDashboard>(customex);
                }
                catch (Exception exc)
                {
                    response.Message = exc.Message;
                    LogHelper.LogException(exc);
                    // Unexpected failures are logged and reported with status code 454 and
                    // description "Error" instead of a standard code. Clients have to test for 454
                    // to tell this case from success.
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // An invalid token gets 401 with the empty reply object, and the data layer is
                // never called.
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }

        /// <summary>
        /// Same flow and error handling as ArtistDashBoard, but the data layer gets only userId and
        /// no artist parameter.
        /// </summary>
        public WorkOrderResponse<FirmDashboard> FirmDashBoard(string userId, string tokenId)
        {
            WorkOrderResponse<FirmDashboard> response = new WorkOrderResponse<FirmDashboard>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FirmDashBoard(userId);
                }
                catch (CustomApplicationException customex)
                {
                    response.Message = customex.Message;
                    ExceptionUtility.HandleCustomApplicationException<FirmDashboard>(customex);
                }
                catch (Exception exc)
                {
                    response.Message = exc.Message;
                    LogHelper.LogException(exc);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }
        /// <summary>
        /// In the call below, searchText and firmId are passed in that order, while in the
        /// signature tokenId sits between them. Keep this in mind if the signature is reordered.
        /// </summary>
        public WorkOrderResponse<List<BrokerageDTO>> SearchBrokerageFirm(string searchText, string tokenId, string firmId)
        {
            WorkOrderResponse<List<BrokerageDTO>> response = new WorkOrderResponse<List<BrokerageDTO>>();

            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().SearchBrokerageFirm(searchText,firmId);
                }
                catch (CustomApplicationException customex)
                {
                    response.Message = customex.Message;
                    ExceptionUtility.HandleCustomApplicationException<ArtistDashboard>(customex);
                }
                catch (Exception exc)
                {
                    response.Message = exc.Message;
                    LogHelper.LogException(exc);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }

        /// <summary>
        /// Serialises the artist's home and secondary areas into one XML document and sends it,
        /// together with the DTO, to the business layer. The token travels inside the DTO as
        /// TokenID rather than as a separate argument.
        /// </summary>
        public CustomResponse<string> AssociateArtistToArea(ArtistDTO artist)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            // The string stays empty when artist.Area is null, and an empty string is then what
            // reaches the business layer, even if SecondaryArea has entries.
            string strArtistAreaXml = string.Empty;
            try
            {
                // The token check is inside the try here, unlike the WorkOrderResponse methods. A
                // null artist therefore throws NullReferenceException, which the general catch
                // below turns into an Error reply.
                if (CommonUtility.IsTokenValid(artist.TokenID))
                {
                    if (artist.Area != null)
                    {
                        // Worked example: home areas 5 and 7 plus secondary area 9 give
                        // <root><ArtistArea AreaID="5" IsHomeLocation="1"/><ArtistArea AreaID="7"
                        // IsHomeLocation="1"/><ArtistArea AreaID="9" IsHomeLocation="0"/></root>.
                        // An empty but non-null Area list with no secondaries gives <root></root>.
                        strArtistAreaXml = "<root>";
                        for (int areaCount = 0; areaCount < artist.Area.Count; areaCount++)
                        {
                            strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + artist.Area[areaCount].AreaId + "\" IsHomeLocation=\"1\"";
                            strArtistAreaXml += "/>";
                        }
                        // Secondary areas are added only inside the branch for a non-null home
                        // list. They are flagged IsHomeLocation="0", which marks them apart from
                        // the "1" home entries written above.
                        if (artist.SecondaryArea != null && artist.SecondaryArea.Count > 0)
                        {
                            for (int secondaryareaCount = 0; secondaryareaCount < artist.SecondaryArea.Count; secondaryareaCount++)
                            {
                                strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + artist.SecondaryArea[secondaryareaCount].AreaId + "\" IsHomeLocation=\"0\"";
                                strArtistAreaXml += "/>";
                            }
                        }
                        strArtistAreaXml += "</root>";
                    }
                    // The business layer gets both the DTO and the XML. With a null Area the
                    // second argument is the empty string, not an empty root.
                    response = gridMasterlistBizLayer.AssociateArtistToArea(artist, strArtistAreaXml);
                }
                else
                {
                    // An unauthorized request gets the unAuthorized text in both RData and RCode,
                    // with Status set to Error. No HTTP status is set for this reply shape.
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                // The exception message is copied into both RData and RCode, so callers see the
                // same text whichever field they read.
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Builds the same area XML as AssociateArtistToArea, with the same ArtistArea element name
        /// and the same home/secondary flags, from a sales associate's lists. It then calls the
        /// matching business-layer method.
        /// </summary>
        public CustomResponse<string> AssociateSalesAssociateToArea(SalesAssociateDTO saleAssociate)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            string strArtistAreaXml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(saleAssociate.TokenID))
                {
                    // A null Area list leaves the XML empty, and the business layer is still
                    // called with it.
                    if (saleAssociate.Area != null)
                    {
                        strArtistAreaXml = "<root>";
                        for (int areaCount = 0; areaCount < saleAssociate.Area.Count; areaCount++)
                        {
                            strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + saleAssociate.Area[areaCount].AreaId + "\" IsHomeLocation=\"1\"";
                            strArtistAreaXml += "/>";
                        }
                        if (saleAssociate.SecondaryArea != null && saleAssociate.SecondaryArea.Count > 0)
                        {
                            for (int secondaryareaCount = 0; secondaryareaCount < saleAssociate.SecondaryArea.Count; secondaryareaCount++)
                            {
                                strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + saleAssociate.SecondaryArea[secondaryareaCount].AreaId + "\" IsHomeLocation=\"0\"";
                                strArtistAreaXml += "/>";
                            }
                        }
                        strArtistAreaXml += "</root>";
                    }
                    // The reply from the business layer replaces the locally built one, so its
                    // Status and RCode come from that layer on success.
                    response = gridMasterlistBizLayer.AssociateSalesAssociateToArea(saleAssociate, strArtistAreaXml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Same area XML as the artist and sales-associate versions, built from an editor's Area
        /// and SecondaryArea lists. It still uses the ArtistArea element name.
        /// </summary>
        public CustomResponse<string> AssociateEditorToArea(EditorsDTO editor)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            string strArtistAreaXml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(editor.TokenID))
                {
                    // Entries from Area get IsHomeLocation="1" and entries from SecondaryArea get
                    // "0". The second list is read only when the first is non-null.
                    if (editor.Area != null)
                    {
                        strArtistAreaXml = "<root>";
                        for (int areaCount = 0; areaCount < editor.Area.Count; areaCount++)
                        {
                            strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + editor.Area[areaCount].AreaId + "\" IsHomeLocation=\"1\"";
                            strArtistAreaXml += "/>";
                        }
                        if (editor.SecondaryArea != null && editor.SecondaryArea.Count > 0)
                        {
                            for (int secondaryareaCount = 0; secondaryareaCount < editor.SecondaryArea.Count; secondaryareaCount++)
                            {
                                strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + editor.SecondaryArea[secondaryareaCount].AreaId + "\" IsHomeLocation=\"0\"";
                                strArtistAreaXml += "/>";
                            }
                        }
                        strArtistAreaXml += "</root>";
                    }
                    response = gridMasterlistBizLayer.AssociateEditorToArea(editor, strArtistAreaXml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Same area XML, built from a CustomerDTO, and passed to the business layer's agent
        /// association.
        /// </summary>
        public CustomResponse<string> AssociateAgentToArea(CustomerDTO customer)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            string strArtistAreaXml = string.Empty;
            try
            {
               
                if (CommonUtility.IsTokenValid(customer.TokenID))
                {
                    // With Area null, the string passed on stays empty whatever SecondaryArea
                    // holds.
                    if (customer.Area != null)
                    {
                        strArtistAreaXml = "<root>";
                        for (int areaCount = 0; areaCount < customer.Area.Count; areaCount++)

                        { 
                            strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + customer.Area[areaCount].AreaId + "\" IsHomeLocation=\"1\"";
                            strArtistAreaXml += "/>";
                        }
                        if (customer.SecondaryArea != null && customer.SecondaryArea.Count > 0)
                        {
                            for (int secondaryareaCount = 0; secondaryareaCount < customer.SecondaryArea.Count; secondaryareaCount++)
                            {
                                strArtistAreaXml = strArtistAreaXml + "<ArtistArea AreaID=\"" + customer.SecondaryArea[secondaryareaCount].AreaId + "\" IsHomeLocation=\"0\"";
                                strArtistAreaXml += "/>";
                            }
                        }
                        strArtistAreaXml += "</root>";
                    }

                    // The call is made on every authorised request, whether or not any XML was
                    // built.
                    response = gridMasterlistBizLayer.AssociateAgentToArea(customer, strArtistAreaXml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Builds the product XML through ArtistProductXml and passes it with the artist. The
        /// helper runs inside the try, after the token check, so a failure while building the XML
        /// is caught and returned like any business-layer error.
        /// </summary>
        public CustomResponse<string> AssociateArtistsToProducts(ArtistDTO artist)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(artist.TokenID))
                {
                    response = gridMasterlistBizLayer.AssociateArtistsToProducts(artist, ArtistProductXml(artist.Product));
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        // The product XML that Proc_Grid_Artist_AssociateProduct takes (AssociateArtistsToProducts,
        // AssociateArtistWithProduct); empty when there is no product list.
        private static string ArtistProductXml(List<ProductDTO> products)
        {
            // Starts empty, so a null list gives an empty string rather than an empty root. An
            // empty but non-null list gives "<root></root>".
            string strArtistProductXml = string.Empty;
            if (products != null)
            {
                strArtistProductXml = "<root>";
                for (int productCount = 0; productCount < products.Count; productCount++)
                {
                    // Only ProductName and ProductDescription go through SecurityElement.Escape,
                    // which turns &, <, >, " and ' into entities; for example "A&B" becomes
                    // ProductName="A&amp;B". The ProductID attribute carries ProductTypeID, and
                    // ExperienceDescription carries ProductDescription. ProductTypeID and
                    // Experience are written as their plain string form.
                    strArtistProductXml = strArtistProductXml + "<ArtistProduct ProductID=\"" + products[productCount].ProductTypeID + "\" ProductName=\"" + System.Security.SecurityElement.Escape(products[productCount].ProductName) + "\" Experience=\"" + products[productCount].Experience + "\" ExperienceDescription=\"" + System.Security.SecurityElement.Escape(products[productCount].ProductDescription) + "\"";
                    strArtistProductXml += "/>";
                }
                strArtistProductXml += "</root>";
            }
            return strArtistProductXml;
        }

        /// <summary>
        /// Read-only lookup of artists for an area, narrowed by searchText in the business layer.
        /// </summary>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArea(string areaID, string tokenID, string searchText)
        {
            CustomResponse<List<ArtistDTO>> response = new CustomResponse<List<ArtistDTO>>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = gridMasterlistBizLayer.FetchArtistBasedOnArea(areaID, searchText);
                }
                else
                {
                    // Unlike the write methods, the failure paths here set only Status and RCode.
                    // RData stays at its constructed value.
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                // The exception is handed to HandleCustomApplicationException after Status and
                // RCode are set, and the reply is returned normally.
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(customex);
            }
            catch (Exception exc)
            {
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Returns the firm details the data layer finds for userId, with the same token, 401 and
        /// 454 handling as the dashboards.
        /// </summary>
        public WorkOrderResponse<FirmDTO> FetchArtistFirmDetails(string userId, string tokenId)
        {
            WorkOrderResponse<FirmDTO> response = new WorkOrderResponse<FirmDTO>();
            if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The data layer gets only userId; the token is used only for the check above.
                    response = new Grid_APIDataAccessLayer().FetchArtistFirmDetails(userId);
                }
                catch (CustomApplicationException customex)
                {
                    response.Message = customex.Message;
                    ExceptionUtility.HandleCustomApplicationException<ArtistFirmDTO>(customex);
                }
                catch (Exception exc)
                {
                    response.Message = exc.Message;
                    LogHelper.LogException(exc);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }

        /// <summary>
        /// The removal is carried out through ChangeCustomerStatus, and opType is passed along, so
        /// the kind of status change comes from the caller rather than being fixed to a delete.
        /// </summary>
        public WorkOrderResponse<string> DeleteCustomer(string userId, string tokenId, string agentId, string artistFirmID,string brokerageId,string opType)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
        // A bad token yields 401 and the data layer is not reached.
        if (CommonUtility.IsTokenValid(tokenId))
            {
                try
                {
                    // The argument order differs from the signature: userId, opType, agentId,
                    // tokenId, artistFirmID, brokerageId. tokenId is also passed down to the data
                    // layer.
                    response = new Grid_APIDataAccessLayer().ChangeCustomerStatus(userId, opType, agentId, tokenId, artistFirmID, brokerageId);
                }
                catch (CustomApplicationException customex)
                {
                    response.Message = customex.Message;
                    ExceptionUtility.HandleCustomApplicationException<ArtistFirmDTO>(customex);
                }
                catch (Exception exc)
                {
                    response.Message = exc.Message;
                    LogHelper.LogException(exc);
                    responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }

            return response;
        }

        /// <summary>
        /// Pass-through to the business layer's AddArtistFirm, which gets the whole DTO including
        /// its TokenID.
        /// </summary>
        public CustomResponse<string> AddArtistFirm(ArtistFirmDTO artistFirm)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();

            try
            {
                // The token comes from the DTO, so a null artistFirm fails here and lands in the
                // general catch.
                if (CommonUtility.IsTokenValid(artistFirm.TokenID))
                {
                    response = gridMasterlistBizLayer.AddArtistFirm(artistFirm);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Same shape as AddArtistFirm, but it calls UpdateArtistFirm.
        /// </summary>
        public CustomResponse<string> UpdateArtistFirm(ArtistFirmDTO artistFirm)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(artistFirm.TokenID))
                {
                    response = gridMasterlistBizLayer.UpdateArtistFirm(artistFirm);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Fetches one artist firm by its ID. An unauthorized request or an exception sets Status
        /// and RCode only, leaving RData at its constructed value.
        /// </summary>
        public CustomResponse<ArtistFirmDTO> FetchArtistFirmByID(string artistFirmID, string tokenID)
        {
            CustomResponse<ArtistFirmDTO> response = new CustomResponse<ArtistFirmDTO>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = gridMasterlistBizLayer.FetchArtistFirmByID(artistFirmID);
                }
                else
                {
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }
            return response;
        }

        /// <summary>
        /// Deletes an artist firm by ID. On a bad token or an exception, RData and RCode both carry
        /// the message and Status is set to Error.
        /// </summary>
        public CustomResponse<string> DeleteArtistFirm(string artistFirmID, string tokenID)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // The business layer's reply is returned as it is, so its Status decides
                    // whether the delete counts as done.
                    response = gridMasterlistBizLayer.DeleteArtistFirm(artistFirmID);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Looks up an artist's primary location for a search type and schedule date. Scheduledate
        /// is passed as the raw string.
        /// </summary>
        public WorkOrderResponse<ArtistArea> FetchArtistPrimaryLocation(string artistId, string searchType, string tokenID, string Scheduledate)
        {
            WorkOrderResponse<ArtistArea> response = new WorkOrderResponse<ArtistArea>();
            // The data-access object is created before the token check, outside the try, so it
            // exists even for rejected requests.
            Grid_APIDataAccessLayer Grid_APIDataAccessLayerObj = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    response = Grid_APIDataAccessLayerObj.FetchArtistPrimaryLocation(artistId, searchType,Scheduledate);
                }
                else
                {
                    // Every failure path clears Data to null and puts the reason in Message.
                    // responseCtx is not touched here, so no 401 or 454 is set for this endpoint.
                    response.Data = null;
                    response.Message = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.Data = null;
                response.Message = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.Data = null;
                // General exceptions are not logged on this path; only Data and Message are set.
                response.Message = exc.Message;
            }

            return response;
        }

        /// <summary>
        /// Turns the firm's specialities into XML of ProductTypeID entries and sends it with the
        /// DTO to the business layer.
        /// </summary>
        public CustomResponse<string> AssociateSpecialitiesToArtistFirm(ArtistFirmDTO artistfirm)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIBusinessLayer gridMasterlistBizLayer = new Grid_APIBusinessLayer();
            string strArtistFirmSpecialitiesXml = string.Empty;
            try
            {
                if (CommonUtility.IsTokenValid(artistfirm.TokenID))
                {

                    if (artistfirm.Specialities != null)
                    {
                        // Example: specialities with ProductTypeID 3 and 8 give
                        // <root><ArtistFirmSpecialities ProductTypeID="3"/><ArtistFirmSpecialities
                        // ProductTypeID="8"/></root>. A null list passes an empty string.
                        strArtistFirmSpecialitiesXml = "<root>";
                        for (int specialitiesCount = 0; specialitiesCount < artistfirm.Specialities.Count; specialitiesCount++)
                        {
                            strArtistFirmSpecialitiesXml = strArtistFirmSpecialitiesXml + "<ArtistFirmSpecialities ProductTypeID=\"" + artistfirm.Specialities[specialitiesCount].ProductTypeID + "\"";
                            strArtistFirmSpecialitiesXml += "/>";
                        }
                        strArtistFirmSpecialitiesXml += "</root>";
                    }
                    response = gridMasterlistBizLayer.AssociateSpecialitiesToArtistFirm(artistfirm, strArtistFirmSpecialitiesXml);
                }
                else
                {
                    response.RData = unAuthorized;
                    response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = customex.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = exc.Message;
                response.Status = (int)Brarolio.Service_DTO.RequestStatus.Error;
                response.RCode = exc.Message;
                LogHelper.LogException(exc);
            }

            return response;
        }


        /// <summary>
        /// Passes the whole FirmUsersFetchDTO to the data layer; the token is read from its TokenId
        /// property.
        /// </summary>
        public CustomResponse<IList<UserDTO>> FetchAllFirmUsers(FirmUsersFetchDTO firmuserobj)
        {
            Brarolio.Service_DTO.CustomResponse<IList<UserDTO>> response = new Brarolio.Service_DTO.CustomResponse<IList<UserDTO>>();
            Grid_APIDataAccessLayer gridGroupDataAccessLayerobj = new Grid_APIDataAccessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(firmuserobj.TokenId))
                {
                    response = gridGroupDataAccessLayerobj.FetchAllFirmUsers(firmuserobj);
                }
                else
                {
                    // Failure paths clear RData and set RCode; Status is left as constructed.
                    response.RData = null;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = null;
                response.RCode = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = null;
                response.RCode = exc.Message;
            }

            return response;
        }

        /// <summary>
        /// Creates a user, sends the verification email, then links the user to the firm. The new
        /// UserID is returned in RData only when the link succeeds.
        /// </summary>
        public CustomResponse<string> AddFirmUser(UserDTO userObj, string operationType, string firmId)
        {
            CustomResponse<string> response = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridGroupDataAccessLayerObj = new Grid_APIDataAccessLayer();
            try
            {
                // A bad token returns with RData null and RCode set; Status is left as
                // constructed.
                if (!CommonUtility.IsTokenValid(userObj.TokenID))
                {
                    response.RData = null;
                    response.RCode = unAuthorized;
                }
                else if (operationType == "Add")
                {
                    // Only the exact, case-sensitive operationType "Add" reaches this branch. With
                    // a valid token, any other value returns the reply unchanged. The UserResponse
                    // created here is replaced by the data-layer result on the next step.
                    Brarolio.Service_DTO.UserResponse<UserDTO> Userresponse = new UserResponse<UserDTO>();
                    Brarolio.UserManagement_BusinessLayer.UserManagementBusinessLayer userBusinessLayerObj = new Brarolio.UserManagement_BusinessLayer.UserManagementBusinessLayer();

                    // The user record is created first, because the firm link below needs the
                    // UserID it returns.
                    Userresponse = new Brarolio.Service_DataAccessLayer.UserManagementDataAccessLayer().AddUserInformation(userObj);
                    // Success is detected by an exact match on the message text. If that wording
                    // changes in the data layer, every new user goes down the failure branch.
                    if (Userresponse.Message == "User added Successfully")
                    {
                        // If the add reports success but UserData is null, no email is sent, no
                        // firm link is made and the reply stays as constructed.
                        if (Userresponse.UserData != null)
                        {


                            // The profile for the verification email holds only first name, email
                            // and user ID.
                            UserProfile up = new UserProfile();
                            up.FirstName = Userresponse.UserData.FirstName;
                            up.EmailID = Userresponse.UserData.EmailID;
                            up.UserID = Userresponse.UserData.UserID;

                            string roleType = "";

                            // The checks run in this order and the first substring match wins. For
                            // example, a UserType of "ADMIN,ARTST" maps to "Artist", because ARTST
                            // is tested before ADMIN. A null or unmatched UserType sends an empty
                            // role string.
                            if (userObj.UserType != null)
                            {
                                if (userObj.UserType.Contains("ARTST"))
                                {
                                    roleType = "Artist";

                                }
                                else if (userObj.UserType.Contains("CSPRT"))
                                {
                                    roleType = "Customer Support";
                                }
                                else if (userObj.UserType.Contains("AGENT"))
                                {
                                    roleType = "Agent";

                                }
                                else if (userObj.UserType.Contains("EDITR"))
                                {
                                    roleType = "Editor";
                                }
                                else if (userObj.UserType.Contains("SALAS"))
                                {
                                    roleType = "Sales Associate";
                                }
                                else if (userObj.UserType.Contains("ADMIN"))
                                {
                                    roleType = "Super Administrator";
                                }
                                else if (userObj.UserType.Contains("ARMIN"))
                                {
                                    roleType = "artist administrator";
                                }
                                else if (userObj.UserType.Contains("MGMNT"))
                                {
                                    roleType = "Management";
                                }
                                else if (userObj.UserType.Contains("MRKTG"))
                                {
                                    roleType = "Marketing";
                                }
                                else if (userObj.UserType.Contains("FINCE"))
                                {
                                    roleType = "Finance";
                                }
                                else if (userObj.UserType.Contains("QLTYA"))
                                {
                                    roleType = "Head Of Editing";
                                }
                                else if (userObj.UserType.Contains("HOCSP"))
                                {
                                    roleType = "Head of Customer Support";
                                }
                                else if (userObj.UserType.Contains("PRSAL"))
                                {
                                    roleType = "Preferred Sales Associate";
                                }
                            }
                            // The email goes out before the firm association. A failure in
                            // AssociateUserToArtistFirm therefore still leaves a created user who
                            // has already been emailed.
                            userBusinessLayerObj.SendVeficationEmail(up, "UserCreation", roleType);

                            // The association result becomes the reply. Status 1 counts as
                            // success, and RData is then overwritten with the new UserID; any
                            // other status clears RData and forces Status to 0.
                            response = gridGroupDataAccessLayerObj.AssociateUserToArtistFirm(Userresponse.UserData.UserID, firmId);
                            if (response.Status == 1)
                            {
                                response.RData = Userresponse.UserData.UserID;
                            }
                            else
                            {
                                response.RData = null;
                                response.Status = 0;
                            }
                        }
                    }
                    else
                    {
                        // When the add fails, the data layer's message goes into RCode and its
                        // status code, converted to Int16, goes into Status.
                        response.RData = null;
                        response.RCode = Userresponse.Message;
                        response.Status = Convert.ToInt16(Userresponse.StatusCode);
                    }
                }
            }
            catch (CustomApplicationException customex)
            {
                // Both catch paths clear RData and force Status to 0, the same value used for a
                // failed association above.
                response.RData = null;
                response.RCode = customex.Message;
                response.Status = 0;
                ExceptionUtility.HandleCustomApplicationException<string>(customex);
            }
            catch (Exception exc)
            {
                response.RData = null;
                response.RCode = exc.Message;
                response.Status = 0;
                LogHelper.LogException(exc);
            }

            return response;
        }

        /// <summary>
        /// Fetches one user. tokenId is used for the check and is also passed down to the data
        /// layer with userId.
        /// </summary>
        public CustomResponse<GenericUserDTO> FetchUserById(string userId, string tokenId)
        {
            Brarolio.Service_DTO.CustomResponse<GenericUserDTO> response = new Brarolio.Service_DTO.CustomResponse<GenericUserDTO>();
            Grid_APIDataAccessLayer gridGroupDataAccessLayerobj = new Grid_APIDataAccessLayer();

            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    response = gridGroupDataAccessLayerobj.FetchUserById(userId, tokenId);
                }
                else
                {
                    // The unauthorized branch leaves Status as constructed, while both catch paths
                    // set it to 0.
                    response.RData = null;
                    response.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException customex)
            {
                response.RData = null;
                response.RCode = customex.Message;
                response.Status = 0;
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(customex);
            }
            catch (Exception exc)
            {
                response.RData = null;
                response.RCode = exc.Message;
                response.Status = 0;
            }

            return response;
        }

        /// <summary>
        /// No token is checked, so this endpoint can be called without one. Custom exceptions set
        /// only Message; other exceptions are also logged and get status 454.
        /// </summary>
        public WorkOrderResponse<string> BaseRegisterUser(ArtistFirmDTO registrationObj)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            Grid_APIDataAccessLayer gridGroupDataAccessLayerObj = new Grid_APIDataAccessLayer();

            try
            {

                // The value passed to the data layer as ipAddress is read from
                // registrationObj.LicenseType, so whatever the client puts in that field is what
                // the data layer receives.
                string ipAddress = registrationObj.LicenseType;
                response = gridGroupDataAccessLayerObj.BaseRegisterUser(registrationObj, ipAddress);

            }
            catch (CustomApplicationException customex)
            {
                response.Message = customex.Message;
                ExceptionUtility.HandleCustomApplicationException<UserDTO>(customex);
            }
            catch (Exception exc)
            {
                response.Message = exc.Message;
                LogHelper.LogException(exc);
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                responseCtx.OutgoingResponse.StatusDescription = "Error";
            }

            return response;
        }
        #endregion
    }
}
