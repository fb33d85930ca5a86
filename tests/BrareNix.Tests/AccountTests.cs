/*
 * Drives the Account tab through the text phone against the in-memory server, and checks what the
 * tab shows and what it changes in the server's Account records, in SecureStorage and in the app's
 * isLogged property. Each test signs in an account from NewAccount and opens the tab with
 * OpenAccount, then taps, types and answers alerts. The offline cases run after GoOffline and
 * check what the app keeps and what it clears when a call can't complete.
 */
using System;
using BrareNix.Api;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace BrareNix.Tests
{
    public class AccountTests : AppTest
    {
        readonly Account account;

        public AccountTests()
        {
            account = NewAccount();
            // This is the form the server stores, "+1" and ten digits, and the tab shows it as
            // "(555) 123-4567".
            account.Phone = "+15551234567";
        }

        /// <summary>
        /// Called again after each sign-out, because signing out returns to MainPage and the tab
        /// has to be opened anew.
        /// </summary>
        void OpenAccount(Account signingIn)
        {
            SignIn(signingIn);
            Phone.Do("tab Account");
        }

        [Fact]
        public void AccountShowsNameEmailAndPhone()
        {
            OpenAccount(account);
            Assert.Contains("First Name: Ann", Screen);
            Assert.Contains(account.Email, Screen);
            Assert.Contains(": (555) 123-4567", Screen);

            Tap("Sign Out");
            OpenAccount(NewAccount());
            // Only the field account is given a phone, so a fresh account shows the phone as "not
            // added".
            Assert.Contains(": not added", Screen);

            // Offline, the tab keeps what it showed.
            GoOffline();
            // Leaving the tab and coming back sends it Appearing again, which is when it would ask
            // the server again.
            Phone.Do("tab Map");
            Phone.Do("tab Account");
            Assert.Contains("First Name: Ann", Screen);
        }

        [Fact]
        public void UpdateStoresNamesAndPhone()
        {
            OpenAccount(account);
            Type("First Name", "Bo");
            Type("Last Name", "Ray");
            // The server takes only ten bare digits and adds "+1", so "(555) 987-6543" must reach
            // it as 5559876543 and is stored as "+15559876543".
            Type("(123) 123-1234", "(555) 987-6543");
            Tap("Update");
            Assert.Contains("Update Sucessful", Screen);
            Answer("Ok");

            Assert.Equal(("Bo", "Ray", "+15559876543"), (account.FirstName, account.LastName, account.Phone));
            Assert.Contains(": (555) 987-6543", Screen);

            // With no phone added, only the names change.
            Tap("Sign Out");
            // An empty phone is sent as none, and the server then leaves Phone null.
            var phoneless = NewAccount();
            OpenAccount(phoneless);
            Type("First Name", "Cy");
            Tap("Update");
            Assert.Contains("Update Sucessful", Screen);
            Answer("Ok");
            Assert.Equal(("Cy", null), (phoneless.FirstName, phoneless.Phone));
        }

        [Fact]
        public void SubscriptionsShowBuyOrExpiry()
        {
            // The date is three months ahead, so the subscription is active and the server sends
            // its expiry in the invariant "d" form that the assertion builds.
            account.PushExpires = DateTime.UtcNow.AddMonths(3);
            OpenAccount(account);

            Assert.Contains("Expires: " + account.PushExpires.Value.ToString("d", System.Globalization.CultureInfo.InvariantCulture), Screen);
            // $4.99 buys push and $19.99 buys SMS, so an active push subscription hides only its
            // own buy button.
            Assert.DoesNotContain("Buy $4.99", Screen);
            Assert.Contains("Buy $19.99", Screen);
        }

        [Fact]
        public void BuyingIsDeclinedUnlessTheStoreIsPaid()
        {
            OpenAccount(account);
            // CrossInAppBilling declines while Paid is false, so the receipt route is never called
            // and PushExpires stays null.
            Tap("Buy $4.99");
            Assert.Null(account.PushExpires);
            Assert.Contains("Buy $4.99", Screen);

            // Paid is static state shared by every test, so finally resets it even if the tap
            // throws.
            CrossInAppBilling.Current.Paid = true;
            try
            {
                Tap("Buy $19.99");
            }
            finally
            {
                CrossInAppBilling.Current.Paid = false;
            }
            // The receipt route sets the expiry one year ahead, so it is well past now.
            Assert.True(account.SmsExpires > DateTime.UtcNow);
            Assert.DoesNotContain("Buy $19.99", Screen);
            Assert.Contains("Expires: ", Screen);
        }

        [Fact]
        public void TestAlertAsksTheServer()
        {
            OpenAccount(account);
            Tap("Test Alert");

            // The server's TestAlert route adds one to this count on each call.
            Assert.Equal(1, account.TestAlerts);
        }

        [Fact]
        public void SignOutStopsAlertsAndClearsTheSession()
        {
            OpenAccount(account);
            Tap("Sign Out");

            Assert.True(account.AlertsStopped);
            Assert.Null(SecureStorage.GetAsync("auth_token").Result);
            Assert.False((bool)Application.Current.Properties["isLogged"]);
            Assert.IsType<MainPage>(Page);

            // Offline, the session is still cleared.
            OpenAccount(account);
            GoOffline();
            Tap("Sign Out");
            Assert.Null(SecureStorage.GetAsync("auth_token").Result);
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void RemoveAccountDeletesItAfterConfirming()
        {
            OpenAccount(account);
            Tap("Remove Account");
            // "No" cancels the removal, so the account stays registered.
            Answer("No");
            Assert.Same(account, Server.Store.Find(account.Email));

            Tap("Remove Account");
            Answer("Yes");
            Assert.Contains("Your account has been removed", Screen);
            Answer("Ok");

            Assert.Null(Server.Store.Find(account.Email));
            Assert.Null(SecureStorage.GetAsync("auth_token").Result);
            Assert.IsType<MainPage>(Page);

            // Offline, the account stays and the session ends.
            var kept = NewAccount();
            OpenAccount(kept);
            GoOffline();
            Tap("Remove Account");
            Answer("Yes");
            Assert.Contains("There was an error removing your account", Screen);
            Answer("Ok");
            Assert.Same(kept, Server.Store.Find(kept.Email));
            Assert.Null(SecureStorage.GetAsync("auth_token").Result);
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void UnauthorizedAnswersSignOut()
        {
            OpenAccount(account);
            // The server never issued this token: Authorize finds no session, the route answers
            // 401, and the app signs out.
            SecureStorage.SetAsync("auth_token", "expired").Wait();
            Tap("Test Alert");
            Assert.IsType<MainPage>(Page);
            Assert.False((bool)Application.Current.Properties["isLogged"]);

            OpenAccount(account);
            SecureStorage.SetAsync("auth_token", "expired").Wait();
            // The token fails on the tab's own load when it appears again, not through a button.
            Phone.Do("tab Alerts");
            Phone.Do("tab Account");
            Assert.Contains("Please login to view account information", Screen);
            Assert.Null(SecureStorage.GetAsync("auth_token").Result);
        }
    }
}
