/*
 * Hosts the app's tabbed pages. After InitializeComponent has built the tabs from XAML, each
 * change of selected tab writes its event arguments to the console.
 */
using BrareNix.View_Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrareNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedContainerPage : TabbedPage
    {
        public TabbedContainerPage()
        {
            InitializeComponent();
            this.CurrentPageChanged += CurrentPageHasChanged;
        }
        protected void CurrentPageHasChanged(Object sender, EventArgs e)
        {
            Console.WriteLine(e);
        }
    }
}
