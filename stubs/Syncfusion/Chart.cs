// Stand-in for Syncfusion.SfChart.XForms: a chart described by the x values of its series.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View, ITextElement
    {
        public SfChart()
        {
            Series.CollectionChanged += (s, e) =>
            {
                foreach (var series in e.NewItems?.OfType<ChartSeries>() ?? Enumerable.Empty<ChartSeries>())
                {
                    SetInheritedBindingContext(series, BindingContext);
                }
            };
        }

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
            {
                SetInheritedBindingContext(series, BindingContext);
            }
        }

        string ITextElement.Describe() => string.Join("; ", Series.Select(s => s.Describe()));

        bool ITextElement.Tap() => false;

        bool ITextElement.Pick(string item) => false;
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries), null);
        public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty ColorModelProperty = BindableProperty.Create(nameof(ColorModel), typeof(ChartColorModel), typeof(ChartSeries), null,
            propertyChanged: (b, o, n) =>
            {
                if (n is BindableObject model)
                {
                    SetInheritedBindingContext(model, b.BindingContext);
                }
            });

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XBindingPath
        {
            get { return (string)GetValue(XBindingPathProperty); }
            set { SetValue(XBindingPathProperty, value); }
        }

        public string YBindingPath
        {
            get { return (string)GetValue(YBindingPathProperty); }
            set { SetValue(YBindingPathProperty, value); }
        }

        public ChartColorModel ColorModel
        {
            get { return (ChartColorModel)GetValue(ColorModelProperty); }
            set { SetValue(ColorModelProperty, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (ColorModel != null)
            {
                SetInheritedBindingContext(ColorModel, BindingContext);
            }
        }

        internal string Describe()
        {
            var items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            var xs = items.Select(i => string.IsNullOrEmpty(XBindingPath) ? i?.ToString() : i?.GetType().GetProperty(XBindingPath)?.GetValue(i)?.ToString());
            return $"{GetType().Name.Replace("Series", string.Empty).ToLowerInvariant()}: " + string.Join(", ", xs);
        }
    }

    public class DoughnutSeries : ChartSeries
    {
        public static readonly BindableProperty DoughnutCoefficientProperty = BindableProperty.Create(nameof(DoughnutCoefficient), typeof(double), typeof(DoughnutSeries), 0.5d);

        public double DoughnutCoefficient
        {
            get { return (double)GetValue(DoughnutCoefficientProperty); }
            set { SetValue(DoughnutCoefficientProperty, value); }
        }
    }

    public enum ChartColorPalette
    {
        Metro,
        Custom,
        Natural,
        Pineapple,
        TomotoSpectrum,
        None
    }

    public class ChartColorModel : BindableObject
    {
        public static readonly BindableProperty PaletteProperty = BindableProperty.Create(nameof(Palette), typeof(ChartColorPalette), typeof(ChartColorModel), ChartColorPalette.Metro);
        public static readonly BindableProperty CustomGradientColorsProperty = BindableProperty.Create(nameof(CustomGradientColors), typeof(ChartGradientColorCollection), typeof(ChartColorModel), null);

        public ChartColorPalette Palette
        {
            get { return (ChartColorPalette)GetValue(PaletteProperty); }
            set { SetValue(PaletteProperty, value); }
        }

        public ChartGradientColorCollection CustomGradientColors
        {
            get { return (ChartGradientColorCollection)GetValue(CustomGradientColorsProperty); }
            set { SetValue(CustomGradientColorsProperty, value); }
        }
    }

    public class ChartGradientColorCollection : ObservableCollection<ChartGradientColor>
    {
    }

    [ContentProperty(nameof(GradientStops))]
    public class ChartGradientColor
    {
        public ChartGradientStopCollection GradientStops { get; set; } = new ChartGradientStopCollection();
    }

    public class ChartGradientStopCollection : ObservableCollection<ChartGradientStop>
    {
    }

    public class ChartGradientStop
    {
        public Color Color { get; set; }

        public double Offset { get; set; }
    }
}
