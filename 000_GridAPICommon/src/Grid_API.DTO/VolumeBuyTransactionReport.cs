/*
 * One work order row of a volume purchase transaction report. It holds the customer, region, shoot
 * address, date and price, the average work order price, the credit owed, and flags for payment,
 * activity and which sale's volume was used. SharedAgentUserId is a user id separate from UserID.
 * All values, flags included, are strings.
 */
namespace Grid_API.DTO
{
    public class VolumeBuyTransactionReport
    {
        public string AverageWorkOrderPrice { get; set; }
        public string CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string IsActive { get; set; }
        public string IsBlackFridayVolumeUsed { get; set; }
        public string IsNewYearVolumeUsed { get; set; }
        public string IsPaid { get; set; }
        public string RegionId { get; set; }
        public string RegionName { get; set; }
        public string SharedAgentUserId { get; set; }
        public string ShootAddress { get; set; }
        public string ShootPrice { get; set; }
        public string ShootSchduledDate { get; set; }
        public string TotalCreditOwed { get; set; }
        public string UserID { get; set; }
        public string WorkorderID { get; set; }
        public string WorkorderIdentity { get; set; }
    }
}
