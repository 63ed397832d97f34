/*
 * A discount code with a double Amount, an IsActive flag and a validity window whose start and end
 * dates are unchecked strings.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentDiscountCode
    {
        public double Amount { get; set; }
        public string Code { get; set; }
        public string CodeID { get; set; }
        public string CodeName { get; set; }
        public bool IsActive { get; set; }
        public string UserID { get; set; }
        public string ValidEndDate { get; set; }
        public string ValidStartDate { get; set; }
    }
}
