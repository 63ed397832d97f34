/*
 * A payment: an int Amount, which holds whole numbers only, and a TransactionID.
 */
namespace Grid_API.DTO
{
    public class PaymentDto
    {
        public int Amount { get; set; }
        public string TransactionID { get; set; }
    }
}
