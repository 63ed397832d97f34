namespace Grid_API.DTO
{
    // The broker's agents counted as the preferred agent count report counts them.
    public class PreferredBrokerCount : PreferredAgentCount
    {
    }
}
