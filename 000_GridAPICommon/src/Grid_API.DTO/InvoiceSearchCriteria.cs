/*
 * Invoice filter: a free SearchTag plus customer, property and region ID strings, with TokenId.
 */
namespace Grid_API.DTO
{
    public class InvoiceSearchCriteria
    {
        public string CustomerId { get; set; }
        public string PropertyId { get; set; }
        public string RegionId { get; set; }
        public string SearchTag { get; set; }
        public string TokenId { get; set; }
    }
}
