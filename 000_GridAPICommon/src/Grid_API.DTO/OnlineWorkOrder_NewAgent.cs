/*
 * Two display strings: the package and add-on text plus the total duration.
 */
namespace Grid_API.DTO
{
    public class OnlineWorkOrder_NewAgent
    {
        public string PackageAndAddOnText { get; set; }
        public string TotalDuration { get; set; }
    }
}
