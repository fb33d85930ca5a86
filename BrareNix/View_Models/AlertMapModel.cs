/*
 * Keeps the address shown by the alert map's web view. The RefreshMap command writes the same
 * address back and raises WebSource's change event, so a bound view is notified even though the
 * value is identical.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrareNix.View_Models
{
    public class AlertMapModel : INotifyPropertyChanged
    {
        public bool IsSubscribedToAlerts;
        public string WebSource { get; set; } = "https://lakealerts.example/Home/MobileMap";

        public AlertMapModel()
        {
            RefreshMap = new Command(async () => await RefreshMapClicked());
        }

        public Command RefreshMap { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// There is no await inside, so it completes synchronously.
        /// </summary>
        public async Task RefreshMapClicked()
        {
            WebSource = "https://lakealerts.example/Home/MobileMap";
            OnPropertyChanged("WebSource");
        }
    }
}
