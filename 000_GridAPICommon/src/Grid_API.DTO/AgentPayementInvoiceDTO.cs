/*
 * Bundles a customer's mail details with invoice HTML, a paid flag, and the work order's price and
 * title as strings.
 */
namespace Grid_API.DTO
{
    public class AgentPayementInvoiceDTO
    {
        public CustomerDetailForMail customerDTO { get; set; }
        public string InvoiceHtml { get; set; }
        public bool IsAgentPayed { get; set; }
        public string WorkorderPrice { get; set; }
        public string WorkorderTitle { get; set; }
    }
}
