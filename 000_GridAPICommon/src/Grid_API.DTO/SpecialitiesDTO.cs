/*
 * Holds one product type id, as a string.
 */
namespace Grid_API.DTO
{
    public class SpecialitiesDTO
    {
        public string ProductTypeID { get; set; }
    }
}
