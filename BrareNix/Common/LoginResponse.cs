/*
 * Reply to sign-in and registration: user id, auth token and expiry time.
 */
using System;

namespace BrareNix.Common
{
    public class LoginResponse
    {
        public string Id { get; set; }
        public string Auth_Token { get; set; }
        public DateTime Expires_In { get; set; }
    }
}
