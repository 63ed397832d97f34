/*
 * Describes one service area with its zip code, state, price, compensation and product list, and
 * nests the fuller ArtistArea record in AreaObj. IsHomeLocation appears both here and on
 * ArtistArea as separate values, and Product is null until a caller sets it.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AreaDTO
    {
        public string AreaId { get; set; }
        public string AreaName { get; set; }
        public ArtistArea AreaObj { get; set; }
        public string AreaPackagePrice { get; set; }
        public string AreaShortName { get; set; }
        public string AreaZipCode { get; set; }
        public string ArtistFirmID { get; set; }
        public string ClientID { get; set; }
        public string Compensation { get; set; }
        public bool IsHomeLocation { get; set; }
        public bool IsPercentage { get; set; }
        public List<ProductDTO> Product { get; set; }
        public string SearchText { get; set; }
        public string State { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
    }
}
