/*
 * Empty view model for the pay order page; it declares no members.
 */
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class PayOrderPageViewModel : BindableBase
    {
    }
}
