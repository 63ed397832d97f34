namespace Grid_API.DTO
{
    public class CreditRefundReport
    {
    }
}
