// Stand-in for the KeepLive binding (a foreground service that keeps the app running): Start and Stop print.
using Android.Runtime;
using SelreLix.Core.Services;

namespace KeepLiveBinding.Services
{
    public class KeepLiveService_Droid : IKeepLiveService
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public Android.App.Application Application { get; set; }
        public int Icon { get; set; }
        public bool IsHuaWeiWithAndroidLevel22 { get; set; }

        public void Start() => StandIn.Print($"[keep-live] foreground service started: {Title} - {Content}");

        public void Stop() => StandIn.Print("[keep-live] foreground service stopped");
    }
}
