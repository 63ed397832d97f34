namespace Grid_API.DTO
{
    // The artist's dashboard holds the same totals and map points as the firm's.
    public class ArtistDashboard : FirmDashboard
    {
    }
}
