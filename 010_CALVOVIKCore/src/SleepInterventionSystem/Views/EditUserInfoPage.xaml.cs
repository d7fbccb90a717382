/*
 * Code-behind for a Xamarin.Forms page that loads its XAML, then hides one item's foot line and
 * another item entirely.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserInfoPage : ContentPage
    {
        public EditUserInfoPage()
        {
            // Must run first, because the named items set below are only assigned from the XAML
            // here.
            InitializeComponent();

            //设置底部线条不可见
            this.itemUserName.ShowFootLine = false;
            this.itemValidDate.IsVisible = false;
        }
    }
}
