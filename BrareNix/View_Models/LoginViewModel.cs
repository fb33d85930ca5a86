/*
 * Sign-in flow: LoginClicked checks terms acceptance and email format, then posts the credentials
 * to api/auth/login. On success it writes the auth token, expiry ticks and user id to
 * SecureStorage, subscribes push notifications under the user id, sets the isLogged application
 * property and swaps in TabbedContainerPage. Guest entry sets isLogged to false and opens the same
 * page with nothing stored. The other commands either open a browser page or replace the root
 * page; none pushes onto Navigation.
 */
using System;

using Xamarin.Forms;

using Xamarin.Essentials;

using System.Net.Http;

using Newtonsoft.Json;

using System.Threading.Tasks;
using BrareNix.Common;
using Plugin.FirebasePushNotification;
using BrareNix.Helpers;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Runtime.CompilerServices;

namespace BrareNix.View_Models
{
    /// <summary>
    /// View model behind the sign-in page. ShowError and ErrorMessage do not notify from their
    /// setters, so each change to them is followed by a manual OnPropertyChanged call.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        public INavigation Navigation { get; set; }

        private bool isBusy = false;

        /// <summary>
        /// Each command wraps an async handler; ShowError starts false, so the error text is hidden
        /// until an attempt fails.
        /// </summary>
        public LoginViewModel(INavigation navigation)
        {

            Login = new Command(async () => await LoginClicked());
            ShowError = false;
            Navigation = navigation;
            Register = new Command(async () => await RegisterClicked());
            ForgotPassword = new Command(async () => await ForgotPasswordClicked());
            Guest= new Command(async () => await GuestClicked());
            TermsOfUse = new Command(async () => await TermsOfUseClicked());
        }

        async Task TermsOfUseClicked()
        {
            await Browser.OpenAsync("https://weatherapp.example/TermsOfUse.pdf");
        }

        async Task ForgotPasswordClicked()
        {
            await Browser.OpenAsync("https://weatherapp.example/Identity/Account/ForgotPassword");
        }

        async Task GuestClicked()
        {
            Xamarin.Forms.Application.Current.Properties["isLogged"] = false;
            Application.Current.MainPage = new TabbedContainerPage();
        }

        /// <summary>
        /// Replaces the root page instead of pushing, so no back stack leads here;
        /// RegisterViewModel returns by rebuilding the root around MainPage.
        /// </summary>
        async Task RegisterClicked()
        {
            
            Application.Current.MainPage = new NavigationPage(new RegisterPage()) { BarBackgroundColor = Color.FromHex("#78bdcf")};
            
        }

        public event PropertyChangedEventHandler PropertyChanged;
		public Command Register { get; }
        public Command Login { get; }

        public Command ForgotPassword { get; }

        public Command Guest { get; }

        public Command TermsOfUse { get; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
        public bool ShowError { get; set; }

        public bool AcceptTermsOfUse { get; set; }

		public string ErrorMessage { get; set;}

		/// <summary>
		/// Raises a change event on every set, even when the value is unchanged.
		/// </summary>
		public bool IsBusy
		{
			get { return isBusy; }
			set { 
				isBusy = value;
				OnPropertyChanged (nameof(IsBusy));
			}
		}

        /// <summary>
        /// IsBusy is true for the whole attempt and is reset at the end on every path, since
        /// failures inside the try are caught.
        /// </summary>
        async Task LoginClicked()
        {
            IsBusy = true;
            // Clears any previous error first, so a stale message does not survive a retry.
            ShowError = false;
            OnPropertyChanged("ShowError");

            if (!AcceptTermsOfUse)
            {
                ErrorMessage = "You must accept the Terms of Use";
                ShowError = true;
                OnPropertyChanged("ShowError");
                OnPropertyChanged(nameof(ErrorMessage));
            }
            else
            {
                try
                {
                    // EmailAddressAttribute treats null as valid, so an untouched Email field
                    // passes here and is sent as null.
                    if (IsValidEmail(Email))
                    {

                        // CamelCase naming sends the keys email, password and acceptTermsOfUse.
                        var content = new StringContent(JsonConvert.SerializeObject(new LoginRequest { Email = Email, Password = Password, AcceptTermsOfUse= AcceptTermsOfUse }, new JsonSerializerSettings
                        {
                            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
                        }), System.Text.Encoding.UTF8, "application/json");

                        // The client is disposed after this single request.
                        using (var client = new HttpClient())
                        {
                            var response = await client.PostAsync(Settings.WeatherAppApi + "api/auth/login", content);

                            // Every non-success status, server errors included, is reported as
                            // invalid credentials.
                            if (response.IsSuccessStatusCode)
                            {
                                var result = await response.Content.ReadAsStringAsync();
                                var loginResponse = JsonConvert.DeserializeObject<LoginResponse>(result);
                                await SecureStorage.SetAsync("auth_token", loginResponse.Auth_Token);
                                // Stores the expiry as DateTime ticks in decimal text; reading it
                                // back needs long.Parse and new DateTime(ticks).
                                await SecureStorage.SetAsync("token_expiration", loginResponse.Expires_In.Ticks.ToString());
                                await SecureStorage.SetAsync("user_id", loginResponse.Id);

                                // Reads back the id just written; .Result blocks until storage
                                // returns it, and that id names the push topic.
                                var userId = SecureStorage.GetAsync("user_id").Result;
                                CrossFirebasePushNotification.Current.Subscribe(userId);

                                // Same key that the guest path sets to false.
                                Xamarin.Forms.Application.Current.Properties["isLogged"] = true;

                                Application.Current.MainPage = new TabbedContainerPage();
                            }
                            else
                            {
                                ErrorMessage = "Invalid credentials please try again.";
                                ShowError = true;
                                OnPropertyChanged("ErrorMessage");
                                OnPropertyChanged("ShowError");

                            }
                        }
                    }
                    else
                    {
                        ErrorMessage = "Invalid email, please reenter your email address.";
                        ShowError = true;
                        OnPropertyChanged(nameof(ErrorMessage));
                        OnPropertyChanged("ShowError");
                    }



                }
                catch (Exception ex)
                {
                    // Offline, say: the page stays as it was and says the sign-in failed.
                    Console.WriteLine($"Error on LoginCLicked: {ex.Message}");
                    ErrorMessage = "Failed to sign in. Please try again";
                    ShowError = true;
                    OnPropertyChanged("ErrorMessage");
                    OnPropertyChanged("ShowError");
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Same check as RegisterViewModel.IsValidEmail; returns the attribute's verdict unchanged.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            var emailAddressAttribute = new EmailAddressAttribute();
            if (emailAddressAttribute.IsValid(email))
            {
                // valid
                return true;
            }


            return false;
        }
        /// <summary>
        /// Every call here passes the name explicitly; with no subscribers the null-conditional
        /// makes it a no-op.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    

}
