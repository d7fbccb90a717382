// Stand-in for the AppUpdate library's com.dalvarix.appupdate.config.UpdateConfiguration (not in the partial binding): keeps the settings.
using Android.Runtime;

namespace Com.Dalvarix.Appupdate.Config
{
    [Register("com/dalvarix/appupdate/config/UpdateConfiguration", DoNotGenerateAcw = true)]
    public class UpdateConfiguration : Java.Lang.Object
    {
        internal bool JumpInstallPage { get; private set; }
        internal bool ForcedUpgrade { get; private set; }
        internal bool ShowBgdToast { get; private set; }
        internal bool ShowNotification { get; private set; }
        internal int DialogImage { get; private set; }
        internal int DialogButtonColor { get; private set; }

        public UpdateConfiguration SetJumpInstallPage(bool jumpInstallPage) => Set(() => JumpInstallPage = jumpInstallPage);

        public UpdateConfiguration SetForcedUpgrade(bool forcedUpgrade) => Set(() => ForcedUpgrade = forcedUpgrade);

        public UpdateConfiguration SetShowBgdToast(bool showBgdToast) => Set(() => ShowBgdToast = showBgdToast);

        public UpdateConfiguration SetShowNotification(bool showNotification) => Set(() => ShowNotification = showNotification);

        public UpdateConfiguration SetDialogImage(int dialogImage) => Set(() => DialogImage = dialogImage);

        public UpdateConfiguration SetDialogButtonColor(int dialogButtonColor) => Set(() => DialogButtonColor = dialogButtonColor);

        private UpdateConfiguration Set(System.Action set)
        {
            set();
            return this;
        }
    }
}
