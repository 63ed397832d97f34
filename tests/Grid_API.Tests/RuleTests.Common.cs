using System.Data.SqlClient;
using Brarolio.Service_DataAccessLayer;
using Xunit;

namespace Grid_API.Tests
{
    public class CommonRuleTests
    {
        // The layers' catch blocks expect SqlException itself; the token check answers "not valid".
        [Fact]
        public void UnreachableDatabaseRaisesSqlExceptionAndRefusesTokens()
        {
            var dal = new CommonDataAccessLayer();
            Assert.Throws<SqlException>(() => dal.FetchData("Proc_Grid_WorkOrder_FetchWorkOrder", new SqlCommand(), true, true));
            Assert.False(dal.IsTokenValid("any-token"));
        }
    }
}
