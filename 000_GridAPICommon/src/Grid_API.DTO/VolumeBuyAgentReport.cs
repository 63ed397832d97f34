/*
 * One row of an agent volume purchase report: the customer, the purchase amount and date, the
 * total purchased, the volume type, and the remaining amounts overall and per sale. All values are
 * strings.
 */
namespace Grid_API.DTO
{
    public class VolumeBuyAgentReport
    {
        public string BlackFridaySaleReaminingAmount { get; set; }
        public string CustomerName { get; set; }
        public string NewYearSaleReaminingAmount { get; set; }
        public string PurchaseAmount { get; set; }
        public string PurchaseDate { get; set; }
        public string ReaminingAmount { get; set; }
        public string TotalPurchaseAmount { get; set; }
        public string VolumeType { get; set; }
    }
}
