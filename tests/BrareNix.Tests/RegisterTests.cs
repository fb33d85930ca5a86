/*
 * Tests the registration page, reached by tapping Sign Up in the constructor. Fill types all five
 * fields. The tests check that a valid registration signs in and stores the account and token,
 * that one error shows at a time as each problem is fixed in turn, and that the Sign In link
 * returns to the sign-in page.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace BrareNix.Tests
{
    public class RegisterTests : AppTest
    {
        public RegisterTests() => Tap("Sign Up");

        void Fill(string email, string firstName, string lastName, string password, string confirmPassword)
        {
            Type("Email", email);
            Type("First Name", firstName);
            Type("Last Name", lastName);
            Type("Password", password);
            Type("Confirm Password", confirmPassword);
        }

        [Fact]
        public void RegisterSignsTheNewAccountIn()
        {
            Fill("bo@example.org", "Bo", "Ray", "secret1", "secret1");
            // The box starts unticked; without this tap registration is refused over the Terms of
            // Use.
            Tap("[ ]");
            Tap("Register");

            Assert.IsType<TabbedContainerPage>(Phone.App.MainPage);
            Assert.Equal("Ray", Server.Store.Find("bo@example.org").LastName);
            Assert.NotNull(SecureStorage.GetAsync("auth_token").Result);
        }

        [Fact]
        public void RegisterSaysWhatIsWrong()
        {
            // The errors come in order: terms, existing user, email format, password match,
            // password length, then the empty last name.
            var taken = NewAccount();
            Fill(taken.Email, "Ann", "Lee", "secret1", "secret1");
            Tap("Register");
            Assert.Contains("You must accept the Terms of Use", Screen);

            // The box stays ticked from here on, since Fill does not touch it.
            Tap("[ ]");
            Tap("Register");
            Assert.Contains("User already exists.", Screen);

            Type("Email", "someone");
            Tap("Register");
            Assert.Contains("Invalid email, please reenter your email address.", Screen);

            Fill("cy@example.org", "Cy", "", "secret1", "secret2");
            Tap("Register");
            Assert.Contains("Passwords do not match", Screen);

            // Five characters, one short of the six required.
            Type("Password", "short");
            Type("Confirm Password", "short");
            Tap("Register");
            Assert.Contains("Passwords must be atleast 6 characters in length", Screen);

            Type("Password", "secret1");
            Type("Confirm Password", "secret1");
            Tap("Register");
            Assert.Contains("The LastName field is required.", Screen);
            // None of the failed attempts created this account.
            Assert.Null(Server.Store.Find("cy@example.org"));
        }

        [Fact]
        public void SignInLinkGoesBack()
        {
            Tap("Sign In");

            Assert.IsType<MainPage>(Page);
        }
    }
}
