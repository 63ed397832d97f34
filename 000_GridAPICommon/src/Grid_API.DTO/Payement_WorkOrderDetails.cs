/*
 * Payment view of one work order: title, price, amount paid and artist user ID.
 */
namespace Grid_API.DTO
{
    public class Payement_WorkOrderDetails
    {
        public string AmountPaid { get; set; }
        public string ArtistUserID { get; set; }
        public string WorkorderPrice { get; set; }
        public string WorkorderTitle { get; set; }
    }
}
