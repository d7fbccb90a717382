// Stand-in for Syncfusion.SfBusyIndicator.XForms: shows its title while it is visible.
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes
    {
        Ball,
        Battery,
        DoubleCircle,
        ECG,
        Globe,
        HorizontalPulsingBox,
        MovieTimer,
        Print,
        Rectangle,
        RollingBall,
        SingleCircle,
        SlicedCircle,
        ZoomingTarget,
        Gear,
        Box
    }

    public class SfBusyIndicator : View, ITextElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), string.Empty);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), true);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationTypes), typeof(SfBusyIndicator), AnimationTypes.Ball);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public AnimationTypes AnimationType
        {
            get { return (AnimationTypes)GetValue(AnimationTypeProperty); }
            set { SetValue(AnimationTypeProperty, value); }
        }

        string ITextElement.Describe() => $"\"{Title}\"" + (IsBusy ? " (busy)" : string.Empty);

        bool ITextElement.Tap() => false;

        bool ITextElement.Pick(string item) => false;
    }
}
