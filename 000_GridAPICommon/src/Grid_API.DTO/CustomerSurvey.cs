/*
 * Holds one filled-in feedback form as twenty string properties with no logic. Each reviewed topic
 * appears as a pair, a Rating and a Comments value, alongside AboutExperience and three ID
 * strings.
 */
namespace Grid_API.DTO
{
    public class CustomerSurvey
    {
        public string AboutExperience { get; set; }
        public string AgentID { get; set; }
        public string AgentPortalComments { get; set; }
        /// <summary>
        /// Ratings are strings with no range check, so a consumer that averages them must parse
        /// each one and decide what to do with null or non-numeric text.
        /// </summary>
        public string AgentPortalRating { get; set; }
        public string CustomerServiceComments { get; set; }
        public string CustomerServiceRating { get; set; }
        public string PhotographsComments { get; set; }
        public string PhotographsRating { get; set; }
        public string RecommendBrarolioComments { get; set; }
        public string RecommendBrarolioRating { get; set; }
        public string SalesComments { get; set; }
        public string SalesRating { get; set; }
        public string ShootComments { get; set; }
        public string ShootRating { get; set; }
        public string TokenID { get; set; }
        public string UseBrarolioComments { get; set; }
        public string UseBrarolioRating { get; set; }
        public string VideoComments { get; set; }
        public string VideoRating { get; set; }
        public string WorkOrderID { get; set; }
    }
}
