/*
 * Serves as the app's single launcher activity, locked to portrait, and hosts the Xamarin.Forms
 * application. It initializes the platform libraries before loading the app and forwards runtime
 * permission results to those libraries.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;

namespace JALDERO.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges keeps Android from recreating the
    /// activity on those changes.
    /// </summary>
    [Activity(Label = "Peldador ESS", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Both layout resources are set before base.OnCreate, which reads them while building
            // the tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            
            base.OnCreate(savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Forms must be initialized before LoadApplication is called below.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Both libraries get the result so any pending permission request either one made can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        

    }
}
