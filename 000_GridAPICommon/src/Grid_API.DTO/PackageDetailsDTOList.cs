/*
 * Wraps a list of PackageDTO entries, null until assigned.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class PackageDetailsDTOList
    {
        public List<PackageDTO> PackageList { get; set; }
    }
}
