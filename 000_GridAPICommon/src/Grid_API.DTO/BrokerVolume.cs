/*
 * A brokerage's volume-buy balance, discount and percent as doubles, plus whether payment is
 * authorized.
 */
namespace Grid_API.DTO
{
    public class BrokerVolume
    {
        public string BrokerageFirmId { get; set; }
        public bool PayableAuthorized { get; set; }
        public double VolumeBuyBalance { get; set; }
        public double VolumeBuyDiscount { get; set; }
        public double VolumeBuyPercent { get; set; }
    }
}
