// The ids that Debian's aapt gives the resources in this folder (aapt package -m on a
// lower-cased copy), in the classes Xamarin.Android names them by.
namespace JALDERO.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Mipmap
        {
            public const int icon = 0x7f020000;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f040000;
        }
    }
}
