/*
 * One add-on product for an area, with price and time as strings.
 */
namespace Grid_API.DTO
{
    public class AreaAdOnDTO
    {
        public string Price { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductTime { get; set; }
    }
}
