/*
 * Tests the sign-in page the app opens on and the routes out of it. Each test starts signed out on
 * MainPage inside a NavigationPage. They cover a good sign-in reaching the tabs with isLogged set
 * and a stored token, and the errors for unaccepted terms, a wrong password and a malformed email.
 * They also cover guest access, the links that open the browser, and moving to registration or
 * back from the Account tab.
 */
using System;
using System.IO;
using System.Linq;
using BrareNix.View_Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace BrareNix.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void AppStartsOnSignIn()
        {
            Assert.IsType<NavigationPage>(Phone.App.MainPage);
            Assert.IsType<LoginViewModel>(Assert.IsType<MainPage>(Page).BindingContext);
        }

        [Fact]
        public void SignInOpensTheTabs()
        {
            SignIn(NewAccount());

            Assert.IsType<TabbedContainerPage>(Phone.App.MainPage);
            // The cast throws if isLogged is missing or not a bool.
            Assert.True((bool)Application.Current.Properties["isLogged"]);
            Assert.NotNull(SecureStorage.GetAsync("auth_token").Result);
        }

        [Fact]
        public void SignInSaysWhyItFailed()
        {
            var account = NewAccount();
            Type("Email", account.Email);
            Type("Password", account.Password);
            Tap("Sign In");
            Assert.Contains("You must accept the Terms of Use", Screen);

            // Only the password changes, so the credential error is the one left; the email typed
            // earlier stays.
            Tap("[ ]");
            Type("Password", "wrong-password");
            Tap("Sign In");
            Assert.Contains("Invalid credentials please try again.", Screen);

            Type("Email", "ann.example.com");
            Tap("Sign In");
            Assert.Contains("Invalid email, please reenter your email address.", Screen);
            // Each failure leaves the app on the sign-in page.
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void GuestAccessOpensTheTabsSignedOut()
        {
            Tap("Guest Access");
            Phone.Do("tab Account");

            Assert.IsType<TabbedContainerPage>(Phone.App.MainPage);
            Assert.Contains("Please login to view account information", Screen);
        }

        [Fact]
        public void LinksOpenTheBrowser()
        {
            // The host reports browser launches as console lines, so output is captured, and
            // finally restores it even if a tap fails.
            var console = Console.Out;
            var opened = new StringWriter();
            Console.SetOut(opened);
            try
            {
                Tap("Forgot Password?");
                Tap("Terms of Use");
                Tap("Sign Up");
                Tap("Terms of Use");
            }
            finally
            {
                Console.SetOut(console);
            }

            // Three lines: Forgot Password and both Terms of Use taps; Sign Up changes page
            // without opening the browser.
            Assert.Equal(new[]
            {
                "Browser opens https://weatherapp.example/Identity/Account/ForgotPassword",
                "Browser opens https://weatherapp.example/TermsOfUse.pdf",
                "Browser opens https://weatherapp.example/TermsOfUse.pdf"
            }, opened.ToString().Split(Environment.NewLine).Where(line => line.StartsWith("Browser opens ")));
        }

        [Fact]
        public void SignUpOpensRegistration()
        {
            Tap("Sign Up");

            Assert.IsType<RegisterViewModel>(Assert.IsType<RegisterPage>(Page).BindingContext);
        }

        [Fact]
        public void AccountTabLoginOpensSignIn()
        {
            Tap("Guest Access");
            Phone.Do("tab Account");
            Tap("Login");

            Assert.IsType<MainPage>(Page);
        }
    }
}
