/*
 * Settings for one flyer: an int dpi, zero until set, beside string pixel, image count and two
 * template values.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentDigitalFlyer
    {
        public int dpi { get; set; }
        public string flyerID { get; set; }
        public string flyerTemplate1 { get; set; }
        public string flyerTemplate2 { get; set; }
        public string image { get; set; }
        public string numOfImages { get; set; }
        public string pixels { get; set; }
    }
}
