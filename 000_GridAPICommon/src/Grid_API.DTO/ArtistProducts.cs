namespace Grid_API.DTO
{
    // One of the artist's products, as FetchProductsAndAreasBasedOnArtist reads them.
    public class ArtistProducts : ProductDTO
    {
    }
}
