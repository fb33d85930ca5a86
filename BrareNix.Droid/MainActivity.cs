/*
 * Starts the Android app in an activity that keeps running through screen size and orientation
 * changes, initializing Essentials, Forms and the push notification manager before it loads the
 * shared App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.FirebasePushNotification;

namespace BrareNix.Droid
{
    [Activity(Label = "BrareNix", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FirebasePushNotificationManager.Initialize(this, false);
            LoadApplication(new App());
        }
    }
}
