/*
 * Runs stored procedures that search agents and work orders, list an artist's work orders and
 * available artists, and update a work order's property and package details. Each method builds a
 * stored-procedure SqlCommand from its inputs and passes it to the shared
 * commonUtilityDal.FetchData. It then copies DataTable rows field by field into DTOs and returns
 * them in a WorkOrderResponse whose Message carries a status text or the result's RCode. A
 * SqlException is logged and rethrown wrapped in CustomApplicationException, so callers get an
 * exception and never see the response object. UpdatePackageDetails calls the class's
 * FetchWorkOrderDetails before its update and AuditWorkOrder after it, so that the audit receives
 * the work order's state from before the change.
 */
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Stripe;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml;
using Brarolio_Email;
using System.Net.Mail;
using PayPal.Api;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ZXing.QrCode;


namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {

        /// <summary>
        /// Looks up agents matching the user, client, user type, artist firm and search tag, and
        /// maps each row of the first result table to an AgentDTO. With a null input only the
        /// message "Please provide valid data" is set. When the query returns no rows, Data stays
        /// null and Message is left unset.
        /// </summary>
        public WorkOrderResponse<List<AgentDTO>> SearchAgent(UserSearchDTO userAgentObj)
        {
            // Data stays null unless at least one row comes back, so callers must check it before
            // use.
            WorkOrderResponse<List<AgentDTO>> agentResponseObj = new WorkOrderResponse<List<AgentDTO>>();
            ResponseDTO<DataSet> agentResponse = new ResponseDTO<DataSet>();
            List<AgentDTO> agentList = new List<AgentDTO>();
            if (userAgentObj != null)
            {
                SqlCommand objSqlCmd = new SqlCommand();
                objSqlCmd.CommandType = CommandType.StoredProcedure;
                string strSpName = "Proc_BOS_WorkOrder_SearchAgents";

                // All five values are added through AddWithValue, so the parameter types are
                // inferred from the DTO property types.
                objSqlCmd.Parameters.AddWithValue("@userId", userAgentObj.UserId);
                objSqlCmd.Parameters.AddWithValue("@clientId", userAgentObj.ClientId);
                objSqlCmd.Parameters.AddWithValue("@userTypeCode", userAgentObj.UserTypeCode);
                objSqlCmd.Parameters.AddWithValue("@artistFirmId", userAgentObj.ArtistFirmId);
                objSqlCmd.Parameters.AddWithValue("@searchTag", userAgentObj.SearchTag);

                DataTable resultsTable = new DataTable();
                try
                {
                    // Only SqlException is caught below; any other failure, such as a result with
                    // no tables, passes up unwrapped.
                    agentResponse = commonUtilityDal.FetchData(strSpName, objSqlCmd, true);
                    resultsTable = agentResponse.RData.Tables[0];
                }
                catch (SqlException sqlEx)
                {
                    LogHelper.LogException(sqlEx);
                    // This message is set just before the throw, so it never reaches the caller.
                    agentResponseObj.Message = sqlEx.Message.ToString();
                    // IsHandled is false, so code further up the call chain still has to deal with
                    // this exception.
                    throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
                }

                if (resultsTable != null && resultsTable.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < resultsTable.Rows.Count; iCounter++)
                    {
                        AgentDTO ResultCasesObj = new AgentDTO();
                        // A DBNull column turns into an empty string through ToString, so text
                        // fields are never null here.
                        ResultCasesObj.UserId = resultsTable.Rows[iCounter]["UserId"].ToString();
                        ResultCasesObj.UserName = resultsTable.Rows[iCounter]["UserName"].ToString();
                        // The password is explicitly cleared rather than read from the result set,
                        // so no password value is returned with the agent.
                        ResultCasesObj.Password = null;
                        ResultCasesObj.Title = resultsTable.Rows[iCounter]["Title"].ToString();
                        ResultCasesObj.Salutation = resultsTable.Rows[iCounter]["Salutation"].ToString();
                        ResultCasesObj.FirstName = resultsTable.Rows[iCounter]["FirstName"].ToString();
                        ResultCasesObj.LastName = resultsTable.Rows[iCounter]["LastName"].ToString();
                        ResultCasesObj.DisplayName = resultsTable.Rows[iCounter]["DisplayName"].ToString();
                        ResultCasesObj.EmailId = resultsTable.Rows[iCounter]["EmailID"].ToString();
                        ResultCasesObj.Gender = resultsTable.Rows[iCounter]["Gender"].ToString();
                        ResultCasesObj.DateOfBirth = resultsTable.Rows[iCounter]["DateOfBirth"].ToString();
                        ResultCasesObj.UserPhoto = resultsTable.Rows[iCounter]["UserPhoto"].ToString();
                        ResultCasesObj.AgentId = resultsTable.Rows[iCounter]["AgentID"].ToString();
                        ResultCasesObj.AgentType = resultsTable.Rows[iCounter]["AgentType"].ToString();
                        // ToString on a cell never returns null, so in practice this only tests
                        // for an empty value. Example: PhoneNumber is DBNull, so ToString gives
                        // "", and the AlternatePhoneNumber column is used instead.
                        if (resultsTable.Rows[iCounter]["PhoneNumber"].ToString() != null && resultsTable.Rows[iCounter]["PhoneNumber"].ToString() != "")
                        {
                            ResultCasesObj.PhoneNumber = resultsTable.Rows[iCounter]["PhoneNumber"].ToString();
                        }
                        else
                        {
                            ResultCasesObj.PhoneNumber = resultsTable.Rows[iCounter]["AlternatePhoneNumber"].ToString();
                        }

                        ResultCasesObj.BrokerageFirmName = resultsTable.Rows[iCounter]["BrokerageFirmName"].ToString();
                        ResultCasesObj.BrokerageFirmAddress = resultsTable.Rows[iCounter]["BrokerageFirmAddress"].ToString();
                        ResultCasesObj.BrokerageWebsite = resultsTable.Rows[iCounter]["BrokerageWebsite"].ToString();
                        ResultCasesObj.BrokerageEmailId = resultsTable.Rows[iCounter]["BrokerageEmailId"].ToString();
                        ResultCasesObj.BrokerageContactNumber = resultsTable.Rows[iCounter]["BrokerageContactNumber"].ToString();
                        ResultCasesObj.AgentBrokerageLogo = resultsTable.Rows[iCounter]["AgentBrokerageLogo"].ToString();
                        ResultCasesObj.CoAgentName = resultsTable.Rows[iCounter]["CoAgentName"].ToString();
                        ResultCasesObj.CoAgentProfileImage = resultsTable.Rows[iCounter]["CoAgentProfileImage"].ToString();
                        // Convert.ToString on DBNull also yields an empty string, so this behaves
                        // the same as the ToString calls around it.
                        ResultCasesObj.BrokerageFirmId = Convert.ToString(resultsTable.Rows[iCounter]["BrokerageFirmId"]);
                        ResultCasesObj.SalesAssociateId = resultsTable.Rows[iCounter]["SalesAssociateID"].ToString();
                        ResultCasesObj.NotPaidCount = resultsTable.Rows[iCounter]["NotPaidCount"].ToString();
                        ResultCasesObj.TotalWorkOrdersCount = resultsTable.Rows[iCounter]["TotalWorkOrdersCount"].ToString();
                        // Convert.ToBoolean throws on DBNull, so the IsSuspended column must
                        // always hold a value.
                        ResultCasesObj.IsSuspended = Convert.ToBoolean(resultsTable.Rows[iCounter]["IsSuspended"]);

                        // A null IsLeadGen becomes an empty string through ToString and is read as
                        // false. Any other value goes through Convert.ToBoolean, which accepts a
                        // bit value or the text "True"/"False".
                        if (string.IsNullOrEmpty(resultsTable.Rows[iCounter]["IsLeadGen"].ToString()))
                        {
                           
                            ResultCasesObj.IsLeadGenEnabled = false;
                        }
                        else
                        {
                            ResultCasesObj.IsLeadGenEnabled = Convert.ToBoolean(resultsTable.Rows[iCounter]["IsLeadGen"]);
                        }
                        // Unlike IsLeadGen, this column has no null guard, so a DBNull here
                        // throws.
                        ResultCasesObj.IsZillowPremierAgent = Convert.ToBoolean(resultsTable.Rows[iCounter]["IsZillowPremierAgent"]);
                        agentList.Add(ResultCasesObj);
                    }

                   
                    agentResponseObj.Data = agentList;
                    // The message is the RCode from FetchData, not a fixed success text.
                    agentResponseObj.Message = agentResponse.RCode;
                }
            }
            else
            {
                agentResponseObj.Message = "Please provide valid data";
            }
            return agentResponseObj;
        }

        /// <summary>
        /// Fetches one work order for an artist within a client and maps each row to an
        /// ArtistWorkOderDTO. Each DTO holds the basic work-order fields, the note and property
        /// type, and the product types parsed from an XML column. Only artistId is checked for
        /// null; workorderId and clientId are passed through as they are.
        /// </summary>
        public WorkOrderResponse<List<ArtistWorkOderDTO>> FetchArtistWorkOrderDetailsById(string artistId, string workorderId, string clientId)
        {
            WorkOrderResponse<List<ArtistWorkOderDTO>> artistworkorderresponse = new WorkOrderResponse<List<ArtistWorkOderDTO>>();
            ResponseDTO<DataSet> artistworkorderresult = new ResponseDTO<DataSet>();
            List<ArtistWorkOderDTO> artistworkorderlsinfo = new List<ArtistWorkOderDTO>();

            // With a null artistId the response comes back with both Data and Message unset, and
            // no status text is given.
            if (artistId != null)
            {

                string strSpName = "Proc_Grid_WorkOrder_Artist_FetchWorkOrderById";
                SqlCommand objSqlCmd = new SqlCommand();
                objSqlCmd.CommandType = CommandType.StoredProcedure;
                objSqlCmd.Parameters.AddWithValue("@artistId", artistId);
                objSqlCmd.Parameters.AddWithValue("@workorderId", workorderId);
                objSqlCmd.Parameters.AddWithValue("@clientId", clientId);
                DataTable resultsTable = new DataTable();

                try
                {
                    // The third argument here is false, while SearchAgent passes true for the same
                    // position.
                    artistworkorderresult = commonUtilityDal.FetchData(strSpName, objSqlCmd, false);
                    resultsTable = artistworkorderresult.RData.Tables[0];
                }
                catch (SqlException sqlEx)
                {
                    LogHelper.LogException(sqlEx);
                    artistworkorderresponse.Message = sqlEx.Message.ToString();
                    throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
                }

                if (resultsTable != null && resultsTable.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < resultsTable.Rows.Count; iCounter++)
                    {
                        ArtistWorkOderDTO objArtistovDTO = new ArtistWorkOderDTO();
                        objArtistovDTO.workOrderInfo = new WorkOrderBasicInfo();
                        objArtistovDTO.workOrderInfo.WorkOrderId = resultsTable.Rows[iCounter]["WorkOrderID"].ToString();
                        objArtistovDTO.workOrderInfo.WorkOrderName = resultsTable.Rows[iCounter]["WorkOrderName"].ToString();
                        objArtistovDTO.workOrderInfo.WorkOrderIdentity = resultsTable.Rows[iCounter]["WorkOrderIdentity"].ToString();
                        objArtistovDTO.workOrderInfo.AgentId = resultsTable.Rows[iCounter]["AgentID"].ToString();
                        // The column is read as "AgenName", so the procedure's result set must use
                        // that exact name.
                        objArtistovDTO.workOrderInfo.AgentName = resultsTable.Rows[iCounter]["AgenName"].ToString();
                        objArtistovDTO.workOrderInfo.StartDate = resultsTable.Rows[iCounter]["StartDate"].ToString();
                        objArtistovDTO.workOrderInfo.EndDate = resultsTable.Rows[iCounter]["EndDate"].ToString();
                        objArtistovDTO.workOrderInfo.StartTime = resultsTable.Rows[iCounter]["StartTime"].ToString();
                        objArtistovDTO.workOrderInfo.EndTime = resultsTable.Rows[iCounter]["EndTime"].ToString();
                        objArtistovDTO.NoteToArtist = resultsTable.Rows[iCounter]["NoteToArtist"].ToString();
                        objArtistovDTO.PropertyType = resultsTable.Rows[iCounter]["PropertyType"].ToString();
                        objArtistovDTO.workorderSpeciality = new List<ArtistWorkOrderSpeciality>();
                        // An empty ArtistProductTypes value (including DBNull) leaves
                        // workorderSpeciality as an empty list instead of null.
                        if (resultsTable.Rows[iCounter]["ArtistProductTypes"].ToString() != "")
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            // LoadXml throws XmlException on malformed content, and that exception
                            // is not caught here.
                            xmlDoc.LoadXml(resultsTable.Rows[iCounter]["ArtistProductTypes"].ToString());
                            // The XML is expected to look like <root><ProductType
                            // ProductTypeId="3" ProductTypeName="X" ProductQuantity="2"/></root>.
                            // That example yields one speciality with id "3" and quantity "2". A
                            // node that lacks any of the three attributes makes .Value throw a
                            // NullReferenceException.
                            foreach (XmlNode node in xmlDoc.SelectNodes("root/ProductType"))
                            {
                                ArtistWorkOrderSpeciality objArtistWrkSpl = new ArtistWorkOrderSpeciality();
                                objArtistWrkSpl.ProductTypeId = node.Attributes["ProductTypeId"].Value;
                                objArtistWrkSpl.ProductType = node.Attributes["ProductTypeName"].Value;
                                objArtistWrkSpl.ProductQuantity = node.Attributes["ProductQuantity"].Value;
                                objArtistovDTO.workorderSpeciality.Add(objArtistWrkSpl);
                            }
                        }

                        artistworkorderlsinfo.Add(objArtistovDTO);
                    }
                    artistworkorderresponse.Data = artistworkorderlsinfo;
                    // When no rows come back, neither Data nor this message is set, unlike
                    // FetchAllArtistWorkOrders which reports "No Records Found".
                    artistworkorderresponse.Message = "Fetched succesfully";


                }



            }
            return artistworkorderresponse;



        }
        /// <summary>
        /// Lists every work order of an artist within a client as WorkOrderBasicInfo items,
        /// including FolderID. The method returns an empty response (nothing set) when artistId is
        /// null.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchAllArtistWorkOrders(string artistId,string clientId)
        {

            WorkOrderResponse<List<WorkOrderBasicInfo>> artistworkorderresponse = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            ResponseDTO<DataSet> artistworkorderresult = new ResponseDTO<DataSet>();
            List<WorkOrderBasicInfo> artistworkorderlsinfo = new List<WorkOrderBasicInfo>();






            // clientId is not checked and goes to the procedure even when it is null.
            if (artistId != null)
            {

                string strSpName = "Proc_Grid_WorkOrder_Artist_FetchAllWorkOrders";
                SqlCommand objSqlCmd = new SqlCommand();
                objSqlCmd.CommandType = CommandType.StoredProcedure;
                objSqlCmd.Parameters.AddWithValue("@artistId", artistId);
                objSqlCmd.Parameters.AddWithValue("@clientId", clientId);
                DataTable resultsTable = new DataTable();

                try
                {
                    artistworkorderresult = commonUtilityDal.FetchData(strSpName, objSqlCmd, false);
                    resultsTable = artistworkorderresult.RData.Tables[0];
                }
                catch (SqlException sqlEx)
                {
                    LogHelper.LogException(sqlEx);
                    artistworkorderresponse.Message = sqlEx.Message.ToString();
                    throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
                }

                if (resultsTable != null && resultsTable.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < resultsTable.Rows.Count; iCounter++)
                    {

                        WorkOrderBasicInfo objArtistovDTO = new WorkOrderBasicInfo();
                        objArtistovDTO.WorkOrderId = resultsTable.Rows[iCounter]["WorkOrderID"].ToString();
                        objArtistovDTO.WorkOrderName = resultsTable.Rows[iCounter]["WorkOrderName"].ToString();
                        objArtistovDTO.WorkOrderIdentity = resultsTable.Rows[iCounter]["WorkOrderIdentity"].ToString();
                        objArtistovDTO.AgentId = resultsTable.Rows[iCounter]["AgentID"].ToString();
                        // "AgenName" is the column name the procedure must return, matching the
                        // other queries in this class.
                        objArtistovDTO.AgentName = resultsTable.Rows[iCounter]["AgenName"].ToString();
                        objArtistovDTO.StartDate = resultsTable.Rows[iCounter]["StartDate"].ToString();
                        objArtistovDTO.EndDate = resultsTable.Rows[iCounter]["EndDate"].ToString();
                        objArtistovDTO.StartTime = resultsTable.Rows[iCounter]["StartTime"].ToString();
                        objArtistovDTO.EndTime = resultsTable.Rows[iCounter]["EndTime"].ToString();
                        // FolderID is read unconditionally here, so this procedure's result must
                        // always include that column.
                        objArtistovDTO.FolderID = resultsTable.Rows[iCounter]["FolderID"].ToString();
                        artistworkorderlsinfo.Add(objArtistovDTO);
                    }
                    artistworkorderresponse.Data = artistworkorderlsinfo;
                    artistworkorderresponse.Message = "Fetched succesfully";
                }
                else
                {
                    // Data is set to null explicitly, not to an empty list, so callers must test
                    // for null.
                    artistworkorderresponse.Data = null;
                    artistworkorderresponse.Message = "No Records Found";
                }


            }
            return artistworkorderresponse;



        }

        /// <summary>
        /// Searches work orders by a search type and input, with paging and optional filters. The
        /// first result table becomes the list of work orders and the second becomes the package
        /// types, which are attached to the first list element. The returned list always has at
        /// least one element when the input is not null, because a blank placeholder is added to
        /// carry the package types.
        /// </summary>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchWorkOrdersBySearchString(SearchByQueryDTO workOrderSearchObj)
        {
            WorkOrderResponse<List<WorkOrderBasicInfo>> _artWorkoderlistresponse = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            ResponseDTO<DataSet> _artWorkoderlistresult = new ResponseDTO<DataSet>();
            List<WorkOrderBasicInfo> _artWorkoderlistinfo = new List<WorkOrderBasicInfo>();

            if (workOrderSearchObj != null)
            {
                string strSpName = "Proc_Grid_WorkOrder_FetchWorkordersByQueryString";


                SqlCommand objSqlCmd = new SqlCommand();

                objSqlCmd.CommandType = CommandType.StoredProcedure;

                // The search type, input, client, test flag, page size and page number are always
                // sent. The filters that follow are added only when their values pass the checks
                // below.
                objSqlCmd.Parameters.AddWithValue("@searchType", workOrderSearchObj.SearchType);
                objSqlCmd.Parameters.AddWithValue("@searchInput", workOrderSearchObj.SearchInput);
                objSqlCmd.Parameters.AddWithValue("@clientID", workOrderSearchObj.ClientId);
                objSqlCmd.Parameters.AddWithValue("@isTest", workOrderSearchObj.IsTest);
                objSqlCmd.Parameters.AddWithValue("@pageSize", workOrderSearchObj.Pagesize);
                objSqlCmd.Parameters.AddWithValue("@pageNumber", workOrderSearchObj.PageNumber);
                // A negative PaymentStatus leaves the parameter off the command, so zero and
                // positive values are sent and negatives mean "no payment filter".
                if (workOrderSearchObj.PaymentStatus >= 0)
                {
                    objSqlCmd.Parameters.AddWithValue("@paymentstatus", workOrderSearchObj.PaymentStatus);
                }
                // The literal "NA" means no status filter; any other value, including null or
                // empty, is sent as @workorderstatus.
                if(workOrderSearchObj.WorkOrderStatus!="NA")
                objSqlCmd.Parameters.AddWithValue("@workorderstatus", workOrderSearchObj.WorkOrderStatus);

                if(workOrderSearchObj.ViewCustomerSupportAction>0)
                {
                    // Only positive values are added, with DbType Boolean, so the value goes out
                    // as a bit. Zero or negative values leave the parameter off.
                    objSqlCmd.Parameters.Add(new SqlParameter { ParameterName = "@viewCustomerSupportAction", Value = workOrderSearchObj.ViewCustomerSupportAction, DbType = DbType.Boolean });
                }

                objSqlCmd.Parameters.AddWithValue("@isOnline", workOrderSearchObj.IsOnline);

                DataSet resultsTable = new DataSet();
                DataTable dtInfo = new DataTable();
                try
                {
                    // This call passes a fourth argument of true, which no other method in this
                    // file does.
                    _artWorkoderlistresult = commonUtilityDal.FetchData(strSpName, objSqlCmd, true, true);
                    resultsTable = _artWorkoderlistresult.RData;
                }
                catch (SqlException sqlEx)
                {
                    LogHelper.LogException(sqlEx);
                    _artWorkoderlistresponse.Message = sqlEx.Message.ToString();
                    throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
                }
                // Work orders are read only when the procedure returns two or more tables. With a
                // single table, dtInfo stays empty and that table is treated as the package list
                // below.
                if (resultsTable.Tables.Count > 1)
                    dtInfo = resultsTable.Tables[0];
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < dtInfo.Rows.Count; iCounter++)
                    {
                        WorkOrderBasicInfo _ResultCasesObj = new WorkOrderBasicInfo();
                        _ResultCasesObj.WorkOrderId = dtInfo.Rows[iCounter]["WorkOrderID"].ToString();
                        _ResultCasesObj.WorkOrderName = dtInfo.Rows[iCounter]["WorkOrderName"].ToString();
                        _ResultCasesObj.WorkOrderIdentity = dtInfo.Rows[iCounter]["WorkOrderIdentity"].ToString();
                        _ResultCasesObj.AgentId = dtInfo.Rows[iCounter]["AgentID"].ToString();
                        _ResultCasesObj.AgentName = dtInfo.Rows[iCounter]["AgenName"].ToString();
                        _ResultCasesObj.StartDate = dtInfo.Rows[iCounter]["StartDate"].ToString();
                        _ResultCasesObj.WorkOrderStatus= dtInfo.Rows[iCounter]["WorkOrderStatus"].ToString();
                        _ResultCasesObj.EndDate = dtInfo.Rows[iCounter]["EndDate"].ToString();
                        _ResultCasesObj.StartTime = dtInfo.Rows[iCounter]["StartTime"].ToString();
                        _ResultCasesObj.EndTime = dtInfo.Rows[iCounter]["EndTime"].ToString();
                        // HLPayementStatus, IsAgentPayed, IsTest, IsOnline and IsConfirmed go
                        // through Convert.ToBoolean, so a DBNull in any of them throws.
                        _ResultCasesObj.HLpayementStatus = Convert.ToBoolean(dtInfo.Rows[iCounter]["HLPayementStatus"]);
                        _ResultCasesObj.IsAgentPayed = Convert.ToBoolean(dtInfo.Rows[iCounter]["IsAgentPayed"]);
                        // FolderID is filled only when the table has exactly 11 columns; otherwise
                        // it keeps its default value.
                        if (dtInfo.Columns.Count == 11)
                        {
                            _ResultCasesObj.FolderID = dtInfo.Rows[iCounter]["FolderID"].ToString();
                        }
                        // Convert.ToString turns a DBNull amount into an empty string instead of
                        // throwing.
                        _ResultCasesObj.CorporateAmountPaid = Convert.ToString(dtInfo.Rows[iCounter]["CorporateAmountPaid"]);
                        _ResultCasesObj.IsTestWo = Convert.ToBoolean(dtInfo.Rows[iCounter]["IsTest"]);
                        _ResultCasesObj.IsOnline = Convert.ToBoolean(dtInfo.Rows[iCounter]["IsOnline"]);
                        _ResultCasesObj.IsConfirmed = Convert.ToBoolean(dtInfo.Rows[iCounter]["IsConfirmed"]);
                        _ResultCasesObj.ArtistName = dtInfo.Rows[iCounter]["ArtistName"].ToString();
                        _artWorkoderlistinfo.Add(_ResultCasesObj);
                    }
                }
                // This picks the package table: Tables[1] when there are two or more tables,
                // otherwise Tables[0]. The else branch assumes the DataSet holds at least one
                // table. Example: with two tables, work orders come from table 0 and packages from
                // table 1; with one table, there are no work orders and packages come from table
                // 0.
                DataTable dtPackages = new DataTable();
                if (resultsTable.Tables.Count > 1)
                    dtPackages = resultsTable.Tables[1];
                else
                    dtPackages = resultsTable.Tables[0];

                // Package types belong to the whole search, not to a single work order, and they
                // are stored only on the first element.
                if (_artWorkoderlistinfo.Count > 0)
                {
                    _artWorkoderlistinfo[0].ListPackageTypes = new List<PackageTypes>();
                }
                else
                {
                    // With no work orders a blank WorkOrderBasicInfo is added as the carrier, so
                    // Data has one element with empty fields. Callers cannot use the list count to
                    // detect "no results".
                    WorkOrderBasicInfo _ResultCasesObj = new WorkOrderBasicInfo();
                    _artWorkoderlistinfo.Add(_ResultCasesObj);
                    _artWorkoderlistinfo[0].ListPackageTypes = new List<PackageTypes>();
                }

                if (dtPackages != null && dtPackages.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < dtPackages.Rows.Count; iCounter++)
                    {
                        PackageTypes objpkg = new PackageTypes();
                        objpkg.PackageTypeName = dtPackages.Rows[iCounter]["PackageTypeName"].ToString();
                        // PackageTypeID goes through a string into Convert.ToInt32, which throws
                        // FormatException on an empty or non-numeric value.
                        objpkg.PackageTypeID = Convert.ToInt32(dtPackages.Rows[iCounter]["PackageTypeID"].ToString());
                        _artWorkoderlistinfo[0].ListPackageTypes.Add(objpkg);

                    }
                }

                _artWorkoderlistresponse.Data = _artWorkoderlistinfo;
                // Message is the RCode from FetchData, as in SearchAgent.
                _artWorkoderlistresponse.Message = _artWorkoderlistresult.RCode;

            }
            return _artWorkoderlistresponse;
        }

        /// <summary>
        /// Finds artists for a schedule window, area and product set, with an optional property
        /// title. The first result table is mapped to ArtistScheduleOutputDTO items, each with the
        /// product types parsed from an XML column. A product-type string from an optional second
        /// table is attached to the first artist.
        /// </summary>
        public WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDate(ArtistScheduleInputDTO inputObj){

            WorkOrderResponse<List<ArtistScheduleOutputDTO>> artistScheduleResponse = new WorkOrderResponse<List<ArtistScheduleOutputDTO>>();
            ResponseDTO<DataSet> artistScheduleResult = new ResponseDTO<DataSet>();
            List<ArtistScheduleOutputDTO> artistScheduleInfoList = new List<ArtistScheduleOutputDTO>();
            if (inputObj != null) 
            {
                string strSpName = "Proc_Grid_WorkOrder_FetchArtistsByScheduleDate";
                SqlCommand objSqlCmd = new SqlCommand();
                objSqlCmd.CommandType = CommandType.StoredProcedure;
                // Both the requested window (startDate/endDate) and the current window
                // (currentStartDate/currentEndDate) are sent, along with area, products, artist
                // user and firm.
                objSqlCmd.Parameters.AddWithValue("@startDate", inputObj.StartDate);
                objSqlCmd.Parameters.AddWithValue("@endDate", inputObj.EndDate);
                objSqlCmd.Parameters.AddWithValue("@areaId", inputObj.AreaId);
                objSqlCmd.Parameters.AddWithValue("@productIds", inputObj.ProductIds);
                objSqlCmd.Parameters.AddWithValue("@artistUserId", inputObj.ArtistUserId);
                objSqlCmd.Parameters.AddWithValue("@currentStartDate", inputObj.CurrentStartDate);
                objSqlCmd.Parameters.AddWithValue("@currentEndDate", inputObj.CurrentEndDate);
                objSqlCmd.Parameters.AddWithValue("@artistFirmId", inputObj.ArtistFirmId);
                // A null or empty PropertyTitle leaves @propertyTitle off the command.
                if (!string.IsNullOrEmpty(inputObj.PropertyTitle)) {
                    objSqlCmd.Parameters.AddWithValue("@propertyTitle", inputObj.PropertyTitle);
                }
                DataSet activityListResponse = new DataSet();
                DataTable resultsTable = new DataTable();
                try
                {
                    activityListResponse = commonUtilityDal.FetchData(strSpName, objSqlCmd, true).RData;
                }
                catch (SqlException sqlEx)
                {
                    LogHelper.LogException(sqlEx);
                    artistScheduleResponse.Message = sqlEx.Message.ToString();
                    throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
                }
                // Unlike the other lookups, this method checks the table count before indexing, so
                // an empty DataSet gives an empty list instead of an exception.
                if (activityListResponse.Tables.Count > 0)
                {
                    resultsTable = activityListResponse.Tables[0];
                }
                if (resultsTable != null && resultsTable.Rows.Count > 0)
                {
                    for (int iCounter = 0; iCounter < resultsTable.Rows.Count; iCounter++)
                    {
                        ArtistScheduleOutputDTO artistScheduleInfo = new ArtistScheduleOutputDTO();
                        artistScheduleInfo.ArtistId = resultsTable.Rows[iCounter]["ArtistId"].ToString();
                        artistScheduleInfo.UserId = resultsTable.Rows[iCounter]["UserId"].ToString();
                        artistScheduleInfo.DisplayName = resultsTable.Rows[iCounter]["DisplayName"].ToString();
                        artistScheduleInfo.UserPhoto = resultsTable.Rows[iCounter]["UserPhoto"].ToString();
                        artistScheduleInfo.ArtistType = resultsTable.Rows[iCounter]["ArtistType"].ToString();
                        // The column is read in lower case as "status".
                        artistScheduleInfo.Status =resultsTable.Rows[iCounter]["status"].ToString();
                        artistScheduleInfo.AddressLine1 = resultsTable.Rows[iCounter]["AddressLine1"].ToString();
                        artistScheduleInfo.Description = resultsTable.Rows[iCounter]["Description"].ToString();
                        artistScheduleInfo.GeneralDetails = Convert.ToString(resultsTable.Rows[iCounter]["GeneralNotes"]);
                        artistScheduleInfo.Latitude = Convert.ToString(resultsTable.Rows[iCounter]["Latitude"]);
                        artistScheduleInfo.Longitude = Convert.ToString(resultsTable.Rows[iCounter]["Longitude"]);
                        artistScheduleInfo.TravelRadius = Convert.ToString(resultsTable.Rows[iCounter]["TravelRadius"]);
                        artistScheduleInfo.ArtistWorkOrderSpecialityList = new List<ArtistWorkOrderSpeciality>();
                        // An empty ProductXml leaves ArtistWorkOrderSpecialityList as an empty
                        // list.
                        if (resultsTable.Rows[iCounter]["ProductXml"].ToString() != "")
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(resultsTable.Rows[iCounter]["ProductXml"].ToString());
                            // This XML uses a different shape from
                            // FetchArtistWorkOrderDetailsById: <ArtistProducts><ArtistProduct
                            // productTypeName=".." productTypeId=".."/></ArtistProducts>, with
                            // lower-case attribute names and no quantity. A missing attribute
                            // throws NullReferenceException.
                            foreach (XmlNode node in xmlDoc.SelectNodes("ArtistProducts/ArtistProduct"))
                            {
                                ArtistWorkOrderSpeciality objArtistWrkSpl = new ArtistWorkOrderSpeciality();
                                objArtistWrkSpl.ProductType = node.Attributes["productTypeName"].Value;
                                objArtistWrkSpl.ProductTypeId = node.Attributes["productTypeId"].Value;
                                artistScheduleInfo.ArtistWorkOrderSpecialityList.Add(objArtistWrkSpl);
                            }
                        }

                        artistScheduleInfoList.Add(artistScheduleInfo);
                    }

                }
                if (activityListResponse.Tables.Count > 1)
                {
                    DataTable productDetailsInput = new DataTable();
                    productDetailsInput = activityListResponse.Tables[1];
                    // Each row overwrites the same field, so only the last row's value remains.
                    // Example: with rows "a", "b", "c" the first artist ends up with "c".
                    for (int iCounter = 0; iCounter < productDetailsInput.Rows.Count; iCounter++)
                    {
                        // With no artists there is nowhere to store the value, so the second table
                        // is ignored.
                        if (artistScheduleInfoList.Count > 0)
                        {
                            artistScheduleInfoList[0].WorkOrderProductTypes = productDetailsInput.Rows[iCounter]["productTypesForWorkOrder"].ToString();
                        }
                    }
                }
                artistScheduleResponse.Data = artistScheduleInfoList;
                // This success text is set even when no artists are found, in which case Data is
                // an empty list.
                artistScheduleResponse.Message = "Fetched Succesfully";

            }
            else {
                // For a null input, Data is left unset and only this message is returned.
                artistScheduleResponse.Message = "Please provide valid data";
            }
            return artistScheduleResponse;

        }

        /// <summary>
        /// Writes the property fields of a work order through a stored procedure and returns the
        /// procedure's RCode as the message, with Data always null. No result rows are mapped.
        /// </summary>
        public WorkOrderResponse<string> UpdateWorkOrderPropertyDetails(PropertyDTO propertyObj, string workorderId,string userId) 
        {

            WorkOrderResponse<string> _propertyresponse = new WorkOrderResponse<string>();
            ResponseDTO<DataSet> _propertyresult = new ResponseDTO<DataSet>();

            string strSpName = "Proc_Grid_WorkOrder_UpdatePropertyDetails";
            SqlCommand objSqlCmd = new SqlCommand();
            objSqlCmd.CommandType = CommandType.StoredProcedure;
            // Guid.Parse runs before the try block and throws FormatException or
            // ArgumentNullException for a bad or null workorderId or userId. Those exceptions are
            // not wrapped into CustomApplicationException.
            objSqlCmd.Parameters.AddWithValue("@workOrderId",Guid.Parse(workorderId));
            objSqlCmd.Parameters.AddWithValue("@userId", Guid.Parse(userId));
            // The parameter names keep the procedure's spelling (@PropertType, @Misnumber), and a
            // null propertyObj throws here.
            objSqlCmd.Parameters.AddWithValue("@PropertType",propertyObj.PropertType);
            objSqlCmd.Parameters.AddWithValue("@subPropertyType", propertyObj.SubPropertType);
            objSqlCmd.Parameters.AddWithValue("@totalBedRoomCount", propertyObj.TotalBedroomCount);
            objSqlCmd.Parameters.AddWithValue("@totalbathroomCount", propertyObj.TotalBathRoomCount);
            objSqlCmd.Parameters.AddWithValue("@totalHalfbathroomCount", propertyObj.TotalHalfBathRoomCount);
            objSqlCmd.Parameters.AddWithValue("@totalSqftLand", propertyObj.TotalSquarFootLand);
            objSqlCmd.Parameters.AddWithValue("@totalSqftHouse", propertyObj.TotalSquareFootHouse);
            objSqlCmd.Parameters.AddWithValue("@propertyPrice", propertyObj.PropertyPrice);
            objSqlCmd.Parameters.AddWithValue("@Misnumber", propertyObj.MISNumber);
            objSqlCmd.Parameters.AddWithValue("@propertyDescription", propertyObj.PropertyDescription);

            DataTable resultsTable = new DataTable();
            try
            {
                _propertyresult = commonUtilityDal.FetchData(strSpName, objSqlCmd, true);
                // The guard avoids indexing a missing table, but the RCode read below still
                // assumes FetchData returned an object.
                if (_propertyresult != null && _propertyresult.RData != null && _propertyresult.RData.Tables.Count > 0)
                {
                    resultsTable = _propertyresult.RData.Tables[0];
                }
                _propertyresponse.Data = null;
                _propertyresponse.Message = _propertyresult.RCode;
            }
            catch (SqlException sqlEx)
            {
                // Data and Message are set before the rethrow, but the response itself is not
                // returned on this path.
                _propertyresponse.Data = null;
                _propertyresponse.Message = sqlEx.Message;
                LogHelper.LogException(sqlEx);
                throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
            }
            return _propertyresponse;

        }

        public WorkOrderResponse<string> UpdatePackageDetails(UpdatePackageDTO packageObj)
        {
            WorkOrderResponse<List<WorkOrderViewDTO>> workOrderResponsePre = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            // The pre-change snapshot is fetched before the update runs. Moving this after the
            // procedure call would make the audit record the new state instead of the old one.
            workOrderResponsePre = FetchWorkOrderDetails(packageObj.WorkOrderId, null, "VIEW");
            ResponseDTO<DataSet> workOrderResult = new ResponseDTO<DataSet>();

            WorkOrderResponse<string> _packageResponse = new WorkOrderResponse<string>();
        

            string strSpName = "Proc_Grid_WorkOrder_UpdatePackageDetails";
            SqlCommand objSqlCmd = new SqlCommand();
            objSqlCmd.CommandType = CommandType.StoredProcedure;
            // WorkOrderId and UserId must be valid GUID strings; Guid.Parse throws before any
            // database work happens otherwise.
            objSqlCmd.Parameters.AddWithValue("@workOrderId", Guid.Parse(packageObj.WorkOrderId));
            objSqlCmd.Parameters.AddWithValue("@userId", Guid.Parse(packageObj.UserId));
            objSqlCmd.Parameters.AddWithValue("@packageId", packageObj.PackageId);
            objSqlCmd.Parameters.AddWithValue("@productIds", packageObj.ProductId);
            objSqlCmd.Parameters.AddWithValue("@tokenId", packageObj.TokenId);
            objSqlCmd.Parameters.AddWithValue("@regionId", packageObj.RegionId);
            objSqlCmd.Parameters.AddWithValue("@packagePrice", packageObj.PackagePrice);

            DataTable resultsTable = new DataTable();
            try
            {
                workOrderResult = commonUtilityDal.FetchData(strSpName, objSqlCmd, true);
                resultsTable = workOrderResult.RData.Tables[0];
                _packageResponse.Data = null;
                // The message is read from the @returnMessage parameter on the command after
                // FetchData returns, so the command must hold that parameter by this point.
                _packageResponse.Message = objSqlCmd.Parameters["@returnMessage"].Value.ToString();
                // The audit runs only after a successful update, under the "PackageChanged"
                // action. Data[0] requires the earlier FetchWorkOrderDetails call to have returned
                // at least one work order; otherwise this throws after the update has already been
                // applied.
                AuditWorkOrder(packageObj.WorkOrderId, packageObj.UserId, "PackageChanged",workOrderResponsePre.Data[0]);

            }
            catch (SqlException sqlEx)
            {
                _packageResponse.Data = null;
                _packageResponse.Message = sqlEx.Message;
                LogHelper.LogException(sqlEx);
                // As in the other methods, a SqlException from the update or from the audit is
                // logged and rethrown, and the response built here is discarded.
                throw new CustomApplicationException("SQLException", sqlEx) { IsApplicationError = true, IsHandled = false };
            }
            return _packageResponse;

        }



    }

}
