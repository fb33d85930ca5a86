/*
 * Editable user details: first name, last name and phone number.
 */
namespace BrareNix.Common
{
    public class UpdateUserInfoViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
    }
}
