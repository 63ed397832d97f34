/*
 * Describes one shoot as a flat report row. It covers the customer and their brokerage, the work
 * order and its status, the region, and the shoot address split into street, city, state, postal
 * code and country. It also covers prices, fees, credits owed and paid flags. Every member is a
 * string, flags and money included, so nothing is typed or checked here.
 */
namespace Grid_API.DTO
{
    public class ShootReport
    {
        public string AverageWorkOrderPrice { get; set; }
        public string CancellationFee { get; set; }
        public string CorporateAmountPaid { get; set; }
        public string CustomerBrokerageName { get; set; }
        public string CustomerCreatedOn { get; set; }
        public string CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string DeliveredProduct { get; set; }
        public string IsActive { get; set; }
        public string IsCorporateAmountPaid { get; set; }
        public string IsPaid { get; set; }
        public string RegionId { get; set; }
        public string RegionName { get; set; }
        public string ShootAddress { get; set; }
        public string ShootAddressCity { get; set; }
        public string ShootAddressCountry { get; set; }
        public string ShootAddressPostalCode { get; set; }
        public string ShootAddressState { get; set; }
        public string ShootPrice { get; set; }
        public string ShootSchduledDate { get; set; }
        public string ShootSpecialities { get; set; }
        public string TotalBrandCreditOwed { get; set; }
        public string TotalCreditOwed { get; set; }
        public string TotalNYCreditOwed { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// WorkorderID and WorkorderIdentity are two separate values for the same work order.
        /// </summary>
        public string WorkorderID { get; set; }
        public string WorkorderIdentity { get; set; }
        public string WorkOrderStatus { get; set; }
    }
}
