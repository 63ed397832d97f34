/*
 * Carries the filters of a property search: bath, bed and price ranges, brokerage firm and office,
 * a start and end date, paging, ordering, search text and type, and a work order status. Every
 * value, numbers and dates included, is a string.
 */
namespace Grid_API.DTO
{
    public class PropertySearchDTO
    {
        public string BathMax { get; set; }
        public string BathMin { get; set; }
        public string BedMax { get; set; }
        public string BedMin { get; set; }
        public string BrokerageFirmID { get; set; }
        public string EndDate { get; set; }
        public string OfficeID { get; set; }
        public string OrderBy { get; set; }
        public string PageNumber { get; set; }
        public string Pagesize { get; set; }
        public string PriceMax { get; set; }
        public string PriceMin { get; set; }
        public string SearchInput { get; set; }
        public string SearchType { get; set; }
        public string StartDate { get; set; }
        public string WorkOrderStatus { get; set; }
    }
}
