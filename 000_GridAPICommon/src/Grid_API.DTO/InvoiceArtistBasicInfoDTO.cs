/*
 * The artist's name, contact details and a postal address as nine strings, in the shape
 * InvoiceDetailDTO.Artist uses.
 */
namespace Grid_API.DTO
{
    public class InvoiceArtistBasicInfoDTO
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string ArtistName { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
    }
}
