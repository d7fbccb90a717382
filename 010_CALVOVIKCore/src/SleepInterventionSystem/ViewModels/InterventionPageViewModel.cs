/*
 * Backs the state-assessment page with commands to the sleep-type and settings pages, an auto-run
 * countdown and an Android-only update check. The countdown uses the static TimerAutoRun: each
 * tick lowers Remaining, and once Remaining reaches zero the timer is stopped and AutoStarted is
 * raised. StopAutoRunCommand detaches and clears that timer. Appear clears the current project
 * setting and queues CheckUpdate on the main thread. CheckUpdate deletes any old package, asks the
 * server for the latest version, compares the dotted version numbers and passes a newer version to
 * the platform download service.
 */
using Acr.UserDialogs;
using BRARENEX.Bracelet.State;
using BRARENEX.Device.Band;
using SelreLix.Core;
using SelreLix.Core.IO.File;
using IFileService = SelreLix.Core.IO.File.IFileService;
using SelreLix.Core.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using SleepInterventionSystem.Views;
using System;
using System.IO;
using System.Timers;
using WeChat.Core;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace SleepInterventionSystem.ViewModels
{
    public class InterventionPageViewModel : ActiveAwareViewModelBase
  {
    #region Constants
    /// <summary>
    /// Countdown length in seconds, used as the starting value of Remaining.
    /// </summary>
    public const double COUNT_DOWN_DURATION = 5;
    #endregion

    public IUserDialogs UserDialogs;
    public INotifyService NotifyService { get; }
    public IPageDialogService PageDialogService { get; set; }

    /// <summary>
    /// Elapsed on a System.Timers.Timer runs on a thread-pool thread unless a SynchronizingObject
    /// is set, so subscribers may be called off the UI thread.
    /// </summary>
    public event EventHandler AutoStarted;//自动开始评估

    public System.Windows.Input.ICommand StopAutoRunCommand { get; }

    public System.Windows.Input.ICommand ChooseSleepTypeCommand { get; }
    public System.Windows.Input.ICommand SettingsCommand { get; }

    public event EventHandler Resumed;//用户选择继续后完成

    /// <summary>
    /// The field is static, so every instance of this view model shares the same countdown timer.
    /// </summary>
    public static System.Timers.Timer TimerAutoRun;

    IAppUpdateService _downloadService;

    bool autoRun;

    public bool AutoRun {
      get { return autoRun; }
      set { SetProperty(ref autoRun, value); }
    }

    double remaining;

    public double Remaining {
      get { return remaining; }
      set { SetProperty(ref remaining, value); }
    }

    public InterventionPageViewModel(
            INavigationService navigationService,
      IPageDialogService pageDialogService,
      IWeChatHelper weChatHelper,
      INotifyService notifyService,
      IUserDialogs userDialogs
    ) : base(navigationService) {
      Title = "状态评估";

      Remaining = COUNT_DOWN_DURATION;

      #region 初始化服务
      NotifyService = notifyService;
      PageDialogService = pageDialogService;
      UserDialogs = userDialogs;
      #endregion

      // Only Android gets an update service. On other platforms _downloadService stays null, and
      // CheckUpdate returns before using it.
      if (Device.RuntimePlatform == Device.Android) {
        _downloadService = DependencyService.Get<IAppUpdateService>();
      }

      #region 初始化多个命令
      ChooseSleepTypeCommand = new Command(async () => await NavigateAsync(nameof(ChooseSleepTypePage)), AllowNavigation);
      SettingsCommand = new Command(async () => await NavigateAsync(nameof(CALVOVIK.Core.Views.StudyModeSettingsPage)), AllowNavigation);


      // Because of the null check, running the command again after the timer is cleared only
      // resets AutoRun.
      StopAutoRunCommand = new Command(() => {
        AutoRun = false;//停止自动检查

        if (TimerAutoRun != null) {
          TimerAutoRun.Elapsed -= TimerAutoRun_Elapsed;
          TimerAutoRun?.Stop();
          TimerAutoRun = null;
        }
      });
      #endregion
    }

    protected override void RaiseIsActiveChanged()
    {
      if(IsActive)
      {

        Console.WriteLine("InterventionPage IsActived");
      }
      base.RaiseIsActiveChanged();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
      base.OnNavigatedTo(parameters);
    }


    /// <summary>
    /// Clears the current project from settings each time the page appears. CheckUpdate is queued
    /// on the main thread and its task is not awaited.
    /// </summary>
    public void Appear()
    {
      var curProject = Settings.Instance.CurrentProject;
      Settings.Instance.CurrentProject = null;

      Device.BeginInvokeOnMainThread(() =>
      {
        CheckUpdate();
      });
    }

    /// <summary>
    /// Each tick subtracts the interval in seconds. With a 1000 ms interval and Remaining at 5,
    /// ticks one to five bring it to 0, and the sixth tick stops the timer and raises AutoStarted.
    /// </summary>
    private void TimerAutoRun_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (Remaining <= 0) {
        // The timer is stopped before AutoStarted is raised so later ticks cannot raise it again.
        StopAutoRunCommand.Execute(null);
        AutoStarted?.Invoke(this, new EventArgs());
      } else {
        Remaining -= TimerAutoRun.Interval / 1000.0;
      }
    }

    public async System.Threading.Tasks.Task CheckUpdate()
    {
      if (Device.RuntimePlatform != Device.Android)
        return;

      var fileService = DependencyService.Get<IFileService>();
      var folder = fileService.SDCardFolder;
            var filename = "com.example.esleep.apk";
      var path = Path.Combine(folder, filename);

      // The old package is removed before checking, so a new download does not find a file of the
      // same name.
      if (File.Exists(path)) {
        File.Delete(path);
      }

      var response = await WebAPIHelper.CheckUpdate();
      // A non-empty Message marks a failed check; it is shown as a toast and nothing is
      // downloaded.
      if (!string.IsNullOrEmpty(response.Message)) {
        NotifyService.Long(response.Message);
        return;
      }

      // Any other response type leaves result null, and nothing happens.
      var result = response.Response as FindESleepAppUpdateResp;
      if (result != null) {
                bool needUpdate = false;
                var localVersionParts = VersionTracking.CurrentBuild.Split('.');

                if (localVersionParts.Length > 0)
                {

                    int[] localVersions = new int[localVersionParts.Length];
                    //检查本地版本
                    for (int i = 0; i < localVersionParts.Length; i++)
                    {
                        // A part that is not a number counts as 0, so "1.2.beta" becomes [1, 2,
                        // 0].
                        if (!int.TryParse(localVersionParts[i], out localVersions[i]))
                        {
                            localVersions[i] = 0;
                        }
                    }

                    //检查远程版本
                    var remoteVersionParts
                        = result.update.version.Split('.');

                    if (remoteVersionParts.Length > 0)
                    {
                        int[] remoteVersions =
                            new int[remoteVersionParts.Length];
                        for (int i = 0;
                            i < remoteVersionParts.Length; i++)
                        {
                            if (!int.TryParse(remoteVersionParts[i],
                            out remoteVersions[i]))
                            {
                                remoteVersions[i] = 0;
                            }
                        }

                        //版本比较
                        for (
                          int i = 0; i < remoteVersions.Length; i++)
                        {
                            if (localVersions.Length > i)
                            {
                                //当本地版本号更小时，则表明远程的版本是一个新的版本
                                //当本地版本号更大时，则表明远程的版本是一个旧的版本
                                //当远程的版本号大于本地的版本号时则更新
                                if (remoteVersions[i] > localVersions[i])
                                {
                                    needUpdate = true;
                                    break;
                                }
                                else if (remoteVersions[i] < localVersions[i])
                                {
                                    needUpdate = false;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                //本地版本号位数更少时，则表明远程的版本是一个新的版本
                                needUpdate = true;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    needUpdate = true;
                }


                if (needUpdate)
                {
                    int versionCode;
                    // The whole version string is parsed as one integer, so a dotted version such
                    // as "1.2.3" fails and versionCode stays 0.
                    int.TryParse(result.update.version, out versionCode);
                    // is_force converts to a flag that marks the update as mandatory for the
                    // download service.
                    _downloadService.StartDownload(result.update.url, filename, versionCode, GetVersionName(result.update.url), result.update.memo, Convert.ToBoolean(result.update.is_force));
                }
            } 
    }

        string GetVersionName(string url)
        {
            string ver = string.Empty;
            var urlParts = url.Split('_');
            foreach (var part in urlParts)
            {
                string verName = string.Empty;
                if (part.StartsWith("v"))
                {
                    verName = part.Substring(1);
                }
                else
                {
                    verName = part;
                }

                var verParts = verName.Split('.');
                if (verParts.Length == 4)
                {
                    // -1 serves as the failure marker: any part that fails to parse sets it and
                    // ends the inner loop.
                    int val = -1;
                    for (int i = 0; i < verParts.Length; i++)
                    {
                        if (!int.TryParse(verParts[i], out val))
                        {
                            val = -1;
                            break;
                        }
                    }
                    if(val != -1)
                    {
                        ver = verName;
                        break;
                    }
                }

            }

            return ver;
        }

    }
}
