using System.Runtime.Serialization;

namespace Grid_API.DTO
{
    [KnownType(typeof(ProductDetailsDtoList))]
    public class ProductDetailsDTOList
    {
    }

    // The business layer's spelling of the same list; the service layer returns it as ProductDetailsDTOList.
    public class ProductDetailsDtoList : ProductDetailsDTOList
    {
    }
}
