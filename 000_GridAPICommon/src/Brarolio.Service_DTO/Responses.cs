/*
 * ResponseDTO is what CommonDataAccessLayer returns. CustomResponse, UserResponse and
 * FolderResponse are the shapes the calendar, user and DAMS layers build from it, with RCode or
 * Message carrying the procedure's message.
 */
namespace Brarolio.Service_DTO
{
    public class CustomResponse<T>
    {
        public string RCode { get; set; }
        public T RData { get; set; }
        public int Status { get; set; }
    }

    public class ResponseDTO<T>
    {
        public string RCode { get; set; }
        public T RData { get; set; }
        public int Status { get; set; }
    }

    public class UserResponse<T>
    {
        public string Message { get; set; }
        public bool StatusCode { get; set; }
        public T UserData { get; set; }
    }

    public class FolderResponse<T>
    {
        public string ExistingFolderId { get; set; }
        public string Message { get; set; }
        public T RData { get; set; }
    }
}
