/*
 * A priced item with a sales ID and a commission, all five values strings.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentCommissionPricing
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Price { get; set; }
        public string SALES_ID { get; set; }
        public string SalesCommission { get; set; }
    }
}
