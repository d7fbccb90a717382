using Android.Content.Res;

namespace SelreLix.Droid
{
    public static class ResourcesExtensions
    {
        /// <summary>
        /// 不跟随系统的显示大小（字体缩放）设置
        /// </summary>
        public static Resources DisabledDisplayDpiChange(this Resources resources)
        {
            resources.Configuration.FontScale = 1f;
            return resources;
        }
    }
}
