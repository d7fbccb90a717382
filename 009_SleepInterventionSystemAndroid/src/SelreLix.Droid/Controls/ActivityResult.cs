using Android.App;
using Android.Content;

namespace SelreLix.Droid.Controls
{
    /// <summary>
    /// 选择文件等页面返回的结果（MessagingCenter "ChooseFile"）
    /// </summary>
    public class ActivityResult
    {
        public int RequestCode { get; set; }

        public Result ResultCode { get; set; }

        public Intent Data { get; set; }
    }
}
