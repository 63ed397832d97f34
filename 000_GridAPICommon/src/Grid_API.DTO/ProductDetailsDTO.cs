/*
 * Names one product by its ProductID string and nothing else.
 */
namespace Grid_API.DTO
{
    public class ProductDetailsDTO
    {
        public string ProductID { get; set; }
    }
}
