/*
 * Batch of CustomArtistPay entries with creator, TokenID and a TotalPrice string that nothing here
 * computes from the list.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ListCustomArtistPay
    {
        public List<CustomArtistPay> artistList { get; set; }
        public string CreatedBy { get; set; }
        public string TokenID { get; set; }
        public string TotalPrice { get; set; }
    }
}
