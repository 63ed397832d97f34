/*
 * Batch of BrokerageAgentDiscount entries sent with the creator and a TokenID.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ListBrokerageAgentDiscount
    {
        public List<BrokerageAgentDiscount> CompList { get; set; }
        public string CreatedBy { get; set; }
        public string TokenID { get; set; }
    }
}
