using Xunit;

namespace Grid_API.Tests
{
    [Collection("Service")]
    public class StartRuleTests
    {
        readonly ServiceFixture svc;
        public StartRuleTests(ServiceFixture s) { svc = s; }

        // Members out of parameter order, with an unknown nested member: operationType "Add" and
        // userObj bound by name reach the user insert, which the SQL Server stand-in fails (no answer).
        [Fact]
        public void WrappedBodyBindsMembersByNameAndSkipsUnknownOnes()
        {
            svc.Sql.Reset();
            var reply = svc.Post("AddFirmUser", "{\"firmId\":\"f1\",\"extra\":[1,{\"a\":{\"b\":2}}],\"operationType\":\"Add\",\"userObj\":{\"FirstName\":\"Pat\",\"EmailID\":\"pat@example.com\"}}");
            Assert.Equal(200, reply.Status);
            Assert.Equal("SQLException", (string)reply.Json["AddFirmUserResult"]["RCode"]);
            Assert.Equal("pat@example.com", svc.Sql.Call("Proc_BOS_User_AddRecord")["@emailID"]);
        }

        [Theory]
        [InlineData("not json")]
        [InlineData("{\"operationType\":\"Add\",")]   // cut off after a member
        public void MalformedBodyIsAnsweredWithAnErrorAndTheServiceStaysUp(string body)
        {
            Assert.InRange(svc.Post("AddFirmUser", body).Status, 400, 599);
            var reply = svc.Post("AddFirmUser", "{\"operationType\":\"List\"}");
            Assert.Equal(200, reply.Status);
            Assert.Equal(0, (int)reply.Json["AddFirmUserResult"]["Status"]);
        }
    }
}
