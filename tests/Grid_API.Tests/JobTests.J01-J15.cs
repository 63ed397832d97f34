/*
 * Runs the numbered job operations J01 to J15, plus one refused-token case, through the fixture's
 * HTTP helpers. Each test checks both sides of the exchange: which stored procedures the service
 * called with which parameter values, and the JSON reply it built from the answers registered
 * beforehand. Every test calls svc.Sql.Reset() first, registers answers by procedure name, sends a
 * request, then reads the recorded calls by procedure name. Post turns every single quote into a
 * double quote, so no value in a request body may contain an apostrophe. The J06 test routes the
 * outgoing page fetch through a one-request listener on loopback.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Grid_API.Tests
{
    // One test per job J01-J15: each drives one operation over HTTP against the SQL Server stand-in and
    // asserts the procedure and values that reached it and the reply built from what it answered.
    [Collection("Service")]
    public class JobTestsJ01toJ15
    {
        const string Guid1 = "6f1c2a9e-3b7d-4c1a-9e2f-0a1b2c3d4e5f";
        /// <summary>
        /// A shared answer with status 0 and message "Saved". J10 and J14 expect the status back as
        /// the text '0' in Data and the message in Message.
        /// </summary>
        static readonly object Saved = new { statusCode = 0, returnMessage = "Saved" };
        /// <summary>
        /// xUnit injects this fixture for the "Service" collection, so whatever svc.Sql holds is
        /// shared by every test in that collection. Each test here therefore begins by calling
        /// svc.Sql.Reset().
        /// </summary>
        readonly ServiceFixture svc;
        public JobTestsJ01toJ15(ServiceFixture s) { svc = s; }

        // Bodies are written with single quotes for brevity.
        HttpReply Post(string operation, string json) { return svc.Post(operation, json.Replace('\'', '"')); }

        /// <summary>
        /// Checks the status code, then compares the whole reply with the expected JSON. The
        /// expected JSON is also written with single quotes, which JToken.Parse accepts.
        /// </summary>
        static void Expect(HttpReply r, int status, string json)
        {
            Assert.Equal(status, r.Status);
            // The cast requires the reply to be an object or an array. A bare value would throw
            // InvalidCastException here instead of failing an assertion.
            JContainer actual = (JContainer)r.Json;
            // ToList takes a snapshot first, because removing tokens while SelectTokens is still
            // enumerating would change the tree under it. Each hint's Parent is its property, so
            // the whole name-value pair is dropped.
            foreach (JToken hint in actual.SelectTokens("$..__type").ToList()) hint.Parent.Remove(); // the serializer's type hints
            // r.Body is the assertion's message, so a mismatch prints the raw reply.
            Assert.True(JToken.DeepEquals(JToken.Parse(json), actual), r.Body);
        }

        // The values of the named parameters of a call, in that order.
        static object[] Sent(SqlCall call, params string[] names) { return names.Select(n => call[n]).ToArray(); }

        // The given member of each item of a reply's list, as text.
        static string[] Each(JToken list, string member) { return list.Select(x => (string)x[member]).ToArray(); }

        /// <summary>
        /// Checks that a new agent's booking reaches the work order procedure and that the
        /// procedure's message becomes the reply.
        /// </summary>
        [Fact]
        public void J01_WorkOrders_AddOnlineSchedulingWorkOrder()
        {
            // A new agent's booking (no AgentId) is saved by the work order procedure; its message is the reply's.
            svc.Sql.Reset();
            // Only the status row is given, with no tables. Its returnMessage is expected to come
            // back unchanged as the reply's Message.
            svc.Sql.Answer("Proc_Grid_WorkOrder_AddWorkOrder", new { statusCode = 0, returnMessage = "WorkOrder inserted succesfully" });
            // The nested body maps agent fields, the property title, the zip code and PackageId to
            // separate procedure parameters. newagentObj is sent but none of its values are
            // checked.
            var r = Post("AddOnlineSchedulingWorkOrder", "{'agent':{'FirstName':'Ann','EmailID':'ann@example.com'},"
                + "'workOrderObj':{'basicWorkOrderInfo':{},'workOrderDTO':{'PackageId':'" + Guid1 + "','PropertyObj':{'PropertyTitle':'12 Oak St'},'AddresObj':{'ZipCode':'20001'}}},"
                + "'newagentObj':{'TotalDuration':'2'}}");
            // Expected values follow the order of the names passed to Sent. @packageId must arrive
            // as a Guid parsed from the body's text, while the others stay text.
            Assert.Equal(new object[] { "Ann", "ann@example.com", "12 Oak St", "20001", new Guid(Guid1) },
                Sent(svc.Sql.Call("Proc_Grid_WorkOrder_AddWorkOrder"), "@agent_Firstname", "@agent_EmailId", "@propertyAddress", "@zipcode", "@packageId"));
            // Data and RCode are expected as explicit nulls, so the reply must carry those members
            // rather than omit them.
            Expect(r, 200, "{'Data':null,'Message':'WorkOrder inserted succesfully','RCode':null}");
        }

        /// <summary>
        /// Reads one work order's details and checks that a refused token stops the read before any
        /// fetch.
        /// </summary>
        [Fact]
        public void J02_WorkOrderFetch_FetchWorkOrderDetails()
        {
            // Tables by position: 0 order, 1 package, 2 products, 3 schedule.
            svc.Sql.Reset();
            // Arguments after the first are result tables in order. The order and package tables
            // are left empty, and the assertions read only what the products and schedule tables
            // produce.
            svc.Sql.Answer("Proc_Grid_WorkOrder_FetchWorkOrder", null, new object[0], new object[0],
                new object[] { new { ProductId = "p1", ProductName = "Drone", ProductDescription = "Aerial", ProductTypeId = "4", ProductTime = "60", Price = 125.00m },
                    new { ProductId = "p2", ProductName = "Floor plan", ProductDescription = "2D", ProductTypeId = "9", ProductTime = "30", Price = 80.50m } },
                new[] { new { ArtistID = "a1", ArtistName = "Art Lee", StartDate = "2024-05-02", StartTime = "09:00", EndDate = "2024-05-02", EndTime = "11:00", NoteToArtist = "Gate code 12", ProductTypeID = "4", UserPhoto = "" } });
            // A GET with query-string parameters. clientId and operation reach the procedure as
            // the text "1" and "VIEW".
            var r = svc.Get("FetchWorkOrderDetails?workOrderId=" + Guid1 + "&tokenId=t&clientId=1&operation=VIEW");
            // @workOrderId is expected as text here, unlike the Guid the artist lookup receives in
            // J03.
            Assert.Equal(new object[] { Guid1, "1", "VIEW" }, Sent(svc.Sql.Call("Proc_Grid_WorkOrder_FetchWorkOrder"), "@workOrderId", "@clientId", "@opType"));
            Assert.Equal("WorkOrder details fetched succesfully", (string)r.Json["Message"]);
            // Single() fails unless Data holds exactly one view, even though four tables were
            // answered.
            JToken view = r.Json["Data"].Single();
            Assert.Equal(new[] { "Drone", "Floor plan" }, Each(view["ProductList"], "ProductName"));
            // Prices must come back as text that keeps the decimal's scale. 125.00m gives "125.00"
            // and 80.50m gives "80.50", not "125" or "80.5".
            Assert.Equal(new[] { "125.00", "80.50" }, Each(view["ProductList"], "ProductPrice"));
            // Schedule columns are renamed: StartDate becomes ArtistStartDate, StartTime becomes
            // ArtistStartTime and NoteToArtist becomes ArtistNotes. Only these and ArtistName are
            // checked.
            Assert.Equal(new[] { "Art Lee 2024-05-02 09:00 Gate code 12" }, view["schedule"].Select(s => s["ArtistName"] + " " + s["ArtistStartDate"] + " " + s["ArtistStartTime"] + " " + s["ArtistNotes"]));

            // A stale token reads no details: the token check is the only call.
            svc.Sql.TokenValid = false;
            // Only the call list is cleared, so Single() below counts the calls of the second
            // request alone.
            svc.Sql.Calls.Clear();
            r = svc.Get("FetchWorkOrderDetails?workOrderId=" + Guid1 + "&tokenId=stale&clientId=1&operation=VIEW");
            // Single() checks the procedure name and also fails if the fetch procedure ran after
            // the check.
            Assert.Equal("Proc_BOS_Token_Validate", svc.Sql.Calls.Single().Procedure);
            // Data must be present as a JSON null. A missing member would make r.Json["Data"] null
            // and .Type would throw.
            Assert.Equal(JTokenType.Null, r.Json["Data"].Type);
        }

        /// <summary>
        /// Saves a cancellation, reads back the data for the mails, and checks that a refused token
        /// stops the change.
        /// </summary>
        [Fact]
        public void J03_NotesAndStatus_AddNotesAndUpdateStatus()
        {
            // The cancellation is saved, then the order (its row) and its artists (none here) are read for the mails.
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_WorkOrder_AddNotesAndUpdateStatus", new { statusCode = 0, returnMessage = "Status updated" });
            // Only a one-row table is given, no status row. Its columns supply the mail fields for
            // the order.
            svc.Sql.Answer("Proc_WorkOrder_FetchDetailsByID", null, new[] { new { EmailID = "art@example.com", DisplayName = "Art", PropertyAddress = "12 Oak St", AlternateEmailAddress = "" } });
            // An empty table: the order has no artists to read.
            svc.Sql.Answer("Proc_Grid_WorkOrder_FetchArtistDetails", null, new object[0]);
            // CancellationType, CSNotes and TokenID all sit inside notes, so the token is read
            // from there and not from a top-level member.
            var r = Post("AddNotesAndUpdateStatus", "{'notes':{'WorkOrderID':'" + Guid1 + "','UserID':'" + Guid1
                + "','WorkOrderStatus':'Cancelled','CancellationType':'LT4','CSNotes':'agent asked','TokenID':'t3'}}");
            // The token check is recorded like any other procedure call, with the body's token as
            // @tokenID.
            Assert.Equal("t3", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            // The parameter name @cancellationTpe is used as it stands. Guid1 is expected as text
            // for both the order and the user.
            Assert.Equal(new object[] { Guid1, Guid1, "agent asked", "Cancelled", "LT4" },
                Sent(svc.Sql.Call("Proc_Grid_WorkOrder_AddNotesAndUpdateStatus"), "@workOrderId", "@userId", "@notes", "@WorkOrderStatus", "@cancellationTpe"));
            // The artist lookup receives the order id as a Guid, whereas the status procedure
            // received it as text.
            Assert.Equal(new Guid(Guid1), svc.Sql.Call("Proc_Grid_WorkOrder_FetchArtistDetails")["@workOrderID"]);
            // On success RCode and RData both carry the procedure's message, and Status is its
            // statusCode, 0.
            Expect(r, 200, "{'AddNotesAndUpdateStatusResult':{'RCode':'Status updated','RData':'Status updated','Status':0}}");

            // A stale token changes no status: the token check is the only call.
            svc.Sql.TokenValid = false;
            svc.Sql.Calls.Clear();
            // This body omits CancellationType and CSNotes. With the token refused, none of its
            // values reach a procedure.
            r = Post("AddNotesAndUpdateStatus", "{'notes':{'WorkOrderID':'" + Guid1 + "','UserID':'" + Guid1 + "','WorkOrderStatus':'Cancelled','TokenID':'stale'}}");
            Assert.Equal("Proc_BOS_Token_Validate", svc.Sql.Calls.Single().Procedure);
            // A refused token here still answers HTTP 200, with Status 1, the refusal message in
            // RCode and null RData. Compare the 401 in
            // RefusedTokenStopsTheOperationBeforeItsProcedure.
            Expect(r, 200, "{'AddNotesAndUpdateStatusResult':{'RCode':'Unauthorized request: the token is not valid.','RData':null,'Status':1}}");
        }

        /// <summary>
        /// Lists the artists free in a time window, with their product specialities and the order's
        /// product types.
        /// </summary>
        [Fact]
        public void J04_Scheduling_FetchArtistsByScheduleDateOnline()
        {
            svc.Sql.Reset();
            // Builds an artist row whose ids derive from the name: "Art" gives ArtistId "Art-a"
            // and UserId "Art-u". ProductXml carries product types as XML attributes or is null.
            // TravelRadius is typed int? so the column is nullable.
            Func<string, string, object> artist = (name, xml) => new { ArtistId = name + "-a", UserId = name + "-u", DisplayName = name, UserPhoto = "", ArtistType = "Photographer",
                status = "Available", AddressLine1 = "1 Main St", Description = "", GeneralNotes = "", Latitude = 38.9, Longitude = -77.0, TravelRadius = (int?)null, ProductXml = xml };
            // Two tables: the artists, then one row holding the order's product type ids as
            // comma-separated text.
            svc.Sql.Answer("Proc_Grid_WorkOrder_FetchArtistsByScheduleDate_Online", null,
                new[] { artist("Art", "<ArtistProducts><ArtistProduct productTypeName='Drone' productTypeId='4'/></ArtistProducts>"), artist("Bea", null) },
                new[] { new { productTypesForWorkOrder = "4,9" } });
            // Dates, area and coordinates are sent as text and expected at the procedure
            // unchanged, not parsed.
            var r = Post("FetchArtistsByScheduleDateOnline", "{'inputObj':{'StartDate':'2024-05-02 09:00','EndDate':'2024-05-02 11:00','AreaId':'1','Latitude':'38.9','Longitude':'-77.0'},'TokenId':'t'}");
            Assert.Equal(new object[] { "2024-05-02 09:00", "2024-05-02 11:00", "1", "38.9", "-77.0" },
                Sent(svc.Sql.Call("Proc_Grid_WorkOrder_FetchArtistsByScheduleDate_Online"), "@startDate", "@endDate", "@areaId", "@latitude", "@longitude"));
            Assert.Equal(new[] { "Art", "Bea" }, Each(r.Json["Data"], "DisplayName"));
            Assert.Equal(new[] { "Art-u", "Bea-u" }, Each(r.Json["Data"], "UserId"));
            // Only the first artist's XML holds a product. Its productTypeName must become the
            // single list item's ProductType.
            Assert.Equal("Drone", (string)r.Json["Data"][0]["ArtistWorkOrderSpecialityList"].Single()["ProductType"]);
            // Each yields null for a member that is absent or JSON null. So this reads: the "4,9"
            // row attaches to the first artist only, and the second gets nothing.
            Assert.Equal(new[] { "4,9", null }, Each(r.Json["Data"], "WorkOrderProductTypes"));
        }

        /// <summary>
        /// Records an uploaded file's details.
        /// </summary>
        [Fact]
        public void J05_MediaDelivery_SaveUploadedFile()
        {
            svc.Sql.Reset();
            // Answered with a null status and no tables, yet the reply is still expected to report
            // success.
            svc.Sql.Answer("Proc_UploadUtility_Insert_New", null);
            var r = Post("SaveUploadedFile", "{'uploadFileInfo':{'UploadId':'u1','FileId':'f1','FileExtension':'jpg','OriginalFileName':'front.jpg','ThumbNailURL':'http://t/f1.jpg','UneditedUpload':'1'}}");
            // RenamedFileName and ThumbNailName are both built from FileId and FileExtension: "f1"
            // and "jpg" give "f1.jpg". UneditedUpload's text "1" must arrive as the integer 1.
            Assert.Equal(new object[] { "u1", "f1", "front.jpg", "f1.jpg", "http://t/f1.jpg", "f1.jpg", 1 },
                Sent(svc.Sql.Call("Proc_UploadUtility_Insert_New"), "@UploadId", "@FileId", "@OriginalFileName", "@RenamedFileName", "@ThumbNailURL", "@ThumbNailName", "@UneditedUpload"));
            // Success here is Status 1 with RData "Success", the reverse of the 0-for-success
            // codes of other operations in this file.
            Expect(r, 200, "{'SaveUploadedFileResult':{'RCode':null,'RData':'Success','Status':1}}");
        }

        /// <summary>
        /// Fetches a listing page for a valid token and refuses addresses on other hosts.
        /// </summary>
        [Fact]
        public void J06_ListingSites_GetZillowDetailsByAddress()
        {
            // With the token valid, the Zillow page at the caller's URL is fetched (through a proxy on this machine) and returned.
            svc.Sql.Reset();
            // The default proxy is process-wide, so it is saved here and restored in the finally
            // block even if the request throws. Otherwise later outgoing requests would head for a
            // listener that has already stopped.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // With BypassOnLocal true, local addresses go direct, while other hosts such as the
            // Zillow address go through the one-request listener.
            WebRequest.DefaultWebProxy = new WebProxy(ServeOnce("<h1>12 Oak St</h1>"), true);
            HttpReply r;
            try { r = Post("GetZillowDetailsByAddress", "{'tokenId':'t6','url':'http://www.zillow.com/homes/12-Oak-St_rb/'}"); }
            finally { WebRequest.DefaultWebProxy = proxy; }
            // The token is checked even though the page comes from the web and not from the
            // database.
            Assert.Equal("t6", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            // The page text is expected verbatim in RData, with Status 0.
            Expect(r, 200, "{'GetZillowDetailsByAddressResult':{'RCode':null,'RData':'<h1>12 Oak St</h1>','Status':0}}");

            // An address on another host, here the service's own, is not fetched.
            r = Post("GetZillowDetailsByAddress", "{'tokenId':'t6','url':'" + svc.BaseAddress + "FetchAreaDetails?clientId=c1&tokenId=t6'}");
            // By now the proxy has been restored. The refusal is HTTP 454, with the message in
            // RCode and "NOT FOUND" in RData.
            Expect(r, 454, "{'GetZillowDetailsByAddressResult':{'RCode':'Only www.zillow.com addresses are fetched.','RData':'NOT FOUND','Status':1}}");
        }

        // Answers one HTTP request with the page; returns its URL.
        static string ServeOnce(string page)
        {
            // Port 0 lets the operating system pick a free port. Start binds it, so LocalEndpoint
            // below holds the real port before any client connects.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The accept runs on a pool thread so ServeOnce can return the URL at once; the task
            // is not awaited.
            Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    // One read of up to 8192 bytes takes in the request. Its content is not
                    // examined, so the same page is served whatever was asked.
                    stream.Read(new byte[8192], 0, 8192);
                    // Connection: close tells the client that no second request follows on this
                    // connection.
                    byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n" + page);
                    stream.Write(reply, 0, reply.Length);
                }
                // Stopping after one exchange means a second connection to this port is refused.
                listener.Stop();
            });
            // As a proxy address, the "/home" path does not decide what is served; the one page is
            // returned regardless.
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/home";
        }

        /// <summary>
        /// Adds a product and returns the new product's id.
        /// </summary>
        [Fact]
        public void J07_Products_AddProduct()
        {
            svc.Sql.Reset();
            // A status row, then a one-row table whose ProductID is expected back under
            // ProductData.
            svc.Sql.Answer("Proc_Grid_Product_AddRecord", new { statusCode = 0, returnMessage = "Product added Successfully" }, new[] { new { ProductID = "p-7" } });
            // ProductPrice is text in the body and must reach @productPrice as the text "125".
            // Area is an empty list.
            var r = Post("AddProduct", "{'product':{'ProductName':'Drone','ProductPrice':'125','ArtistFirmID':'" + Guid1 + "','Area':[]},'tokenID':'t7'}");
            Assert.Equal("t7", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            SqlCall add = svc.Sql.Call("Proc_Grid_Product_AddRecord");
            // @artistFirmID is expected as text, and @isPackage as false for a product.
            Assert.Equal(new object[] { "Drone", "125", Guid1, false }, new[] { add["@productName"], add["@productPrice"], add["@artistFirmID"], add["@isPackage"] });
            // Message and ProductData are the only members of AddProductResult.
            Expect(r, 200, "{'AddProductResult':{'Message':'Product added Successfully','ProductData':{'ProductID':'p-7'}}}");
        }

        /// <summary>
        /// Lists the online packages and add-on products without a token.
        /// </summary>
        [Fact]
        public void J08_Packages_FetchOnlinePackagesAndProducts()
        {
            svc.Sql.Reset();
            // Two tables: packages, then add-on products. IsPercentage is null for the first
            // package and false for the second.
            svc.Sql.Answer("Proc_Grid_FetchOnlinePackageProducts", null,
                new object[] { new { PackageID = "k1", PackageName = "Basic", PackagePrice = 99m, PackageTime = "60", PackageDescription = "Photos", IsPercentage = (bool?)null },
                    new { PackageID = "k2", PackageName = "Premium", PackagePrice = 199m, PackageTime = "120", PackageDescription = "Photos and video", IsPercentage = (bool?)false } },
                new[] { new { ProductName = "Drone", DefaultPrice = 50m, ProductID = "p1", ProductTime = "30" } });
            var r = svc.Get("FetchOnlinePackagesAndProducts");
            // The returned call is discarded; only the lookup by procedure name is exercised.
            svc.Sql.Call("Proc_Grid_FetchOnlinePackageProducts");
            Assert.Equal("", (string)r.Json["Message"]);
            // A null IsPercentage is expected as True, and false stays False. PackagePrice is
            // renamed Price, so 99m prints as 99.
            Assert.Equal(new[] { "Basic 99 True", "Premium 199 False" }, r.Json["AreaPackageList"].Select(p => p["PackageName"] + " " + p["Price"] + " " + p["IsPercentage"]));
            // DefaultPrice becomes the add-on's Price: 50m prints as 50.
            Assert.Equal(new[] { "Drone 50 p1" }, r.Json["AreaAdOnList"].Select(p => p["ProductName"] + " " + p["Price"] + " " + p["ProductID"]));
        }

        /// <summary>
        /// Searches a firm's areas without a token.
        /// </summary>
        [Fact]
        public void J09_Areas_FetchAreaBasedOnArtistFirmWithoutToken()
        {
            // The "salescomm" search also reads each area's compensation.
            svc.Sql.Reset();
            // Compensation is text in the rows and IsPercentage a bool. Both are expected in the
            // reply unchanged.
            svc.Sql.Answer("Proc_Grid_Area_FetchAreaByArtistFirm", null, new[] {
                new { AreaID = "r1", AreaName = "Fairfax", SearchText = "Fairfax, VA", IsHomeLocation = true, ZipCode = "22030", Compensation = "50", IsPercentage = false },
                new { AreaID = "r2", AreaName = "Arlington", SearchText = "Arlington, VA", IsHomeLocation = false, ZipCode = "22201", Compensation = "10", IsPercentage = true } });
            // artistId is the four-letter text 'null', not a JSON null.
            var r = Post("FetchAreaBasedOnArtistFirmWithoutToken", "{'artistFirmID':'" + Guid1 + "','searchText':'salescomm','artistId':'null'}");
            // The search text reaches the procedure wrapped in percent signs, "salescomm" becoming
            // "%salescomm%", a SQL LIKE pattern that matches it anywhere.
            Assert.Equal(new object[] { Guid1, "%salescomm%" }, Sent(svc.Sql.Call("Proc_Grid_Area_FetchAreaByArtistFirm"), "@artistFirmID", "@searchText"));
            JToken areas = r.Json["FetchAreaBasedOnArtistFirmWithoutTokenResult"]["RData"];
            // Renamed columns: AreaID becomes AreaId and ZipCode becomes AreaZipCode. SearchText
            // is not checked.
            Assert.Equal(new[] { "r1 Fairfax 22030 True 50 False", "r2 Arlington 22201 False 10 True" },
                areas.Select(a => a["AreaId"] + " " + a["AreaName"] + " " + a["AreaZipCode"] + " " + a["IsHomeLocation"] + " " + a["Compensation"] + " " + a["IsPercentage"]));
        }

        /// <summary>
        /// Saves an artist's bio text.
        /// </summary>
        [Fact]
        public void J10_ArtistProfile_UpdateArtistBio()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_Artist_UpdateBioVideoOrText", Saved);
            // The members are top-level with no wrapping object. The bio holds no apostrophe,
            // which Post would turn into a double quote.
            var r = Post("UpdateArtistBio", "{'bio':'Twenty years of homes.','artistId':'a1','userId':'u1','tokenId':'t10'}");
            Assert.Equal("t10", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            // @isBio is expected true for this operation.
            Assert.Equal(new object[] { "Twenty years of homes.", "a1", "u1", true },
                Sent(svc.Sql.Call("Proc_Grid_Artist_UpdateBioVideoOrText"), "@description", "@artistID", "@userID", "@isBio"));
            // Data '0' is the Saved answer's statusCode as text.
            Expect(r, 200, "{'UpdateArtistBioResult':{'Data':'0','Message':'Saved','RCode':null}}");
        }

        /// <summary>
        /// Adds a user in the shared user store and links it to a firm, and checks that a refused
        /// token adds nothing.
        /// </summary>
        [Fact]
        public void J11_FirmStaff_AddFirmUser()
        {
            // The user is added in the shared user store, then linked to the firm (status 1: linked).
            svc.Sql.Reset();
            // userID in this status row is the new user's id, which the test expects to be passed
            // on to the link procedure.
            svc.Sql.Answer("Proc_BOS_User_AddRecord", new { statusCode = 0, returnMessage = "User added Successfully", userID = "u-11" });
            svc.Sql.Answer("Proc_Grid_ArtistFirm_AssociateUser", new { statusCode = 1, returnMessage = "User linked" });
            // UserType and TokenID sit inside userObj. operationType and firmId are top-level.
            var r = Post("AddFirmUser", "{'userObj':{'FirstName':'Eve','EmailID':'eve@example.com','UserType':'EDITR','TokenID':'t11'},'operationType':'Add','firmId':'" + Guid1 + "'}");
            Assert.Equal("t11", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            Assert.Equal(new object[] { "Eve", "eve@example.com", "EDITR" }, Sent(svc.Sql.Call("Proc_BOS_User_AddRecord"), "@firstName", "@emailID", "@userType"));
            // The id flows from the first procedure's answer into the second's @userId, so the
            // link can only run after the add.
            Assert.Equal(new object[] { "u-11", Guid1 }, Sent(svc.Sql.Call("Proc_Grid_ArtistFirm_AssociateUser"), "@userId", "@firmId"));
            // RData is the new user id from the first procedure, while RCode and Status come from
            // the link procedure.
            Expect(r, 200, "{'AddFirmUserResult':{'RCode':'User linked','RData':'u-11','Status':1}}");

            // A stale token adds no user: the token check is the only call.
            svc.Sql.TokenValid = false;
            svc.Sql.Calls.Clear();
            r = Post("AddFirmUser", "{'userObj':{'FirstName':'Eve','EmailID':'eve@example.com','TokenID':'stale'},'operationType':'Add','firmId':'" + Guid1 + "'}");
            Assert.Equal("Proc_BOS_Token_Validate", svc.Sql.Calls.Single().Procedure);
            // Unlike the refusal in J03, Status here is 0, still with code 200.
            Expect(r, 200, "{'AddFirmUserResult':{'RCode':'Unauthorized request: the token is not valid.','RData':null,'Status':0}}");
        }

        /// <summary>
        /// Adds an artist firm.
        /// </summary>
        [Fact]
        public void J12_ArtistFirm_AddArtistFirm()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_ArtistFirm_AddRecord", new { statusCode = 0, returnMessage = "Firm added" });
            // HasEditor is a JSON true, expected as the bool true on @hasEditor.
            var r = Post("AddArtistFirm", "{'artistFirm':{'ArtistFirmName':'Bright Shots','Description':'Homes','HasEditor':true,'TokenID':'t12'}}");
            Assert.Equal("t12", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            Assert.Equal(new object[] { "Bright Shots", "Homes", true }, Sent(svc.Sql.Call("Proc_Grid_ArtistFirm_AddRecord"), "@artistFirmName", "@description", "@hasEditor"));
            // RData is null and RCode carries the procedure's message.
            Expect(r, 200, "{'AddArtistFirmResult':{'RCode':'Firm added','RData':null,'Status':0}}");
        }

        /// <summary>
        /// Adds a customer without a token, then lists and searches that customer.
        /// </summary>
        [Fact]
        public void J13_Customers_AddCustomerWithoutToken()
        {
            // The user store makes the user, the customer procedure the agent (its row), then the address is saved.
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_BOS_User_AddRecord", new { statusCode = 0, returnMessage = "User added Successfully", userID = "u-13" });
            // A status row plus a one-row table. Its AgentID is expected in the reply's Data as
            // AgentId.
            svc.Sql.Answer("Proc_Grid_AddCustomer", new { statusCode = 0, returnMessage = "Customer added" }, new[] { new { AgentID = "ag-13" } });
            svc.Sql.Answer("Proc_Grid_Users_UpdateAddress", Saved);
            // No token anywhere in this body. PostalCode sits inside addressDtoObj.
            var r = Post("AddCustomerWithoutToken", "{'agent':{'FirstName':'Ann','EmailID':'ann@example.com'},'operationType':'Add','addressDtoObj':{'PostalCode':'20001'}}");
            Assert.Equal(new object[] { "Ann", "ann@example.com" }, Sent(svc.Sql.Call("Proc_BOS_User_AddRecord"), "@firstName", "@emailID"));
            Assert.Equal("u-13", svc.Sql.Call("Proc_Grid_AddCustomer")["@userId"]);
            // The user id from the first procedure, "u-13", and the body's postal code, "20001",
            // reach @userID and @postalCode.
            Assert.Equal(new object[] { "u-13", "20001" }, Sent(svc.Sql.Call("Proc_Grid_Users_UpdateAddress"), "@userID", "@postalCode"));
            JToken reply = r.Json["AddCustomerWithoutTokenResult"];
            Assert.Equal("Customer added", (string)reply["Message"]);
            // Data combines both answers with the request: AgentId from the customer table, UserID
            // from the user store, and the name and email from the body.
            Assert.Equal(new[] { "ag-13", "u-13", "Ann", "ann@example.com" }, new[] { "AgentId", "UserID", "FirstName", "EmailID" }.Select(m => (string)reply["Data"][m]));
            // The artist's customer list then carries each customer's ids, which open and remove it.
            svc.Sql.Answer("Proc_Grid_Customer_FetchMyCustomers", null, new[] { new { UserID = "u-13", AgentID = "ag-13", FirstName = "Ann", LastName = "", DisplayName = "",
                EmailID = "ann@example.com", UserTypeCode = "CUST", AlternateEmailAddress = "", PhoneNumber = "", AlternatePhoneNumber = "", UserPhoto = "" } });
            // @userId is the searching artist's id from customerSearchObj, not the customer's.
            var list = Post("FetchMyCustomer", "{'customerSearchObj':{'UserId':'art-1','TokenId':'t13'}}");
            Assert.Equal("art-1", svc.Sql.Call("Proc_Grid_Customer_FetchMyCustomers")["@userId"]);
            // AgentID is renamed AgentId, while UserID keeps its casing.
            Assert.Equal(new[] { "u-13 ag-13 Ann" }, list.Json["FetchMyCustomerResult"]["Data"].Select(c => c["UserID"] + " " + c["AgentId"] + " " + c["FirstName"]));
            // The agent search finds the customer and hands back no stored password.
            svc.Sql.Answer("Proc_BOS_WorkOrder_SearchAgents", null, new[] { new { UserId = "u-13", UserName = "ann", Password = "secret-13", Title = "", Salutation = "", FirstName = "Ann", LastName = "",
                DisplayName = "", EmailID = "ann@example.com", Gender = "", DateOfBirth = "", UserPhoto = "", AgentID = "ag-13", AgentType = "", PhoneNumber = "", AlternatePhoneNumber = "",
                BrokerageFirmName = "", BrokerageFirmAddress = "", BrokerageWebsite = "", BrokerageEmailId = "", BrokerageContactNumber = "", AgentBrokerageLogo = "", CoAgentName = "",
                CoAgentProfileImage = "", BrokerageFirmId = "", SalesAssociateID = "", NotPaidCount = "0", TotalWorkOrdersCount = "0", IsSuspended = false, IsLeadGen = "", IsZillowPremierAgent = false } });
            // The search body carries no token. Single() requires exactly one match in Data.
            JToken agent = Post("SearchAgent", "{'userAgentObj':{'SearchTag':'Ann','ClientId':'c1'}}").Json["Data"].Single();
            Assert.Equal("ag-13", (string)agent["AgentId"]);
            // The row's Password column holds a value, but the reply must carry JSON null.
            Assert.Equal(JTokenType.Null, agent["Password"].Type);
        }

        /// <summary>
        /// Links a customer to a sales associate.
        /// </summary>
        [Fact]
        public void J14_SalesAssociates_MapCustomerSalesAssociate()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_Customer_MapSalesAssociate", Saved);
            // The members are lowercase and top-level. saleID goes to @salesAssociateID.
            var r = Post("MapCustomerSalesAssociate", "{'agentID':'a1','saleID':'s1','tokenID':'t14'}");
            Assert.Equal("t14", svc.Sql.Call("Proc_BOS_Token_Validate")["@tokenID"]);
            Assert.Equal(new object[] { "a1", "s1" }, Sent(svc.Sql.Call("Proc_Grid_Customer_MapSalesAssociate"), "@agentID", "@salesAssociateID"));
            // Same reply shape as J10, built from the Saved answer.
            Expect(r, 200, "{'MapCustomerSalesAssociateResult':{'Data':'0','Message':'Saved','RCode':null}}");
        }

        /// <summary>
        /// Checks that a refused token ends the request after the token check alone.
        /// </summary>
        [Fact]
        public void RefusedTokenStopsTheOperationBeforeItsProcedure()
        {
            svc.Sql.Reset();
            // TokenValid false makes the token check refuse; it is set after Reset.
            svc.Sql.TokenValid = false;
            var r = Post("MapCustomerSalesAssociate", "{'agentID':'a1','saleID':'s1','tokenID':'stale'}");
            // Single() fails if the mapping procedure ran after the refusal.
            SqlCall check = svc.Sql.Calls.Single();   // the token check alone
            Assert.Equal(new object[] { "Proc_BOS_Token_Validate", "stale" }, new[] { check.Procedure, check["@tokenID"] });
            // Expects 401 and a result object with every member null. The same operation answered
            // 200 in J14.
            Expect(r, 401, "{'MapCustomerSalesAssociateResult':{'Data':null,'Message':null,'RCode':null}}");
        }

        /// <summary>
        /// Searches brokerage firms without a token.
        /// </summary>
        [Fact]
        public void J15_Brokerages_SearchBrokerageFirmWithoutToken()
        {
            // The brokerages come back sorted by name.
            svc.Sql.Reset();
            // Each firm's id and website derive from its name, e.g. a name N gives the id "N-id".
            // The values are only compared, never opened.
            Func<string, object> firm = name => new { BrokerageFirmId = name + "-id", BrokerageFirmName = name, BrokerageWebsite = "https://" + name + ".example", BrokerageEmailId = "", BrokerageContactNumber = "", BrokerageLogo = "" };
            // The two rows are answered in the reverse of their name order.
            svc.Sql.Answer("Proc_Grid_SearchBrokerageFirm", null, new[] { firm("Realty West"), firm("Realty East") });
            // searchText and firmId come from the query string. searchText must reach @searchTag.
            var r = svc.Get("SearchBrokerageFirmWithoutToken?searchText=Realty&firmId=" + Guid1);
            Assert.Equal(new object[] { "Realty", Guid1 }, Sent(svc.Sql.Call("Proc_Grid_SearchBrokerageFirm"), "@searchTag", "@firmId"));
            // Only the status is checked here, not the whole body.
            Assert.Equal(200, r.Status);
            // The row answered second is expected first, so the service must reorder the rows by
            // BrokerageFirmName rather than keep the procedure's order.
            Assert.Equal(new[] { "Realty East-id", "Realty West-id" }, Each(r.Json["Data"], "BrokerageFirmId"));
            // Each website must stay with its own firm's id through the sort.
            Assert.Equal(new[] { "https://Realty East.example", "https://Realty West.example" }, Each(r.Json["Data"], "BrokerageWebsite"));
        }
    }
}
