using SelreLix.Xamarin.Device;

[assembly: Xamarin.Forms.Dependency(typeof(SelreLix.Droid.Device.ScreenService))]
namespace SelreLix.Droid.Device
{
    /// <summary>
    /// 屏幕适配：按屏幕宽度（dp，MainActivity 由 DisplayMetrics 算出）与设计稿宽度之比换算
    /// </summary>
    public class ScreenService : IScreenService
    {
        public ScreenService()
        {
            PX = new ScreenPixel(px => px * SleepInterventionSystem.App.screenWidth / DesignWidth);
            M = new ScreenThickness(PX);
        }

        public double DesignWidth { get; set; } = 1080;

        public ScreenThickness M { get; }

        public ScreenPixel PX { get; }
    }
}
