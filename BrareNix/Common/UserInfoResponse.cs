/*
 * User profile as returned: names, email, phone, whether the phone is registered, and a Patron
 * flag.
 */
namespace BrareNix.Common
{
    public class UserInfoResponse
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneIsRegistered { get; set; }

        public bool Patron { get; set; }
    }

}
