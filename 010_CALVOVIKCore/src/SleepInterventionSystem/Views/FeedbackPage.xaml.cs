/*
 * Xamarin.Forms page code-behind; its constructor only loads the layout defined in XAML.
 */
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class FeedbackPage : ContentPage
    {
        public FeedbackPage ()
        {
            InitializeComponent ();
        }
    }
}
