// Stand-in for Syncfusion.SfGauge.XForms: a circular gauge described by its pointers' values.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.SfGauge.XForms
{
    public class SfCircularGauge : View, ITextElement
    {
        public SfCircularGauge()
        {
            Scales.CollectionChanged += (s, e) => Inherit(this, e);
        }

        public ObservableCollection<Scale> Scales { get; } = new ObservableCollection<Scale>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var scale in Scales)
            {
                SetInheritedBindingContext(scale, BindingContext);
            }
        }

        // parts added later get the gauge's binding context, as the controls' logical children do
        internal static void Inherit(BindableObject owner, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.NewItems?.OfType<BindableObject>() ?? Enumerable.Empty<BindableObject>())
            {
                SetInheritedBindingContext(item, owner.BindingContext);
            }
        }

        string ITextElement.Describe()
        {
            var values = Scales.SelectMany(s => s.Pointers.Select(p => $"{p.Value:0.##} ({s.StartValue:0.##}-{s.EndValue:0.##})")).ToList();
            return values.Count == 0 ? string.Empty : "value " + string.Join(", ", values);
        }

        bool ITextElement.Tap() => false;

        bool ITextElement.Pick(string item) => false;
    }

    public class Scale : BindableObject
    {
        public static readonly BindableProperty StartValueProperty = BindableProperty.Create(nameof(StartValue), typeof(double), typeof(Scale), 0d);
        public static readonly BindableProperty EndValueProperty = BindableProperty.Create(nameof(EndValue), typeof(double), typeof(Scale), 100d);

        public Scale()
        {
            Ranges.CollectionChanged += (s, e) => SfCircularGauge.Inherit(this, e);
            Pointers.CollectionChanged += (s, e) => SfCircularGauge.Inherit(this, e);
        }

        public double StartValue
        {
            get { return (double)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        public ObservableCollection<Range> Ranges { get; } = new ObservableCollection<Range>();

        public ObservableCollection<Pointer> Pointers { get; } = new ObservableCollection<Pointer>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var part in Ranges.Cast<BindableObject>().Concat(Pointers))
            {
                SetInheritedBindingContext(part, BindingContext);
            }
        }
    }

    public class Range : BindableObject
    {
        public static readonly BindableProperty StartValueProperty = BindableProperty.Create(nameof(StartValue), typeof(double), typeof(Range), 0d);
        public static readonly BindableProperty EndValueProperty = BindableProperty.Create(nameof(EndValue), typeof(double), typeof(Range), 0d);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(double), typeof(Range), 10d);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Range), Color.Default);

        public double StartValue
        {
            get { return (double)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public abstract class Pointer : BindableObject
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Pointer), 0d);

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public class NeedlePointer : Pointer
    {
    }

    public class RangePointer : Pointer
    {
    }
}
