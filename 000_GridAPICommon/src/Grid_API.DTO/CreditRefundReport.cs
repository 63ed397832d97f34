/*
 * Refund and refund-discount totals for agent and broker, as doubles.
 */
namespace Grid_API.DTO
{
    public class CreditRefundReport
    {
        public double AgentRefund { get; set; }
        public double AgentRefundDiscount { get; set; }
        public double BrokerRefund { get; set; }
        public double BrokerRefundDiscount { get; set; }
    }
}
