using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Grid_API.Tests
{
    // One test a job (J16 to J31 of the jobs map): one operation of the job over HTTP, as the program runs it.
    // No SQL Server here: the token check answers "not valid" and data calls fail, so each test asserts the
    // reply the operation's own code gives for that.
    [Collection("Service")]
    public class JobTests_J16_J31
    {
        const string Unauthorized = Brarolio.Service_Helper.Constant.UnAuthorized;
        readonly ServiceFixture svc;
        public JobTests_J16_J31(ServiceFixture s) { svc = s; }

        void Replies(HttpReply reply, int status, object expected)
        {
            Assert.Equal(status, reply.Status);
            JToken want = JToken.FromObject(expected), got = reply.Json;
            foreach (JToken hint in got.SelectTokens("$..__type").ToList()) hint.Parent.Remove(); // the serializer's type hints
            Assert.True(JToken.DeepEquals(want, got), "expected " + want.ToString(Newtonsoft.Json.Formatting.None) + " got " + reply.Body);
        }

        [Fact]
        public void J16_Registration_StandardRegisterUser()
        {
            int mails = Directory.GetFiles(svc.PickupFolder).Length;
            var reply = svc.Post("StandardRegisterUser", "{\"registrationObj\":{\"ArtistFirmName\":\"Bright Lens\",\"DisplayName\":\"Ada\",\"EmailID\":\"ada@firm.example\",\"Description\":\"Listing photos\"}}");
            // The user is stored by the database: BaseRegisterUser fails as GenericException, so no verification mail.
            Replies(reply, 200, new { Data = (string)null, Message = "GenericException", RCode = (string)null });
            Assert.Equal(mails, Directory.GetFiles(svc.PickupFolder).Length);
        }

        [Fact]
        public void J17_Subscriptions_AddSubscription()
        {
            var reply = svc.Post("AddSubscription", "{\"subscription\":{\"SubscriptionName\":\"Gold\",\"ClientID\":\"c1\",\"SubscriptionDescription\":\"10 shoots a month\",\"SubscriptionPrice\":\"199.00\",\"ModifiedBy\":\"u1\"}}");
            // The stored plan comes from the database; the business layer swallows the SQLException and answers empty.
            Replies(reply, 200, new { AddSubscriptionResult = new { Message = (string)null, SubscriptionData = (object)null } });
        }

        [Fact]
        public void J18_BrandedPagesAndEmbedCodes_GenerateWOEmbedCode()
        {
            var reply = svc.Post("GenerateWOEmbedCode", "{\"embedCodeDetails\":{}}");
            // The new embed code's id comes from the database; the service puts the DAL's error name in RData.
            Replies(reply, 200, new { GenerateWOEmbedCodeResult = new { RCode = (string)null, RData = "GenericException", Status = 0 } });
        }

        [Fact]
        public void J19_StripePayments_BasePackagePurchased()
        {
            var reply = svc.Post("BasePackagePurchased", "{\"registrationObj\":{\"UserID\":\"u1\",\"ArtistFirmID\":\"f1\",\"EmailID\":\"ada@firm.example\",\"stripetoken\":\"tok_visa\"}}");
            // The firm's licence (which plan to charge) comes from the database: GetFirmLicense fails before Stripe is asked.
            Replies(reply, 200, new { Data = (string)null, Message = "GenericException", RCode = (string)null });
        }

        [Fact]
        public void J20_VolumeBuys_PaymentEntryForWorkOrderFromNewYearVolume()
        {
            var reply = svc.Post("PaymentEntryForWorkOrderFromNewYearVolume", "{\"workOrderId\":\"wo1\",\"workOrderTitle\":\"12 Main St\",\"agentUserId\":\"a1\",\"charge\":{},\"tokenId\":\"t1\"}");
            // The payment entry is written by the database; the tokenId is not checked here.
            Replies(reply, 200, new { PaymentEntryForWorkOrderFromNewYearVolumeResult = new { Data = (string)null, Message = "GenericException", RCode = (string)null } });
        }

        [Fact]
        public void J21_CustomerInvoices_GenerateInvoiceByCriteria()
        {
            var reply = svc.Post("GenerateInvoiceByCriteria", "{\"tokenId\":\"t1\",\"customerId\":\"c1\",\"propertyId\":\"p1\",\"regionId\":\"r1\",\"packageId\":\"k1\",\"sendMail\":true}");
            // The token is checked in the database, which does not answer: 401 with an empty reply.
            Replies(reply, 401, new { GenerateInvoiceByCriteriaResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J22_ArtistInvoices_CreateInvoices()
        {
            var reply = svc.Post("CreateInvoices", "{\"tokenID\":\"t1\",\"userID\":\"u1\"}");
            // The token is checked in the database, which does not answer: 401 with an empty reply.
            Replies(reply, 401, new { CreateInvoicesResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J23_ArtistCompensation_SetDefaultCompensationForUsers()
        {
            var reply = svc.Post("SetDefaultCompensationForUsers", "{\"rpComp\":{\"TokenID\":\"t1\",\"CompList\":[{\"RegionID\":\"r1\",\"PackageID\":\"k1\",\"Compensation\":\"50\",\"IsPercentage\":\"true\"}]}}");
            // The token is checked in the database, which does not answer: the unauthorized reply.
            Replies(reply, 200, new { SetDefaultCompensationForUsersResult = new { RCode = Unauthorized, RData = Unauthorized, Status = 1 } });
        }

        [Fact]
        public void J24_Reports_FetchPaidUnPaidReport()
        {
            var reply = svc.Post("FetchPaidUnPaidReport", "{\"startDate\":\"2024-01-01\",\"endDate\":\"2024-01-31\",\"searchObj\":{\"TokenId\":\"t1\",\"PaymentStatus\":1},\"customerId\":\"c1\",\"firmId\":\"f1\"}");
            // The token is checked in the database, which does not answer: the unauthorized reply.
            Replies(reply, 200, new { FetchPaidUnPaidReportResult = new { RCode = Unauthorized, RData = (object)null, Status = 1 } });
        }

        [Fact]
        public void J25_PreferredAgentSignup_StartSignupPreferredAgent()
        {
            var reply = svc.Post("StartSignupPreferredAgent", "{\"tokenID\":\"t1\",\"userID\":\"u1\",\"type\":\"monthly\",\"codeID\":\"\",\"curURL\":\"https://agent.example/signup\",\"hearFrom\":\"friend\"}");
            // The token is checked in the database, which does not answer: 401 with an empty reply.
            Replies(reply, 401, new { StartSignupPreferredAgentResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J26_PreferredAgentPage_ExportDigitalFlyerPDF()
        {
            var reply = svc.Post("ExportDigitalFlyerPDF", "{\"tokenID\":\"t1\",\"html\":\"<h1>Open house</h1>\",\"qrcodeContent\":\"https://agent.example/l/1\"}");
            // The token is checked in the database, which does not answer: 401 and no flyer.
            Replies(reply, 401, new { ExportDigitalFlyerPDFResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J27_PreferredAgentEvents_CreatePreferredAgentEvent()
        {
            var reply = svc.Post("CreatePreferredAgentEvent", "{\"tokenID\":\"t1\",\"eventName\":\"Spring open house\",\"agentID\":\"a1\",\"brokerageID\":\"b1\",\"startDate\":\"2024-04-01\",\"endDate\":\"2024-04-30\",\"paType\":2}");
            // The token is checked in the database, which does not answer: 401 with an empty reply.
            Replies(reply, 401, new { CreatePreferredAgentEventResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J28_PreferredBrokers_EditPreferredBrokerSettings()
        {
            var reply = svc.Post("EditPreferredBrokerSettings", "{\"tokenID\":\"t1\",\"brokerID\":\"b1\",\"isEnabled\":true,\"adminAgentIDs\":[\"a1\"],\"notificationIDs\":[\"n1\"],\"volumeBuyDiscount\":5.5,\"volumeBuyPercent\":10,\"payableAuthorized\":true,\"hideAmountPaidConfirmation\":false,\"changeForAll\":false}");
            // The token is checked in the database, which does not answer: 401 with an empty reply.
            Replies(reply, 401, new { EditPreferredBrokerSettingsResult = new { RCode = (string)null, RData = (string)null, Status = 0 } });
        }

        [Fact]
        public void J29_BrandAmbassadors_RequestForBrandAmbassador()
        {
            var reply = svc.Post("RequestForBrandAmbassador", "{\"userId\":\"u1\",\"userName\":\"Ada\",\"paymentTypeId\":\"1\",\"paypalEmail\":\"ada@pay.example\",\"userType\":\"AGENT\",\"tokenId\":\"t1\"}");
            // The token is checked in the database, which does not answer: the unauthorized reply, no agreement PDF or mail.
            Replies(reply, 200, new { RequestForBrandAmbassadorResult = new { RCode = Unauthorized, RData = Unauthorized, Status = 0 } });
        }

        [Fact]
        public void J30_Reminders_SendWorkOrderRemainderEmail()
        {
            string sqlError = null;
            try { using (var con = new SqlConnection(ConfigurationManager.ConnectionStrings["GridConnection"].ConnectionString)) con.Open(); }
            catch (SqlException ex) { sqlError = ex.Message; }
            var reply = svc.Get("SendWorkOrderRemainderEmail");
            // The schedules due come from the database: its SqlException (again when marking mails sent) is the reply.
            Assert.Equal(200, reply.Status);
            JToken result = reply.Json["SendWorkOrderRemainderEmailResult"];
            Assert.Equal(1, (int)result["Status"]);
            Assert.Equal(JTokenType.Null, result["RData"].Type);
            Assert.StartsWith(sqlError.Split('\n')[0], (string)result["RCode"]); // SqlClient appends retries to the message
        }

        [Fact]
        public void J31_Diagnostics_LogExceptionFromMobile()
        {
            string message = "Mobile: NullReferenceException in ShootList " + Guid.NewGuid().ToString("N");
            var reply = svc.Post("LogExceptionFromMobile", JObject.FromObject(new { message }).ToString());
            Replies(reply, 200, new { LogExceptionFromMobileResult = new { RCode = "Success", RData = "Success", Status = 0 } });
            string log = Path.Combine(Grid_API.BusinessLayer.LogHelper.GetFolder("ErrorLog"), "Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt");
            Assert.Contains(message, File.ReadAllText(log));
        }
    }
}
