// Stand-in for the AppUpdate library's com.dalvarix.appupdate.manager.DownloadManager (not in the partial binding): Download prints what it would fetch and install.
using Android.Content;
using Android.Runtime;
using Com.Dalvarix.Appupdate.Config;

namespace Com.Dalvarix.Appupdate.Manager
{
    [Register("com/dalvarix/appupdate/manager/DownloadManager", DoNotGenerateAcw = true)]
    public class DownloadManager : Java.Lang.Object
    {
        private static DownloadManager _instance;
        private string _apkName, _apkUrl, _apkVersionName, _apkDescription;
        private int _apkVersionCode, _smallIcon;
        private bool _showNewerToast = true;
        private UpdateConfiguration _configuration = new UpdateConfiguration();

        private DownloadManager()
        {
        }

        public static DownloadManager GetInstance(Context context) => _instance ?? (_instance = new DownloadManager());

        public DownloadManager SetApkName(string apkName) => Set(() => _apkName = apkName);

        public DownloadManager SetApkUrl(string apkUrl) => Set(() => _apkUrl = apkUrl);

        public DownloadManager SetApkVersionCode(int apkVersionCode) => Set(() => _apkVersionCode = apkVersionCode);

        public DownloadManager SetApkVersionName(string apkVersionName) => Set(() => _apkVersionName = apkVersionName);

        public DownloadManager SetApkDescription(string apkDescription) => Set(() => _apkDescription = apkDescription);

        public DownloadManager SetSmallIcon(int smallIcon) => Set(() => _smallIcon = smallIcon);

        public DownloadManager SetConfiguration(UpdateConfiguration configuration) => Set(() => _configuration = configuration);

        public DownloadManager SetShowNewerToast(bool showNewerToast) => Set(() => _showNewerToast = showNewerToast);

        public void Download()
        {
            Xamarin.Forms.Platform.Text.TextConsole.Write($"[AppUpdate] update dialog: {_apkVersionName} (code {_apkVersionCode}){(_configuration.ForcedUpgrade ? ", forced" : "")}: {_apkDescription}");
            Xamarin.Forms.Platform.Text.TextConsole.Write($"[AppUpdate] would download {_apkUrl} as {_apkName}{(_configuration.JumpInstallPage ? " and open the install page" : "")}");
        }

        private DownloadManager Set(System.Action set)
        {
            set();
            return this;
        }
    }
}
