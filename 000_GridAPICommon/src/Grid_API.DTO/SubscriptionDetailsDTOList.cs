/*
 * Holds a list of subscriptions with a message and a Count. Count is its own property and is not
 * derived from the list.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class SubscriptionDetailsDTOList
    {
        public int Count { get; set; }
        public List<SubscriptionDetailsDTO> ListOfSubscriptions { get; set; }
        public string Message { get; set; }
    }
}
