/*
 * Bundles what is shown for one work order: the work order and its basic info, the package and
 * additional packages, and products and additional products. It also holds the artist schedule and
 * names, the firm name, and the cancellation amount, amount paid and type.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class WorkOrderViewDTO
    {
        public List<AreaPackageDTO> AdditionalPackageList { get; set; }
        public List<ProductDTO> AdditionalProductList { get; set; }
        public string ArtistNames { get; set; }
        public string CancellationAmount { get; set; }
        public string CancellationAmountPaid { get; set; }
        public string CancellationType { get; set; }
        public string FirmName { get; set; }
        public AreaPackageDTO PackageObj { get; set; }
        public List<ProductDTO> ProductList { get; set; }
        public List<ArtistScheduleDTO> schedule { get; set; }
        public WorkOrderBasicInfo WorkorderInfo { get; set; }
        public WorkOrderDTO WorkOrderObj { get; set; }
    }
}
