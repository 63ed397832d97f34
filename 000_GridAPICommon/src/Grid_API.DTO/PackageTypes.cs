/*
 * One package type as an int ID and a name.
 */
namespace Grid_API.DTO
{
    public class PackageTypes
    {
        public int PackageTypeID { get; set; }
        public string PackageTypeName { get; set; }
    }
}
