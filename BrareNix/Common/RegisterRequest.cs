/*
 * Registration payload checked by DataAnnotations in RegisterViewModel.TryValidate before sending.
 * [Required] on the bool never fails, because a bool is never null; only the string attributes can
 * reject input.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareNix.Common
{
    public class RegisterRequest
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }

        [Required]
        public string Password { get; set; }

        [Required]
        public string ConfirmedPassword { get; set; }

        [Required]
        public string FirstName { get; set; }

        [Required]
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }

        public bool RegisterPhone { get; set; }

        [Required]
        public bool AcceptTermsOfUse { get; set; }


    }
}
