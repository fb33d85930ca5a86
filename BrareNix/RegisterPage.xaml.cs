using Xamarin.Forms;

namespace BrareNix
{
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            // As on MainPage, the XAML bindings resolve against this view model.
            this.BindingContext = new View_Models.RegisterViewModel(this.Navigation);
        }
    }
}
