/*
 * Registration flow: RegisterClicked checks terms acceptance, email format, DataAnnotations on
 * RegisterRequest, password match and password length in that order, and every failed check sets
 * ShowError. ShowError then gates the POST to api/auth/register. A success reply is handled like
 * sign-in: the same three SecureStorage keys, a push subscription under the user id, isLogged set
 * true and TabbedContainerPage as root. A 409 reply is shown as an existing user, and BackToLogin
 * rebuilds the sign-in root page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http;

using Newtonsoft.Json;

using System.Threading.Tasks;

using BrareNix.Common;
using Plugin.FirebasePushNotification;
using System.Net;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using BrareNix.Helpers;

namespace BrareNix.View_Models
{
    /// <summary>
    /// View model for the registration page. As in sign-in, change events for ShowError and
    /// ErrorMessage are raised by hand after each update.
    /// </summary>
    public class RegisterViewModel : INotifyPropertyChanged
    {
        private bool isBusy = false;
        public RegisterViewModel(INavigation navigation)
        {

            Register = new Command(async () => await RegisterClicked());
            BackToLogin = new Command(async () => await BackToLoginClicked());
            TermsOfUse = new Command(async () => await TermsOfUseClicked());
            showActivityIndicator = false;
            ShowError = false;


		}

		/// <summary>
		/// Rebuilds the root around MainPage with the same bar colour LoginViewModel uses when
		/// opening registration, discarding this page.
		/// </summary>
		async Task BackToLoginClicked()
        {
			
			Application.Current.MainPage = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#78bdcf") };
		}

		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				isBusy = value;
				OnPropertyChanged(nameof(IsBusy));
			}
		}

		async Task TermsOfUseClicked()
		{
			await Browser.OpenAsync("https://weatherapp.example/TermsOfUse.pdf");
		}

		/// <summary>
		/// Terms and email-format failures stop at once; the later checks share ShowError and may
		/// overwrite each other's message.
		/// </summary>
		async Task RegisterClicked()
        {
			IsBusy = true;

			if (!AcceptTermsOfUse)
			{
				ErrorMessage = "You must accept the Terms of Use";
				ShowError = true;
				OnPropertyChanged("ShowError");
				OnPropertyChanged(nameof(ErrorMessage));
			}
			else if(IsValidEmail(Email))
            {
                // Reset before the checks because the ShowError gate below reads it; a leftover
                // error from the last attempt would otherwise block submission.
                ShowError = false;
                OnPropertyChanged("ShowError");
                var registerRequest = new RegisterRequest();

				// Initialised here because the call that fills it sits in a try, and C# needs it
				// definitely assigned for the check below.
				ICollection<ValidationResult> results = new List<ValidationResult>();
				try
				{
					// PhoneNumber and RegisterPhone are not set, so they go out as null and false.
					registerRequest.ConfirmedPassword = ConfirmPassword;
					registerRequest.Email = Email;
					registerRequest.FirstName = FirstName;
					registerRequest.LastName = LastName;
					registerRequest.Password = Password;
					registerRequest.AcceptTermsOfUse = AcceptTermsOfUse;
					// The bool result is ignored; the results list decides.
					TryValidate(registerRequest, out results);
				}
				catch (Exception)
				{
					// Sets ShowError, so the request below is skipped.
					ShowError = true;
					ErrorMessage = "Vallidation failed please try again";
					OnPropertyChanged(nameof(ShowError));
					OnPropertyChanged(nameof(ErrorMessage));
				}
				// Messages are joined with a leading space; missing first and last names can give
				// " The FirstName field is required. The LastName field is required."
				if (results.Any())
				{
					ErrorMessage = "";
					foreach (var item in results)
					{
						ErrorMessage = ErrorMessage + " " + item.ErrorMessage;
					}
					ShowError = true;
					OnPropertyChanged(nameof(ShowError));
					OnPropertyChanged(nameof(ErrorMessage));
				}

				

                // Runs only when both are non-empty; null passwords were already reported through
                // [Required] above.
                if (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(ConfirmPassword))
                {
                    if(Password != ConfirmPassword)
                    {
                        ShowError = true;
                        ErrorMessage = "Passwords do not match";
                        OnPropertyChanged("ShowError");
                        OnPropertyChanged(nameof(ErrorMessage));
                    }

                    // Checked after the mismatch, so its message wins: "abc" against "abd" ends
                    // with the length message.
                    if(Password.Length < 6)
                    {
                        ShowError = true;
                        ErrorMessage = "Passwords must be atleast 6 characters in length";
                        OnPropertyChanged("ShowError");
                        OnPropertyChanged(nameof(ErrorMessage));
                    }
                }
                // Any earlier failure blocks the request: a validation exception, annotation
                // errors, a mismatch or a short password.
                if (!ShowError)
                {
                    try
                    {
                        // CamelCase keys: email, password, confirmedPassword, firstName, lastName,
                        // phoneNumber, registerPhone, acceptTermsOfUse.
                        var content = new StringContent(JsonConvert.SerializeObject(registerRequest, new JsonSerializerSettings
                        {
                            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
                        }),
                        System.Text.Encoding.UTF8,
                        "application/json");

                        using (var client = new HttpClient())
                        {
                            var response = await client.PostAsync(Settings.WeatherAppApi + "api/auth/register", content);

                            if (response.IsSuccessStatusCode)
                            {
                                var result = await response.Content.ReadAsStringAsync();
                                // The reply has the sign-in shape, and the keys below match
                                // LoginViewModel, so both paths leave the same stored state.
                                var loginResponse = JsonConvert.DeserializeObject<LoginResponse>(result);

                                await SecureStorage.SetAsync("auth_token", loginResponse.Auth_Token);
                                await SecureStorage.SetAsync("token_expiration", loginResponse.Expires_In.Ticks.ToString());
                                await SecureStorage.SetAsync("user_id", loginResponse.Id);

                                // .Result blocks until storage returns the id that names the push
                                // topic.
                                var userId = SecureStorage.GetAsync("user_id").Result;
                                CrossFirebasePushNotification.Current.Subscribe(userId);


    							Xamarin.Forms.Application.Current.Properties["isLogged"] = true;
                                Application.Current.MainPage = new TabbedContainerPage();
                            }
                            else if (response.StatusCode == HttpStatusCode.Conflict)
                            {
                                ShowError = true;
                                ErrorMessage = "User already exists.";
                                OnPropertyChanged("ShowError");
                                OnPropertyChanged(nameof(ErrorMessage));
                            }
                            else
                            {
                                ErrorMessage = "Failed to register. Please try again";
                                ShowError = true;
                                OnPropertyChanged("ShowError");
                                OnPropertyChanged(nameof(ErrorMessage));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Offline, say: the same message as a failed reply.
                        Console.WriteLine($"error: {ex.Message}");
                        ErrorMessage = "Failed to register. Please try again";
                        ShowError = true;
                        OnPropertyChanged("ShowError");
                        OnPropertyChanged(nameof(ErrorMessage));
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
            // Reached on every path, since exceptions from validation and from the request are
            // caught.
            IsBusy = false;
        }

        /// <summary>
        /// validateAllProperties true makes Validator check [EmailAddress] too; without it only
        /// [Required] attributes run. Returns false if any attribute fails, with the messages in
        /// results.
        /// </summary>
        bool TryValidate(object @object, out ICollection<ValidationResult> results)
        {
            var context = new ValidationContext(@object, serviceProvider: null, items: null);
            results = new List<ValidationResult>();
            return Validator.TryValidateObject(
                @object, context, results,
                validateAllProperties: true
            );
        }

        /// <summary>
        /// EmailAddressAttribute passes null, so an untouched Email reaches the annotation checks,
        /// where [Required] reports it.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            var emailAddressAttribute = new EmailAddressAttribute();
            if (emailAddressAttribute.IsValid(email))
            {
                return true;
            }


            return false;
        }
        public Command Register { get; }
        public Command BackToLogin { get; }
        public Command TermsOfUse { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public bool showActivityIndicator { get; set; }
        public bool ShowError { get; set; }
        
        public bool AcceptTermsOfUse { get; set; }

        public string ErrorMessage { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every call passes the name explicitly; with no subscribers nothing happens.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
