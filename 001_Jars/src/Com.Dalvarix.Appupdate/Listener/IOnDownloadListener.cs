// Stand-in for the AppUpdate library's com.dalvarix.appupdate.listener package, which AppUpdateService imports; nothing in it is called.
using Android.Runtime;

namespace Com.Dalvarix.Appupdate.Listener
{
    [Register("com/dalvarix/appupdate/listener/OnDownloadListener", DoNotGenerateAcw = true)]
    public interface IOnDownloadListener : IJavaObject
    {
    }
}
