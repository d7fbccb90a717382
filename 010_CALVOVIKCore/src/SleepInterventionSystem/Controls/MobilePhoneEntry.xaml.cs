/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobilePhoneEntry : ContentView
    {
        public MobilePhoneEntry()
        {
            // Loads the XAML-defined content into this view.
            InitializeComponent();
        }
    }
}
