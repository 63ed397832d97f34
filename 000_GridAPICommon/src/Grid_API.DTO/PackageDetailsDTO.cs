/*
 * Names one package by its PackageID string and nothing else.
 */
namespace Grid_API.DTO
{
    public class PackageDetailsDTO
    {
        public string PackageID { get; set; }
    }
}
