/*
 * Shows a web questionnaire in hybridWebView, building its address from the stored UUID and the
 * device platform.
 */
using SleepInterventionSystem.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionInfoPage : ContentPage
    {
        public QuestionInfoPage()
        {
            // Must run first, because it creates hybridWebView, which is null before this call.
            InitializeComponent();
            // The two addresses are the same except that only the iOS one adds a channel_id query
            // parameter.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                hybridWebView.Source = $"https://www.sleepsurvey.example/vue-xm-examine/index.html?uuid={Settings.Instance.UUID}&isApp=true&channel_id=YOUR_CHANNEL_ID#/questionInfo/questionListTest";
            }
            else
            {
                hybridWebView.Source = $"https://www.sleepsurvey.example/vue-xm-examine/index.html?uuid={Settings.Instance.UUID}&isApp=true#/questionInfo/questionListTest";
            }
        }
    }
}
