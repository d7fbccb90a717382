/*
 * Code-behind for a compiled XAML page whose constructor only loads the layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayOrderPage : ContentPage
    {
        public PayOrderPage()
        {
            InitializeComponent();
        }
    }
}
