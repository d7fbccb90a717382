using System;
using Android.App;

namespace SelreLix.Droid.Device
{
    /// <summary>
    /// 屏幕开关监听（锁屏 / 解锁）。这里的宿主没有可锁的屏幕，注册后不会收到事件。
    /// </summary>
    public class ScreenListener
    {
        private readonly Activity _activity;

        public ScreenListener(Activity activity)
        {
            _activity = activity;
        }

        public event EventHandler ScreenLocked;

        public event EventHandler ScreenUnlock;

        public void Register()
        {
        }

        public void Unregister()
        {
        }
    }
}
