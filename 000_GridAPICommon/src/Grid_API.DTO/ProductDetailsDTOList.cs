using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Grid_API.DTO
{
    [KnownType(typeof(ProductDetailsDtoList))]
    public class ProductDetailsDTOList
    {
        public List<ProductDTO> ProductList { get; set; }
    }

    // Another spelling of the same list, which the business layer returned before it returned ProductDetailsDTOList.
    public class ProductDetailsDtoList : ProductDetailsDTOList
    {
    }
}
