namespace Grid_API.DTO
{
    public class AssociateProducts
    {
        public string TokenID { get; set; }
    }
}
