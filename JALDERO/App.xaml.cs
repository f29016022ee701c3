/*
 * Sets up the Xamarin.Forms application root, which opens on a navigation stack whose first page
 * is Spalsh. It also exposes two SOAP service interfaces that are looked up lazily from
 * DependencyService on first read and then cached in static fields shared across the app.
 */
using Xamarin.Forms;
using Threading = System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using Application = Xamarin.Forms.Application;
using Xamarin.Forms.Xaml;
using JALDERO.Models;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private static IAppSoapService _AppSoapService;
        private static ISMSSoapService _SMSSoapService;

        public App()
        {
            InitializeComponent();

            // Wrapping the first page in a NavigationPage lets later pages be pushed onto and
            // popped off a stack.
            MainPage = new NavigationPage(new Spalsh());
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume() 
        {
        }

        public static IAppSoapService AppSoapService 
        {
            get
            {
                // A null lookup result isn't cached, so the lookup repeats on every read until one
                // returns an implementation.
                if (_AppSoapService == null)
                {
                    _AppSoapService = DependencyService.Get<IAppSoapService>();
                }
                return _AppSoapService;
            }
        }

        public static ISMSSoapService SMSSoapService
        {
            get
            {
                if (_SMSSoapService == null)
                {
                    _SMSSoapService = DependencyService.Get<ISMSSoapService>();
                }
                return _SMSSoapService;
            }
        }
        internal static INavigation Navigation;
    }
}
