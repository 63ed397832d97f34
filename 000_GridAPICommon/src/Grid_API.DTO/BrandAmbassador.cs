/*
 * Describes one brand ambassador with agreement, approval and payout details. Money amounts and
 * dates are strings, TransactionCount is the only number, and IsActive and IsApproved are separate
 * flags, so an approved ambassador can still be inactive.
 */
namespace Grid_API.DTO
{
    public class BrandAmbassador
    {
        public string Agreement { get; set; }
        public string ApprovalDate { get; set; }
        public string DueAmount { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public bool IsApproved { get; set; }
        public string LastModifiedOn { get; set; }
        public string PaidAmount { get; set; }
        public string PaypalEmail { get; set; }
        public string RequestDate { get; set; }
        public string TotalEarned { get; set; }
        public int TransactionCount { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
    }
}
