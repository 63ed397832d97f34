/*
 * A postal address with an int AddressID, zero until set, and coordinates kept as strings, so
 * Latitude and Longitude need parsing before any distance math.
 */
namespace Grid_API.DTO
{
    public class MailAddressDTO
    {
        public int AddressID { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string PostalCode { get; set; }
        public string SearchText { get; set; }
        public string State { get; set; }
    }
}
