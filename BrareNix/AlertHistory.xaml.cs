/*
 * Shows the alert history for one lake at one wind threshold, and keeps both choices in
 * Application.Current.Properties under "selectedLake" and "mapThreshold". The constructor and
 * OnAppearing read those keys, filling in defaults of lake 0 and "25MPH" when a key is missing,
 * then set the picker and call SetThreshold. SetThreshold is the shared path that the radio
 * buttons, the picker and page start all go through. It syncs the buttons, saves the label, sets
 * ThresholdId and starts a fetch. The fetch applies its result only if neither choice has changed
 * while it was in flight.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BrareNix.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrareNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertHistory : ContentPage
    {
        /// <summary>
        /// Zero-based picker index; the API is sent this value plus one.
        /// </summary>
        public int SelectedLake = 0;
        public string ThresholdSelection = "25MPH";
        /// <summary>
        /// Replaced by SetThreshold whenever the stored label matches one of its cases.
        /// </summary>
        public int ThresholdId = 30;

        public AlertHistory()
        {
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("selectedLake"))
            {
                SelectedLake = (int)Application.Current.Properties["selectedLake"];
            }
            else
            {
                // The default is stored so that the cast on a later read finds a boxed int under
                // this key.
                Application.Current.Properties["selectedLake"] = 0;
                SelectedLake = 0;
            }

            LakePicker.SelectedIndex = SelectedLake;

            if (Application.Current.Properties.ContainsKey("mapThreshold"))
            {
                ThresholdSelection = (string)Application.Current.Properties["mapThreshold"];
            }
            else
            {
                Application.Current.Properties["mapThreshold"] = "25MPH";
                ThresholdSelection = "25MPH";
            }

            // Besides checking the right button, this starts the first fetch.
            SetThreshold();
        }

        void OnThresholdChanged(object sender, CheckedChangedEventArgs e)
        {
            // Checking one button also raises this event with e.Value false for the one being
            // unchecked; only the newly checked button goes on.
            if (e.Value)
            {
                RadioButton radioButton = sender as RadioButton;
                // The label text must match the switch cases in SetThreshold exactly, e.g. "30MPH".
                ThresholdSelection = radioButton.Content.ToString();
                SetThreshold();
                Console.WriteLine(radioButton.Content);
            }
        }

        void SetThreshold()
        {
            // A label that matches no case leaves the buttons, ThresholdId and the stored value
            // unchanged, and no fetch starts.
            switch (ThresholdSelection)
            {
                case "25MPH":
                    Threshold25Button.IsChecked = true;
                    Threshold30Button.IsChecked = false;
                    Threshold35Button.IsChecked = false;
                    Application.Current.Properties["mapThreshold"] = "25MPH";
                    ThresholdId = 25;
                    RefreshAlertsWebCall();
                    break;
                case "30MPH":
                    Threshold25Button.IsChecked = false;
                    Threshold30Button.IsChecked = true;
                    Threshold35Button.IsChecked = false;
                    Application.Current.Properties["mapThreshold"] = "30MPH";
                    ThresholdId = 30;
                    RefreshAlertsWebCall();
                    break;
                case "35MPH":
                    Threshold25Button.IsChecked = false;
                    Threshold30Button.IsChecked = false;
                    Threshold35Button.IsChecked = true;
                    Application.Current.Properties["mapThreshold"] = "35MPH";
                    ThresholdId = 35;
                    RefreshAlertsWebCall();
                    break;


            }

        }

        /// <summary>
        /// Repeats the constructor's loading, so each time the page appears it reflects what
        /// Properties holds then and fetches again.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("selectedLake"))
            {
                SelectedLake = (int)Application.Current.Properties["selectedLake"];
            }
            else
            {
                Application.Current.Properties["selectedLake"] = 0;
                SelectedLake = 0;
            }

            LakePicker.SelectedIndex = SelectedLake;

            if (Application.Current.Properties.ContainsKey("mapThreshold"))
            {
                ThresholdSelection = (string)Application.Current.Properties["mapThreshold"];
            }
            else
            {
                Application.Current.Properties["mapThreshold"] = "25MPH";
                ThresholdSelection = "25MPH";
            }

            SetThreshold();
        }

        public void RefreshAlertsClicked(object sender, EventArgs args) {
            RefreshAlertsWebCall();
        }

        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            // A lake change goes through SetThreshold so the fetch uses the new lake with the
            // current threshold.
            SelectedLake = picker.SelectedIndex;
            Application.Current.Properties["selectedLake"] = SelectedLake;
            SetThreshold();
        }

        /// <summary>
        /// Callers cannot await this async void method, so several calls can be in flight at once.
        /// </summary>
        async void RefreshAlertsWebCall() {
            // Copied before the await so the reply can be checked against the current choice; for
            // example, lake 0 with threshold 25 requests lakeid=1&threshold=25.
            int lake = SelectedLake, threshold = ThresholdId;
            try
            {
                using (var httpClient = new HttpClient())
                using (var response = await httpClient.GetAsync(Settings.MidarenApi + "api/AlertMap/GetAlertHistory?lakeid=" + (lake + 1) + "&threshold=" + threshold))
                {
                    // On a non-success status, a failed request or a reply overtaken by a newer
                    // choice, the list keeps whatever it showed before; it is not cleared.
                    if (response.IsSuccessStatusCode)
                    {
                        var data = JsonConvert.DeserializeObject<List<BrareNix.Common.Alert>>(await response.Content.ReadAsStringAsync());
                        if (lake == SelectedLake && threshold == ThresholdId)
                            Alerts.ItemsSource = data;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the request, from reading the body or from JSON parsing stop here
                // and are only written to the console.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
