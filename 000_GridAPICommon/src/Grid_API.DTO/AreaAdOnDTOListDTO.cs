/*
 * Wraps a list of area add-ons; the list is null until set.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AreaAdOnDTOListDTO
    {
        public List<AreaAdOnDTO> AreaAdOnList { get; set; }
    }
}
