/*
 * Pairs an area's package list and add-on list with a Message string for the caller.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class OnlinePackageProductDTO
    {
        public List<AreaAdOnDTO> AreaAdOnList { get; set; }
        public List<AreaPackageDTO> AreaPackageList { get; set; }
        public string Message { get; set; }
    }
}
