// Stand-in for Rg.Plugins.Popup (Android): no popup page is shown by the app, only the start-up call.
using Android.Content;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context context, Bundle bundle)
        {
            IsInitialized = true;
        }
    }
}
