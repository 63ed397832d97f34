/*
 * Holds one preferred-agent record as lower-camel properties. Most are strings, amounts included.
 * The four lightBox flags are the only booleans and type is the only int, so all of them read as
 * false or zero on a new instance. The pp-prefixed strings and returnURL sit beside the plan and
 * discount fields, and no code here links them.
 */
namespace Grid_API.DTO
{
    public class PreferredAgent
    {
        public string amount { get; set; }
        public string bioHeroUrl { get; set; }
        public string bioVideoSDUrl { get; set; }
        public string bioVideoUrl { get; set; }
        public string discountAmount { get; set; }
        public string discountCodeID { get; set; }
        public string discountCodeName { get; set; }
        public string hearFrom { get; set; }
        public bool lightBoxBrandedWebPage { get; set; }
        public bool lightBoxForce { get; set; }
        public bool lightBoxLeadNotification { get; set; }
        public bool lightBoxPreferredAgentPage { get; set; }
        public string name { get; set; }
        public string nickname { get; set; }
        public string paID { get; set; }
        public string ppAgreementID { get; set; }
        public string ppApprovalURL { get; set; }
        public string ppPlanID { get; set; }
        public string ppStatus { get; set; }
        public string ppToken { get; set; }
        public string returnURL { get; set; }
        public string status { get; set; }
        /// <summary>
        /// type is a bare int with no enum here, so its meaning lives with whatever reads it; zero
        /// is also the unset value.
        /// </summary>
        public int type { get; set; }
        public string userID { get; set; }
    }
}
