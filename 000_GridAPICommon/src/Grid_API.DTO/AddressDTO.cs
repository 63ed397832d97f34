/*
 * Carries one address with every field a string except the int AddressID. Latitude and Longitude
 * are text, so callers parse them before any arithmetic, and PostalCode and ZipCode are separate
 * properties set independently.
 */
namespace Grid_API.DTO
{
    public class AddressDTO
    {
        public string Address { get; set; }
        public int AddressID { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string IsMailingAddressSameAsHome { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string PostalCode { get; set; }
        public string SearchText { get; set; }
        public string State { get; set; }
        public string UserID { get; set; }
        public string ZipCode { get; set; }
    }
}
