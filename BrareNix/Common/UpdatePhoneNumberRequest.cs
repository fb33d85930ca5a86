/*
 * Carries a phone number and whether to subscribe it.
 */
namespace BrareNix.Common
{
    public class UpdatePhoneNumberRequest
    {
        public string PhoneNumber { get; set; }
        public bool Subscribe { get; set; }
    }

   
}
