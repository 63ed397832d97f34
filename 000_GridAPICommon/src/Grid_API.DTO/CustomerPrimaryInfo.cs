namespace Grid_API.DTO
{
    // A customer of a list, with the profile fields FetchAgentByID reads.
    public class CustomerPrimaryInfo : CustomerDTO
    {
    }
}
