/*
 * Holds one integer count, FreeToursLeft, which is zero on a new instance.
 */
namespace Grid_API.DTO
{
    public class FreeToursDTO
    {
        public int FreeToursLeft { get; set; }
    }
}
