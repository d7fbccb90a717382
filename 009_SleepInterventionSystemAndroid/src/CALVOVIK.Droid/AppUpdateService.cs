/*
 * Starts an in-app APK download and upgrade flow through the update library's DownloadManager
 * singleton. Shared code reaches this class through the Xamarin.Forms Dependency attribute below.
 * The configuration built first controls dialog, toast, notification and install behaviour, and it
 * is attached to the manager before Download starts the process.
 */
using Android.Content;
using Android.Graphics;
using SelreLix.Core;
using SelreLix.Core.Services;
using SelreLix.Xamarin.Controls;
using Com.Dalvarix.Appupdate.Config;
using Com.Dalvarix.Appupdate.Listener;
using Com.Dalvarix.Appupdate.Manager;
using Xamarin.Forms;

[assembly: Dependency(typeof(CALVOVIK.Droid.AppUpdateService))]

namespace CALVOVIK.Droid
{
    public class AppUpdateService : SleepInterventionSystem.IAppUpdateService
    {
        public void StartDownload(string urlToDownload, string file, int versionCode, string versionName,
            string description, bool forcedUpdate = false)
        {
            // forcedUpdate goes straight to SetForcedUpgrade; SetJumpInstallPage(true) asks the
            // library to open the installer once the file is downloaded.
            UpdateConfiguration configuration = new UpdateConfiguration()
                .SetJumpInstallPage(true)
                .SetForcedUpgrade(forcedUpdate)
                .SetShowBgdToast(true)
                .SetDialogImage(Resource.Drawable.icon)
                .SetDialogButtonColor(global::Android.Graphics.Color.ParseColor("#23206F"))
                .SetShowNotification(true);

            // MainActivity.Instance is the context here, so this only gets an activity after
            // MainActivity.OnCreate has set it.
            DownloadManager manage = DownloadManager.GetInstance(MainActivity.Instance);
            manage.SetApkName(file)
                  .SetApkUrl(urlToDownload)
                  .SetSmallIcon(Resource.Drawable.ic_launcher).SetApkVersionCode(versionCode)
                  .SetApkVersionName(versionName)
                  .SetApkDescription(description)
                  .SetConfiguration(configuration)
                  .SetShowNewerToast(false)
                  .Download();
        }
    }
}
