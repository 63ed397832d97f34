/*
 * Mileage charge for one shoot date, with distance and price as strings.
 */
namespace Grid_API.DTO
{
    public class InvoiceMileageDTO
    {
        public string BillablePrice { get; set; }
        public string Distance { get; set; }
        public string ShootDate { get; set; }
    }
}
