using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 选择睡眠方式（InterventionPageViewModel.ChooseSleepTypeCommand）：智能助眠或普通助眠，进入对应的设置页
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseSleepTypePage : ContentPage
    {
        public ChooseSleepTypePage()
        {
            InitializeComponent();
        }
    }
}
