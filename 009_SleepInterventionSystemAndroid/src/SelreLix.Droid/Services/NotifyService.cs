using Android.Widget;
using SelreLix.Core.Services;

namespace SelreLix.Droid.Services
{
    /// <summary>
    /// Toast 提示
    /// </summary>
    public class NotifyService : INotifyService
    {
        public void Long(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }

        public void Short(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
