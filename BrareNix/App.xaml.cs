using Xamarin.Forms;

namespace BrareNix
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // The app opens on sign-in, in the same bar colour as every other navigation root.
            MainPage = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#78bdcf") };
        }
    }
}
