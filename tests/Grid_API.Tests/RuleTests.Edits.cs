/*
 * Checks through the running service that EditWorkOrder and UpdateWorkOrder send the named work
 * order's values to the edit procedure, return its message and never call the add procedure, and
 * that a refused package update stops before any further procedure call. Each test first clears
 * the recorded calls with Reset, scripts a procedure's reply with Answer, then inspects what the
 * service sent through Call and Calls. The class shares one ServiceFixture through the "Service"
 * collection, so its tests run one after another against the same host.
 */
using System.Linq;
using Xunit;

namespace Grid_API.Tests
{
    // Edits change what they name, and what follows a save waits for the procedure's answer.
    [Collection("Service")]
    public class EditRuleTests
    {
        /// <summary>
        /// Supplied by xUnit from the collection fixture, so every test here sees the same host and
        /// SQL listener.
        /// </summary>
        readonly ServiceFixture svc;
        public EditRuleTests(ServiceFixture s) { svc = s; }

        [Fact]
        public void EditAndUpdateWorkOrderSaveTheWorkOrderTheyNameAndAddNone()
        {
            // The fixture is shared, so without Reset the calls recorded by earlier tests would
            // still be in the log.
            svc.Sql.Reset();
            svc.Sql.Answer("Proc_Grid_WorkOrder_EditWorkOrder", new { statusCode = 0, returnMessage = "Work order updated" });
            var edit = svc.Post("EditWorkOrder", "{\"workOrderObj\":{\"basicWorkOrderInfo\":{\"WorkOrderId\":\"W-77\",\"AgentId\":\"A-1\"},\"workOrderDTO\":{\"PackageId\":\"P-1\",\"ArtistScheduleObj\":[]}}}");
            // The basic info supplies the work order and agent ids and the work order DTO supplies
            // the package id.
            Assert.Equal(new object[] { "W-77", "A-1", "P-1" }, new[] { "@workOrderId", "@agentId", "@packageId" }.Select(n => svc.Sql.Call("Proc_Grid_WorkOrder_EditWorkOrder")[n]));
            Assert.Equal("Work order updated", (string)edit.Json["Message"]);
            // An update carries no basic info: only the work order's own values, none reset by an empty basic group.
            var update = svc.Post("UpdateWorkOrder", "{\"workOrderObj\":{\"WorkOrderId\":\"W-78\",\"PackageId\":\"P-2\",\"ArtistScheduleObj\":[]}}");
            // The edit above already called this procedure with W-77, so the assertion below only
            // passes if Call returns the latest matching call.
            SqlCall call = svc.Sql.Call("Proc_Grid_WorkOrder_EditWorkOrder");
            Assert.Equal(new object[] { "W-78", "P-2" }, new[] { call["@workOrderId"], call["@packageId"] });
            // If @isAgentPayed is absent, the update path sent no basic-info parameters.
            Assert.False(call.Values.ContainsKey("@isAgentPayed"));
            Assert.Equal("Work order updated", (string)update.Json["Message"]);
            Assert.DoesNotContain(svc.Sql.Calls, c => c.Procedure == "Proc_Grid_WorkOrder_AddWorkOrder");
        }

        [Fact]
        public void RefusedPackageUpdateLinksNoProductsOrAreas()
        {
            svc.Sql.Reset();
            // statusCode 1 acts as the procedure's refusal, and its returnMessage becomes the
            // whole UpdatePackageResult.
            svc.Sql.Answer("Proc_Grid_Package_UpdateRecord", new { statusCode = 1, returnMessage = "Package name already exists" });
            var reply = svc.Put("UpdatePackage", "{\"package\":{\"PackageID\":\"k1\",\"PackageName\":\"Gold\",\"ModifiedBy\":\"u1\",\"Product\":[{\"ProductID\":\"p1\"}],\"Area\":[{\"AreaID\":\"r1\"}]}}");
            Assert.Equal("Package name already exists", (string)reply.Json["UpdatePackageResult"]);
            // Exactly one call: the product p1 and area r1 in the body must not be linked after a
            // refusal.
            Assert.Equal(new[] { "Proc_Grid_Package_UpdateRecord" }, svc.Sql.Calls.Select(c => c.Procedure));
        }
    }
}
