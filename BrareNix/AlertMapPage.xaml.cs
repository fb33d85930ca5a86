/*
 * Page whose XAML bindings resolve against a new AlertMapModel, set once InitializeComponent has
 * built the view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrareNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertMapPage : ContentPage
    {
        public AlertMapPage()
        {
            InitializeComponent();
            this.BindingContext = new View_Models.AlertMapModel();
        }
    }
}
