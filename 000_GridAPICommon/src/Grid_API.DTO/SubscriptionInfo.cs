/*
 * Pairs a message with subscription data of any type T.
 */
namespace Grid_API.DTO
{
    public class SubscriptionInfo<T>
    {
        public string Message { get; set; }
        public T SubscriptionData { get; set; }
    }
}
