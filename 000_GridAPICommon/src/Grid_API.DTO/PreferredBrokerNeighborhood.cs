/*
 * One neighborhood entry with a title, a hero image and two video URLs; IsEnabled starts false.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerNeighborhood
    {
        public string HeroUrl { get; set; }
        public bool IsEnabled { get; set; }
        public string NeighborhoodID { get; set; }
        public string Title { get; set; }
        public string VideoSDUrl { get; set; }
        public string VideoUrl { get; set; }
    }
}
