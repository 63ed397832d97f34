/*
 * Carries five money figures for one work order invoice, all as unparsed strings.
 */
namespace Grid_API.DTO
{
    public class FinanceInvoice
    {
        public string AgentAmountPaid { get; set; }
        public string BrokerVolumeAmount { get; set; }
        public string BrokerVolumeDiscount { get; set; }
        public string WorkorderDiscount { get; set; }
        public string WorkorderPrice { get; set; }
    }
}
