/*
 * Records an artist's equipment: three yes/no flags plus model names as free text, with no check
 * that a model name matches a flag.
 */
namespace Grid_API.DTO
{
    public class ArtistEquipment
    {
        public string DslrModelName { get; set; }
        public string EventTypeVideoEquipment { get; set; }
        public bool Has3DCamera { get; set; }
        public bool Has3dCompanyCamera { get; set; }
        public string HotShoeFlashModelName { get; set; }
        public string StabilizerModelName { get; set; }
        public string WideAngleLensModelName { get; set; }
        public bool WillingToBuyEquipment { get; set; }
    }
}
