using Xamarin.Forms;

namespace SelreLix.Xamarin.Views
{
    public static class MessageBox
    {
        public static void Show(string message)
        {
            Application.Current?.MainPage?.DisplayAlert(string.Empty, message, "确定");
        }
    }
}
