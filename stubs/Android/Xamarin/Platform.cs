// Stand-in for the Android entry points of Xamarin.Forms' Android platform and of
// Xamarin.Essentials: Forms.Init installs the device's platform services, and LoadApplication
// shows the application on the device.
using Android.App;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle) => Android.AndroidDevice.Current.Install();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application) => global::Android.AndroidDevice.Current.Show(application);
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
