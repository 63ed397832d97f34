/*
 * Exposes service operations that check a caller token with CommonUtility.IsTokenValid, hand the
 * request to a newly built Grid_APIBusinessLayer or Grid_APIDataAccessLayer, and return that
 * layer's response object as the result. Two response styles are used. CustomResponse methods
 * report failure in the body by setting Status to 1 and putting unAuthorized or an exception
 * message in RCode. WorkOrderResponse methods put the message in Message and write a 401 or 454
 * status to responseCtx.OutgoingResponse. Beyond their own locals, the methods touch only the
 * responseCtx field and the unAuthorized value, both declared elsewhere in the partial class. The
 * catch blocks log exceptions and fold them into the returned object.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;

using Grid_API.BusinessLayer;

using Grid_API.DTO;
using System.ServiceModel.Web;
using System.Web;
using Grid_API.DataAccessLayer;


namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        /// <summary>
        /// Links an artist to a marketplace account. An existing Grid user goes through the data
        /// access layer together with MarketplaceUserID; a new user is created through the business
        /// layer from the artist object alone, without MarketplaceUserID. On failure the response
        /// has Status 1 and the reason in both RData and RCode.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> ConnectWithMarketPlace(ArtistDTO artist, bool ExistingUser, string MarketplaceUserID)
        {
            Brarolio.Service_DTO.CustomResponse<string> cstResp = new Brarolio.Service_DTO.CustomResponse<string>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                // The token travels inside the artist object, so a null artist throws on this read
                // inside the try. The general handler below then turns it into Status 1 with the
                // null-reference message.
                if (CommonUtility.IsTokenValid(artist.TokenID))
                {
                    //Add Marketplace Artist
                    if (ExistingUser)
                    {
                        // Append Marketplace ID if artist exists already in Grid
                        cstResp = new Grid_APIDataAccessLayer().ConnectWithMarketPlaceWithExistingUser(artist, MarketplaceUserID);
                    }
                    else
                    {
                        // Add New Artist profile with Marketplace ID in grid
                        cstResp = businessLayer.ConnectWithMarketPlace(artist);
                    }
                }
                else
                {
                    // Unlike the fetch methods here, this one also fills RData with the
                    // unauthorized text, so clients reading only RData still see the reason.
                    cstResp.RData = unAuthorized;
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                // This handler runs only if the layer call threw, so cstResp is still the empty
                // response created above and the message is written onto it. The specific
                // exception type is listed first because catch clauses are tried in order.
                cstResp.RData = ex.Message;
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                // Passes the exception to the shared helper for its own handling of application
                // exceptions, after the response fields are already filled.
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                cstResp.RData = ex.Message;
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                // Any other exception is logged through LogHelper and not rethrown; the caller
                // sees only Status 1 and the message text.
                LogHelper.LogException(ex);

            }
            return cstResp;


        }


        /// <summary>
        /// Returns the firm records for userID once tokenID passes validation. An invalid token
        /// leaves RData unset and reports Status 1 with unAuthorized in RCode.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm> FetchAgentArtistFirms(string userID,string tokenID)
        {
            Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm> cstResp = new Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    // The business layer's response replaces the local one wholesale, so whatever
                    // Status and RCode it carries are returned unchanged.
                    cstResp = businessLayer.FetchAgentArtistFirms(userID);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }

            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<CustomerArtistFirm>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;


        }


        /// <summary>
        /// Passes userID and firmID straight to the business layer with no token check. The only
        /// failure path is an exception, which becomes Status 1 with the message in RCode.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm> FetchBrokerageArtistFirms(string userID, string firmID)
        {
            Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm> cstResp = new Brarolio.Service_DTO.CustomResponse<CustomerArtistFirm>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                cstResp = businessLayer.FetchBrokerageArtistFirms(userID, firmID);
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<CustomerArtistFirm>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }

        /// <summary>
        /// Forwards the address to the business layer with no token check. The result is whatever
        /// that layer returns, and a thrown exception becomes Status 1 with its message in RCode.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> UpdateWorkOrderLocation(AddressDTO address)
        {
            Brarolio.Service_DTO.CustomResponse<string> cstResp = new Brarolio.Service_DTO.CustomResponse<string>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                cstResp = businessLayer.UpdateWorkOrderLocation(address);
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }

        /// <summary>
        /// The token travels inside the billing input, so a null transaction throws on the TokenID
        /// read. That case ends in the general handler with Status 1 and the exception text, not
        /// with unAuthorized.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<BillingHistoryList> FetchBillingHistory(Stripe_BillingInput transaction)
        {
            Brarolio.Service_DTO.CustomResponse<BillingHistoryList> cstResp = new Brarolio.Service_DTO.CustomResponse<BillingHistoryList>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(transaction.TokenID))
                {
                    cstResp = businessLayer.FetchBillingHistory(transaction);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<BillingHistoryList>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }


        /// <summary>
        /// Hands a client-supplied message to the business layer for logging, with no token
        /// required. If that logging itself fails, the exception is logged here through LogHelper
        /// and reported as Status 1.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> LogExceptionFromMobile(string message)
        {
            Brarolio.Service_DTO.CustomResponse<string> cstResp = new Brarolio.Service_DTO.CustomResponse<string>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                cstResp = businessLayer.LogExceptionFromMobile(message);
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }

        /// <summary>
        /// Looks up one user's details by ID without a token check. A layer exception yields Status
        /// 1 and the message in RCode, with RData left empty.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<ArtistDTO> FetchUserDetailsByID(string userID)
        {
            Brarolio.Service_DTO.CustomResponse<ArtistDTO> cstResp = new Brarolio.Service_DTO.CustomResponse<ArtistDTO>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                cstResp = businessLayer.FetchUserDetailsByID(userID);
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }
        #region  WorkOrder Embed Code

        /// <summary>
        /// Lists the embed codes held for userID after validating tokenID. The list comes from the
        /// business layer as is, and any failure leaves RData null with Status 1.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<ArtistWOEmbedCode>> FetchArtistWOEmbedCode(string userID, string tokenID)
        {
            Brarolio.Service_DTO.CustomResponse<List<ArtistWOEmbedCode>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<ArtistWOEmbedCode>>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    cstResp = businessLayer.FetchArtistWOEmbedCode(userID);
                    
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<ArtistWOEmbedCode>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }

        /// <summary>
        /// Resolves an embed code and host URL to artist details by calling the data access layer
        /// directly, bypassing the business layer. Only embedCode and hostURL are passed on.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<ArtistWOEmbedCode> FetchArtistDetailsFromEmbedCode(string embedCode, string hostURL, string tokenID)
        {
            Brarolio.Service_DTO.CustomResponse<ArtistWOEmbedCode> cstResp = new Brarolio.Service_DTO.CustomResponse<ArtistWOEmbedCode>();
            Grid_APIDataAccessLayer DALayer = new Grid_APIDataAccessLayer();
            try
            {
                // The data access response replaces the local one, so its Status, RCode and RData
                // pass through untouched.
                cstResp = DALayer.FetchArtistDetailsFromEmbedCode(embedCode, hostURL);

            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<ArtistWOEmbedCode>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;


        }

        /// <summary>
        /// Creates an embed code from the supplied details through the data access layer, with no
        /// token check. On failure only RData receives the exception message, while Status and
        /// RCode stay as the new response holds them. Callers must read RData to notice the error.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> GenerateWOEmbedCode(ArtistWOEmbedCode embedCodeDetails)
        {
            Brarolio.Service_DTO.CustomResponse<string> cstResp = new Brarolio.Service_DTO.CustomResponse<string>();
            try
            {
                cstResp = new Grid_APIDataAccessLayer().GenerateWOEmbedCode(embedCodeDetails);
            }
            catch (CustomApplicationException ex)
            {
                cstResp.RData = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<FreeToursDTO>(ex);
            }
            catch (Exception ex)
            {
                cstResp.RData = ex.Message;
                LogHelper.LogException(ex);
            }
            return cstResp;
        }

        /// <summary>
        /// Deletes one embed code by ID once tokenID is valid. Every failure path writes the reason
        /// to both RData and RCode and sets Status to 1, as ConnectWithMarketPlace does.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> DeleteArtistEmbedCode(string embedCodeID, string tokenID)
        {
            Brarolio.Service_DTO.CustomResponse<string> cstResp = new Brarolio.Service_DTO.CustomResponse<string>();
            Grid_APIBusinessLayer businessLayer = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    cstResp = businessLayer.DeleteArtistEmbedCode(embedCodeID);
                }
                else
                {
                    
                    cstResp.RData = unAuthorized;
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;

                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.RData = ex.Message;
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                cstResp.RData = ex.Message;
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }




        #endregion

       
       


        #region MLS and Online Scheduling Changes

        /// <summary>
        /// Adds a work order from the online scheduling flow. With no AgentId, the whole job goes
        /// to the data access layer's Online_AddWorkOrder along with the new-agent details.
        /// Otherwise the agent is added or found, the work order is created, and a mail goes to
        /// artist and agent. Success returns the new work order ID with status 200; a rejected
        /// insert or a general exception sets status 454.
        /// </summary>
        public WorkOrderResponse<string> AddOnlineSchedulingWorkOrder(CustomerDTO agent, AddWorkOrderDTO workOrderObj, OnlineWorkOrder_NewAgent newagentObj)
        {
            WorkOrderResponse<string> workorderResponseObj = new WorkOrderResponse<string>();

            try
            {
                if (agent.AgentId == null)
                {
                    // This branch returns the data access layer's response as it is and writes no
                    // HTTP status, so the outgoing status keeps its existing value.
                    workorderResponseObj = new Grid_APIDataAccessLayer().Online_AddWorkOrder(agent, workOrderObj, newagentObj);
                }
                else
                {
                    var customerResponseObj = new WorkOrderResponse<CustomerDTO>();
                    // Tries to add the agent as a customer, passing the three trailing nulls
                    // through to AddUpdateCustomer unchanged.
                    customerResponseObj = new Grid_APIBusinessLayer().AddUpdateCustomer(agent, "Add", null, null, null);
                    // These two exact messages mean the agent is already known, so the supplied
                    // AgentId is kept. Any other message is treated as a fresh insert, and its new
                    // UserID becomes the work order's agent. The strings must match the business
                    // layer's text character for character.
                    if (customerResponseObj.Message == "Agent Already Exists" || customerResponseObj.Message == "User already exists")
                    {
                        workOrderObj.basicWorkOrderInfo.AgentId = agent.AgentId;
                    }
                    else
                    {
                        // If the add failed with some other message and Data is null, this read
                        // throws. That case ends in the general handler with status 454.
                        workOrderObj.basicWorkOrderInfo.AgentId = customerResponseObj.Data.UserID;
                    }
                    WorkOrderResponse<string> addWorkorderResponseObj = new WorkOrderResponse<string>();
                    Grid_APIBusinessLayer objBL = new Grid_APIBusinessLayer();
                    if (workOrderObj != null)
                        addWorkorderResponseObj = objBL.AddWorkOrder(workOrderObj);
                    // Success is recognised only by this exact message text, spelling included.
                    // Different wording from AddWorkOrder sends the request to the 454 branch.
                    if (addWorkorderResponseObj.Message == "WorkOrder inserted succesfully")
                    {
                        WorkOrderResponse<string> payAgentResponseObj = new WorkOrderResponse<string>();
                        var cs = new PaymentGateway();
                        var emailResponse = new SentMailStatus();
                        var workOrderMailObj = new WorkOrder_Payment();
                        // Data holds comma-separated values with the work order ID first. For Data
                        // "A1,B2" the split gives ["A1","B2"], so WorkOrderId becomes "A1"; a
                        // value with no comma yields one element, used whole.
                        string[] resGUID = addWorkorderResponseObj.Data.Split(new char[] { ',' });
                        workOrderMailObj.WorkOrderId = resGUID[0];
                        workOrderMailObj.Userid = workOrderObj.workOrderDTO.UserId;
                        workOrderMailObj.WorkOrderTitle = workOrderObj.workOrderDTO.PropertyObj.PropertyTitle;
                        // Takes the first artist schedule entry, so the request must carry at
                        // least one. An empty list throws here, and the general handler answers
                        // 454 after the work order has already been inserted.
                        workOrderMailObj.ArtistId = workOrderObj.workOrderDTO.ArtistScheduleObj[0].ArtistId;
                        workOrderMailObj.ArtistFirmId = workOrderObj.basicWorkOrderInfo.ArtistFirmId;
                        workOrderMailObj.IsAgentPayed = workOrderObj.basicWorkOrderInfo.IsAgentPayed.ToString();
                        workOrderMailObj.WorkOrderPrice = workOrderObj.workOrderDTO.WorkOrderPrice;
                        workOrderMailObj.ClientId = workOrderObj.workOrderDTO.ClientId;
                        workOrderMailObj.TokenId = workOrderObj.workOrderDTO.TokenID;
                        // The mail is sent before the response is filled. An exception from it
                        // reaches the general handler, so the caller gets 454 even though the
                        // insert went through.
                        cs.SendMailToArtistNAgent(workOrderMailObj);
                        workorderResponseObj.Data = workOrderMailObj.WorkOrderId;
                        workorderResponseObj.Message = "WorkOrder inserted succesfully";

                        // Sets status 200 explicitly and returns at once, skipping the shared
                        // return at the end of the method.
                        this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.OK;
                        this.responseCtx.OutgoingResponse.StatusDescription = "OK";
                        return workorderResponseObj;
                    }
                    else
                    {
                        workorderResponseObj.Message = addWorkorderResponseObj.Message;
                        // 454 is the status this service writes for failed work order and search
                        // operations; the business layer's message goes back in Message.
                        this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                        this.responseCtx.OutgoingResponse.StatusDescription = "Error";
                    }
                }
            }
            catch (CustomApplicationException ex)
            {
                // Unlike the general handler, this path writes no HTTP status, so an application
                // exception leaves the outgoing status as it was.
                workorderResponseObj.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<CustomerDTO>(ex);
            }
            catch (Exception ex)
            {
                workorderResponseObj.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return workorderResponseObj;
        }


        #endregion
        #region Agent and Artist Search
        /// <summary>
        /// Fetches customer and sales-associate info for the query once its embedded TokenId
        /// validates. An invalid token yields 401 "Requires Authentication" with an empty body and
        /// no Message.
        /// </summary>
        public WorkOrderResponse<List<CustomerSalesAssociateInfo>> FetchCustSaleInfo(SearchByQueryDTO customerSearchObj)
        {
            WorkOrderResponse<List<CustomerSalesAssociateInfo>> customerInfoResponse = new WorkOrderResponse<List<CustomerSalesAssociateInfo>>();
            Grid_APIBusinessLayer objBL = new Grid_APIBusinessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(customerSearchObj.TokenId))
                {
                    customerInfoResponse = objBL.FetchCustSaleInfo(customerSearchObj);
                }
                else
                {
                    // Only the HTTP status signals the rejection here. The body is the empty
                    // response built above, so clients must check the status code rather than
                    // Message.
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerInfoResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<CustomerSalesAssociateInfo>>(ex);
            }
            catch (Exception ex)
            {
                customerInfoResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerInfoResponse;
        }
        /// <summary>
        /// SearchSalesAssociate, SearchCustomers, SearchArtists and SearchWorkOrderPackages share
        /// one shape. Each validates tokenId, passes searchText unchanged to the matching data
        /// access method, and answers 401 on a bad token. On failure each puts the exception
        /// message in Message and sets 454 only for exceptions other than
        /// CustomApplicationException.
        /// </summary>
        public WorkOrderResponse<List<SalesAssociateDTO>> SearchSalesAssociate(string searchText, string tokenId)
        {
            WorkOrderResponse<List<SalesAssociateDTO>> customerSearchResponse = new WorkOrderResponse<List<SalesAssociateDTO>>();
            Grid_APIDataAccessLayer objDL = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    customerSearchResponse = objDL.SearchSalesAssociate(searchText);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerSearchResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<CustomerSalesAssociateInfo>>(ex);
            }
            catch (Exception ex)
            {
                customerSearchResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerSearchResponse;
        }

        /// <summary>
        /// Links agentID to saleID through the data access layer after a token check. Message and
        /// Data come from that layer, and no HTTP status is set on success.
        /// </summary>
        public WorkOrderResponse<string> MapCustomerSalesAssociate(string agentID, string saleID, string tokenID)
        {
            WorkOrderResponse<string> customerSearchResponse = new WorkOrderResponse<string>();
            Grid_APIDataAccessLayer objDL = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenID))
                {
                    customerSearchResponse = objDL.MapCustomerSalesAssociate(agentID, saleID);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerSearchResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<string>(ex);
            }
            catch (Exception ex)
            {
                customerSearchResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerSearchResponse;
        }

        /// <summary>
        /// Searches customers by free text. searchText is passed on as is, so empty or null text is
        /// handled, if at all, by SearchCustomers in the data access layer.
        /// </summary>
        public WorkOrderResponse<List<CustomerDTO>> SearchCustomers(string searchText, string tokenId)
        {
            WorkOrderResponse<List<CustomerDTO>> customerSearchResponse = new WorkOrderResponse<List<CustomerDTO>>();
            Grid_APIDataAccessLayer objDL = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    customerSearchResponse = objDL.SearchCustomers(searchText);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerSearchResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                customerSearchResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerSearchResponse;
        }

        /// <summary>
        /// Same flow as SearchCustomers, but returns artist records from SearchArtists.
        /// </summary>
        public WorkOrderResponse<List<ArtistDTO>> SearchArtists(string searchText, string tokenId)
        {
            WorkOrderResponse<List<ArtistDTO>> customerSearchResponse = new WorkOrderResponse<List<ArtistDTO>>();
            Grid_APIDataAccessLayer objDL = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    customerSearchResponse = objDL.SearchArtists(searchText);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerSearchResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                customerSearchResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerSearchResponse;
        }

        /// <summary>
        /// Same flow again for work order packages, returning PackageDTO records.
        /// </summary>
        public WorkOrderResponse<List<PackageDTO>> SearchWorkOrderPackages(string searchText, string tokenId)
        {
            WorkOrderResponse<List<PackageDTO>> customerSearchResponse = new WorkOrderResponse<List<PackageDTO>>();
            Grid_APIDataAccessLayer objDL = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(tokenId))
                {
                    customerSearchResponse = objDL.SearchWorkOrderPackages(searchText);
                }
                else
                {
                    this.responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
                    this.responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
                }
            }
            catch (CustomApplicationException ex)
            {
                customerSearchResponse.Message = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<CustomerDTO>>(ex);
            }
            catch (Exception ex)
            {
                customerSearchResponse.Message = ex.Message;
                LogHelper.LogException(ex);
                this.responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)454;
                this.responseCtx.OutgoingResponse.StatusDescription = "Error";
            }
            return customerSearchResponse;
        }

        /// <summary>
        /// Asks PaymentGateway to send the payment mail for the given work order. The token check
        /// sits outside the try, so a null workOrderObj throws out of this method. An invalid token
        /// returns an empty response with no Message and no HTTP status.
        /// </summary>
        public WorkOrderResponse<string> SendPaymetMailToAgent(WorkOrder_Payment workOrderObj)
        {
            var objResponse = new WorkOrderResponse<string>();
            if (CommonUtility.IsTokenValid(workOrderObj.TokenId))
            {
                try
                {
                    // Every exception is caught by one handler here, with no separate
                    // CustomApplicationException path, and no status code is written.
                    objResponse = new PaymentGateway().SendPaymetMailToAgent(workOrderObj);
                }
                catch (Exception ex)
                {
                    objResponse.Message = ex.Message;
                    LogHelper.LogException(ex);
                }
            }
            return objResponse;
        }
        #endregion

        #region Reports

        /// <summary>
        /// The report methods take the token from searchObj and call the data access layer
        /// directly, although the local is named businessLayer. A null searchObj throws on the
        /// TokenId read and comes back as Status 1 with the exception message.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>> FetchUsersReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string userTypes)
        {
            Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>>();
            Grid_APIDataAccessLayer businessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    // startDate, endDate and userTypes stay strings in this method; it does no
                    // parsing or checking of them before FetchUsersReport receives them.
                    cstResp = businessLayer.FetchUsersReport(firmId, startDate, endDate, searchObj, userTypes);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }
        /// <summary>
        /// Builds the area report for firmId and areaid, with the same token check and Status 1
        /// error reporting as FetchUsersReport.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<AreaDTO>> FetchAreasReport(string firmId, string areaid, SearchByQueryDTO searchObj)
        {
            Brarolio.Service_DTO.CustomResponse<List<AreaDTO>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<AreaDTO>>();
            Grid_APIDataAccessLayer businessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    cstResp = businessLayer.FetchAreasReport(firmId, areaid, searchObj);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<AreaDTO>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }
        /// <summary>
        /// Builds the package report for a firm, passing only firmId and searchObj. An invalid
        /// token yields Status 1 with unAuthorized in RCode and no data.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<PackageDTO>> FetchPackagesReport(string firmId, SearchByQueryDTO searchObj)
        {
            Brarolio.Service_DTO.CustomResponse<List<PackageDTO>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<PackageDTO>>();
            Grid_APIDataAccessLayer businessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    cstResp = businessLayer.FetchPackagesReport(firmId, searchObj);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<PackageDTO>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;


        }
        /// <summary>
        /// Builds the artist report. firmId, the start and end dates, searchObj, speciality, areaid
        /// and artistid go to the data access method in that order, unchanged.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>> FetchArtistReport(string firmId, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid, string artistid)
        {
            Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<ArtistDTO>>();
            Grid_APIDataAccessLayer businessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    cstResp = businessLayer.FetchArtistReport(firmId, startDate, endDate, searchObj, speciality, areaid, artistid);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }
        /// <summary>
        /// Builds the shoot report, filtered by three date ranges (delivery, the main start and end
        /// pair, and agent creation) plus speciality, area, customer and brokerage IDs. All eleven
        /// arguments are passed by position and most are strings. Reordering parameters here or in
        /// FetchShootReport would silently swap filters rather than fail to compile.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<List<ShootReport>> FetchShootReport(string deliveryStartDate, string deliveryEndDate, string startDate, string endDate, SearchByQueryDTO searchObj, string speciality, string areaid,string customerid, string brokerageid, string agentCreatedStartDate, string agentCreatedEndDate)
        {
            Brarolio.Service_DTO.CustomResponse<List<ShootReport>> cstResp = new Brarolio.Service_DTO.CustomResponse<List<ShootReport>>();
            Grid_APIDataAccessLayer businessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (CommonUtility.IsTokenValid(searchObj.TokenId))
                {
                    cstResp = businessLayer.FetchShootReport(deliveryStartDate,deliveryEndDate,startDate, endDate, searchObj, speciality, areaid, customerid, brokerageid, agentCreatedStartDate, agentCreatedEndDate);
                }
                else
                {
                    cstResp.Status = 1;
                    cstResp.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                Brarolio.Helper.ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(ex);
            }
            catch (Exception ex)
            {
                cstResp.Status = 1;
                cstResp.RCode = ex.Message;
                LogHelper.LogException(ex);

            }
            return cstResp;
        }
        #endregion
    }

}
