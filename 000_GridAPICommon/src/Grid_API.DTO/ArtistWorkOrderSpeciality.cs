/*
 * One product type on a work order, with quantity as a string.
 */
namespace Grid_API.DTO
{
    public class ArtistWorkOrderSpeciality
    {
        public string ProductQuantity { get; set; }
        public string ProductType { get; set; }
        public string ProductTypeId { get; set; }
    }
}
