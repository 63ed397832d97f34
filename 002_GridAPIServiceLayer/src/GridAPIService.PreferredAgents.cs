using Grid_API.BusinessLayer;
using Grid_API.DTO;
using Grid_API.DataAccessLayer;
using Brarolio.Helper;
using LogHelper = Brarolio.Helper.LogHelper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace Grid_API.ServiceLayer
{
    public partial class GridAPIService : IGridAPIService
    {
        #region Invoice By Admin API Methods

        /// <summary>
        /// Deletes an invoice. This is done by admin.
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of User</param>
        /// <param name="invoiceNo">Invoice Number</param>
        /// <returns></returns>
        public CustomResponse<string> DeleteInvoiceByAdmin(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().DeleteInvoiceByAdmin(userID, invoiceNo);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        /// <summary>
        /// Undeletes an invoice using admin APIs
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of User</param>
        /// <param name="invoiceNo">Invoice Number</param>
        /// <returns></returns>
        public CustomResponse<string> UndeleteInvoiceByAdmin(string tokenID, string userID, string invoiceNo)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().UndeleteInvoiceByAdmin(userID, invoiceNo);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        #endregion

        #region Preferred Agent Invitation Code
        /// <summary>
        /// Add a Preffered Agent Discount Code 
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="discountCode">New Discount code Object</param>
        /// <returns>Saves the Discount Code after checking validity</returns>
        public CustomResponse<PreferredAgentDiscountCode> AddPreferredAgentDiscountCode(string tokenID, PreferredAgentDiscountCode discountCode)
        {
            CustomResponse<PreferredAgentDiscountCode> response = new CustomResponse<PreferredAgentDiscountCode>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().AddPreferredAgentDiscountCode(discountCode);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetches preffered Agent Discount Code
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="searchObj">Search object that contains filters</param>
        /// <returns></returns>
        public CustomResponse<List<PreferredAgentDiscountCode>> FetchPreferredAgentDiscountCodes(string tokenID, SearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentDiscountCode>> response = new CustomResponse<List<PreferredAgentDiscountCode>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchPreferredAgentDiscountCodes(searchObj);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Edit Preferred Agent Discount Code 
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="discountCode">New Discount code Object</param>
        /// <returns>Saves the Discount Code after checking validity</returns>
        public CustomResponse<string> EditPreferredAgentDiscountCode(string tokenID, PreferredAgentDiscountCode discountCode)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().EditPreferredAgentDiscountCode(discountCode);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetches preffered Agent Discount info for a code
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="code">Discount code</param>
        /// <returns></returns>
        public CustomResponse<PreferredAgentDiscountCode> FetchPreferredAgentDiscountInfoForCode(string tokenID, string code)
        {
            CustomResponse<PreferredAgentDiscountCode> response = new CustomResponse<PreferredAgentDiscountCode>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchPreferredAgentDiscountInfoForCode(code);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        #endregion

        #region Preferred Agent Signup Methods

        /// <summary>
        /// Starts the signup process 
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of signup user</param>
        /// <param name="type">Brand type</param>
        /// <param name="codeID">Code Id</param>
        /// <param name="curURL">URL</param>
        /// <param name="hearFrom">Advertise</param>
        /// <returns></returns>
        public CustomResponse<string> StartSignupPreferredAgent(string tokenID, string userID, string type, string codeID, string curURL, string hearFrom)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().StartSignupPreferredAgent(userID, type, codeID, curURL, hearFrom);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }


        /// <summary>
        /// Complete the signup process 
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of signup user</param>
        /// <param name="token">Signup token</param>
        /// <returns></returns>
        public CustomResponse<string> CompleteSignup1PreferredAgent(string tokenID, string userID, string token)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().CompleteSignup1PreferredAgent(userID, token);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "requires authentication";
            }
            return response;
        }

        /// <summary>
        /// Complete the signup process 
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of signup user</param>
        /// <param name="token">Signup token</param>
        /// <param name="hearFrom">Advertise</param>
        /// <param name="friendEmails">Email</param>
        /// <returns></returns>
        public CustomResponse<string> CompleteSignup2PreferredAgent(string tokenID, string userID, string token, string hearFrom, List<string> friendEmails)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().CompleteSignup2PreferredAgent(userID, token, hearFrom, friendEmails);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Cancels the sign-up process
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of signup user</param>
        /// <param name="token">Signup token</param>
        /// <returns></returns>
        public CustomResponse<string> CancelSignupPreferredAgent(string tokenID, string userID, string token)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().CancelSignupPreferredAgent(userID, token);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "requires authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetches List of Sales PErsons
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <returns>List of Sales Persons</returns>
        public CustomResponse<List<PreferredAgentSalesPerson>> FetchSalesPersons(string tokenID)
        {
            CustomResponse<List<PreferredAgentSalesPerson>> response = new CustomResponse<List <PreferredAgentSalesPerson>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchSalesPersons();
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }



        #endregion
        #region Preferred Agent Methods
        /// <summary>
        /// Fetches Preferred Agent for user
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Id of user to whom fetching the preferred agent</param>
        /// <param name="nickname">nickname</param>
        /// <returns></returns>
        public CustomResponse<PreferredAgent> FetchPreferredAgentForUser(string tokenID, string userID, string nickname)
        {
            CustomResponse<PreferredAgent> response = new CustomResponse<PreferredAgent>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchPreferredAgentForUser(userID, nickname);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetches Preferred Agent info for user
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="clientID">Id of user to whom fetching the preferred agent</param>
        /// <param name="paID">Id of preferred agent</param>
        /// <returns></returns>
        public CustomResponse<PreferredAgentInfo> FetchPreferredAgentInfo(string tokenID, string clientID, string paID)
        {
            CustomResponse<PreferredAgentInfo> response = new CustomResponse<PreferredAgentInfo>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchPreferredAgentInfo(clientID, paID);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetch All Digital Flyer Templates
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <returns>List of Digital Flyers</returns>
        public CustomResponse<List<PreferredAgentDigitalFlyer>> FetchDigitalFlyers(string tokenID)
        {
            CustomResponse<List<PreferredAgentDigitalFlyer>> response = new CustomResponse<List<PreferredAgentDigitalFlyer>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchDigitalFlyers();
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Exports Digital Flyers PDF
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="html">HTML Sent from Front End</param>
        /// <param name="qrcodeContent">QR Code URL</param>
        /// <returns>PDF Binary String</returns>
        public CustomResponse<string> ExportDigitalFlyerPDF(string tokenID, string html, string qrcodeContent)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().ExportDigitalFlyerPDF(html, qrcodeContent);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        #endregion

        #region  Lead Edit Services 
        /// <summary>
        /// Saves the LightBox Lead Setting
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Lead id</param>
        /// <param name="brandedWebPage">Branded WebPage or not</param>
        /// <param name="preferredAgentPage">Preferred WebPage or not</param>
        /// <param name="isForced">is ForcedLeadPage</param>
        /// <param name="leadNotification">Notification</param>
        /// <returns></returns>
        public CustomResponse<string> SaveLightBoxLeadSetting(string tokenID, string userID, bool brandedWebPage, bool preferredAgentPage, bool isForced, bool leadNotification)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().SaveLightBoxLeadSetting(userID, brandedWebPage, preferredAgentPage, isForced, leadNotification);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Adds a WebPage Visitor
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Lead id</param>
        /// <param name="workorderID">Workorder Number</param>
        /// <param name="emailAddress">E-Mail Id</param>
        /// <param name="phoneNumber">Phone NO.</param>
        /// <returns></returns>
        public CustomResponse<string> AddWebPageVisitor(string tokenID, string userID, string workorderID, string emailAddress, string phoneNumber)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().AddWebPageVisitor(userID, workorderID, emailAddress, phoneNumber);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Fetches Lead Reports for an user
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Lead id</param>
        /// <param name="searchObj">Search Query</param>
        /// <returns></returns>
        public CustomResponse<List<PreferredAgentLead>> FetchLeadReport(string tokenID, string userID, PreferredAgentLeadSearchByQueryDTO searchObj)
        {
            CustomResponse<List<PreferredAgentLead>> response = new CustomResponse<List<PreferredAgentLead>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().FetchLeadReport(userID,searchObj);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }




        #endregion

        #region Branded WebPage Edit
        /// <summary>
        /// Updates the Preferred Agent Public Name
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">Lead id</param>
        /// <param name="nickname">NickName</param>
        /// <returns></returns>
        public CustomResponse<string> UpdatePreferredAgentNickname(string tokenID, string userID, string nickname)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIBusinessLayer().UpdatePreferredAgentNickname(userID, nickname);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }

        /// <summary>
        /// Updates the Preferred Agent Bio-Video
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <param name="userID">user id</param>
        /// <param name="videoUrl">Video Url</param>
        /// <param name="videoSDUrl">SD Video Url</param>
        /// <param name="heroUrl">Hero Image URL</param>
        /// <param name="operation">Operation of Upload OR Delete</param>
        /// <returns></returns>
        public CustomResponse<string> UpdatePreferredAgentBioVideo(string tokenID, string userID, string videoUrl, string videoSDUrl, string heroUrl, String operation)
        {
            CustomResponse<string> response = new CustomResponse<string>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().UpdatePreferredAgentBioVideo(userID, videoUrl, videoSDUrl, heroUrl, operation);
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;
                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
        #endregion

        #region Back Office Preferred Agent Related Methods

        /// <summary>
        /// Fetch All Preferred Agent Count Report
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <returns>Preferred Agent Count Object</returns>
        public CustomResponse<PreferredAgentCount> FetchPreferredAgentCountReport(string tokenID)
        {
            CustomResponse<PreferredAgentCount> response = new CustomResponse<PreferredAgentCount>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FetchPreferredAgentCountReport();
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }


        /// <summary>
        /// Fetch All Preferred Agent Incentive Commission Prices
        /// </summary>
        /// <param name="tokenID">Token ID to check API authentication</param>
        /// <returns>List of Commission Pricing</returns>
        public CustomResponse<List<PreferredAgentCommissionPricing>> FetchPreferredAgentSalesCommission(string tokenID)
        {
            CustomResponse<List<PreferredAgentCommissionPricing>> response = new CustomResponse<List<PreferredAgentCommissionPricing>>();

            if (CommonUtility.IsTokenValid(tokenID))
            {
                try
                {
                    response = new Grid_APIDataAccessLayer().FetchPreferredAgentSalesCommission();
                }
                catch (CustomApplicationException cex)
                {
                    response.RCode = cex.Message;
                    response.RData = null;
                    ExceptionUtility.HandleCustomApplicationException<UserDTO>(cex);
                }
                catch (Exception ex)
                {
                    response.RCode = ex.Message;

                    response.RData = null;
                    // Log any System or Application exception
                    LogHelper.LogException(ex);

                    // Set Http Status code and description in response
                    responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)454;
                    responseCtx.OutgoingResponse.StatusDescription = "Error";
                }
            }
            else
            {
                // Set Http Status code and description in response
                responseCtx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Unauthorized;
                responseCtx.OutgoingResponse.StatusDescription = "Requires Authentication";
            }
            return response;
        }
   
        #endregion
    }
}
