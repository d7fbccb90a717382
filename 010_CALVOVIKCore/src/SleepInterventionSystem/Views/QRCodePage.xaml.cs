using SleepInterventionSystem.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 我的二维码：用户的二维码（User.QRCode，由 /login/userQRcode 获取）
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodePage : ContentPage
    {
        public QRCodePage()
        {
            InitializeComponent();
            BindingContext = Settings.Instance.User;
        }
    }
}
