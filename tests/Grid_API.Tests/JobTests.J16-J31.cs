/*
 * Sixteen facts drive service operations over HTTP and check two things: the procedure parameters
 * the operation produced and the reply it built from the scripted answers. Every fact starts with
 * svc.Sql.Reset(), then scripts answers with Answer, then posts. Later parts of a fact sometimes
 * script further answers without another reset, so earlier answers and the token state carry over.
 * The helpers split the checking: Replies compares the status and the whole JSON, Sent compares
 * named parameters of a recorded call, and NewMail reads the single mail file a call added.
 * Payment flags on the Stripe and PayPal classes are static, so each fact that raises one lowers
 * it again in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Grid_API.Tests
{
    // One test a job (J16 to J31 of the jobs map): one operation of the job over HTTP, as the program runs it,
    // against the SQL Server stand-in. Each test answers the procedures its operation calls and asserts the
    // values that reached them and the reply built from the answer.
    [Collection("Service")]
    public class JobTests_J16_J31
    {
        /// <summary>
        /// Fixed GUID text used by J29. The request body carries it as a string, while Sent expects
        /// Guid.Parse of it, so the test shows the service converts the text to a Guid before
        /// sending.
        /// </summary>
        const string AmbassadorId = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
        /// <summary>
        /// Fixture shared by every class in the "Service" collection. xUnit passes it to the
        /// constructor, so Sql answers, recorded calls and the pickup folder persist between facts
        /// unless a fact resets them.
        /// </summary>
        readonly ServiceFixture svc;
        public JobTests_J16_J31(ServiceFixture s) { svc = s; }

        /// <summary>
        /// Checks the status first, so a wrong status fails with a plain number mismatch rather
        /// than a JSON diff. The expected anonymous object becomes a JToken, so value kinds must
        /// match exactly: J17 expects IsActive as the string "True", not a boolean.
        /// </summary>
        void Replies(HttpReply reply, int status, object expected)
        {
            Assert.Equal(status, reply.Status);
            JToken want = JToken.FromObject(expected), got = reply.Json;
            // "$..__type" searches every depth. ToList collects the matches before any removal, so
            // the tree is not changed while the query walks it. Removing hint.Parent drops the
            // whole property, key included.
            foreach (JToken hint in got.SelectTokens("$..__type").ToList()) hint.Parent.Remove(); // the serializer's type hints
            // The failure message shows the expected JSON on one line next to the raw reply body.
            Assert.True(JToken.DeepEquals(want, got), "expected " + want.ToString(Newtonsoft.Json.Formatting.None) + " got " + reply.Body);
        }

        // The last call of the procedure sent these values (property = parameter name without '@').
        void Sent(string procedure, object values)
        {
            // Parameters are looked up in the recorded call by name with a leading '@'.
            SqlCall call = svc.Sql.Call(procedure);
            // Each property of the anonymous object is compared with object.Equals, so the boxed
            // type matters as well as the value. J28 expects VolumeBuyPercent as 10.0, a double,
            // although the JSON sent 10. Parameters not named in `values` are not checked.
            foreach (var p in values.GetType().GetProperties())
                Assert.True(Equals(p.GetValue(values), call["@" + p.Name]), procedure + " @" + p.Name + ": expected " + p.GetValue(values) + ", got " + call["@" + p.Name]);
        }

        // The text of the one mail written to the pickup folder since `before` was listed.
        string NewMail(string[] before)
        {
            // Except compares full paths against the earlier listing. Assert.Single fails when the
            // call wrote no mail or more than one.
            return File.ReadAllText(Assert.Single(Directory.GetFiles(svc.PickupFolder).Except(before)));
        }

        /// <summary>
        /// The posted registration has no licence type. The expected "Standard" therefore comes
        /// from the operation itself.
        /// </summary>
        [Fact]
        public void J16_Registration_StandardRegisterUser()
        {
            svc.Sql.Reset();
            // Answers with a status of 0 and one row. The reply's Data is expected to be that
            // row's UserID, and its Message the returnMessage.
            svc.Sql.Answer("Proc_Grid_ArtistFirm_RegisterUser", new { statusCode = 0, returnMessage = "User added Successfully" }, new[] { new { UserID = "u-new-1" } });
            // The listing is taken before the post, so NewMail can tell which file this call
            // wrote.
            string[] mails = Directory.GetFiles(svc.PickupFolder);
            var reply = svc.Post("StandardRegisterUser", "{\"registrationObj\":{\"ArtistFirmName\":\"Bright Lens\",\"DisplayName\":\"Ada\",\"EmailID\":\"ada@firm.example\",\"Description\":\"Listing photos\",\"stripetoken\":\"tok_1\"}}");
            Replies(reply, 200, new { Data = "u-new-1", Message = "User added Successfully", RCode = (string)null });
            Sent("Proc_Grid_ArtistFirm_RegisterUser", new { artistFirmName = "Bright Lens", displayName = "Ada", emailID = "ada@firm.example", description = "Listing photos", stripeToken = "tok_1", licenseType = "Standard" });
            string mail = NewMail(mails);
            // The address is URL-encoded in the link ('@' becomes %40), and the new UserID follows
            // as U.
            Assert.Contains("EmailVerification.aspx?E=ada%40firm.example&U=u-new-1>", mail); // the verification mail links the new user
            Assert.Contains("Subject: noreply@example.com: Email Verification", mail); // the caller's subject
        }

        [Fact]
        public void J17_Subscriptions_AddSubscription()
        {
            svc.Sql.Reset();
            // The row mixes strings and booleans. The reply echoes every column back inside
            // SubscriptionData.
            svc.Sql.Answer("Proc_Grid_Subscriptions_AddRecord", new { statusCode = 0, returnMessage = "Subscription added" }, new[] { new {
                SubscriptionID = "s-9", SubscriptionName = "Gold", ClientID = "c1", SubscriptionDescription = "10 shoots a month", SubscriptionPrice = "199.00",
                IsActive = true, IsDeleted = false, CreatedOn = "2024-01-01", CreatedBy = "u0", LastModifiedOn = "2024-01-02", ModifiedBy = "u1" } });
            var reply = svc.Post("AddSubscription", "{\"subscription\":{\"SubscriptionName\":\"Gold\",\"ClientID\":\"c1\",\"SubscriptionDescription\":\"10 shoots a month\",\"SubscriptionPrice\":\"199.00\",\"ModifiedBy\":\"u1\"}}");
            // Every posted field reaches the procedure under the same name, with a lower-case
            // first letter.
            Sent("Proc_Grid_Subscriptions_AddRecord", new { subscriptionName = "Gold", clientID = "c1", subscriptionDescription = "10 shoots a month", subscriptionPrice = "199.00", modifiedBy = "u1" });
            // The boolean columns come back as the strings "True" and "False", and every other
            // column as the string it was answered with.
            Replies(reply, 200, new { AddSubscriptionResult = new { Message = "Subscription added", SubscriptionData = new {
                ClientID = "c1", CreatedBy = "u0", CreatedOn = "2024-01-01", IsActive = "True", IsDeleted = "False", LastModifiedOn = "2024-01-02", ModifiedBy = "u1",
                SubscriptionDescription = "10 shoots a month", SubscriptionID = "s-9", SubscriptionName = "Gold", SubscriptionPrice = "199.00" } } });
        }

        [Fact]
        public void J18_BrandedPagesAndEmbedCodes_GenerateWOEmbedCode()
        {
            svc.Sql.Reset();
            // The embed code id comes back as an output value, not as a row.
            svc.Sql.Answer("Proc_Grid_Artist_GenerateWOEmbedCode", new { embedCodeID = "emb-7", statusCode = 1, returnMessage = "Embed code generated" });
            var reply = svc.Post("GenerateWOEmbedCode", "{\"embedCodeDetails\":{\"UserID\":\"u-art\",\"HostURL\":\"https://agent.example\"}}");
            Sent("Proc_Grid_Artist_GenerateWOEmbedCode", new { userID = "u-art", hostURL = "https://agent.example" });
            // The reply maps the answer as follows: RCode is the returnMessage, RData is the
            // embedCodeID, and Status is the statusCode 1.
            Replies(reply, 200, new { GenerateWOEmbedCodeResult = new { RCode = "Embed code generated", RData = "emb-7", Status = 1 } });
        }

        [Fact]
        public void J19_StripePayments_BasePackagePurchased()
        {
            svc.Sql.Reset();
            // The licence row is answered with no status values, only the LicenseType column.
            svc.Sql.Answer("Proc_Grid_ArtistFirm_FetchLicense", null, new[] { new { LicenseType = "BASE" } });
            svc.Sql.Answer("Proc_Grid_Payment_BasePackagePurchased", new { statusCode = 1, returnMessage = "Base package purchased" });
            HttpReply reply;
            // Pays is static, so the finally below restores it even when the post throws, and
            // later facts do not inherit a paying charge.
            Stripe.StripeStandIn.Pays = true; // this test's own call pays
            try { reply = svc.Post("BasePackagePurchased", "{\"registrationObj\":{\"UserID\":\"u1\",\"ArtistFirmID\":\"f1\",\"EmailID\":\"ada@firm.example\",\"stripetoken\":\"tok_visa\"}}"); }
            finally { Stripe.StripeStandIn.Pays = false; }
            // The licence is looked up by the posted UserID before the purchase is stored.
            Sent("Proc_Grid_ArtistFirm_FetchLicense", new { userID = "u1" });
            // The licence answered picks the plan and the description stored with the purchase.
            Sent("Proc_Grid_Payment_BasePackagePurchased", new { userID = "u1", artistFirmID = "f1", licenseType = "BASE", description = "Artist Pro: Subscribed to Base Package", stripeTokenID = "tok_visa" });
            // The customer id is made during the call, so only its "cus_" prefix can be checked.
            Assert.StartsWith("cus_", (string)svc.Sql.Call("Proc_Grid_Payment_BasePackagePurchased")["@stripeCustomerID"]);
            // Data carries the statusCode 1 as the string "1".
            Replies(reply, 200, new { Data = "1", Message = "Base package purchased", RCode = (string)null });

            // A shoot charge taken whose payment entry fails (unanswered here) is not answered as charged.
            svc.Sql.Reset();
            // The work order price is "125" with nothing paid, so the full price is due.
            svc.Sql.Answer("Proc_Grid_Payment_FetchWorkOrderDetails", null, new[] { new { WorkorderTitle = "12 Main St", WorkorderPrice = "125", AmountPaid = "", ArtistUserID = "art-1" } });
            // An empty CustomerId comes back with the connected account.
            svc.Sql.Answer("Proc_Grid_Payment_FetchConnectedAccount", null, new[] { new { StripeUserId = "acct_1", CustomerId = "" } });
            Stripe.StripeStandIn.Pays = true; // this test's own call pays
            try { reply = svc.Post("MakeShootPayment", "{\"workOrderId\":\"wo19\",\"ClientId\":\"c1\",\"TokenId\":\"t1\",\"StripeTokenId\":\"tok_visa\",\"agentUserId\":\"a1\"}"); }
            finally { Stripe.StripeStandIn.Pays = false; }
            // NewShootAgentPayment has no answer, yet its call is recorded. The price "125"
            // arrives as amount 12500, a hundredfold.
            Sent("Proc_Grid_Payment_NewShootAgentPayment", new { workOrderID = "wo19", amount = 12500 });
            // Because the payment entry has no answer, the reply carries the message
            // "GenericException" with null Data.
            Replies(reply, 200, new { Data = (string)null, Message = "GenericException", RCode = (string)null });
        }

        [Fact]
        public void J20_VolumeBuys_PaymentEntryForWorkOrderFromNewYearVolume()
        {
            svc.Sql.Reset();
            // Answers the volume payment entry with a status of 1.
            svc.Sql.Answer("Proc_Grid_Payment_EntryFromNewYearVolume", new { statusCode = 1, returnMessage = "Paid from volume" });
            var reply = svc.Post("PaymentEntryForWorkOrderFromNewYearVolume", "{\"workOrderId\":\"wo1\",\"workOrderTitle\":\"12 Main St\",\"agentUserId\":\"a1\",\"charge\":{\"Amount\":12500,\"TransactionID\":\"tx-1\"},\"tokenId\":\"t1\"}");
            // paymentType "NewYearVolume" is added by the operation. Amount and TransactionID are
            // taken from the posted charge object.
            Sent("Proc_Grid_Payment_EntryFromNewYearVolume", new { workOrderID = "wo1", workOrderTitle = "12 Main St", agentUserID = "a1", paymentType = "NewYearVolume", amount = 12500, transactionID = "tx-1" });
            // The reply is wrapped in a Result property, with the statusCode 1 given as "1".
            Replies(reply, 200, new { PaymentEntryForWorkOrderFromNewYearVolumeResult = new { Data = "1", Message = "Paid from volume", RCode = (string)null } });

            // A stale token enters no payment: the token check is the only call.
            svc.Sql.TokenValid = false;
            // Clearing only Calls keeps the scripted answers. Single below then counts just the
            // second post's calls.
            svc.Sql.Calls.Clear();
            reply = svc.Post("PaymentEntryForWorkOrderFromNewYearVolume", "{\"workOrderId\":\"wo1\",\"workOrderTitle\":\"12 Main St\",\"agentUserId\":\"a1\",\"charge\":{\"Amount\":12500,\"TransactionID\":\"tx-1\"},\"tokenId\":\"stale\"}");
            // Only the token check was made, and the reply status is 401.
            Assert.Equal("Proc_BOS_Token_Validate", svc.Sql.Calls.Single().Procedure);
            Assert.Equal(401, reply.Status);
        }

        [Fact]
        public void J21_CustomerInvoices_GenerateInvoiceByCriteria()
        {
            svc.Sql.Reset();
            // Three result sets are answered: the work order row, its package rows and its product
            // rows.
            svc.Sql.Answer("Proc_Grid_WorkOrder_GenerateInvoiceByCriteria", null,
                new[] { new { WorkOrderID = "wo1", WorkOrderName = "12 Main St", WorkOrderStatus = "Done", WorkOrderIdentity = "INV-42", AgentID = "a1", ColisterId = "",
                    AgenName = "Agent A", StartDate = "2024-05-01", EndDate = "2024-05-01", StartTime = "10:00", EndTime = "11:00", IsAgentPayed = false,
                    HLPayementStatus = false, CorporateAmountPaid = "", IsTest = false, IsCancellationOrOnHoldFeesPaid = false, CancellationType = "",
                    CancellationAmount = "", RegionID = "r1", Note = "", IsFullDay = false, AddressLine1 = "12 Main St", City = "Springfield", Latitude = "",
                    Longitude = "", State = "ST", Country = "US", PostalCode = "00000", WorkOrderPrice = "150", PaidAmount = "0", NoteToArtist = "",
                    NoteToEditor = "", MiscDescription = "" } },
                new[] { new { AreaPackageID = "ap1", AreaID = "r1", PackageID = "k1", PackageName = "Gold Shoot", AreaPackagePrice = "120", PackageTime = "60", IsDefault = false } },
                new[] { new { ProductId = "p1", ProductName = "Drone pass", ProductDescription = "", ProductTypeId = "4", ProductTime = "15", Price = "30" } });
            // This row supplies the customer's display name for the invoice.
            svc.Sql.Answer("Proc_Grid_Payment_FetchCustomerByWorkOrderID", null, new[] { new { UserID = "cu1", UserName = "pat", DisplayName = "Pat Buyer", EmailID = "pat@buyer.example" } });
            var reply = svc.Post("GenerateInvoiceByCriteria", "{\"tokenId\":\"t1\",\"customerId\":\"c1\",\"propertyId\":\"p1\",\"regionId\":\"r1\",\"packageId\":\"k1\",\"sendMail\":true}");
            // The token is checked before any invoice procedure runs.
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The posted customerId is sent as customerName, and propertyId as PropertyTitle.
            Sent("Proc_Grid_WorkOrder_GenerateInvoiceByCriteria", new { customerName = "c1", PropertyTitle = "p1", regionId = "r1", packageId = "k1" });
            // The propertyId is reused as the work order id, with user type "CUST".
            Sent("Proc_Grid_Payment_FetchCustomerByWorkOrderID", new { workOrderID = "p1", userType = "CUST" });
            // Only parts of the invoice are asserted, since RData holds the whole built text.
            Assert.Equal(200, reply.Status);
            JToken result = reply.Json["GenerateInvoiceByCriteriaResult"];
            Assert.Equal("1", (string)result["RCode"]);
            // Each part comes from the rows: the work order identity and address, the customer's
            // display name, the labelled package and add-on names, and the work order price "150"
            // shown as "$150".
            foreach (string part in new[] { "INV-42", "Pat Buyer", "12 Main St", "Package :Gold Shoot", "Add-on :Drone pass", "$150" })
                Assert.Contains(part, (string)result["RData"]); // the invoice built from the rows
        }

        [Fact]
        public void J22_ArtistInvoices_CreateInvoices()
        {
            svc.Sql.Reset();
            // Only a returnMessage is answered, with no status.
            svc.Sql.Answer("Proc_Grid_Artist_CreateInvoices", new { returnMessage = "3 invoices created" });
            var reply = svc.Post("CreateInvoices", "{\"tokenID\":\"t1\",\"userID\":\"u1\"}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The posted userID is sent as createdBy.
            Sent("Proc_Grid_Artist_CreateInvoices", new { createdBy = "u1" });
            // RCode is "Success" and Status 0, while RData carries the returnMessage.
            Replies(reply, 200, new { CreateInvoicesResult = new { RCode = "Success", RData = "3 invoices created", Status = 0 } });
        }

        [Fact]
        public void J23_ArtistCompensation_SetDefaultCompensationForUsers()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_Users_SetDefaultCompensation", new { statusCode = 1, returnMessage = "Compensation saved" });
            // IsPercentage is posted as the string "true".
            var reply = svc.Post("SetDefaultCompensationForUsers", "{\"rpComp\":{\"TokenID\":\"t1\",\"CreatedBy\":\"u9\",\"CompList\":[{\"RegionID\":\"r1\",\"PackageID\":\"k1\",\"Compensation\":\"50\",\"IsPercentage\":\"true\"}]}}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // Each CompList item becomes one RegionPackages element inside root, with its four
            // fields as attributes. The posted CreatedBy becomes loggedinUserID.
            Sent("Proc_Grid_Users_SetDefaultCompensation", new { regionPackages = "<root><RegionPackages RegionID=\"r1\" PackageID=\"k1\" Compensation=\"50\" IsPercentage=\"true\"/></root>", loggedinUserID = "u9" });
            // The returnMessage fills both RCode and RData, and Status is the statusCode 1.
            Replies(reply, 200, new { SetDefaultCompensationForUsersResult = new { RCode = "Compensation saved", RData = "Compensation saved", Status = 1 } });
        }

        [Fact]
        public void J24_Reports_FetchPaidUnPaidReport()
        {
            svc.Sql.Reset();
            // Two rows are answered, one paid and one unpaid, so both IsAgentPayed values reach
            // the reply.
            svc.Sql.Answer("Proc_Grid_Reports_FetchPaidUnPaidWorkOrders", new { statusCode = 0, returnMessage = "Fetched" }, new object[] {
                new { WorkOrderID = "wo1", AgentID = "a1", WorkOrderStatus = "Done", AgenName = "Agent A", IsAgentPayed = true, WorkOrderName = "12 Main St", StartDate = "2024-01-05",
                    StartTime = "10:00", WorkOrderIdentity = "WO-1", WorkOrderPrice = "150", RegionID = "r1", AreaName = "North", CorporateAmount = "0", WorkOrderAmountPaid = "150" },
                new { WorkOrderID = "wo2", AgentID = "a2", WorkOrderStatus = "Done", AgenName = "Agent B", IsAgentPayed = false, WorkOrderName = "3 Elm St", StartDate = "2024-01-09",
                    StartTime = "12:00", WorkOrderIdentity = "WO-2", WorkOrderPrice = "90", RegionID = "r2", AreaName = "South", CorporateAmount = "20", WorkOrderAmountPaid = "0" } });
            // PaymentStatus is posted as the number 1, and Pagesize with its own spelling.
            var reply = svc.Post("FetchPaidUnPaidReport", "{\"startDate\":\"2024-01-01\",\"endDate\":\"2024-01-31\",\"searchObj\":{\"TokenId\":\"t1\",\"PaymentStatus\":1,\"Pagesize\":\"10\",\"PageNumber\":\"2\"},\"customerId\":\"c1\",\"firmId\":\"f1\"}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // Every filter reaches the procedure as a string: the status 1 becomes "1" and
            // Pagesize becomes pageSize.
            Sent("Proc_Grid_Reports_FetchPaidUnPaidWorkOrders", new { pageSize = "10", pageNumber = "2", startDate = "2024-01-01", endDate = "2024-01-31", customerId = "c1", paymentStatus = "1", firmId = "f1" });
            Assert.Equal(200, reply.Status);
            JToken result = reply.Json["FetchPaidUnPaidReportResult"];
            Assert.Equal("Fetched", (string)result["RCode"]);
            // Nine reply fields are joined per row, in answer order. Several reply names differ
            // from the column names: AgenName becomes AgentName, CorporateAmount becomes
            // CorporateAmountPaid, and WorkOrderAmountPaid becomes WorkorderAmountPaid. The
            // booleans appear as "True" and "False".
            Assert.Equal(new[] { "wo1 Agent A True 12 Main St WO-1 150 North 0 150", "wo2 Agent B False 3 Elm St WO-2 90 South 20 0" },
                result["RData"].Select(w => string.Join(" ", new[] { "WorkOrderId", "AgentName", "IsAgentPayed", "WorkOrderName", "WorkOrderIdentity", "WorkOrderPrice", "AreaName", "CorporateAmountPaid", "WorkorderAmountPaid" }.Select(m => (string)w[m]))));
        }

        [Fact]
        public void J25_PreferredAgentSignup_StartSignupPreferredAgent()
        {
            svc.Sql.Reset();
            // The discount code row carries CodeID "code-9", the id that Create is expected to
            // receive.
            svc.Sql.Answer("Proc_Grid_PreferredAgent_FetchDiscountInfoForCode", null, new[] { new {
                CodeID = "code-9", CodeName = "Spring", Code = "SPRING25", Amount = 25.0, ValidStartDate = "2024-01-01", ValidEndDate = "2024-12-31", IsActive = true, UserID = "u0" } });
            // Create is answered with no output values or rows.
            svc.Sql.Answer("Proc_Grid_PreferredAgent_Create", null);
            HttpReply reply;
            // Like the Stripe flag, this static flag is lowered in the finally block.
            PayPal.Api.PayPalStandIn.Pays = true; // this test's own call pays
            try { reply = svc.Post("StartSignupPreferredAgent", "{\"tokenID\":\"t1\",\"userID\":\"u1\",\"type\":\"1\",\"codeID\":\"SPRING25\",\"curURL\":\"https://agent.example/signup\",\"hearFrom\":\"friend\"}"); }
            finally { PayPal.Api.PayPalStandIn.Pays = false; }
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The posted codeID text is sent as the Code parameter.
            Sent("Proc_Grid_PreferredAgent_FetchDiscountInfoForCode", new { Code = "SPRING25" });
            // The answered code's id is stored with the sign-up; the amount is the plan's full price.
            Sent("Proc_Grid_PreferredAgent_Create", new { UserID = "u1", Type = 1, DiscountCodeID = "code-9", Amount = 199.0, HearFrom = "friend" });
            // The agreement id is made during the call, so only its "I-" prefix is checked.
            Assert.StartsWith("I-", (string)svc.Sql.Call("Proc_Grid_PreferredAgent_Create")["@PPAgreementID"]);
            Replies(reply, 200, new { StartSignupPreferredAgentResult = new { RCode = "Success", RData = (string)null, Status = 1 } });

            // The sales commission pricing sends each item's commission, not its price.
            svc.Sql.Answer("Proc_Grid_PreferredAgent_UpdateSalesCommission", null);
            svc.Post("SavePreferredAgentSalesCommission", "{\"tokenID\":\"t1\",\"price\":[{\"ID\":\"1\",\"Price\":\"300\",\"SalesCommission\":\"25\"}]}");
            // The item posted with Price 300 and SalesCommission 25 is expected as Price="25".
            Assert.Contains("<Pricing ID=\"1\" Price=\"25\" />", (string)svc.Sql.Call("Proc_Grid_PreferredAgent_UpdateSalesCommission")["@pricingXml"]);
        }

        [Fact]
        public void J26_PreferredAgentPage_ExportDigitalFlyerPDF()
        {
            svc.Sql.Reset();
            // The folder must exist before the export writes into it.
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "PDFs"); // the test host's BaseDirectory has no trailing separator
            // Only the token check is answered for this call.
            var reply = svc.Post("ExportDigitalFlyerPDF", "{\"tokenID\":\"t1\",\"html\":\"<h1>Open house</h1>\",\"qrcodeContent\":\"https://agent.example/l/1\"}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" }); // the only procedure: any other is refused and fails the export
            Assert.Equal(200, reply.Status);
            JToken result = reply.Json["ExportDigitalFlyerPDFResult"];
            Assert.Equal("Success", (string)result["RCode"]);
            // The flyer code writes to BaseDirectory + "PDFs\\".
            Assert.Contains("Open house", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "PDFs", (string)result["RData"])));
        }

        [Fact]
        public void J27_PreferredAgentEvents_CreatePreferredAgentEvent()
        {
            svc.Sql.Reset();
            // Create is answered with no output values or rows.
            svc.Sql.Answer("Proc_Grid_PreferredAgent_CreateEvent", null);
            var reply = svc.Post("CreatePreferredAgentEvent", "{\"tokenID\":\"t1\",\"eventName\":\"Spring open house\",\"agentID\":\"a1\",\"brokerageID\":\"b1\",\"startDate\":\"2024-04-01\",\"endDate\":\"2024-04-30\",\"paType\":2}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The dates are sent under Event-prefixed names, and paType as
            // PreferredAgentEventType, the integer 2.
            Sent("Proc_Grid_PreferredAgent_CreateEvent", new { EventName = "Spring open house", AgentID = "a1", BrokerageID = "b1", EventStartDate = "2024-04-01", EventEndDate = "2024-04-30", PreferredAgentEventType = 2 });
            // A Create with no answer values still replies Success with Status 1.
            Replies(reply, 200, new { CreatePreferredAgentEventResult = new { RCode = "Success", RData = "Success", Status = 1 } });

            // An event without an enabled flag or type is listed with the defaults.
            svc.Sql.Answer("Proc_Grid_PreferredAgent_FetchEvent", new { RowCount = 1 }, new[] { new { EventID = "e1", EventName = "Spring open house", EventStartDate = "2024-04-01", EventEndDate = "2024-04-30",
                EventIsEnabled = (bool?)null, EventType = (int?)null, AgentName = "Ann", AgentEmailAddress = "ann@example.com", AgentPhoto = "", BrokerageName = "Oak Realty", BrokerageLogo = "" } });
            // There is no Reset, so the token answer from the first post still applies.
            reply = svc.Post("FetchPreferredAgentEvent", "{\"tokenID\":\"t1\",\"searchObj\":{\"PageNumber\":1,\"PageSize\":10}}");
            JToken listed = reply.Json["FetchPreferredAgentEventResult"];
            // The listed fields are camel-cased. The null flag is read as false and the null type
            // as 0.
            Assert.Equal(new object[] { 1, "Spring open house", false, 0 }, new object[] { (int)listed["Status"], (string)listed["RData"][0]["eventName"], (bool)listed["RData"][0]["eventIsEnabled"], (int)listed["RData"][0]["eventType"] });
        }

        [Fact]
        public void J28_PreferredBrokers_EditPreferredBrokerSettings()
        {
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_PreferredBroker_EditBrokerSettings", null);
            // Arrays, numbers and flags are posted together in one body.
            var reply = svc.Post("EditPreferredBrokerSettings", "{\"tokenID\":\"t1\",\"brokerID\":\"b1\",\"isEnabled\":true,\"adminAgentIDs\":[\"a1\",\"a2\"],\"notificationIDs\":[\"n1\"],\"volumeBuyDiscount\":5.5,\"volumeBuyPercent\":10,\"payableAuthorized\":true,\"hideAmountPaidConfirmation\":false,\"changeForAll\":true}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The two ID arrays are joined with commas: ["a1","a2"] becomes "a1,a2". The percent
            // 10 arrives as the double 10.0, and hideAmountPaidConfirmation as
            // HidePaidConfirmation.
            Sent("Proc_Grid_PreferredBroker_EditBrokerSettings", new { BrokerID = "b1", IsEnabled = true, AdminAgentIDs = "a1,a2", NotificationIDs = "n1", VolumeBuyDiscount = 5.5,
                VolumeBuyPercent = 10.0, PayableAuthorized = true, HidePaidConfirmation = false, ChangeForAll = true });
            Replies(reply, 200, new { EditPreferredBrokerSettingsResult = new { RCode = "Success", RData = "Success", Status = 1 } });
        }

        [Fact]
        public void J29_BrandAmbassadors_RequestForBrandAmbassador()
        {
            svc.Sql.Reset();
            // The insert is answered with no output values or rows.
            svc.Sql.Answer("Proc_Insert_Brand_Ambassador", null);
            // The stored name comes from this row, not from the posted userName.
            svc.Sql.Answer("Proc_BOS_User_FetchBasicInformation", null, new[] { new { DisplayName = "Ada Lovelace", EmailID = "ada@example.com" } });
            // The listing is taken before the post, for NewMail.
            string[] mails = Directory.GetFiles(svc.PickupFolder);
            var reply = svc.Post("RequestForBrandAmbassador", "{\"userId\":\"" + AmbassadorId + "\",\"userName\":\"Ada\",\"paymentTypeId\":\"1\",\"paypalEmail\":\"ada@pay.example\",\"userType\":\"agent\",\"tokenId\":\"t1\"}");
            Sent("Proc_BOS_Token_Validate", new { tokenID = "t1" });
            // The user id is sent as a Guid, and paymentTypeId "1" as the integer 1.
            Sent("Proc_Insert_Brand_Ambassador", new { UserId = Guid.Parse(AmbassadorId), userType = "agent", paymentTypeId = 1, paypalEmail = "ada@pay.example" });
            // The agreement HTML embeds the posted userName.
            Assert.Contains("<span id='ambUser'>Ada</span>", (string)svc.Sql.Call("Proc_Insert_Brand_Ambassador")["@agreement"]);
            Sent("Proc_BOS_User_FetchBasicInformation", new { userID = Guid.Parse(AmbassadorId) });
            // The posted userType "agent" appears upper-cased as AGENT.
            Assert.Contains("<p>Name: Ada Lovelace</p><p>UserType: AGENT</p>", NewMail(mails)); // support is told, with the stored name
            Replies(reply, 200, new { RequestForBrandAmbassadorResult = new { RCode = (string)null, RData = "success", Status = 1 } });
            // A request turned down gets no approval mail.
            svc.Sql.Answer("Proc_Approve_Brand_Ambassador", new { statusCode = 1, returnMessage = "Updated" });
            // A fresh listing is taken, so the comparison below covers only this call.
            mails = Directory.GetFiles(svc.PickupFolder);
            reply = svc.Post("ApproveBrandAmbassador", "{\"tokenId\":\"t1\",\"approved\":false,\"userId\":\"" + AmbassadorId + "\"}");
            // The posted approved flag, false, reaches the procedure with the user id as a Guid.
            Sent("Proc_Approve_Brand_Ambassador", new { userId = Guid.Parse(AmbassadorId), approved = false });
            // The listings are equal, so this call added no file.
            Assert.Equal(mails, Directory.GetFiles(svc.PickupFolder));
        }

        [Fact]
        public void J30_Reminders_SendWorkOrderRemainderEmail()
        {
            // A shoot due in 48 hours, for an artist who confirms by mail: the agent, the support team and the artist are
            // mailed, the artist's mail built from the work order's tables (0 order, 1 package, 2 products, 3 schedule),
            // and the schedule is marked mailed.
            const string artist = "d95603ae-7ab2-4bc7-8930-03c66f04d86d";
            // The reminder procedure returns one schedule row.
            svc.Sql.Reset();
            // The schedule row holds the artist id in lower case, and the agent's address and name
            // for the agent's mail.
            svc.Sql.Answer("Proc_Grid_FetchWorkSchedulesBefore48Hours", null, new[] { new { WorkOrderID = "wo30", ArtistID = artist, UserID = "u30", StartDate = "2024-05-02",
                AgentEmail = "agent@example.com", AgentName = "Agent A", ArtistEmail = "art@example.com", ArtistName = "Art Lee", WorkOrderName = "12 Oak St", ShootTime = "09:00" } });
            // Every column of the order row gets a plain value. Only AgenName, AgentPhoneNumber
            // and the work order id and name feed the asserts.
            var order = new { WorkOrderID = "wo30", WorkOrderName = "12 Oak St", WorkOrderStatus = "", WorkOrderIdentity = "", AgentID = "", ColisterId = "", CoListerName = "",
                AgentCreditRemaining = 0, VolumentAmount = 0, DiscountAmount = 0, AgentCreditRemaining20 = 0, AgentCreditRemaining15 = 0, AgentCreditRemaining10 = 0,
                SharedAgentCreditRemaining20 = 0, SharedAgentCreditRemaining15 = 0, SharedAgentCreditRemaining10 = 0, VolumeAmount20 = 0, DiscountAmount20 = 0,
                VolumeAmount15 = 0, DiscountAmount15 = 0, VolumeAmount10 = 0, DiscountAmount10 = 0, NewYearSharedAgentCreditRemaining20 = 0,
                NewYearSharedAgentCreditRemaining15 = 0, NewYearSharedAgentCreditRemaining10 = 0, NewYearAgentCreditRemaining20 = 0, NewYearAgentCreditRemaining15 = 0,
                NewYearAgentCreditRemaining10 = 0, NewYearVolumeAmount20 = 0, NewYearDiscountAmount20 = 0, NewYearVolumeAmount15 = 0, NewYearDiscountAmount15 = 0,
                NewYearVolumeAmount10 = 0, NewYearDiscountAmount10 = 0, AmbassadorCreditRemaining = 0, AmbassadorPaymentAmount = 0, AgenName = "Agent A",
                StartDate = "", EndDate = "", StartTime = "", EndTime = "", AgentPhoneNumber = "555-0100", IsAgentPayed = 0, HLPayementStatus = 0, CorporateAmountPaid = "",
                BrokerageFirmId = "", BrokerageFirmName = "", IsCancellationOrOnHoldFeesPaid = 0, AgentRefund = 0, AgentRefundDiscount = 0, BrokerRefund = 0,
                BrokerRefundDiscount = 0, IsTest = 0, ShowProperty = 0, AmountToBeChargedForAgent = 0, HasDiscount = 0, DiscountAmt = 0, DiscountApprovedBy = "",
                DiscountDescription = "", IsLeadGenEnabled = 0, CancellationType = "", CancellationAmount = "", CancellationAmountPaid = "", TotalBedroomCount = 0,
                TotalBathroomCount = 0, ListingStatus = "", TotalSquarefootLand = "", TotalSquarefootHouse = "", TotalHalfBathRooms = "", MLSNumber = "", PropertyPrice = "",
                PropertyType = 0, SubPropetyType = "", RegionID = "", Note = "", IsFullDay = 0, AddressLine1 = "", City = "", Latitude = "", Longitude = "", State = "",
                Country = "", PostalCode = "", WorkOrderPrice = "", PaidAmount = "", NoteToArtist = "", NoteToEditor = "", MiscDescription = "", ArtistNames = "",
                FirmName = "", AdditionalItemsPrice = "", IsOnline = 0 };
            // Builds a schedule row with the artist id upper-cased. Its type and note vary per
            // row.
            Func<string, string, object> shoot = (type, note) => new { ArtistID = artist.ToUpper(), ArtistName = "Art Lee", StartDate = "", StartTime = "", EndDate = "", EndTime = "",
                NoteToArtist = note, ProductTypeID = type, UserPhoto = "" };
            // The products table is empty. The two schedule rows carry types "4" then "1", and
            // only the first has a note.
            svc.Sql.Answer("Proc_Grid_WorkOrder_FetchWorkOrder", null, new object[] { order },
                new[] { new { AreaPackageID = "", AreaID = "", PackageID = "", PackageName = "Gold Shoot", AreaPackagePrice = "", PackageTime = "", IsDefault = false } },
                new object[0], new[] { shoot("4", "Gate code 12"), shoot("1", "") });
            // The mailed-flag update is answered so that it can succeed.
            svc.Sql.Answer("Proc_WorkOrderSchedule_UpdateMailSentOfWorkOrderSchedule", null);
            string[] before = Directory.GetFiles(svc.PickupFolder);
            // A GET call whose query selects the 48-hour window.
            var reply = svc.Get("SendWorkOrderRemainderEmail?timebefore=48Hr");
            // The reply is checked before the mails, with RData "Success" and Status 1.
            Replies(reply, 200, new { SendWorkOrderRemainderEmailResult = new { RCode = (string)null, RData = "Success", Status = 1 } });
            string[] mails = Directory.GetFiles(svc.PickupFolder).Except(before).Select(File.ReadAllText).ToArray();
            Assert.Equal(3, mails.Length); // the agent's, the support team's and the artist's
            // The agent's mail names the agent from the schedule row.
            Assert.Contains(mails, m => m.Contains("To: agent@example.com") && m.Contains("<p>Name: Agent A</p>"));
            // Exactly one of the three mails goes to the artist's address.
            string mail = Assert.Single(mails, m => m.Contains("To: art@example.com"));
            // The schedule types "4" and "1" are expected as "Drone,Photos". The note comes from
            // the first schedule row, and the confirm link ends with the artist id in the lower
            // case of the schedule row.
            foreach (string part in new[] { "PackageName: Gold Shoot", "ShootType: Drone,Photos", "AgentPhone: 555-0100", "Notes: Gate code 12",
                "/GridService.svc/ConfirmWorkOrderByEmail?W=wo30&U=u30&A=" + artist })
                Assert.Contains(part, mail);
            // The lookup of the update call stands as the check that the schedule was marked
            // mailed.
            svc.Sql.Call("Proc_WorkOrderSchedule_UpdateMailSentOfWorkOrderSchedule");
        }

        [Fact]
        public void J31_Diagnostics_LogExceptionFromMobile()
        {
            svc.Sql.Reset();
            // A new GUID suffix keeps this message unique, so the assert finds this run's line
            // even if the log already holds others.
            string message = "Mobile: NullReferenceException in ShootList " + Guid.NewGuid().ToString("N");
            // JObject builds the body, so the message is escaped as JSON.
            var reply = svc.Post("LogExceptionFromMobile", JObject.FromObject(new { message }).ToString());
            // The reply is Success with Status 0.
            Replies(reply, 200, new { LogExceptionFromMobileResult = new { RCode = "Success", RData = "Success", Status = 0 } });
            // The log file is named from today's date as day, month and two-digit year inside the
            // ErrorLog folder that LogHelper gives.
            string log = Path.Combine(Grid_API.BusinessLayer.LogHelper.GetFolder("ErrorLog"), "Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt");
            Assert.Contains(message, File.ReadAllText(log));
        }
    }
}
