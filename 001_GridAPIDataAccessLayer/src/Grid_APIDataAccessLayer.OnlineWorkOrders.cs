/*
 * Records an online work order through a stored procedure and then emails a summary to a customer
 * support address and to the agent. Online_AddWorkOrder builds the procedure parameters from the
 * agent and the work order, runs the procedure on its own connection, and after AddUpdateData
 * returns without throwing calls the support email and then the agent email. Each send method
 * fills a key/value dictionary for a typed email, sends it, and turns any error into a logged
 * CustomApplicationException, which the caller swallows so the stored order still reports its
 * result code. A SqlException is logged and rethrown, and then no email is sent.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using HouselensExt_EmailDTO = Brarolio_Email.BrarolioExt_EmailDTO;
using HouselensExt_EmailService_Ent = Brarolio_Email.BrarolioExt_EmailService_Ent;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// When workOrderObj is null nothing runs and a new response with no Message is returned;
        /// otherwise the method returns the procedure's RCode in Message or throws.
        /// </summary>
        public WorkOrderResponse<string> Online_AddWorkOrder(CustomerDTO agent,AddWorkOrderDTO workOrderObj, OnlineWorkOrder_NewAgent newagentObj)
        {
            WorkOrderResponse<string> workOrderResponseModel = new WorkOrderResponse<string>();
            if ((workOrderObj != null))
            {
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue("@agent_Firstname", agent.FirstName);
                sqlCommand.Parameters.AddWithValue("@agent_Lastname", agent.LastName);
                sqlCommand.Parameters.AddWithValue("@agent_DisplayName", agent.DisplayName);
                sqlCommand.Parameters.AddWithValue("@agent_EmailId", agent.EmailID);
                sqlCommand.Parameters.AddWithValue("@agent_Phonenumber", agent.PhoneNumber);
                sqlCommand.Parameters.AddWithValue("@propertyAddress", workOrderObj.workOrderDTO.PropertyObj.PropertyTitle);
                sqlCommand.Parameters.AddWithValue("@zipcode", workOrderObj.workOrderDTO.AddresObj.ZipCode);
                // Guid.Parse throws FormatException for a PackageId that is not a GUID; this
                // happens before the connection opens and is not caught in this method.
                sqlCommand.Parameters.AddWithValue("@packageId", Guid.Parse(workOrderObj.workOrderDTO.PackageId));
                sqlCommand.Parameters.AddWithValue("@productId", workOrderObj.workOrderDTO.ProductIds);
                sqlCommand.Parameters.AddWithValue("@workorderPrice", workOrderObj.workOrderDTO.WorkOrderPrice);
                sqlCommand.Parameters.AddWithValue("@scheduledDate_1", agent.ScheduledDate_1);
                sqlCommand.Parameters.AddWithValue("@scheduledDate_2", agent.ScheduledDate_2);
                sqlCommand.Parameters.AddWithValue("@scheduledDate_3", agent.ScheduledDate_3);
                sqlCommand.Parameters.AddWithValue("@artistNotes", workOrderObj.workOrderDTO.GeneralNotes);                
                sqlCommand.Parameters.AddWithValue("@propertyType", workOrderObj.workOrderDTO.PropertyObj.PropertType);
                sqlCommand.Parameters.AddWithValue("@propertyPrice", workOrderObj.workOrderDTO.PropertyObj.PropertyPrice);
                sqlCommand.Parameters.AddWithValue("@totalBedroomCount", workOrderObj.workOrderDTO.PropertyObj.TotalBedroomCount);
                sqlCommand.Parameters.AddWithValue("@totalBathRoomCount", workOrderObj.workOrderDTO.PropertyObj.TotalBathRoomCount);
                sqlCommand.Parameters.AddWithValue("@totalHalfBathRoomCount", workOrderObj.workOrderDTO.PropertyObj.TotalHalfBathRoomCount);
                sqlCommand.Parameters.AddWithValue("@totalSquarFootLand", workOrderObj.workOrderDTO.PropertyObj.TotalSquarFootLand);
                sqlCommand.Parameters.AddWithValue("@totalSquareFootHouse", workOrderObj.workOrderDTO.PropertyObj.TotalSquareFootHouse);
                sqlCommand.Parameters.AddWithValue("@createdBy", workOrderObj.workOrderDTO.UserId);

                // This instance is replaced by the result of AddUpdateData; its RCode becomes the
                // response Message.
                ResponseDTO<int> responseDTO = new ResponseDTO<int>();

                // Open runs before the try, so a connection failure propagates as it is, without
                // the logging and wrapping below, and the finally block does not run for it.
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ToString());
                conn.Open();
                sqlCommand.Connection = conn;
                try
                {
                    // The command is passed by ref with its Connection already set; the open
                    // connection is shared with this call.
                    responseDTO = commonUtilityDal.AddUpdateData("Proc_Grid_WorkOrder_AddWorkOrder", ref sqlCommand, true, false);
                    // Email errors are logged by the send methods; the stored work order stands.
                    try
                    {
                        // The support email goes first; each send has its own try, so a failure in
                        // the first still lets the second run, and neither failure undoes the
                        // stored order.
                        SendEmailToCustmorSupport(agent, workOrderObj,  newagentObj);
                    }
                    catch (CustomApplicationException)
                    {
                    }
                    try
                    {
                        SendEmailToNewAgent(agent, workOrderObj, newagentObj);
                    }
                    catch (CustomApplicationException)
                    {
                    }
                }
                catch (SqlException sqlex)
                {
                    // The SQL error is logged here and rethrown with IsApplicationError set to
                    // true, so the caller gets an exception instead of the response model.
                    LogHelper.LogException(sqlex);
                    workOrderResponseModel.Message = sqlex.Message.ToString();
                    throw new CustomApplicationException("SQLException", sqlex) { IsApplicationError = true, IsHandled = false };
                }
                finally
                {
                    // Runs on success and on a SqlException alike, so the connection opened above
                    // is closed in both cases.
                    conn.Close();
                }
                workOrderResponseModel.Message = responseDTO.RCode;
            }

            return workOrderResponseModel;
        }        
        /// <summary>
        /// Returns "true" when the email service call returns; on any error it logs and throws
        /// instead, so it never returns another value.
        /// </summary>
        public string SendEmailToCustmorSupport(CustomerDTO agent, AddWorkOrderDTO workOrderObj, OnlineWorkOrder_NewAgent newagentObj)
        {            
            string retMsg = "true";
            try
            {
                HouselensExt_EmailDTO emailDTO = new HouselensExt_EmailDTO();
                emailDTO.Type = "OnlineWorkOrderCSNewAgent";
                Dictionary<string, string> Parameters = new Dictionary<string, string>();
                Parameters.Add("CustomerName", agent.FirstName+" "+agent.LastName);
                Parameters.Add("Phonenumber", agent.PhoneNumber);
                Parameters.Add("EmailId", agent.EmailID);
                // The address shown is the WorkOrderName from basicWorkOrderInfo, not the
                // PropertyTitle that the stored procedure receives.
                Parameters.Add("PropertAddress", workOrderObj.basicWorkOrderInfo.WorkOrderName);
                Parameters.Add("SootDate1", agent.ScheduledDate_1);
                // A null second or third date is sent as "-", so every date key is present; for
                // example, a null ScheduledDate_2 with ScheduledDate_3 set gives SootDate2 "-" and
                // SootDate3 the date. The first date is added as it is.
                if(agent.ScheduledDate_2 == null)
                {
                    Parameters.Add("SootDate2", "-");
                }
                else
                {
                    Parameters.Add("SootDate2", agent.ScheduledDate_2);
                }
                if (agent.ScheduledDate_3 == null)
                {
                    Parameters.Add("SootDate3", "-");
                }
                else
                {
                    Parameters.Add("SootDate3", agent.ScheduledDate_3);
                }
                
                Parameters.Add("PackageAddOn", newagentObj.PackageAndAddOnText);
                Parameters.Add("TotalDuration", newagentObj.TotalDuration);
                // The price comes from basicWorkOrderInfo, while the stored procedure got
                // workOrderDTO.WorkOrderPrice.
                Parameters.Add("TotalPrice", workOrderObj.basicWorkOrderInfo.WorkOrderPrice);
                
                emailDTO.Parameters = Parameters;
                emailDTO.ToList = string.Empty;
                // The empty string set above is overwritten; the recipient comes from the
                // CustomerSupportEmailAddress app setting, and a missing setting makes ToString
                // throw, which the catch below wraps.
                emailDTO.ToList = ConfigurationManager.AppSettings["CustomerSupportEmailAddress"].ToString();
                emailDTO.IsAttachment = false;
                HouselensExt_EmailService_Ent objHEES = new HouselensExt_EmailService_Ent();
                objHEES.HouselensExt_SendEmail(emailDTO);

            }
            catch (Exception ex)
            {
                // Any failure, including a null newagentObj or basicWorkOrderInfo, is logged and
                // rethrown with IsApplicationError set to false; Online_AddWorkOrder catches it
                // and goes on.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            
            return retMsg;
        }
        /// <summary>
        /// Builds the same email as the support method, but with the "OnlineWorkOrderNewAgent"
        /// type, a single "name" key instead of the customer name, phone and email keys, and the
        /// agent as the recipient.
        /// </summary>
        public string SendEmailToNewAgent(CustomerDTO agent, AddWorkOrderDTO workOrderObj, OnlineWorkOrder_NewAgent newagentObj)
        {
            string retMsg = "true";
            try
            {
                HouselensExt_EmailDTO emailDTO = new HouselensExt_EmailDTO();
                emailDTO.Type = "OnlineWorkOrderNewAgent";
                Dictionary<string, string> Parameters = new Dictionary<string, string>();
                Parameters.Add("name", agent.FirstName + " " + agent.LastName);                
                Parameters.Add("PropertAddress", workOrderObj.basicWorkOrderInfo.WorkOrderName);

                Parameters.Add("SootDate1", agent.ScheduledDate_1);
                if (agent.ScheduledDate_2 == null)
                {
                    Parameters.Add("SootDate2", "-");
                }
                else
                {
                    Parameters.Add("SootDate2", agent.ScheduledDate_2);
                }
                if (agent.ScheduledDate_3 == null)
                {
                    Parameters.Add("SootDate3", "-");
                }
                else
                {
                    Parameters.Add("SootDate3", agent.ScheduledDate_3);
                }

                Parameters.Add("PackageAddOn", newagentObj.PackageAndAddOnText);
                Parameters.Add("TotalDuration", newagentObj.TotalDuration);
                Parameters.Add("TotalPrice", workOrderObj.basicWorkOrderInfo.WorkOrderPrice);

                emailDTO.Parameters = Parameters;
                emailDTO.ToList = string.Empty;
                // The agent's own EmailID replaces the empty list, so the agent receives the
                // confirmation.
                emailDTO.ToList = agent.EmailID;
                emailDTO.IsAttachment = false;
                HouselensExt_EmailService_Ent objHEES = new HouselensExt_EmailService_Ent();
                objHEES.HouselensExt_SendEmail(emailDTO);

            }
            catch (Exception ex)
            {
                // Errors are handled as in the support email: logged, wrapped and rethrown, and
                // the caller ignores them.
                LogHelper.LogException(ex);
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }

            return retMsg;
        }
    }
}
