/*
 * Code-behind for a Xamarin.Forms page whose whole interface is declared in its XAML markup.
 */
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class FAQPage : ContentPage
    {
        public FAQPage ()
        {
            InitializeComponent ();
        }
    }
}
