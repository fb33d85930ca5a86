/*
 * Sign-in payload: email, password and terms-acceptance flag, serialized by LoginViewModel.
 */
namespace BrareNix.Common
{
    public class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public bool AcceptTermsOfUse { get; set; }
    }

}
