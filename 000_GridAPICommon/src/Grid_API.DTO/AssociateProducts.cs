/*
 * Names an artist and the products to link to them, with client, token and user ids.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AssociateProducts
    {
        public string ArtistId { get; set; }
        public string ClientID { get; set; }
        public List<ProductDTO> Product { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
    }
}
