using System;
using System.Data.SqlClient;
using System.Linq;
using Brarolio.Service_DataAccessLayer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Grid_API.Tests
{
    // One test per job J01-J15: each drives one operation over HTTP with no SQL Server behind it.
    [Collection("Service")]
    public class JobTestsJ01toJ15
    {
        const string Unauthorized = "'Unauthorized request: the token is not valid.'";
        const string Guid1 = "6f1c2a9e-3b7d-4c1a-9e2f-0a1b2c3d4e5f";
        readonly ServiceFixture svc;
        public JobTestsJ01toJ15(ServiceFixture s) { svc = s; }

        // First line of the SqlException the configured GridConnection raises here (later lines repeat it
        // a varying number of times while the connection pool blocks), written <SqlException> in expected replies.
        static readonly Lazy<string> SqlError = new Lazy<string>(() =>
        {
            try { new CommonDataAccessLayer().FetchData("Proc_Grid_FetchArea", new SqlCommand()); return null; }
            catch (SqlException ex) { return ex.Message.Split('\n')[0]; }
        });

        // Bodies are written with single quotes for brevity.
        HttpReply Post(string operation, string json) { return svc.Post(operation, json.Replace('\'', '"')); }

        static void Expect(HttpReply r, int status, string json)
        {
            Assert.Equal(status, r.Status);
            JContainer actual = (JContainer)r.Json;
            foreach (JToken hint in actual.SelectTokens("$..__type").ToList()) hint.Parent.Remove(); // the serializer's type hints
            foreach (JValue v in actual.Descendants().OfType<JValue>().Where(x => x.Type == JTokenType.String && ((string)x).Split('\n')[0] == SqlError.Value).ToList())
            {
                v.Value = "<SqlException>";
            }
            Assert.True(JToken.DeepEquals(JToken.Parse(json), actual), r.Body);
        }

        [Fact]
        public void J01_WorkOrders_AddOnlineSchedulingWorkOrder()
        {
            // A new agent's booking (no AgentId) is saved by the database; its failure is answered 454 with the SQL message.
            var r = Post("AddOnlineSchedulingWorkOrder", "{'agent':{'FirstName':'Ann','EmailID':'ann@example.com'},"
                + "'workOrderObj':{'basicWorkOrderInfo':{},'workOrderDTO':{'PackageId':'" + Guid1 + "','PropertyObj':{'PropertyTitle':'12 Oak St'},'AddresObj':{'ZipCode':'20001'}}},"
                + "'newagentObj':{'TotalDuration':'2'}}");
            Expect(r, 454, "{'Data':null,'Message':'<SqlException>','RCode':null}");
        }

        [Fact]
        public void J02_WorkOrderFetch_FetchWorkOrderDetails()
        {
            // The work order comes from the database; the data layer keeps the SQL message and swallows the error.
            var r = svc.Get("FetchWorkOrderDetails?workOrderId=" + Guid1 + "&tokenId=t&clientId=1&operation=VIEW");
            Expect(r, 200, "{'Data':null,'Message':'<SqlException>','RCode':null}");
        }

        [Fact]
        public void J03_NotesAndStatus_AddNotesAndUpdateStatus()
        {
            // The cancellation invoice needs the order from the database (its failure is logged), then the save fails.
            var r = Post("AddNotesAndUpdateStatus", "{'notes':{'WorkOrderID':'" + Guid1 + "','UserID':'" + Guid1
                + "','WorkOrderStatus':'Cancelled','CancellationType':'LT4','CSNotes':'agent asked'}}");
            Expect(r, 200, "{'AddNotesAndUpdateStatusResult':{'RCode':'GenericException','RData':null,'Status':1}}");
        }

        [Fact]
        public void J04_Scheduling_FetchArtistsByScheduleDateOnline()
        {
            // The available artists come from the database; the open of the connection fails.
            var r = Post("FetchArtistsByScheduleDateOnline", "{'inputObj':{'StartDate':'2024-05-02 09:00','EndDate':'2024-05-02 11:00','AreaId':'1','Latitude':'38.9','Longitude':'-77.0'},'TokenId':'t'}");
            Expect(r, 200, "{'Data':null,'Message':'<SqlException>','RCode':null}");
        }

        [Fact]
        public void J05_MediaDelivery_SaveUploadedFile()
        {
            // The upload record is written to the database; its failure comes back with Status 0.
            var r = Post("SaveUploadedFile", "{'uploadFileInfo':{'UploadId':'u1','FileId':'f1','FileExtension':'jpg','OriginalFileName':'front.jpg','ThumbNailURL':'http://t/f1.jpg','UneditedUpload':'1'}}");
            Expect(r, 200, "{'SaveUploadedFileResult':{'RCode':null,'RData':'<SqlException>','Status':0}}");
        }

        [Fact]
        public void J06_ListingSites_GetZillowDetailsByAddress()
        {
            // The token is checked in the database, so the page is not fetched.
            var r = Post("GetZillowDetailsByAddress", "{'tokenId':'t','url':'http://127.0.0.1:9/home'}");
            Expect(r, 401, "{'GetZillowDetailsByAddressResult':{'RCode':null,'RData':'NOT FOUND','Status':0}}");
        }

        [Fact]
        public void J07_Products_AddProduct()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_Product_AddRecord", new { statusCode = 0, returnMessage = "Product added Successfully" }, new[] { new { ProductID = "p-7" } });
            var r = Post("AddProduct", "{'product':{'ProductName':'Drone','ProductPrice':'125','ArtistFirmID':'" + Guid1 + "','Area':[]},'tokenID':'t7'}");
            Assert.Equal("t7", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            SqlCall add = svc.Sql.Call("Proc_Grid_Product_AddRecord");
            Assert.Equal(new object[] { "Drone", "125", Guid1, false }, new[] { add["@productName"], add["@productPrice"], add["@artistFirmID"], add["@isPackage"] });
            Expect(r, 200, "{'AddProductResult':{'Message':'Product added Successfully','ProductData':{'ProductID':'p-7'}}}");
        }

        [Fact]
        public void J08_Packages_FetchOnlinePackagesAndProducts()
        {
            // The packages come from the database; the reply carries the error and its stack.
            var r = svc.Get("FetchOnlinePackagesAndProducts");
            Assert.Equal(200, r.Status);
            Assert.Equal(JTokenType.Null, r.Json["AreaPackageList"].Type);
            Assert.Equal(JTokenType.Null, r.Json["AreaAdOnList"].Type);
            string message = (string)r.Json["Message"];
            Assert.StartsWith("SQLException" + Environment.NewLine, message);
            Assert.Contains("FetchOnlinePackagesAndProducts", message);
        }

        [Fact]
        public void J09_Areas_FetchAreaBasedOnArtistFirmWithoutToken()
        {
            // The areas come from the database.
            var r = Post("FetchAreaBasedOnArtistFirmWithoutToken", "{'artistFirmID':'" + Guid1 + "','searchText':'salescomm','artistId':'null'}");
            Expect(r, 200, "{'FetchAreaBasedOnArtistFirmWithoutTokenResult':{'RCode':'GenericException','RData':null,'Status':1}}");
        }

        [Fact]
        public void J10_ArtistProfile_UpdateArtistBio()
        {
            // The token is checked in the database.
            var r = Post("UpdateArtistBio", "{'bio':'Twenty years of homes.','artistId':'a1','userId':'u1','tokenId':'t'}");
            Expect(r, 401, "{'UpdateArtistBioResult':{'Data':null,'Message':null,'RCode':null}}");
        }

        [Fact]
        public void J11_FirmStaff_AddFirmUser()
        {
            // The user is added in the shared user store in the database.
            var r = Post("AddFirmUser", "{'userObj':{'FirstName':'Eve','EmailID':'eve@example.com','UserType':'EDITR'},'operationType':'Add','firmId':'" + Guid1 + "'}");
            Expect(r, 200, "{'AddFirmUserResult':{'RCode':'SQLException','RData':null,'Status':0}}");
        }

        [Fact]
        public void J12_ArtistFirm_AddArtistFirm()
        {
            // The token is checked in the database.
            var r = Post("AddArtistFirm", "{'artistFirm':{'ArtistFirmName':'Bright Shots','TokenID':'t'}}");
            Expect(r, 200, "{'AddArtistFirmResult':{'RCode':" + Unauthorized + ",'RData':" + Unauthorized + ",'Status':1}}");
        }

        [Fact]
        public void J13_Customers_AddCustomerWithoutToken()
        {
            // The agent is added in the shared user store in the database.
            var r = Post("AddCustomerWithoutToken", "{'agent':{'FirstName':'Ann','EmailID':'ann@example.com'},'operationType':'Add','addressDtoObj':{'ZipCode':'20001'}}");
            Expect(r, 200, "{'AddCustomerWithoutTokenResult':{'Data':null,'Message':'SQLException','RCode':null}}");
        }

        [Fact]
        public void J14_SalesAssociates_MapCustomerSalesAssociate()
        {
            // The token is checked in the database.
            var r = Post("MapCustomerSalesAssociate", "{'agentID':'a1','saleID':'s1','tokenID':'t'}");
            Expect(r, 401, "{'MapCustomerSalesAssociateResult':{'Data':null,'Message':null,'RCode':null}}");
        }

        [Fact]
        public void J15_Brokerages_SearchBrokerageFirmWithoutToken()
        {
            // The brokerages come from the database; the data layer answers its failure with 453.
            var r = svc.Get("SearchBrokerageFirmWithoutToken?searchText=Realty&firmId=" + Guid1);
            Expect(r, 453, "{'Data':null,'Message':'SQLException','RCode':null}");
        }
    }
}
