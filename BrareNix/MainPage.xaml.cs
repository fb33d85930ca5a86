/*
 * Sets up the main page, binding it to a login view model.
 */
using Xamarin.Forms;


namespace BrareNix
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Giving the view model this page's Navigation lets it navigate.
            this.BindingContext = new View_Models.LoginViewModel(this.Navigation);
        }
    }
}
