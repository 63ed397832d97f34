/*
 * Generic reply pairing a Message string with typed ProductData.
 */
namespace Grid_API.DTO
{
    public class ProductInfo<T>
    {
        public string Message { get; set; }
        public T ProductData { get; set; }
    }
}
