namespace Brarolio.Service_DTO
{
    // Status values of a response: 0 is success, 1 an error.
    public enum RequestStatus
    {
        Error = 1
    }

    public static class ResponseStatus
    {
        public const int Error = 1;
    }

    public static class Status
    {
        public const int Failed = 1;
    }
}
