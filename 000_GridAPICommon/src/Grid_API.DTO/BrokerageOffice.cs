/*
 * One brokerage office, with name, number and an IsDeleted flag, tied to its firm by
 * BrokerageFirmID.
 */
namespace Grid_API.DTO
{
    public class BrokerageOffice
    {
        public string BrokerageFirmID { get; set; }
        public bool IsDeleted { get; set; }
        public string OfficeID { get; set; }
        public string OfficeName { get; set; }
        public string OfficeNumber { get; set; }
    }
}
