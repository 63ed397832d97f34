/*
 * Generic envelope: a Message, a boolean StatusCode and a typed UserData payload.
 */
namespace Grid_API.DTO
{
    public class Grid_DTO<T>
    {
        public string Message { get; set; }
        public bool StatusCode { get; set; }
        public T UserData { get; set; }
    }
}
