/*
 * Carries paging, filters and caller identity for list and report queries. ReportCommand always
 * sends Pagesize and PageNumber, and sends UserId, SearchType (as speciality), StartDate and
 * EndDate only when they are not empty. PaymentStatus and ViewCustomerSupportAction are ints; the
 * rest are strings.
 */
namespace Grid_API.DTO
{
    public class SearchByQueryDTO
    {
        public string ClientId { get; set; }
        public string EndDate { get; set; }
        public string IsOnline { get; set; }
        public string IsTest { get; set; }
        public string OrderBy { get; set; }
        public string PageNumber { get; set; }
        public string Pagesize { get; set; }
        public int PaymentStatus { get; set; }
        public string SearchInput { get; set; }
        public string SearchType { get; set; }
        public string StartDate { get; set; }
        public string TokenId { get; set; }
        public string UserId { get; set; }
        public int ViewCustomerSupportAction { get; set; }
        public string WorkOrderStatus { get; set; }
    }
}
