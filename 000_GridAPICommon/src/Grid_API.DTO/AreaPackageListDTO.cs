/*
 * Groups area packages with the list of package types, a Message and a separately set Count.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AreaPackageListDTO
    {
        public List<AreaPackageDTO> AreaPackageList { get; set; }
        public int Count { get; set; }
        public string Message { get; set; }
        public List<PackageTypes> PackagesTypes { get; set; }
    }
}
