/*
 * Content view whose layout comes from compiled XAML, with all members kept from linker removal.
 */
using SleepInterventionSystem.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile), Preserve(AllMembers = true)]
    public partial class EmailEntry : ContentView
    {
        public EmailEntry()
        {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
