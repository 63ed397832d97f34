/*
 * Generic reply pairing a Message string with typed PackageData.
 */
namespace Grid_API.DTO
{
    public class PackageInfo<T>
    {
        public string Message { get; set; }
        public T PackageData { get; set; }
    }
}
