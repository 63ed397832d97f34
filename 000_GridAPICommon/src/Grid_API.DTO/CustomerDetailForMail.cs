/*
 * Carries four string values about one user as a plain property bag, without logic or defaults
 * beyond null.
 */
namespace Grid_API.DTO
{
    public class CustomerDetailForMail
    {
        public string DisplayName { get; set; }
        public string EmailID { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
    }
}
