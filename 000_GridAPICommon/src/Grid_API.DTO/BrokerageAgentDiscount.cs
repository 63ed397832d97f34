/*
 * A discount from a brokerage to an agent for a package type; IsPercentage sits beside separate
 * Amount and FlatAmount strings.
 */
namespace Grid_API.DTO
{
    public class BrokerageAgentDiscount
    {
        public string AgentID { get; set; }
        public string Amount { get; set; }
        public string BrokerageID { get; set; }
        public string DiscountType { get; set; }
        public string FlatAmount { get; set; }
        public bool IsPercentage { get; set; }
        public string PackageTypeID { get; set; }
        public string PackageTypeName { get; set; }
    }
}
