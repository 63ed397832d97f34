/*
 * One row of a per-agent total report: identity, area and contact strings plus a work order count
 * and price total, both kept as text.
 */
namespace Grid_API.DTO
{
    public class CustomerTotalShootReport
    {
        public string AgentID { get; set; }
        public string AgentName { get; set; }
        public string AreaName { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }
        public string TotalWorkOrderPrice { get; set; }
        public string TotalWorkOrders { get; set; }
    }
}
