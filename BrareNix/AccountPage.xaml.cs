/*
 * Account screen: a view model, given the page's navigation and set as binding context, loads
 * account info and then subscriptions each time the page appears, but only while the app-wide
 * isLogged flag is true.
 */
using Plugin.FirebasePushNotification;
using BrareNix.View_Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrareNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : ContentPage
    {
        AccountViewModel model;

        public AccountPage()
        {
            InitializeComponent();
            this.model = new AccountViewModel(Navigation);
            this.BindingContext = model;
        }

        protected async override void OnAppearing()
        {
            // Requires isLogged to be stored as a bool beforehand; a missing key throws.
            bool isLogged = (bool)Application.Current.Properties["isLogged"];
            if (isLogged)
            {
                        model.GetAccountInfo();
                        model.GetSubscriptions();
            }
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {

        }

        private void CheckBox_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }
    }
}
