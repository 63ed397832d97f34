/*
 * Adds a RegionPackageCompensation list to the fields UserDTO carries.
 */
using System.Collections.Generic;
using Brarolio.Service_DTO;

namespace Grid_API.DTO
{
    public class ListRegionPackageCompensation : UserDTO
    {
        public List<RegionPackageCompensation> CompList { get; set; }
    }
}
