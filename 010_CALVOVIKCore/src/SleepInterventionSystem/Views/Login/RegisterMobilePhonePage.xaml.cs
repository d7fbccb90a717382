/*
 * Backs a Xamarin.Forms page whose layout is compiled from XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterMobilePhonePage : ContentPage
	{
		public RegisterMobilePhonePage()
		{
			// Builds the XAML-defined controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
