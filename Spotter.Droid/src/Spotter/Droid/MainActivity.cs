/*
 * Android launcher activity: it initialises Xamarin.Forms, then the Google Maps binding, and only
 * then hands control to the shared App.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Spotter.Droid
{
    [Activity(Label = "Spotter", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
