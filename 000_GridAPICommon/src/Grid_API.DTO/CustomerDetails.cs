namespace Grid_API.DTO
{
    // A customer with all that FetchAgentByID reads of an agent.
    public class CustomerDetails : CustomerDTO
    {
    }
}
