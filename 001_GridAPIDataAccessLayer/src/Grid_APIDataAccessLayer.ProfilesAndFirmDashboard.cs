/*
 * Loads agent, artist, firm and dashboard data and changes customer status through stored
 * procedures. Each public method builds a stored-procedure SqlCommand, hands it to
 * commonUtilityDal.FetchData or AddUpdateData, and maps the returned DataSet onto DTOs by table
 * position and column name. The private static helpers ReadAgent, ReadAgentProfile,
 * ArtistProductFromRow and FillDashboard do that row-to-DTO mapping, so the order of result sets
 * each procedure returns is part of the contract. Several methods close the shared sqlCon field in
 * a finally block, and some set a 453 "Invalid Input" status on the shared responseCtx before
 * rethrowing a SqlException wrapped in CustomApplicationException.
 */
#region References

using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel.Web;

#endregion References

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Runs Proc_Grid_Agents_FetchAgentByID for one user, lets ReadAgent fill a fresh
        /// CustomerDTO from the result sets, and copies FetchData's Status and RCode onto the
        /// response. Any exception in the body, SQL or mapping, is rethrown as a "GenericException"
        /// CustomApplicationException with IsApplicationError false, and the shared connection is
        /// closed and disposed either way.
        /// </summary>
        public CustomResponse<CustomerDTO> FetchAgentByID(string userID)
        {
            CustomResponse<CustomerDTO> customRespone = new CustomResponse<CustomerDTO>();
            CustomerDTO agentDetail = new CustomerDTO();
            DataSet XmlResult = new DataSet();

            // This placeholder is replaced by FetchData's result. Its RData is the DataSet that
            // ReadAgent indexes by position.
            ResponseDTO<DataSet> data = new ResponseDTO<DataSet>();
            string procedureName = "Proc_Grid_Agents_FetchAgentByID";

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                // The parameter name carries no @ prefix and is typed as DbType.String, unlike the
                // AddWithValue calls in the methods further down.
                command.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userID, DbType = DbType.String });
                data = commonUtilityDal.FetchData(procedureName, command, true, true);

                XmlResult = data.RData;
                // agentDetail is filled in place before it is attached to the response. If RData
                // is null or holds no tables, ReadAgent throws, and the catch below turns that
                // into a GenericException.
                ReadAgent(agentDetail, XmlResult);
                customRespone.RData = agentDetail;
                customRespone.Status = data.Status;
                customRespone.RCode = data.RCode;
                if (customRespone.Status == 0 && agentDetail.Area != null && agentDetail.Area.Count > 0)
                {
                    agentDetail.Area = agentDetail.Area;
                    customRespone.RData = agentDetail;
                }
            }
            catch (Exception ex)
            {
                // Every exception type lands here, SqlException included. This differs from the
                // other methods in this class, which wrap only SqlException, as "SQLException"
                // with IsApplicationError true.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                }; ;
            }
            finally
            {
                // The state test below holds exactly when the connection is not Closed, because
                // Open and Broken are themselves not Closed. A connection that is open or broken
                // is therefore closed and disposed on both the success and the exception path.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return customRespone;
        }

        /// <summary>
        /// Fills an agent from the result sets of FetchAgentByID, in their order: profile,
        /// addresses, brokerage and credits, brokerage offices, areas.
        /// </summary>
        private static void ReadAgent(CustomerDTO agentDetail, DataSet XmlResult)
        {
            // Every row of the first set is written into the same agent. With two rows, the second
            // row's name, e-mail and phone values are the ones that remain.
            for (int i = 0; i < XmlResult.Tables[0].Rows.Count; i++)
            {
                ReadAgentProfile(agentDetail, XmlResult.Tables[0].Rows[i]);
            }
            // Each later result set is read only when the DataSet has that many tables. Once a
            // second set exists, Address and MailAddress are created even when it has no rows, so
            // callers see empty DTOs rather than null.
            if (XmlResult.Tables.Count > 1)
            {
                agentDetail.Address = new AddressDTO();
                agentDetail.MailAddress = new MailAddressDTO();
                // Row 0 decides how row 1 is read. When row 0's MailingAddressID is DBNull or
                // empty, which Convert.ToString turns into "", this flag becomes true and row 1 is
                // treated as the business address.
                bool isMailingAddress = false;
                for (int i = 0; i < XmlResult.Tables[1].Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        DataRow rows = XmlResult.Tables[1].Rows[i];
                        // Convert.ToInt32 on a DBNull AddressID throws InvalidCastException, so
                        // every address row must carry an ID. A missing column throws
                        // ArgumentException.
                        agentDetail.Address.AddressID = Convert.ToInt32(rows["AddressID"]);
                        agentDetail.Address.AddressLine1 = Convert.ToString(rows["AddressLine1"]);
                        agentDetail.Address.AddressLine2 = Convert.ToString(rows["AddressLine2"]);
                        agentDetail.Address.City = Convert.ToString(rows["City"]);
                        agentDetail.Address.State = Convert.ToString(rows["State"]);
                        agentDetail.Address.Country = Convert.ToString(rows["Country"]);
                        agentDetail.Address.PostalCode = Convert.ToString(rows["PostalCode"]);
                        agentDetail.Address.Latitude = Convert.ToString(rows["Latitude"]);
                        agentDetail.Address.Longitude = Convert.ToString(rows["Longitude"]);
                        agentDetail.Address.SearchText = Convert.ToString(rows["searchText"]);
                        if (String.IsNullOrEmpty(Convert.ToString(rows["MailingAddressID"])))
                        {
                            isMailingAddress = true;
                        }
                    }
                    else if (i == 1)
                    {
                        if (!isMailingAddress)
                        {
                            DataRow rows = XmlResult.Tables[1].Rows[i];
                            agentDetail.MailAddress.AddressID = Convert.ToInt32(rows["AddressID"]);
                            agentDetail.MailAddress.AddressLine1 = Convert.ToString(rows["AddressLine1"]);
                            agentDetail.MailAddress.AddressLine2 = Convert.ToString(rows["AddressLine2"]);
                            agentDetail.MailAddress.City = Convert.ToString(rows["City"]);
                            agentDetail.MailAddress.State = Convert.ToString(rows["State"]);
                            agentDetail.MailAddress.Country = Convert.ToString(rows["Country"]);
                            agentDetail.MailAddress.PostalCode = Convert.ToString(rows["PostalCode"]);
                            agentDetail.MailAddress.Latitude = Convert.ToString(rows["Latitude"]);
                            agentDetail.MailAddress.Longitude = Convert.ToString(rows["Longitude"]);
                            agentDetail.MailAddress.SearchText = Convert.ToString(rows["searchText"]);
                        }
                        else
                        {
                            // The business address takes only the ID and postal fields. Latitude,
                            // Longitude and SearchText are left unset here and in the row-2 branch
                            // below.
                            agentDetail.BusinessAddress = new AddressDTO();
                            DataRow rows = XmlResult.Tables[1].Rows[i];
                            agentDetail.BusinessAddress.AddressID = Convert.ToInt32(rows["AddressID"]);
                            agentDetail.BusinessAddress.AddressLine1 = Convert.ToString(rows["AddressLine1"]);
                            agentDetail.BusinessAddress.AddressLine2 = Convert.ToString(rows["AddressLine2"]);
                            agentDetail.BusinessAddress.City = Convert.ToString(rows["City"]);
                            agentDetail.BusinessAddress.State = Convert.ToString(rows["State"]);
                            agentDetail.BusinessAddress.Country = Convert.ToString(rows["Country"]);
                            agentDetail.BusinessAddress.PostalCode = Convert.ToString(rows["PostalCode"]);
                        }
                    }
                    else if (i == 2)
                    {
                        agentDetail.BusinessAddress = new AddressDTO();
                        DataRow rows = XmlResult.Tables[1].Rows[i];
                        agentDetail.BusinessAddress.AddressID = Convert.ToInt32(rows["AddressID"]);
                        agentDetail.BusinessAddress.AddressLine1 = Convert.ToString(rows["AddressLine1"]);
                        agentDetail.BusinessAddress.AddressLine2 = Convert.ToString(rows["AddressLine2"]);
                        agentDetail.BusinessAddress.City = Convert.ToString(rows["City"]);
                        agentDetail.BusinessAddress.State = Convert.ToString(rows["State"]);
                        agentDetail.BusinessAddress.Country = Convert.ToString(rows["Country"]);
                        agentDetail.BusinessAddress.PostalCode = Convert.ToString(rows["PostalCode"]);
                    }
                }
            }
            // The brokerage and office objects are created here. The office-list block below
            // relies on this, because a DataSet with more than three tables also has more than
            // two, so Brokerage is never null there.
            if (XmlResult.Tables.Count > 2)
            {
                agentDetail.Brokerage = new BrokerageDTO();
                agentDetail.BrokerageOffice = new BrokerageOffice();
                // Each row overwrites the same agent fields, so with several rows the last row's
                // values remain.
                for (int i = 0; i < XmlResult.Tables[2].Rows.Count; i++)
                {
                    DataRow rows = XmlResult.Tables[2].Rows[i];
                    // The DataRow indexer returns DBNull.Value rather than null for an empty
                    // column, so the column value is always the one passed on. Convert.ToString
                    // then turns DBNull into "", which gives an empty string for a missing amount.
                    agentDetail.VolumeBuyAvailableAmount = Convert.ToString(rows["VolumeBuyAmount"] != null ? rows["VolumeBuyAmount"] : "");
                    agentDetail.VolumeBuyAvailableAmount20 = Convert.ToString(rows["VolumeBuyAmount20"] != null ? rows["VolumeBuyAmount20"] : "");
                    agentDetail.VolumeBuyAvailableAmount15 = Convert.ToString(rows["VolumeBuyAmount15"] != null ? rows["VolumeBuyAmount15"] : "");
                    agentDetail.VolumeBuyAvailableAmount10 = Convert.ToString(rows["VolumeBuyAmount10"] != null ? rows["VolumeBuyAmount10"] : "");

                    agentDetail.SharedVolumeBuyAvailableAmount20 = Convert.ToString(rows["SharedVolumeBuyAmount20"] != null ? rows["SharedVolumeBuyAmount20"] : "");
                    agentDetail.SharedVolumeBuyAvailableAmount15 = Convert.ToString(rows["SharedVolumeBuyAmount15"] != null ? rows["SharedVolumeBuyAmount15"] : "");
                    agentDetail.SharedVolumeBuyAvailableAmount10 = Convert.ToString(rows["SharedVolumeBuyAmount10"] != null ? rows["SharedVolumeBuyAmount10"] : "");

                    agentDetail.NewYearVolumeBuyAvailableAmount20 = Convert.ToString(rows["NewYearVolumeBuyAmount20"] != null ? rows["NewYearVolumeBuyAmount20"] : "");
                    agentDetail.NewYearVolumeBuyAvailableAmount15 = Convert.ToString(rows["NewYearVolumeBuyAmount15"] != null ? rows["NewYearVolumeBuyAmount15"] : "");
                    agentDetail.NewYearVolumeBuyAvailableAmount10 = Convert.ToString(rows["NewYearVolumeBuyAmount10"] != null ? rows["NewYearVolumeBuyAmount10"] : "");
                    agentDetail.NewYearSharedVolumeBuyAvailableAmount20 = Convert.ToString(rows["NewYearSharedVolumeBuyAmount20"] != null ? rows["NewYearSharedVolumeBuyAmount20"] : "");
                    agentDetail.NewYearSharedVolumeBuyAvailableAmount15 = Convert.ToString(rows["NewYearSharedVolumeBuyAmount15"] != null ? rows["NewYearSharedVolumeBuyAmount15"] : "");
                    agentDetail.NewYearSharedVolumeBuyAvailableAmount10 = Convert.ToString(rows["NewYearSharedVolumeBuyAmount10"] != null ? rows["NewYearSharedVolumeBuyAmount10"] : "");
                    agentDetail.BrandAmbassadorId = Convert.ToString(rows["BrandAmbassadorId"]);
                    agentDetail.AmbassadorAvailableAmount = Convert.ToString(rows["AmbassadorCreditAmount"] != null ? rows["AmbassadorCreditAmount"] : "");
                    agentDetail.IsZillowPremierAgent = Convert.ToBoolean(rows["IsZillowPremierAgent"]);
                    // Formatted with two decimals in the current culture, for example 12.5 becomes
                    // "12.50". A DBNull here, or in the boolean columns around it, throws
                    // InvalidCastException.
                    agentDetail.PreferreBrokerBalance = string.Format("{0:0.00}", Convert.ToDouble(rows["PreferreBrokerBalance"]));
                    agentDetail.PayableAuthorized = Convert.ToBoolean(rows["PayableAuthorized"]);
                    agentDetail.HasBrokerCredit = Convert.ToBoolean(rows["HasBrokerCredit"]);

                    agentDetail.Brokerage.BrokerageFirmId = Convert.ToString(rows["BrokerageFirmId"]);
                    agentDetail.Brokerage.BrokerageFirmName = Convert.ToString(rows["BrokerageFirmName"]);
                    agentDetail.Brokerage.BrokerageWebsite = Convert.ToString(rows["BrokerageWebsite"]);
                    agentDetail.Brokerage.BrokerageEmailId = Convert.ToString(rows["BrokerageEmailId"]);
                    agentDetail.Brokerage.BrokerageContactNumber = Convert.ToString(rows["BrokerageContactNumber"]);
                    agentDetail.Brokerage.AgentBrokerageLogo = Convert.ToString(rows["BrokerageLogo"]);

                    agentDetail.BrokerageOffice.OfficeID = Convert.ToString(rows["OfficeID"]);
                    agentDetail.BrokerageOffice.OfficeName = Convert.ToString(rows["OfficeName"]);
                    agentDetail.BrokerageOffice.OfficeNumber = Convert.ToString(rows["OfficeNumber"]);
                    agentDetail.UserWebsite = Convert.ToString(rows["UserWebsite"]);
                    agentDetail.UserTitle = Convert.ToString(rows["UserTitle"]);
                    agentDetail.EditPreference = Convert.ToString(rows["EditPreference"]);
                }
            }
            if (XmlResult.Tables.Count > 3)
            {
                // Replaces the office list with one entry per row of the fourth set, in row order.
                // The single BrokerageOffice set from the third set is kept separately.
                agentDetail.Brokerage.BrokerageOffices = new System.Collections.Generic.List<BrokerageOffice>();
                for (int i = 0; i < XmlResult.Tables[3].Rows.Count; i++)
                {
                    BrokerageOffice brokerageOffice = new BrokerageOffice();
                    DataRow rows = XmlResult.Tables[3].Rows[i];
                    brokerageOffice.OfficeID = Convert.ToString(rows["OfficeID"]);
                    brokerageOffice.OfficeName = Convert.ToString(rows["OfficeName"]);
                    brokerageOffice.OfficeNumber = Convert.ToString(rows["OfficeNumber"]);
                    agentDetail.Brokerage.BrokerageOffices.Add(brokerageOffice);
                }
            }

            // Areas come from the fifth set. The list exists but is empty when that set has no
            // rows, which is the case FetchAgentByID tests with Area.Count.
            if (XmlResult.Tables.Count > 4)
            {
                agentDetail.Area = new System.Collections.Generic.List<AreaDTO>();
                for (int i = 0; i < XmlResult.Tables[4].Rows.Count; i++)
                {
                    AreaDTO area = new AreaDTO();
                    DataRow rows = XmlResult.Tables[4].Rows[i];
                    area.AreaId = Convert.ToString(rows["AreaId"]);
                    // Convert.ToBoolean accepts a bit column directly. A DBNull here throws
                    // InvalidCastException.
                    area.IsHomeLocation = Convert.ToBoolean(rows["IsHomeLocation"]);
                    agentDetail.Area.Add(area);
                }
            }
        }

        // The profile fields of an agent row.
        private static void ReadAgentProfile(CustomerDTO agentDetail, DataRow rows)
        {
            // Each column must exist in the row or the indexer throws ArgumentException. DBNull
            // values become empty strings.
            agentDetail.FirstName = Convert.ToString(rows["FirstName"]);
            agentDetail.LastName = Convert.ToString(rows["LastName"]);
            agentDetail.DisplayName = Convert.ToString(rows["DisplayName"]);
            agentDetail.EmailID = Convert.ToString(rows["EmailID"]);
            agentDetail.UserType = Convert.ToString(rows["UserTypeCode"]);
            agentDetail.AlternateEmailAddress = Convert.ToString(rows["AlternateEmailAddress"]);
            agentDetail.PhoneNumber = Convert.ToString(rows["PhoneNumber"]);
            agentDetail.AlternatePhoneNumber = Convert.ToString(rows["AlternatePhoneNumber"]);
            agentDetail.UserPhoto = Convert.ToString(rows["UserPhoto"]);
        }

        /// <summary>
        /// Runs Proc_Grid_FetchProductsAndAreasBasedOnArtist and returns the DTO itself, with no
        /// status or code. Products come from the first result set and areas from the second, and
        /// both sets are indexed without a count check. A DataSet with fewer than two tables
        /// therefore throws, and the catch wraps that as a GenericException.
        /// </summary>
        public ArtistDTO FetchProductsAndAreasBasedOnArtist(string artistID)
        {
            ArtistDTO artistDetail = new ArtistDTO();

            DataSet XmlResult = new DataSet();

            ResponseDTO<DataSet> data = new ResponseDTO<DataSet>();
            string procedureName = "Proc_Grid_FetchProductsAndAreasBasedOnArtist";

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter { ParameterName = "artistID", Value = artistID, DbType = DbType.String });
                data = commonUtilityDal.FetchData(procedureName, command, true, true);

                XmlResult = data.RData;
                // Both lists are created before any row is read, so an artist with no products or
                // areas gets empty lists, not null. ArtistId simply echoes the input.
                artistDetail.Product = new System.Collections.Generic.List<ProductDTO>();
                artistDetail.Area = new System.Collections.Generic.List<AreaDTO>();
                artistDetail.ArtistId = artistID;
                for (int i = 0; i < XmlResult.Tables[0].Rows.Count; i++)
                {
                    // Each product row goes through the shared generic mapper, instantiated here
                    // with the base ProductDTO type.
                    artistDetail.Product.Add(ArtistProductFromRow<ProductDTO>(XmlResult.Tables[0].Rows[i]));
                }
                for (int i = 0; i < XmlResult.Tables[1].Rows.Count; i++)
                {
                    AreaDTO area = new AreaDTO();
                    DataRow rows = XmlResult.Tables[1].Rows[i];
                    area.AreaId = Convert.ToString(rows["AreaId"]);
                    area.IsHomeLocation = Convert.ToBoolean(rows["IsHomeLocation"]);
                    artistDetail.Area.Add(area);
                }
            }
            catch (Exception ex)
            {
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                }; ;
            }
            finally
            {
                if (sqlCon != null)
                {
                    // Same close-and-dispose rule as in FetchAgentByID: it runs whenever the
                    // shared connection is not Closed.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return artistDetail;
        }

        // A product row of the artist's products (FetchProductsAndAreasBasedOnArtist, FetchArtistProducts).
        private static T ArtistProductFromRow<T>(DataRow rows) where T : ProductDTO, new()
        {
            // The new() constraint lets callers ask for a type derived from ProductDTO. Only the
            // five base fields are filled, and any extra members of T keep their defaults.
            T product = new T();
            product.ProductID = Convert.ToString(rows["ProductID"]);
            product.ProductName = Convert.ToString(rows["ProductName"]);
            product.Experience = Convert.ToString(rows["Experience"]);
            product.ProductDescription = Convert.ToString(rows["ProductDescription"]);
            product.ProductTypeID = Convert.ToString(rows["ProductTypeId"]);
            return product;
        }

        /// <summary>
        /// Runs Proc_Grid_FetchDashBoard for one user and builds the dashboard through
        /// FillDashboard. A SqlException sets HTTP status 453 "Invalid Input" on the outgoing
        /// response, is logged, and is rethrown as "SQLException". Other exceptions, including
        /// those raised while mapping, propagate unwrapped.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<FirmDashboard> FirmDashBoard(string userId)
        {
            WorkOrderResponse<FirmDashboard> erre = new WorkOrderResponse<FirmDashboard>();

            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };

            // AddWithValue infers the SQL type from the .NET string value, and the name uses the @
            // prefix.
            command.Parameters.AddWithValue("@userId", userId);

            DataSet result = new DataSet();
            try
            {
                result = commonUtilityDal.FetchData("Proc_Grid_FetchDashBoard", command).RData;
            }
            catch (SqlException sqlex)
            {
                responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }
            // When FetchData returns no DataSet or an empty one, Data stays null rather than
            // holding an empty dashboard.
            if (result != null && result.Tables.Count > 0)
            {
                FirmDashboard dashbaordData = new FirmDashboard();
                FillDashboard(dashbaordData, result);
                erre.Data = dashbaordData;
            }

            return erre;
        }

        /// <summary>
        /// Fills the dashboard totals and map points from the dashboard procedure's result sets
        /// (FirmDashBoard, ArtistDashBoard).
        /// </summary>
        private static void FillDashboard(FirmDashboard dashbaordData, DataSet result)
        {
            // Each total is the first column of the first row of its set, converted with ToString.
            // A DBNull cell gives "", and a set with no rows leaves that total unset.
            DataTable dt = result.Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                dashbaordData.TotalUsers = dt.Rows[0][0].ToString();
            }
            // Once a second set exists, only the third set is range-checked. Sets 3 to 8 are
            // indexed directly, so the procedure is expected to return all nine; fewer raise
            // IndexOutOfRangeException out of FirmDashBoard.
            if (result.Tables.Count > 1)
            {
                DataTable dt1 = result.Tables[1];
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    dashbaordData.TotalCustomers = dt1.Rows[0][0].ToString();
                }
                if (result.Tables.Count > 2)
                {
                    DataTable dt2 = result.Tables[2];
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        dashbaordData.TotalShoots = dt2.Rows[0][0].ToString();
                    }
                }
                DataTable dt3 = result.Tables[3];
                if (dt3 != null && dt3.Rows.Count > 0)
                {
                    // Set 3 supplies the shoot map points. The list is assigned only when the set
                    // has rows, so an empty set leaves lstOfShoots unchanged.
                    System.Collections.Generic.List<locationDTO> lstloc = new System.Collections.Generic.List<locationDTO>();
                    foreach (DataRow item in dt3.Rows)
                    {
                        locationDTO locationobj = new locationDTO();
                        // The per-row catch drops any row whose Latitude or Longitude is DBNull or
                        // not numeric, while the other points are kept. For example, rows (10.5,
                        // 20.1), (null, 3), (1, 2) yield two points.
                        try
                        {
                            locationobj.Latitude = Convert.ToDouble(item["Latitude"]);
                            locationobj.Longitude = Convert.ToDouble(item["Longitude"]);
                            lstloc.Add(locationobj);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    dashbaordData.lstOfShoots = lstloc;
                }

                // Set 4 holds the artist-mapping points and follows the same skip-bad-rows rule as
                // the shoot points.
                DataTable dt4 = result.Tables[4];
                if (dt4 != null && dt4.Rows.Count > 0)
                {
                    System.Collections.Generic.List<locationDTO> lstloc = new System.Collections.Generic.List<locationDTO>();
                    foreach (DataRow item in dt4.Rows)
                    {
                        locationDTO locationobj = new locationDTO();
                        try
                        {
                            locationobj.Latitude = Convert.ToDouble(item["Latitude"]);
                            locationobj.Longitude = Convert.ToDouble(item["Longitude"]);
                            lstloc.Add(locationobj);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    dashbaordData.lstOfArtistMapping = lstloc;
                }
                // Sets 5 to 8 hold the product, region, package and brokerage totals, each read
                // from cell [0][0].
                DataTable dt5 = result.Tables[5];
                if (dt5 != null && dt5.Rows.Count > 0)
                {
                    dashbaordData.TotalProducts = dt5.Rows[0][0].ToString();

                }
                DataTable dt6 = result.Tables[6];
                if (dt6 != null && dt6.Rows.Count > 0)
                {
                    dashbaordData.TotalRegions = dt6.Rows[0][0].ToString();

                }

                DataTable dt7 = result.Tables[7];
                if (dt7 != null && dt7.Rows.Count > 0)
                {
                    dashbaordData.TotalPackages = dt7.Rows[0][0].ToString();

                }
                DataTable dt8 = result.Tables[8];
                if (dt8 != null && dt8.Rows.Count > 0)
                {
                    dashbaordData.TotalBrokerages = dt8.Rows[0][0].ToString();

                }
            }
        }

        /// <summary>
        /// Runs Proc_Grid_SearchBrokerageFirm with the search text and firm ID and returns the
        /// matches sorted by firm name. SQL errors set status 453, are logged and are rethrown.
        /// With no rows, Data stays null.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<System.Collections.Generic.List<BrokerageDTO>> SearchBrokerageFirm(string searchText, string firmId)
        {
            WorkOrderResponse<System.Collections.Generic.List<BrokerageDTO>> response = new WorkOrderResponse<System.Collections.Generic.List<BrokerageDTO>>();
            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };

            command.Parameters.AddWithValue("@searchTag", searchText);
            command.Parameters.AddWithValue("@firmId", firmId);

            DataTable dt = new DataTable();

            try
            {
                // Only the first result set is used. If RData is null, the resulting
                // NullReferenceException is not a SqlException and passes through this catch
                // unwrapped.
                DataSet result = commonUtilityDal.FetchData("Proc_Grid_SearchBrokerageFirm", command).RData;
                if (result.Tables.Count > 0)
                {
                    dt = result.Tables[0];
                }
            }
            catch (SqlException sqlex)
            {
                responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                System.Collections.Generic.List<BrokerageDTO> lstBroakerage = new System.Collections.Generic.List<BrokerageDTO>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BrokerageDTO desc = new BrokerageDTO();
                    // These columns are converted with ToString, so DBNull becomes "". A missing
                    // column throws ArgumentException.
                    desc.BrokerageFirmId = dt.Rows[i]["BrokerageFirmId"].ToString();
                    desc.BrokerageFirmName = dt.Rows[i]["BrokerageFirmName"].ToString();
                    desc.BrokerageWebsite = dt.Rows[i]["BrokerageWebsite"].ToString();
                    desc.BrokerageEmailId = dt.Rows[i]["BrokerageEmailId"].ToString();
                    desc.BrokerageContactNumber = dt.Rows[i]["BrokerageContactNumber"].ToString();
                    desc.AgentBrokerageLogo = dt.Rows[i]["BrokerageLogo"].ToString();
                    lstBroakerage.Add(desc);
                }
                // OrderBy is stable and uses the default string comparer, so names "Beta",
                // "Alpha", "" come out as "", "Alpha", "Beta", and ties keep procedure order.
                response.Data = lstBroakerage.OrderBy(x=> x.BrokerageFirmName).ToList();
            }
            return response;
        }

        /// <summary>
        /// Runs Proc_Grid_FetchFirmDetailsByArtistId and maps the first result set onto one
        /// FirmDTO. A SqlException is logged and rethrown as "SQLException" without setting any
        /// HTTP status on responseCtx.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<FirmDTO> FetchArtistFirmDetails(string userId)
        {
            WorkOrderResponse<FirmDTO> erre = new WorkOrderResponse<FirmDTO>();


            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };

            command.Parameters.AddWithValue("@userId", userId);

            DataTable dt = new DataTable();

            try
            {
                DataSet result = commonUtilityDal.FetchData("Proc_Grid_FetchFirmDetailsByArtistId", command).RData;
                if (result.Tables.Count > 0)
                {
                    dt = result.Tables[0];
                }
            }
            catch (SqlException sqlex)
            {
                erre.Message = sqlex.Message;

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Each row replaces Data, so when the procedure returns several rows the last one
                // is what the caller gets.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FirmDTO desc = new FirmDTO();
                    desc.ArtistFirmId = dt.Rows[i]["ArtistFirmID"].ToString();
                    desc.ArtistFirmName = dt.Rows[i]["ArtistFirmName"].ToString();
                    desc.Description = dt.Rows[i]["Description"].ToString();
                    // Convert.ToBoolean on a DBNull HasEditor or HasQC throws
                    // InvalidCastException. This mapping sits outside the try, so that exception
                    // reaches the caller unwrapped.
                    desc.HasEditor = Convert.ToBoolean(dt.Rows[i]["HasEditor"]);
                    desc.HasQC = Convert.ToBoolean(dt.Rows[i]["HasQC"]);
                    desc.LicenseId = dt.Rows[i]["LicenseId"].ToString();
                    desc.LicenseName = dt.Rows[i]["LicenseName"].ToString();
                    desc.LicenseDescription = dt.Rows[i]["LicenseDescription"].ToString();
                    desc.ArtistId = dt.Rows[i]["ArtistId"].ToString();
                    erre.Data = desc;
                }
            }
            return erre;
        }

        /// <summary>
        /// Calls Proc_Grid_ChangeCustomerStatus through AddUpdateData and reports the procedure's
        /// result code, as a string, in Message. Data is never set.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<string> ChangeCustomerStatus(string userId, string optype, string agentId, string tokenId, string artistFirmID, string brokerageId)
        {
            var response = new WorkOrderResponse<string>();
            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };
            command.Parameters.AddWithValue("@userId", userId);
            command.Parameters.AddWithValue("@operationType", optype);
            command.Parameters.AddWithValue("@agentId", agentId);
            command.Parameters.AddWithValue("@tokenId", tokenId);
            // The firm and brokerage IDs are sent only when non-empty. When they are left out, the
            // procedure's own parameter defaults apply.
            if (!string.IsNullOrEmpty(artistFirmID))
            {
                command.Parameters.AddWithValue("@artistFirmID", artistFirmID);
            }
            if (!string.IsNullOrEmpty(brokerageId))
            {
                command.Parameters.AddWithValue("@brokerageId", brokerageId);
            }
            ResponseDTO<int> Result = new ResponseDTO<int>();
            try
            {
                Result = commonUtilityDal.AddUpdateData("Proc_Grid_ChangeCustomerStatus", command, true);
            }
            catch (SqlException sqlex)
            {
                // Uses the exception's ErrorCode, an HRESULT number, rather than its text.
                response.Message = sqlex.ErrorCode.ToString();

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }
            finally
            {
                // Here the shared connection is closed only when Open, and it is not disposed,
                // unlike the fetch methods.
                if (sqlCon.State == ConnectionState.Open)
                {
                    sqlCon.Close();
                }
            }

            // Result.RCode is the code returned by AddUpdateData. For example, an RCode of 1 gives
            // Message "1".
            response.Message = Convert.ToString(Result.RCode);
            return response;
        }

        /// <summary>
        /// Marks one area as the artist's home location through Proc_Grid_Artist_MarkHomeLocation.
        /// Only the user and area IDs are sent to the procedure.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<string> SetArtistHomeLocation(string userId, string areaId, string tokenID)
        {
            var response = new WorkOrderResponse<string>();
            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };
            command.Parameters.AddWithValue("@userId", userId);
            command.Parameters.AddWithValue("@areaId", areaId);

            DataTable dt = new DataTable();
            try
            {
                ResponseDTO<DataSet> Result = commonUtilityDal.FetchData("Proc_Grid_Artist_MarkHomeLocation", command, true, true);

                // Both outcome values are returned as strings. For example, Status 0 and RCode 200
                // give Data "0" and Message "200".
                response.Message = Convert.ToString(Result.RCode);
                response.Data = Convert.ToString(Result.Status);
            }
            catch (SqlException sqlex)
            {
                // SQL failures get the same 453 "Invalid Input" status treatment as in
                // FirmDashBoard before the exception is rethrown.
                responseCtx.OutgoingResponse.StatusCode = (System.Net.HttpStatusCode)453;
                responseCtx.OutgoingResponse.StatusDescription = "Invalid Input";

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }


            return response;

        }

        /// <summary>
        /// Runs Proc_Grid_Artist_FetchArtistHomeLocation for an artist, search type and schedule
        /// date, and maps the first result set onto one ArtistArea. The schedule date is passed
        /// through as the caller's string.
        /// </summary>
        public Grid_API.DTO.WorkOrderResponse<ArtistArea> FetchArtistPrimaryLocation(string artistId, string searchType,string Scheduledate)
        {
            var response = new WorkOrderResponse<ArtistArea>();
            var command = new SqlCommand()
            {
                CommandType = CommandType.StoredProcedure
            };
            command.Parameters.AddWithValue("@artistId", artistId);
            command.Parameters.AddWithValue("@searchType", searchType);
            command.Parameters.AddWithValue("@scheduledate", Scheduledate);
            DataTable dt = new DataTable();
            ResponseDTO<DataSet> data = new ResponseDTO<DataSet>();
            try
            {
                data = commonUtilityDal.FetchData("Proc_Grid_Artist_FetchArtistHomeLocation", command,true);
                DataSet result = data.RData;
                if (result.Tables.Count > 0)
                {
                    dt = result.Tables[0];
                }
            }
            catch (SqlException sqlex)
            {
                response.Message = sqlex.Message;

                LogHelper.LogException(sqlex);
                throw new CustomApplicationException("SQLException", sqlex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };
            }
          
            // Mapping runs in its own try, so a missing column or an unconvertible value is logged
            // and rethrown as "SQLException" even though no SQL error occurred.
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each row replaces Data, so with several rows the last one is returned.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ArtistArea aArea = new ArtistArea();

                        // Goes through ToString first, so a DBNull becomes "" and Convert.ToInt32
                        // throws FormatException rather than InvalidCastException.
                        aArea.ArtistRegionID = Convert.ToInt32(dt.Rows[i]["ArtistRegionID"].ToString());
                        aArea.ArtistId = dt.Rows[i]["ArtistID"].ToString();
                        aArea.ZipCode = dt.Rows[i]["ZipCode"].ToString();
                        aArea.LocationDetail = dt.Rows[i]["LocationDetail"].ToString();
                        aArea.RegionID = dt.Rows[i]["RegionID"].ToString();
                        aArea.GeoCode = dt.Rows[i]["GeoCode"].ToString();
                        aArea.Latitude = Convert.ToDouble(dt.Rows[i]["Latitude"]);
                        aArea.Longitude = Convert.ToDouble(dt.Rows[i]["Longitude"]);
                        aArea.City = dt.Rows[i]["City"].ToString();
                        aArea.State = dt.Rows[i]["State"].ToString();
                        aArea.Country = dt.Rows[i]["Country"].ToString();
                        aArea.SearchText = dt.Rows[i]["SearchText"].ToString();
                        // Parses the string form of the value, so "True" and "False" work, while
                        // an empty string from DBNull throws FormatException.
                        aArea.IsHomeLocation = Convert.ToBoolean(dt.Rows[i]["IsHomeLocation"].ToString());
                        response.Data = aArea;
                    }
                }

                // RCode is copied even when no rows came back. In that case the caller gets a code
                // with Data still null.
                response.Message = Convert.ToString(data.RCode);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                throw new CustomApplicationException("SQLException", ex)
                {
                    IsApplicationError = true,
                    IsHandled = false
                };

            }

            return response;

        }


    }

}
