/*
 * Holds a user's profile: id and user name, salutation, title, first, last and display name,
 * gender, date of birth, email, phone and photo. All values are strings.
 */
namespace Grid_API.DTO
{
    public class UsersDetailsDTO
    {
        public string DateOfBirth { get; set; }
        public string DisplayName { get; set; }
        public string EmailId { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Salutation { get; set; }
        public string Title { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UserPhoto { get; set; }
    }
}
