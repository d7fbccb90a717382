// Stand-in for the AppUpdate library's com.dalvarix.appupdate.manager.DownloadManager (not in the partial binding):
// Download shows the update dialog (as a text question; a forced update has no cancel), downloads the apk from its URL
// into the phone's external storage (here: the SD card folder of the head's file service) and prints the
// notification and the install step that Android would show.
using System;
using System.IO;
using System.Net.Http;
using Android.Content;
using Android.Runtime;
using Com.Dalvarix.Appupdate.Config;
using Com.Dalvarix.Appupdate.Utils;
using Xamarin.Forms.Platform.Text;

namespace Com.Dalvarix.Appupdate.Manager
{
    [Register("com/dalvarix/appupdate/manager/DownloadManager", DoNotGenerateAcw = true)]
    public class DownloadManager : Java.Lang.Object
    {
        private static DownloadManager _instance;
        private Context _context;
        private string _apkName, _apkUrl, _apkVersionName, _apkDescription;
        private int _apkVersionCode, _smallIcon;
        private bool _showNewerToast = true;
        private UpdateConfiguration _configuration = new UpdateConfiguration();

        private DownloadManager()
        {
        }

        public static DownloadManager GetInstance(Context context)
        {
            _instance = _instance ?? new DownloadManager();
            _instance._context = context ?? _instance._context;
            return _instance;
        }

        public DownloadManager SetApkName(string apkName) => Set(() => _apkName = apkName);

        public DownloadManager SetApkUrl(string apkUrl) => Set(() => _apkUrl = apkUrl);

        public DownloadManager SetApkVersionCode(int apkVersionCode) => Set(() => _apkVersionCode = apkVersionCode);

        public DownloadManager SetApkVersionName(string apkVersionName) => Set(() => _apkVersionName = apkVersionName);

        public DownloadManager SetApkDescription(string apkDescription) => Set(() => _apkDescription = apkDescription);

        public DownloadManager SetSmallIcon(int smallIcon) => Set(() => _smallIcon = smallIcon);

        public DownloadManager SetConfiguration(UpdateConfiguration configuration) => Set(() => _configuration = configuration);

        public DownloadManager SetShowNewerToast(bool showNewerToast) => Set(() => _showNewerToast = showNewerToast);

        public async void Download()
        {
            if (string.IsNullOrEmpty(_apkUrl) || string.IsNullOrEmpty(_apkName))
            {
                TextConsole.Write($"[AppUpdate] {Constant.Tag}DownloadManager: apkUrl and apkName can not be empty!");
                return;
            }
            bool forced = _configuration.ForcedUpgrade;
            var answer = await TextConsole.Ask($"alert: 发现新版v{_apkVersionName}可以下载啦！ {_apkDescription} "
                + (forced ? "[升级] (forced upgrade: no cancel)" : "[1: 升级 / 2: 取消]"));
            if (!forced && answer.Trim() != "1" && answer.Trim() != "升级")
            {
                return;
            }
            if (_configuration.ShowBgdToast)
            {
                TextConsole.Write("[toast] 正在后台下载新版本…");
            }
            var path = Path.Combine(Xamarin.Forms.DependencyService.Get<SelreLix.Core.IO.File.IFileService>().SDCardFolder, _apkName);
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(Constant.HttpTimeOut) })
                {
                    var data = await client.GetByteArrayAsync(_apkUrl);
                    File.WriteAllBytes(path, data);
                }
            }
            catch (Exception e)
            {
                Notify($"下载出错: {e.Message}");
                return;
            }
            Notify($"下载完成，请点击安装 ({new FileInfo(path).Length} bytes at {path})");
            if (_configuration.JumpInstallPage)
            {
                TextConsole.Write($"[AppUpdate] install page: ACTION_VIEW {path} (application/vnd.android.package-archive) via {_context?.PackageName}.fileProvider");
            }
        }

        private void Notify(string text)
        {
            if (_configuration.ShowNotification)
            {
                TextConsole.Write($"[AppUpdate] notification ({Constant.DefaultChannelName}): {text}");
            }
            else
            {
                TextConsole.Write($"[AppUpdate] {text}");
            }
        }

        private DownloadManager Set(Action set)
        {
            set();
            return this;
        }
    }
}
