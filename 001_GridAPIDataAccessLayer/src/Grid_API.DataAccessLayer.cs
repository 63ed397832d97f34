/*
 * Maps area, subscription and artist-registration operations onto stored procedures. Each method
 * builds a SqlCommand with CommandType.StoredProcedure and hands it to commonUtilityDal:
 * AddUpdateData for writes, FetchData for reads. It then copies the returned Status, RCode or
 * DataSet rows into the project's response DTOs. Several area methods close and dispose the
 * class-level sqlCon connection in a finally block, while the subscription updates only close it.
 * A SqlException is wrapped as a CustomApplicationException tagged "SQLException", and the area
 * write methods wrap that again as "GenericException". AddArtist also sets the HTTP status on
 * responseCtx.OutgoingResponse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.ServiceModel.Web;
using Grid_API.DTO;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Brarolio.Helper;
using Brarolio_Email;
using ZXing;

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Data Access Layer 
    /// </summary>
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// To update area
        /// </summary>
        /// <returns>CustomResponse<string></returns>
        public CustomResponse<string> UpdateArea(AreaDTO area)
        {
            CustomResponse<string> responseObj = new CustomResponse<string>();
            try
            {
                // The command is created on sqlCon with the procedure name, and AddUpdateData
                // below receives the same name along with this command. All parameters use the
                // @-prefixed names the update procedure declares.
                SqlCommand sqlCmd = new SqlCommand("Proc_Grid_Area_UpdateRecord", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@areaID", area.AreaId);
                sqlCmd.Parameters.AddWithValue("@areaName", area.AreaName);
                sqlCmd.Parameters.AddWithValue("@clientID", area.ClientID);
                sqlCmd.Parameters.AddWithValue("@areaShortName", area.AreaShortName);
                sqlCmd.Parameters.AddWithValue("@areaZipCode", area.AreaZipCode);
                sqlCmd.Parameters.AddWithValue("@userID", area.UserID);
                sqlCmd.Parameters.AddWithValue("@artistFirmID", area.ArtistFirmID);
                // AreaObj must be non-null, since its location fields are read here. A null
                // AreaObj raises NullReferenceException while parameters are built, and the outer
                // catch wraps it as GenericException.
                sqlCmd.Parameters.AddWithValue("@locationDetail", area.AreaObj.LocationDetail);
                sqlCmd.Parameters.AddWithValue("@geoCode", area.AreaObj.GeoCode);
                sqlCmd.Parameters.AddWithValue("@city", area.AreaObj.City);
                sqlCmd.Parameters.AddWithValue("@country", area.AreaObj.Country);
                sqlCmd.Parameters.AddWithValue("@searchText", area.AreaObj.SearchText);
                sqlCmd.Parameters.AddWithValue("@latitude", area.AreaObj.Latitude);
                sqlCmd.Parameters.AddWithValue("@longitude", area.AreaObj.Longitude);
                sqlCmd.Parameters.AddWithValue("@state", area.AreaObj.State);
                sqlCmd.Parameters.AddWithValue("@ishomeLocation", area.AreaObj.IsHomeLocation);
                ResponseDTO<int> response = null;

                try
                {
                    // The two trailing flags are passed through to AddUpdateData unchanged. Other
                    // methods in this class pass different pairs (true,false or false,false), so
                    // each method keeps its own pair.
                    response = commonUtilityDal.AddUpdateData("Proc_Grid_Area_UpdateRecord", sqlCmd, true, true);
                }
                catch (SqlException errMsg)
                {
                    // The SqlException is wrapped with IsApplicationError true, and the outer
                    // CustomApplicationException catch then wraps it again. A SqlException from
                    // the update therefore surfaces as GenericException whose InnerException is
                    // this SQLException wrapper.
                    throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
                }
                 // If AddUpdateData returned null without throwing, reading Status here throws
                 // NullReferenceException, which the general catch below turns into
                 // GenericException.
                 responseObj.Status = response.Status;
                // RData is filled with the result code rather than with any payload, so callers
                // can read the procedure's code from either RData or RCode.
                responseObj.RData = response.RCode;
                responseObj.RCode = response.RCode;


            }
            catch (CustomApplicationException ex)
            {
                // Rewraps the SQLException wrapper as GenericException with IsApplicationError
                // false. The IsApplicationError true flag is then visible only one level down, on
                // InnerException.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null area or AreaObj, is wrapped once as
                // GenericException with IsApplicationError false.
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return responseObj;
        }

        /// <summary>
        /// To fetch area by areaID
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns>CustomResponse<AreaDTO></returns>
        public CustomResponse<AreaDTO> FetchAreaByID(string areaID)
        {
            CustomResponse<AreaDTO> responseCustomObj = new CustomResponse<AreaDTO>();
            AreaDTO areaObj = new AreaDTO();
            DataSet dataset = new DataSet();
            var response = new ResponseDTO<DataSet>();
            string storedProc = "Proc_Grid_Area_FetchAreaByID";
            try
            {
                // No connection is attached to this command; FetchData receives only the procedure
                // name and the command. The areaID parameter is typed as a string.
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "areaID",
                    Value = areaID,
                    DbType = DbType.String
                });
                response = commonUtilityDal.FetchData(storedProc, sqlCmd, true, true);
                dataset = response.RData;
                // Tables[0] is read without checking Tables.Count, so a result with no tables
                // throws and is wrapped as GenericException. Every row writes into the same
                // areaObj and replaces AreaObj with a new ArtistArea, so with several rows only
                // the last row's values remain. With zero rows, the default-constructed AreaDTO is
                // returned with AreaObj unset.
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    DataRow dr1 = dataset.Tables[0].Rows[i];
                    areaObj.AreaId = Convert.ToString(dr1["AreaID"]);
                    areaObj.AreaName = Convert.ToString(dr1["AreaName"]);
                    areaObj.AreaShortName = Convert.ToString(dr1["AreaShortName"]);
                    areaObj.AreaZipCode = Convert.ToString(dr1["AreaZipCode"]);
                    areaObj.ArtistFirmID = Convert.ToString(dr1["ArtistFirmID"]);
                    // The result carries two state columns: State fills the area's own State, and
                    // State1 fills the nested location's State below.
                    areaObj.State = Convert.ToString(dr1["State"]);
                    ArtistArea areaObjFetch = new ArtistArea();
                    areaObjFetch.SearchText = Convert.ToString(dr1["SearchText"]);
                    areaObjFetch.LocationDetail = Convert.ToString(dr1["LocationDetail"]);
                    areaObjFetch.City = Convert.ToString(dr1["City"]);
                    areaObjFetch.State = Convert.ToString(dr1["State1"]);
                    areaObjFetch.Country = Convert.ToString(dr1["Country"]);
                    areaObjFetch.ZipCode = Convert.ToString(dr1["ZipCode"]);
                    areaObjFetch.IsHomeLocation = Convert.ToBoolean(dr1["IsHomeLocation"]);
                    areaObjFetch.Latitude = Convert.ToDouble(dr1["Latitude"]);
                    areaObjFetch.Longitude = Convert.ToDouble(dr1["Longitude"]);
                    areaObj.AreaObj = areaObjFetch;
                }
                responseCustomObj.RData = areaObj;
                responseCustomObj.Status = response.Status;
                responseCustomObj.RCode = response.RCode;
                // Products are looked up only when the fetch reported Status 0; any other status
                // returns the area without a Product list. The lookup runs inside the try, so it
                // finishes before the finally block closes sqlCon.
                if (responseCustomObj.Status == 0)
                {
                    // Fetch product associated with area
                    AreaAdOnDTOListDTO ProductAdOnList = FetchProductAdOnsPerArea(areaID);
                    // Product stays unassigned when the add-on list is null or empty. Otherwise
                    // each add-on becomes one ProductDTO, with Price copied into ProductPrice. For
                    // example, two add-ons yield a Product list of two entries in the add-on
                    // order.
                    if (ProductAdOnList.AreaAdOnList != null && ProductAdOnList.AreaAdOnList.Count > 0)
                    {
                        areaObj.Product = new List<ProductDTO>();
                        for (int i = 0; i < ProductAdOnList.AreaAdOnList.Count; i++)
                        {
                            ProductDTO productobj = new ProductDTO();
                            productobj.ProductID = ProductAdOnList.AreaAdOnList[i].ProductID;
                            productobj.ProductPrice = ProductAdOnList.AreaAdOnList[i].Price;
                            productobj.ProductName = ProductAdOnList.AreaAdOnList[i].ProductName;
                            areaObj.Product.Add(productobj);
                        }
                        responseCustomObj.RData = areaObj;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    // The first test alone is true for any state other than Closed; the Open and
                    // Broken tests add no further cases. So the shared connection is closed and
                    // disposed whenever it was left open or broken, on success and after an
                    // exception alike.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return responseCustomObj;
        }

        /// <summary>
        /// To Delete area
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns>CustomResponse<string></returns>
        public CustomResponse<string> DeleteArea(string areaID)
        {
            CustomResponse<string> responseObj = new CustomResponse<string>();
            try
            {
                // Only the area ID is sent, and no connection is set on the command before it
                // reaches AddUpdateData.
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@areaID", areaID);
                ResponseDTO<int> response = null;

                try
                {
                    response = commonUtilityDal.AddUpdateData("Proc_Grid_Area_DeleteRecord", sqlCmd, true, true);
                }
                catch (SqlException errMsg)
                {
                    throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
                }
                // Result mapping matches UpdateArea: Status comes from AddUpdateData, and the
                // result code is copied into both RData and RCode.
                responseObj.Status = response.Status;
                responseObj.RData = response.RCode;
                responseObj.RCode = response.RCode;


            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return responseObj;
        }

        /// <summary>
        /// Marks one area as the home location by calling the mark-home procedure with the fixed
        /// operationType "home". Result mapping and the two-level exception wrapping are the same
        /// as in UpdateArea and DeleteArea.
        /// </summary>
        public CustomResponse<string> MarkAsHomeLocation(string areaID)
        {
            CustomResponse<string> responseObj = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@areaID", areaID);
                sqlCmd.Parameters.AddWithValue("@operationType","home");
                ResponseDTO<int> response = null;

                try
                {
                    response = commonUtilityDal.AddUpdateData("Proc_Grid_Artist_MarkHomeLocation", sqlCmd, true, true);
                }
                catch (SqlException errMsg)
                {
                    throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
                }
                responseObj.Status = response.Status;
                responseObj.RData = response.RCode;
                responseObj.RCode = response.RCode;


            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            return responseObj;
        }

        /// <summary>
        /// To associate product with area
        /// </summary>
        /// <param name="area"></param>
        /// <param name="productXml"></param>
        /// <returns>CustomResponse<string></returns>
        public CustomResponse<string> AssociateAreaToProducts(AreaDTO area, string productXml)
        {
            CustomResponse<string> responseObj = new CustomResponse<string>();
            try
            {
                SqlCommand sqlCmd = new SqlCommand();
                // Unlike most commands in this class, this one is bound to sqlCon explicitly
                // before being handed to AddUpdateData.
                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.StoredProcedure;
                // productIDs is added only for a non-empty productXml. For null or an empty string
                // the parameter is left off entirely, so the procedure receives no productIDs
                // argument at all.
                if (!string.IsNullOrEmpty(productXml))
                {
                    sqlCmd.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "productIDs",
                        Value = productXml,
                        DbType = DbType.String
                    });
                }
                // areaID, clientID and userID are always sent, typed as strings. The area argument
                // must be non-null, or building these parameters throws NullReferenceException,
                // which is wrapped as GenericException.
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "areaID",
                    Value = area.AreaId,
                    DbType = DbType.String
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "clientID",
                    Value = area.ClientID,
                    DbType = DbType.String
                });
                sqlCmd.Parameters.Add(new SqlParameter
                {
                    ParameterName = "userID",
                    Value = area.UserID,
                    DbType = DbType.String
                });
                ResponseDTO<int> response = null;

                try
                {
                    response = commonUtilityDal.AddUpdateData("Proc_Grid_Area_AssociateProduct", sqlCmd, true, true);
                }
                catch (SqlException errMsg)
                {
                    throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
                }
                // As in the other write methods, RData holds the result code copied from RCode,
                // not a payload.
                responseObj.Status =response.Status;
                responseObj.RData = response.RCode;
                responseObj.RCode =response.RCode;
            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            return responseObj;
        }

        /// <summary>
        /// To get areas list based on artist firm
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <param name="searchText"></param>
        /// <returns>CustomResponse<string></returns>
        public CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirm(string artistFirmID,string searchText, string artistId)
        {
            CustomResponse<List<AreaDTO>> responseObj = new CustomResponse<List<AreaDTO>>();
            DataSet dsAreas = new DataSet();
            // lstAreaData is assigned to RData only after the finally block. When no table or no
            // rows come back, the caller therefore gets an empty list rather than null.
            List<AreaDTO> lstAreaData = new List<AreaDTO>();
            var responseData = new ResponseDTO<DataSet>();
            try
            {

                string storedProc = "Proc_Grid_Area_FetchAreaByArtistFirm";
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter
                {
                    ParameterName = "artistFirmID",
                    Value = artistFirmID,
                    DbType = DbType.String
                });
                // The literal text "null" is treated like a missing search, and then no searchText
                // parameter is sent. Otherwise the value is wrapped in percent signs, so "oak" is
                // sent as "%oak%". The wrapped value is reused by the compensation checks further
                // down.
                if (!string.IsNullOrEmpty(searchText) && searchText != "null")
                {
                    searchText = "%" + searchText + "%";
                    sqlCommand.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "searchText",
                        Value = searchText,
                        DbType = DbType.String
                    });
                }
                // Null, "null" and "" all become a parameter whose Value is null rather than
                // DBNull.Value. SqlClient leaves such a parameter out of the call, so the
                // procedure falls back on its own handling for a missing artistId.
                if (artistId == null || artistId == "null" || artistId == "")
                {
                    sqlCommand.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "artistId",
                        Value = null,
                        DbType = DbType.String
                    });
                }
                else
                {
                    sqlCommand.Parameters.Add(new SqlParameter
                    {
                        ParameterName = "artistId",
                        Value = artistId,
                        DbType = DbType.String
                    });
                }
                            
                responseData = commonUtilityDal.FetchData(storedProc, sqlCommand, false, false);
                dsAreas = responseData.RData;
                // Only a missing table is guarded here: Tables.Count 0 yields the empty list,
                // whereas FetchAreaByID indexes Tables[0] directly.
                if (dsAreas.Tables.Count > 0)
                {
                    DataTable dtAreas = dsAreas.Tables[0];
                    for (int i = 0; i < dtAreas.Rows.Count; i++)
                    {
                        AreaDTO areaDTO = new AreaDTO();
                        DataRow drArea = dtAreas.Rows[i];
                        areaDTO.AreaId = Convert.ToString(drArea["AreaID"]);
                        areaDTO.AreaName = Convert.ToString(drArea["AreaName"]);
                        areaDTO.SearchText = Convert.ToString(drArea["SearchText"]);
                        // IsHomeLocation goes through Convert.ToBoolean, which throws on DBNull,
                        // so every row must carry a value. The throw is wrapped as
                        // GenericException.
                        areaDTO.IsHomeLocation = Convert.ToBoolean(drArea["IsHomeLocation"]);
                        // AreaZipCode is filled from a column named ZipCode in this procedure's
                        // result, not AreaZipCode as in FetchAreaByID.
                        areaDTO.AreaZipCode = Convert.ToString(drArea["ZipCode"]);
                        // searchText is compared in its wrapped form. A caller passing salescomm
                        // sends "%salescomm%", and each row then also reads Compensation and
                        // IsPercentage; artistsalescomm does the same. Equals is case-sensitive,
                        // so "SalesComm" matches neither. A literal "null" was never wrapped and
                        // also matches neither.
                        if (!string.IsNullOrEmpty(searchText))
                        {
                            if (searchText.Equals("%salescomm%"))
                            {
                                areaDTO.Compensation = Convert.ToString(drArea["Compensation"]);
                                areaDTO.IsPercentage = Convert.ToBoolean(drArea["IsPercentage"]);
                            }
                            if (searchText.Equals("%artistsalescomm%"))
                            {
                                areaDTO.Compensation = Convert.ToString(drArea["Compensation"]);
                                areaDTO.IsPercentage = Convert.ToBoolean(drArea["IsPercentage"]);
                            }
                        }
                        lstAreaData.Add(areaDTO);
                    }
                }

            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            responseObj.RData = lstAreaData;
            return responseObj;
        }

        /// <summary>
        /// To get nearest areas list based on coordinates
        /// </summary>
        /// <param name="inputObj"></param>
        /// <returns>CustomResponse<string></returns>
        public CustomResponse<List<AreaDTO>> FetchNearestAreaBasedOnArtistFirm(NearestAreaInputDTO inputObj)
        {
            CustomResponse<List<AreaDTO>> responseObj = new CustomResponse<List<AreaDTO>>();
            DataSet dsAreas = new DataSet();
            List<AreaDTO> lstAreaData = new List<AreaDTO>();
            var responseData = new ResponseDTO<DataSet>();

            string storedProc = "Proc_Grid_Area_FetchNearestAreaBasedOnArtistFirm";

            try
            {
                // inputObj must be non-null; reading ArtistFirmId, Latitude or Longitude from a
                // null inputObj throws, and the throw is wrapped as GenericException.
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter
                {
                    ParameterName = "artistFirmID",
                    Value = inputObj.ArtistFirmId,
                    DbType = DbType.String
                });
                // Latitude and longitude are typed as strings on the command rather than as
                // numeric types, so the procedure receives them as text.
                sqlCommand.Parameters.Add(new SqlParameter
                {
                    ParameterName = "latitude",
                    Value = inputObj.Latitude,
                    DbType = DbType.String
                });
                sqlCommand.Parameters.Add(new SqlParameter
                {
                    ParameterName = "longitude",
                    Value = inputObj.Longitude,
                    DbType = DbType.String
                });
                responseData = commonUtilityDal.FetchData(storedProc, sqlCommand, false, false);
                dsAreas = responseData.RData;
                if (dsAreas.Tables.Count > 0)
                {
                    DataTable dtAreas = dsAreas.Tables[0];
                    for (int i = 0; i < dtAreas.Rows.Count; i++)
                    {
                        // Rows here map only AreaID, AreaName, SearchText and IsHomeLocation.
                        // AreaZipCode, Compensation and IsPercentage stay at their defaults for
                        // nearest-area results.
                        AreaDTO areaDTO = new AreaDTO();
                        DataRow drArea = dtAreas.Rows[i];
                        areaDTO.AreaId = Convert.ToString(drArea["AreaID"]);
                        areaDTO.AreaName = Convert.ToString(drArea["AreaName"]);
                        areaDTO.SearchText = Convert.ToString(drArea["SearchText"]);
                        areaDTO.IsHomeLocation = Convert.ToBoolean(drArea["IsHomeLocation"]);
                        lstAreaData.Add(areaDTO);
                    }
                }

            }
            catch (CustomApplicationException ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex) { IsApplicationError = false, IsHandled = false };
            }
            finally
            {
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }
            responseObj.RData = lstAreaData;
            return responseObj;
        }

        /// <summary>
        /// Add new Subscription
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public SubscriptionInfo<SubscriptionDetailsDTO> AddSubscription(SubscriptionDTO subscription)
        {
            SubscriptionInfo<SubscriptionDetailsDTO> subscriptionInfo = new SubscriptionInfo<SubscriptionDetailsDTO>();
            ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();
            // The command is built outside the try, and only SqlException is caught. Any other
            // failure, including IndexOutOfRangeException when RData has no tables, propagates
            // unwrapped.
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@subscriptionName", subscription.SubscriptionName);
            sqlCmd.Parameters.AddWithValue("@clientID", subscription.ClientID);
            sqlCmd.Parameters.AddWithValue("@subscriptionDescription", subscription.SubscriptionDescription);
            sqlCmd.Parameters.AddWithValue("@subscriptionPrice", subscription.SubscriptionPrice);
            sqlCmd.Parameters.AddWithValue("@modifiedBy", subscription.ModifiedBy);

            DataTable dtResponse = new DataTable();
            string storedProc = "Proc_Grid_Subscriptions_AddRecord";
            try
            {
                response = commonUtilityDal.FetchData(storedProc, sqlCmd, true, false);
                dtResponse = response.RData.Tables[0];
            }
            catch (SqlException errMsg)
            {
                // Message is set on subscriptionInfo just before the throw, but the object is not
                // returned on this path. Callers learn of the failure only from the
                // CustomApplicationException.
                subscriptionInfo.Message = errMsg.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            if (dtResponse != null && dtResponse.Rows.Count > 0)
            {
                // Each row overwrites SubscriptionData, so with several rows only the last one is
                // kept. Every column is copied as text through ToString, and DBNull becomes an
                // empty string.
                for (int i = 0; i < dtResponse.Rows.Count; i++)
                {
                    SubscriptionDetailsDTO newSubscription = new SubscriptionDetailsDTO();
                    newSubscription.SubscriptionID = dtResponse.Rows[i]["SubscriptionID"].ToString();
                    newSubscription.SubscriptionName = dtResponse.Rows[i]["SubscriptionName"].ToString();
                    newSubscription.ClientID = dtResponse.Rows[i]["ClientID"].ToString();
                    newSubscription.SubscriptionDescription = dtResponse.Rows[i]["SubscriptionDescription"].ToString();
                    newSubscription.SubscriptionPrice = dtResponse.Rows[i]["SubscriptionPrice"].ToString();
                    newSubscription.IsActive = dtResponse.Rows[i]["IsActive"].ToString();
                    newSubscription.IsDeleted = dtResponse.Rows[i]["IsDeleted"].ToString();
                    newSubscription.CreatedOn = dtResponse.Rows[i]["CreatedOn"].ToString();
                    newSubscription.CreatedBy = dtResponse.Rows[i]["CreatedBy"].ToString();
                    newSubscription.LastModifiedOn = dtResponse.Rows[i]["LastModifiedOn"].ToString();
                    newSubscription.ModifiedBy = dtResponse.Rows[i]["ModifiedBy"].ToString();
                    subscriptionInfo.SubscriptionData = newSubscription;
                }
            }
            // Message carries the RCode from FetchData on every normal return, whether or not a
            // row came back. With no rows, SubscriptionData stays unset.
            subscriptionInfo.Message = response.RCode;

            return subscriptionInfo;
        }

        /// <summary>
        /// Update Subscription
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public string UpdateSubscription(SubscriptionDTO subscription)
        {
            string returnResult = string.Empty;
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@subscriptionId", subscription.SubscriptionID);
            sqlCmd.Parameters.AddWithValue("@subscriptionName", subscription.SubscriptionName);
            sqlCmd.Parameters.AddWithValue("@clientID", subscription.ClientID);
            sqlCmd.Parameters.AddWithValue("@subscriptionDescription", subscription.SubscriptionDescription);
            sqlCmd.Parameters.AddWithValue("@subscriptionPrice", subscription.SubscriptionPrice);
            sqlCmd.Parameters.AddWithValue("@modifiedBy", subscription.ModifiedBy);
            ResponseDTO<int> response = null;
            string storedProc = "Proc_Grid_Subscriptions_UpdateRecord";
            try
            {
                // Only RCode is passed back to the caller; the Status from AddUpdateData is
                // dropped, so success must be judged from the code text. Exceptions other than
                // SqlException leave unwrapped.
                response = commonUtilityDal.AddUpdateData(storedProc, sqlCmd, true, false);
            }
            catch (SqlException errMsg)
            {
                returnResult = errMsg.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                // This finally block closes sqlCon only when it is Open and does not dispose it.
                // It runs on success and after a SqlException alike.
                if (sqlCon.State == ConnectionState.Open)
                    sqlCon.Close();
            }
            return response.RCode;

        }

        /// <summary>
        /// Change Subscription Status
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public string ChangeSubscriptionStatus(SubscriptionDTO subscription)
        {
            string returnResult = string.Empty;
            SqlCommand sqlCmd = new SqlCommand();
            ResponseDTO<int> response = null;

            string storedProc = "Proc_Grid_Subscription_ChangeStatus";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@subscriptionId", subscription.SubscriptionID);
            // OperationType is passed through unchanged; the values the change-status procedure
            // accepts are enforced there, not checked here.
            sqlCmd.Parameters.AddWithValue("@operationType", subscription.OperationType);
            sqlCmd.Parameters.AddWithValue("@modifiedBy", subscription.ModifiedBy);
            try
            {
                response = commonUtilityDal.AddUpdateData(storedProc, sqlCmd, true, false);
            }
            catch (SqlException errMsg)
            {
                returnResult = errMsg.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            finally
            {
                if (sqlCon.State == ConnectionState.Open)
                    sqlCon.Close();
            }
            // As with UpdateSubscription, the caller receives just the procedure's RCode string,
            // and Status is not returned.
            return response.RCode;
        }

        /// <summary>
        /// Reads every subscription row for one client and copies each column as text into a
        /// SubscriptionDetailsDTO. Only SqlException is wrapped, and a result without tables makes
        /// Tables[0] throw unwrapped.
        /// </summary>
        public SubscriptionDetailsDTOList FetchAllSubscriptions(string clientId)
        {
            SubscriptionDetailsDTOList subscriptionList = new SubscriptionDetailsDTOList();
            ResponseDTO<DataSet> response = new ResponseDTO<DataSet>();

            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            string storedProc = "Proc_Grid_Subscriptions_FetchAllSubscriptions";
            sqlCmd.Parameters.AddWithValue("@clientID", clientId);

            DataTable dtResponse = new DataTable();
            try
            {
                response = commonUtilityDal.FetchData(storedProc, sqlCmd, false, false);
                dtResponse = response.RData.Tables[0];
            }
            catch (SqlException errMsg)
            {
                subscriptionList.Message = errMsg.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            // Count and ListOfSubscriptions are assigned only when at least one row returns. For
            // zero rows, neither is touched here, so both keep whatever values the DTO starts
            // with.
            if (dtResponse != null && dtResponse.Rows.Count > 0)
            {
                subscriptionList.Count = dtResponse.Rows.Count;
                subscriptionList.ListOfSubscriptions = new List<SubscriptionDetailsDTO>();
                for (int i = 0; i < dtResponse.Rows.Count; i++)
                {
                    SubscriptionDetailsDTO newSubscription = new SubscriptionDetailsDTO();
                    newSubscription.SubscriptionID = dtResponse.Rows[i]["SubscriptionID"].ToString();
                    newSubscription.SubscriptionName = dtResponse.Rows[i]["SubscriptionName"].ToString();
                    newSubscription.ClientID = dtResponse.Rows[i]["ClientID"].ToString();
                    newSubscription.SubscriptionDescription = dtResponse.Rows[i]["SubscriptionDescription"].ToString();
                    newSubscription.SubscriptionPrice = dtResponse.Rows[i]["SubscriptionPrice"].ToString();
                    newSubscription.IsActive = dtResponse.Rows[i]["IsActive"].ToString();
                    newSubscription.IsDeleted = dtResponse.Rows[i]["IsDeleted"].ToString();
                    newSubscription.CreatedOn = dtResponse.Rows[i]["CreatedOn"].ToString();
                    newSubscription.CreatedBy = dtResponse.Rows[i]["CreatedBy"].ToString();
                    newSubscription.LastModifiedOn = dtResponse.Rows[i]["LastModifiedOn"].ToString();
                    newSubscription.ModifiedBy = dtResponse.Rows[i]["ModifiedBy"].ToString();
                    subscriptionList.ListOfSubscriptions.Add(newSubscription);
                }
            }
            // Message is cleared on every normal return; the error-code assignment above happens
            // only on the path that throws.
            subscriptionList.Message = "";
            return subscriptionList;
        }

        /// <summary>
        /// Fetch Agent Subscriptions
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public AgentSubscriptionPackagesList FetchAgentSubscriptions(string agentId)
        {
            // response is the list DTO handed back to the caller, while data holds the raw
            // FetchData result whose first table is mapped below.
            AgentSubscriptionPackagesList response = new AgentSubscriptionPackagesList();
            ResponseDTO<DataSet> data = new ResponseDTO<DataSet>();
            string storedProc = "Proc_Grid_Subscriptions_FetchAgentSubscriptions";
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@agentId", agentId);

            DataTable dtResponse = new DataTable();
            try
            {
                data = commonUtilityDal.FetchData(storedProc, sqlCmd, false, false);
                dtResponse = data.RData.Tables[0];
            }
            catch (SqlException errMsg)
            {
                response.Message = errMsg.ErrorCode.ToString();
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            if (dtResponse != null && dtResponse.Rows.Count > 0)
            {
                // Count and ListOfAgentSubscriptions are set only when rows exist. For example,
                // three rows give Count 3 and a list of three AgentSubscriptionPackages in row
                // order.
                response.Count = dtResponse.Rows.Count;
                response.ListOfAgentSubscriptions = new List<AgentSubscriptionPackages>();
                for (int i = 0; i < dtResponse.Rows.Count; i++)
                {
                    AgentSubscriptionPackages newSubscription = new AgentSubscriptionPackages();
                    newSubscription.AgentID = dtResponse.Rows[i]["AgentID"].ToString();
                    newSubscription.SubscriptionID = dtResponse.Rows[i]["SubscriptionID"].ToString();
                    newSubscription.PackageID = dtResponse.Rows[i]["PackageID"].ToString();
                    newSubscription.PackageName = dtResponse.Rows[i]["PackageName"].ToString();
                    newSubscription.ClientID = dtResponse.Rows[i]["ClientID"].ToString();
                    // NoOfPackages is turned into text and then parsed, so a value 3 becomes "3"
                    // and then 3. A NULL becomes "", and Convert.ToInt32("") throws
                    // FormatException, which escapes uncaught because only SqlException is handled
                    // here.
                    newSubscription.NoOfPackages = Convert.ToInt32(dtResponse.Rows[i]["NoOfPackages"].ToString());
                    newSubscription.CostOfSubscription = dtResponse.Rows[i]["CostOfSubscription"].ToString();
                    newSubscription.IsActive = dtResponse.Rows[i]["IsActive"].ToString();
                    newSubscription.IsDeleted = dtResponse.Rows[i]["IsDeleted"].ToString();
                    response.ListOfAgentSubscriptions.Add(newSubscription);
                }
            }
            response.Message = "";
            return response;
        }

        /// <summary>
        /// To add a new artist
        /// </summary>
        /// <param name="user"></param>
        /// <param name="isFirm"></param>
        /// <returns></returns>
        public UserRegistrationDTO AddArtist(UserRegistrationDTO user, bool isFirm)
        {
            UserRegistrationDTO regResponse = new UserRegistrationDTO();
            var responseData = new ResponseDTO<DataSet>();
            SqlCommand sqlCmd = new SqlCommand();
            string storedProc = "Proc_Grid_AddArtist";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // user.UserData must be non-null, since its UserID, DisplayName and TokenID are read.
            // artistType, both contact numbers, description, the cover image and bio video URLs
            // and minimumRate are sent as empty strings, so this call supplies none of those
            // profile values.
            sqlCmd.Parameters.AddWithValue("@userId", user.UserData.UserID);
            sqlCmd.Parameters.AddWithValue("@artistType", "");     
            sqlCmd.Parameters.AddWithValue("@primaryContactNumber", "");
            sqlCmd.Parameters.AddWithValue("@alternateContactNumber", "");
            sqlCmd.Parameters.AddWithValue("@description", "");
            sqlCmd.Parameters.AddWithValue("@coverImageUrl", "");
            sqlCmd.Parameters.AddWithValue("@bioVideoUrl", "");
            sqlCmd.Parameters.AddWithValue("@minimumRate", "");            
            sqlCmd.Parameters.AddWithValue("@isFirm", isFirm);
            // displayName is added only when isFirm is true; for an individual artist the
            // procedure receives no displayName argument.
            if (isFirm)
            {
                sqlCmd.Parameters.AddWithValue("@displayName", user.UserData.DisplayName);
            }
            sqlCmd.Parameters.AddWithValue("@tokenID", user.UserData.TokenID);
            DataTable dtResponse = new DataTable();
            try
            {
                responseData = commonUtilityDal.FetchData(storedProc, sqlCmd, true, true);
                dtResponse = responseData.RData.Tables[0];
            }
            catch (SqlException errMsg)
            {
                // On SqlException the outgoing HTTP response is set to status 453 with description
                // "Invalid Input", and the exception is logged before being rethrown as
                // SQLException. The cast is needed because HttpStatusCode has no named member for
                // 453. regResponse is not returned on this path.
                regResponse.Message = errMsg.Message;
                regResponse.StatusCode = false;
                responseCtx.OutgoingResponse.StatusCode = (HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";                
                LogHelper.LogException(errMsg);
                throw new CustomApplicationException("SQLException", errMsg) { IsApplicationError = true, IsHandled = false };
            }
            if (dtResponse != null && dtResponse.Rows.Count > 0)
            {
                // UserData is created once before the loop, while RegisteredUserData is recreated
                // for each row. With several rows, the last row's ArtistId, ArtistFirmID and
                // UserType are the ones kept.
                regResponse.UserData = new Brarolio.Service_DTO.UserDTO();
                for (int i = 0; i < dtResponse.Rows.Count; i++)
                {
                    regResponse.RegisteredUserData = new RegisterUser();
                    regResponse.RegisteredUserData.Id = dtResponse.Rows[i]["ArtistId"].ToString();
                    regResponse.RegisteredUserData.FirmID = dtResponse.Rows[i]["ArtistFirmID"].ToString();
                    regResponse.UserData.UserType = dtResponse.Rows[i]["UserType"].ToString();
                }
                // A first table with rows sets 200 OK, and an empty or missing table sets 204
                // NoContent. Either way, StatusDescription carries the RCode text from FetchData.
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.OK;
                responseCtx.OutgoingResponse.StatusDescription = responseData.RCode;
            }
            else    
            {
                responseCtx.OutgoingResponse.StatusCode = HttpStatusCode.NoContent;
                responseCtx.OutgoingResponse.StatusDescription = responseData.RCode;
            }
            regResponse.Message = responseData.RCode;
            // Convert.ToBoolean maps a numeric Status of 0 to false and any other number to true.
            // So Status 0 yields StatusCode false, and Status 1 yields true.
            regResponse.StatusCode = Convert.ToBoolean(responseData.Status);
                      
            return regResponse;

        }      

    }
}
