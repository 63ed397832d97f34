namespace BOS_UserManagementDTO
{
    // OperationType names the change, e.g. "Delete".
    public class UserStatus
    {
        public string ClientID { get; set; }
        public string ModifiedBy { get; set; }
        public string OperationType { get; set; }
        public string UserID { get; set; }
    }
}
