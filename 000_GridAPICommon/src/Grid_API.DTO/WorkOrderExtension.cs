/*
 * Names a work order, its client, an action type and a hero image URL.
 */
namespace Grid_API.DTO
{
    public class WorkOrderExtension
    {
        public string ClientID { get; set; }
        public string HeroImageUrl { get; set; }
        public string typeOfAction { get; set; }
        public string WorkOrderID { get; set; }
    }
}
