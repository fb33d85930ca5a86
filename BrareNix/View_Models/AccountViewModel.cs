/*
 * Drives the account tab: log in and out, edit name and phone, remove the account, buy push and
 * SMS alert products, and show subscription status. Every server call reads the bearer token from
 * SecureStorage "auth_token" and builds its URI from Settings.LakeAlertsApi. The constructor
 * builds the commands, sets the IsLoggedIn/NotLoggedIn pair from the "isLogged" application
 * property, subscribes to "UnAuthorized" and, when logged in, loads account info. When a command
 * handler gets a 401 it sends "UnAuthorized", and the subscriber logs out without a server call.
 * GetAccountInfo and GetSubscriptions instead clear the tokens and flags themselves and leave the
 * page in place. Login state lives in SecureStorage keys and Application.Current.Properties rather
 * than in this object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;
using Plugin.InAppBilling;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BrareNix.Common;
using BrareNix.Helpers;
using BrareNix.StoreManager;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrareNix.View_Models
{
    /// <summary>
    /// The properties are plain auto-properties and do not notify on their own. Assignments here
    /// are followed by hand with OnPropertyChanged and the property's name, and a new assignment
    /// without that call will not refresh bindings. Visibility is carried by opposite pairs
    /// (HasPhone/NoPhone, HasPushSubscription/NoPushSubscription and the others), which the code
    /// sets together.
    /// </summary>
    public class AccountViewModel : INotifyPropertyChanged
    {
        public INavigation Navigation { get; set; }
        public AccountViewModel(INavigation navigation)
        {
            // Each command only starts its handler and does not wait for it, so a second tap can
            // start another run while the first is still awaiting.
            Logout = new Command(async () => await LogoutClicked());
            TestAlert = new Command(async () => await TestAlertClicked());
            Login = new Command(async () => await LoginClicked());
            UpdateUserInfo = new Command(async () => await UpdateUserInfoClicked());
            RemoveAccount = new Command(async () => await RemoveAccountClicked());
            BuyPush = new Command(async () => await BuyPushClicked());
            BuyText = new Command(async () => await BuyTextClicked());

           
            

            Navigation = navigation;
            OnPropertyChanged("ShowPhoneSubToggle");
            // The "isLogged" entry must already exist in Application.Current.Properties and hold a
            // bool. A missing key throws KeyNotFoundException and any other type throws
            // InvalidCastException, so this object cannot be built before that flag is written.
            if ((bool)Application.Current.Properties["isLogged"] == true)
            {
                IsLoggedIn = true;
                NotLoggedIn = false;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }
            else
            {
                IsLoggedIn = false;
                NotLoggedIn = true;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }

            //Message Subscriptions
            MessagingCenter.Subscribe<AccountViewModel>(this, "UnAuthorized", async (AccountViewModel sender) => {
                //Log out the user
                Device.BeginInvokeOnMainThread(async () =>
                {

                    System.Console.WriteLine("UnAuthorized Message Recieved.");
                    CrossFirebasePushNotification.Current.UnsubscribeAll();
                    // Passing false skips UnsubscribeWebCall, whose own 401 would send
                    // "UnAuthorized" again and restart this handler.
                    await LogoutClicked(false);
                    Application.Current.MainPage = new MainPage();
                });
            });

            //Message Subscriptions
            MessagingCenter.Subscribe<AlertMapPage>(this, "UnAuthorized", async (AlertMapPage sender) => {
                //Log out the user
                Device.BeginInvokeOnMainThread(async () =>
                {

                    System.Console.WriteLine("UnAuthorized Message Recieved.");
                    CrossFirebasePushNotification.Current.UnsubscribeAll();
                    await LogoutClicked(false);
                    Application.Current.MainPage = new MainPage();
                });
            });


            // GetAccountInfo waits on its request with Result, so construction finishes only after
            // the response or a failure. Subscription status is not loaded here.
            if (IsLoggedIn == true)
            {
                GetAccountInfo();
            }
            else
            {
                // NormalUser is set only on this logged-out path; nothing in this class clears it.
                NormalUser = true;
                OnPropertyChanged("NormalUser");
            }

            

        }

        /// <summary>
        /// Requests a test alert from the server. Only a 401 is acted on; other statuses pass
        /// silently and thrown errors are only logged. IsBusy is reset after the try, so it returns
        /// to false even when the request throws.
        /// </summary>
        private async Task TestAlertClicked()
        {
            IsBusy = true;
            OnPropertyChanged("IsBusy");
            try
            {
                //get auth token
                string authToken = SecureStorage.GetAsync("auth_token").Result;

                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

                    var uri = Settings.LakeAlertsApi + "api/AlertMap/TestAlert";
                    var result = await client.GetAsync(uri);
                    // The subscriber registered in the constructor runs during Send and only
                    // queues the logout on the main thread, so the lines after this still run
                    // first.
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        //Trigger Unauthorized message
                        MessagingCenter.Send(this, "UnAuthorized");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            IsBusy = false;
            OnPropertyChanged("IsBusy");
        }

        /// <summary>
        /// Update first name and last name
        /// </summary>
        private async Task UpdateUserInfoClicked()
        {
            // IsBusy spans both the post and the reload below. Because the catch only logs, the
            // flag is cleared on every path.
            IsBusy = true;
            OnPropertyChanged("IsBusy");
            try
            {
                //get auth token
                string authToken = SecureStorage.GetAsync("auth_token").Result;
                
                // Phone is sent without the display punctuation, e.g. "(555) 123-4567" becomes
                // "5551234567", and empty while it still reads "not added". Property names are
                // camel-cased to match the API's JSON.
                HttpContent json = new StringContent(JsonConvert.SerializeObject(new UpdateUserInfoViewModel
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    PhoneNumber = Phone == "not added" ? "" : FormatPhone(Phone)
                }, new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                }), Encoding.UTF8, "application/json");

                // Reaching this line means the body was built. When account info never loaded,
                // Phone is null, FormatPhone throws first, and the catch skips the post.
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

                    var uri = Settings.LakeAlertsApi + "api/UserInfo/UpdateUserInfo";
                    var result = await client.PostAsync(uri, json);
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        //Trigger Unauthorized message
                        MessagingCenter.Send(this, "UnAuthorized");

                    }
                    else if (result.StatusCode == HttpStatusCode.OK)
                    {
                        // Only a 200 shows the confirmation; other statuses apart from 401 pass
                        // without a message.
                        await Application.Current.MainPage.DisplayAlert("Update Sucessful", "Your account has been updated.", "Ok");
                    }
                }
                // Runs after any response, 401 included, so the fields show what the server
                // returned, with Phone back in its "(555) 123-4567" display form. An exception
                // thrown above skips this reload.
                GetAccountInfo();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            IsBusy = false;
            OnPropertyChanged("IsBusy");
        }

        /// <summary>
        /// Removes only these four characters, so "+1 555-1234" becomes "+15551234" and letters or
        /// dots stay. A null phone throws NullReferenceException, which UpdateUserInfoClicked
        /// catches.
        /// </summary>
        private string FormatPhone(string phone)
        {
            string formattedPhone = phone.Replace("(", "")
                    .Replace(")", "")
                    .Replace("-", "")
                    .Replace(" ", "");
            return formattedPhone;
        }

        /// <summary>
        /// Runs only when the user answers Yes. Push topics are dropped before the request, so they
        /// are gone whether the removal succeeds or not. On success the logout skips the server
        /// call, since the account is gone. Any other outcome, a thrown request included, logs out
        /// with the server call.
        /// </summary>
        private async Task RemoveAccountClicked()
        {
            if (await Application.Current.MainPage.DisplayAlert("Are you sure?", "Removing your aaccount will remove all data associated with it.", "Yes", "No"))
            {
                // Unsubscribe from FCM
                CrossFirebasePushNotification.Current.UnsubscribeAll();
                //get auth token
                string authToken = SecureStorage.GetAsync("auth_token").Result;

                HttpClient client = new HttpClient();


                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

                var uri = Settings.LakeAlertsApi + "api/UserInfo/RemoveAccount";
                HttpResponseMessage result = null;
                try
                {
                    result = await client.GetAsync(uri);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                // A request that fails, offline say, takes the failure path below.
                if (result != null && result.IsSuccessStatusCode)
                {
                    await Application.Current.MainPage.DisplayAlert("Sucess", "Your account has been removed and you will be logged out now.", "Ok");
                    await LogoutClicked(false);

                }
                else
                {
                    //Message the user telling the problem has occured.
                    await Application.Current.MainPage.DisplayAlert("Error", "There was an error removing your account, logging out now.", "Ok");
                    await LogoutClicked();
                }
                client.Dispose();
            }



        }

        /// <summary>
        /// Swaps the root page for MainPage inside a NavigationPage with a tinted bar. There is no
        /// await, so it completes synchronously.
        /// </summary>
        private async Task LoginClicked()
        {

            Application.Current.MainPage = new NavigationPage(new MainPage() { })
            { BarBackgroundColor = Color.FromHex("#78bdcf"), };

        }

        /// <summary>
        /// Buys one product through the store in order: connect, consume any purchase left
        /// unconsumed, look up the product, buy and consume it, then refresh the subscription
        /// flags. Each exception is swallowed, a user's cancel included, so failures show nothing.
        /// The finally disconnects on every path, including the early return when the store cannot
        /// connect.
        /// </summary>
        public async Task BuyPushClicked()
        {
            string[] productIds = { "com.midaren.1yearpushnotifications" };

            var billing = CrossInAppBilling.Current;

            try
            {
                //Connect to the store
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return;
                }


                //Getp purchases in case we bought but crashed before consuming
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                // Every unconsumed in-app purchase is consumed here, not only this product's, so a
                // pending SMS purchase is also cleared by this method.
                foreach (var purchase in purchases)
                {
                    if (purchase.ConsumptionState == ConsumptionState.NoYetConsumed)
                    {
                        await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    }
                }

                //2. GET PRODUCT INFO
                var iapProducts = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                // If the store returns no product info for the id, the loop body never runs and
                // nothing is bought.
                foreach (var prod in iapProducts)
                {
                    var payload = new Verify(SecureStorage.GetAsync("auth_token").Result);

                    InAppBillingPurchase purchase = null;
                    purchase = await CrossInAppBilling.Current.PurchaseAsync(prod.ProductId, ItemType.InAppPurchase, payload);
                    // Consuming right after buying lets the same product be bought again later.
                    await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    // GetSubscriptions runs synchronously and reads status from the server, so the
                    // flags show only what the server has recorded by that moment.
                    GetSubscriptions();
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Runs the same steps as BuyPushClicked with the SMS product id. The two share no helper,
        /// so a change to one flow has to be made in both.
        /// </summary>
        public async Task BuyTextClicked()
        {
            string[] productIds = { "com.midaren.1yearsmsnotifications" };

            var billing = CrossInAppBilling.Current;

            try
            {
                //Connect to the store
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return;
                }


                //Getp purchases in case we bought but crashed before consuming
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                foreach (var purchase in purchases)
                {
                    if (purchase.ConsumptionState == ConsumptionState.NoYetConsumed)
                    {
                        await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    }
                }

                //2. GET PRODUCT INFO
                var iapProducts = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                foreach (var prod in iapProducts)
                {
                    var payload = new Verify(SecureStorage.GetAsync("auth_token").Result);

                    InAppBillingPurchase purchase = null;
                    purchase = await CrossInAppBilling.Current.PurchaseAsync(prod.ProductId, ItemType.InAppPurchase, payload);
                    await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    GetSubscriptions();
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Refreshes the login flags, then fetches subscription status synchronously. A 401 clears
        /// the stored tokens and flags like LogoutClicked, but sends neither "OffLake" nor
        /// "UnAuthorized" and does not replace MainPage. On success each subscription sets one of
        /// its paired flags. Any other status, a body that parses to null, or a thrown error leaves
        /// the flags unchanged.
        /// </summary>
        public void GetSubscriptions()
        {
            if ((bool)Application.Current.Properties["isLogged"] == true)
            {
                IsLoggedIn = true;
                NotLoggedIn = false;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }
            else
            {
                IsLoggedIn = false;
                NotLoggedIn = true;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }
            //Get Subscriptions
            //get auth token
            string authToken = SecureStorage.GetAsync("auth_token").Result;

            HttpClient client = new HttpClient();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                var uri = Settings.LakeAlertsApi + "api/UserInfo/GetSubscriptions";
                // Waiting with Result wraps a request failure in an AggregateException, so the
                // message logged by the catch is that wrapper's.
                var result = client.GetAsync(uri).Result;
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Remove Tokens
                    SecureStorage.Remove("auth_token");
                    SecureStorage.Remove("token_expiration");
                    SecureStorage.Remove("user_id");
                    // Change Logged In status.
                    Application.Current.Properties["isLogged"] = false;
                    Application.Current.Properties["isOnLake"] = false;
                    CrossFirebasePushNotification.Current.UnsubscribeAll();
                    IsLoggedIn = false;
                    NotLoggedIn = true;
                    OnPropertyChanged("IsLoggedIn");
                    OnPropertyChanged("NotLoggedIn");
                }
                // A 401 is not a success status, so after the branch above this block is skipped.
                if (result.IsSuccessStatusCode)
                {
                    var content = result.Content.ReadAsStringAsync().Result;
                    var subscriptionResponse = JsonConvert.DeserializeObject<UserInfoSubscriptionsViewModel>(content);
                    if (subscriptionResponse != null)
                    {
                        // The else-if tests the exact opposite, so after a parsed response exactly
                        // one flag of each pair is true.
                        if (subscriptionResponse.HasActivePushSubscription)
                        {
                            HasPushSubscription = true;
                            OnPropertyChanged("HasPushSubscription");
                            // The date is appended in its default string form. When the
                            // subscription is inactive, the earlier expiration text is left as it
                            // was.
                            PushSubscriptionExpiration = "Expires: " + subscriptionResponse.PushExpirationDate;
                            OnPropertyChanged("PushSubscriptionExpiration");

                            NoPushSubscription = false;
                            OnPropertyChanged("NoPushSubscription");
                        }
                        else if(!subscriptionResponse.HasActivePushSubscription)
                        {
                            HasPushSubscription = false;
                            OnPropertyChanged("HasPushSubscription");

                            NoPushSubscription = true;
                            OnPropertyChanged("NoPushSubscription");
                        }

                        if(subscriptionResponse.HasActiveSmsSubscription)
                        {
                            HasSmsSubscription = true;
                            OnPropertyChanged("HasSmsSubscription");
                            SmsSubscriptionExpiration = "Expires: " + subscriptionResponse.SmsExpirationDate;
                            OnPropertyChanged("SmsSubscriptionExpiration");

                            NoSmsSubscription = false;
                            OnPropertyChanged("NoSmsSubscription");
                        }
                        else if (!subscriptionResponse.HasActiveSmsSubscription)
                        {
                            HasSmsSubscription = false;
                            OnPropertyChanged("HasSmsSubscription");

                            NoSmsSubscription = true;
                            OnPropertyChanged("NoSmsSubscription");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Offline, say: the tab keeps what it showed.
                System.Console.WriteLine(ex.Message);
            }
            client.Dispose();
        }
        /// <summary>
        /// Follows the same flow as GetSubscriptions for the profile: login flags, a synchronous
        /// request, the same 401 cleanup, then Email, names and a display-formatted Phone on
        /// success. A body of "null" deserializes to null, and the first property read throws,
        /// which the catch logs.
        /// </summary>
        public void GetAccountInfo()
        {
            if ((bool)Application.Current.Properties["isLogged"] == true)
            {
                IsLoggedIn = true;
                NotLoggedIn = false;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }
            else
            {
                IsLoggedIn = false;
                NotLoggedIn = true;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("NotLoggedIn");
            }
            //Get account info
            //get auth token
            string authToken = SecureStorage.GetAsync("auth_token").Result;

            HttpClient client = new HttpClient();
            
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                var uri = Settings.LakeAlertsApi + "api/Auth/UserInfo";
                var result = client.GetAsync(uri).Result;
                if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Remove Tokens
                    SecureStorage.Remove("auth_token");
                    SecureStorage.Remove("token_expiration");
                    SecureStorage.Remove("user_id");
                    // Change Logged In status.
                    Application.Current.Properties["isLogged"] = false;
                    Application.Current.Properties["isOnLake"] = false;
                    CrossFirebasePushNotification.Current.UnsubscribeAll();
                    IsLoggedIn = false;
                    NotLoggedIn = true;
                    OnPropertyChanged("IsLoggedIn");
                    OnPropertyChanged("NotLoggedIn");
                }
                if(result.IsSuccessStatusCode)
                {
                    var content = result.Content.ReadAsStringAsync().Result;
                    var accountResponse = JsonConvert.DeserializeObject<UserInfoResponse>(content);
                    Email = accountResponse.Email;
                    OnPropertyChanged("Email");
                    // A null name part concatenates as empty, so first name "A" with a null last
                    // name gives "A ".
                    UserName = accountResponse.FirstName + " " + accountResponse.LastName;
                    OnPropertyChanged("UserName");
                    FirstName = accountResponse.FirstName;
                    OnPropertyChanged("FirstName");
                    LastName = accountResponse.LastName;
                    OnPropertyChanged("LastName");
                    if (String.IsNullOrEmpty(accountResponse.PhoneNumber))
                    {
                        // UpdateUserInfoClicked maps this placeholder back to an empty phone when
                        // saving.
                        Phone = "not added";
                        OnPropertyChanged("Phone");
                        HasPhone = false;
                        OnPropertyChanged("HasPhone");

                        NoPhone = true;
                        OnPropertyChanged("NoPhone");
                    }
                    else
                    {
                        // NoPhone is cleared before formatting. If an Insert throws, NoPhone stays
                        // false, HasPhone keeps its old value, and Phone holds a partly built
                        // string with no change event raised.
                        NoPhone = false;
                        OnPropertyChanged("NoPhone");

                        // Turns "+15551234567" into "5551234567", then "(5551234567", "(555) 1234567"
                        // and "(555) 123-4567". If fewer than six characters remain after removing
                        // "+1", Insert throws here, and the catch below only logs it.
                        Phone = accountResponse.PhoneNumber.Replace("+1", "");
                        // Replace drops "+1" wherever it appears and leaves other country codes
                        // alone, so "+445551234567" ends as "(+44) 555-1234567".
                        Phone = Phone.Insert(0, "(");
                        Phone = Phone.Insert(4, ") ");
                        Phone = Phone.Insert(9, "-");
                        OnPropertyChanged("Phone");
                        HasPhone = true;
                        OnPropertyChanged("HasPhone");
                    }

                }
            }
            catch (Exception ex)
            {
                // Offline, say: the tab keeps what it showed.
                System.Console.WriteLine(ex.Message);
            }

            client.Dispose();
            

        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Command Logout { get; }
        public Command TestAlert { get; }
        public Command Login { get; }
        public Command RemoveAccount { get; }
        public Command UpdateUserInfo { get; }
        public Command BuyPush { get; }
        public Command BuyText { get; }
        /// <summary>
        /// Phone holds either "not added" or a display form built from the server value, which
        /// FormatPhone undoes before saving.
        /// </summary>
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool NormalUser { get; set; }
        /// <summary>
        /// IsBusy is set only by TestAlertClicked and UpdateUserInfoClicked; purchases, removal and
        /// the synchronous loads leave it alone.
        /// </summary>
        public bool IsBusy { get; set; }
        public bool IsLoggedIn { get; set; }
        public bool NotLoggedIn { get; set; }
        public bool HasPhone { get; set; }
        public bool NoPhone { get; set; }
        public bool HasPushSubscription { get; set; }
        public bool NoPushSubscription { get; set; }
        public bool HasSmsSubscription { get; set; }
        public bool NoSmsSubscription { get; set; }
        public string SmsSubscriptionExpiration { get; set; }
        public string PushSubscriptionExpiration { get; set; }
        public List<InAppBillingProduct> Products { get; set; }

        /// <summary>
        /// Makes the optional server call first, while the token is still stored, then clears
        /// stored tokens and login flags, drops push topics and sends OffLake, and always returns
        /// to MainPage. Pass false where the server call would resend UnAuthorized or the account
        /// is already gone.
        /// </summary>
        async Task LogoutClicked(bool webcall = true)
        {
            if (webcall)
            {
                await UnsubscribeWebCall();
            }
            // Remove Tokens
            SecureStorage.Remove("auth_token");
            SecureStorage.Remove("token_expiration");
            SecureStorage.Remove("user_id");
            // Change Logged In status.
            Application.Current.Properties["isLogged"] = false;
            Application.Current.Properties["isOnLake"] = false;
            //unsubscribe from push notifictions
            CrossFirebasePushNotification.Current.UnsubscribeAll();
            MessagingCenter.Send(this, "OffLake");
            //Navigate to main page
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Each call in this class passes the name explicitly. The CallerMemberName default would
        /// supply the calling method's name, which here is not a property.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


        /// <summary>
        /// Asks the server to stop alerts for this account. A 401 sends UnAuthorized, whose handler
        /// logs out with false and so does not call this again. A failed request, offline say, is
        /// only logged, so the logout goes on.
        /// </summary>
        private async Task UnsubscribeWebCall()
        {
            //get auth token
            string authToken = SecureStorage.GetAsync("auth_token").Result;

            HttpClient client = new HttpClient();


            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

            var uri = Settings.LakeAlertsApi + "api/Location/UnsubscibeAlerts";
            try
            {
                var result = await client.GetAsync(uri);
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //Trigger Unauthorized message
                    MessagingCenter.Send(this, "UnAuthorized");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

            // Dispose sits after the catch, so it runs whether the request succeeded, returned 401
            // or threw.
            client.Dispose();
        }
    }


}
