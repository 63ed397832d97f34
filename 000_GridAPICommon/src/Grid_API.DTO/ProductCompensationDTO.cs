/*
 * Compensation setup for one product; DefaultCompensation is a string read together with the
 * IsPercentage flag, and both flags start false.
 */
namespace Grid_API.DTO
{
    public class ProductCompensationDTO
    {
        public string DefaultCompensation { get; set; }
        public bool IsPercentage { get; set; }
        public bool IsRequired { get; set; }
        public string ProductDescription { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductPrice { get; set; }
        public string ProductTypeID { get; set; }
    }
}
