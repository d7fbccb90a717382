/*
 * Supplies a sleep-control view with bindable properties for its process controller, data
 * producer, view model and doughnut chart data, plus a label template for chart titles. Alongside
 * it sit value converters for XAML bindings. They turn nullable sbyte status codes, producer
 * connection states and integer energy levels into display text or image resource names.
 * DoughnutDataPoint carries the per-slice title colour that the label template binds to. Every
 * converter's ConvertBack throws, so the converters work only on bindings that flow from source to
 * view.
 */
namespace MindReadingBand.Controls
{
    using SelreLix.Core.IO;
    using SelreLix.MindBody.Core;
    using SleepInterventionSystem.Controls;
    using System;
    using System.Collections.Generic;
    using Syncfusion.SfChart.XForms;
    using Syncfusion.SfGauge.XForms;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using CALVOVIK.Core;
    using CALVOVIK.Core.ViewModels;

    public partial class MindReadingControl : ContentView, ISleepControl
    {
        public static readonly BindableProperty ProcessControllerProperty =
            BindableProperty.Create(nameof(ProcessController), typeof(DefaultProcessController), typeof(MindReadingControl));

        public static readonly BindableProperty SleepBandDPProperty =
            BindableProperty.Create(nameof(SleepBandDP), typeof(IDataProducer), typeof(MindReadingControl));

        public static readonly BindableProperty MindBodyViewModelProperty =
            BindableProperty.Create(nameof(MindBodyViewModel), typeof(CALVOVIKViewModel), typeof(MindReadingControl));

        /// <summary>
        /// The default list is created once when the class loads, so every control that never
        /// assigns DoughnutItemsSource reads the same list instance, and items added to it show up
        /// in all of them.
        /// </summary>
        public static readonly BindableProperty DoughnutItemsSourceProperty =
            BindableProperty.Create(nameof(DoughnutItemsSource), typeof(List<DoughnutDataPoint>), typeof(MindReadingControl), new List<DoughnutDataPoint>());

        /// <summary>
        /// As with the doughnut list, this default collection is one instance shared by every
        /// control that leaves GradientColors unset.
        /// </summary>
        public static readonly BindableProperty GradientColorsProperty =
            BindableProperty.Create(nameof(GradientColors), typeof(ChartGradientColorCollection), typeof(MindReadingControl), new ChartGradientColorCollection());

        /// <summary>
        /// Builds a template whose factory runs once per chart item, creating a fresh Label each
        /// time rather than sharing one view between items.
        /// </summary>
        private static DataTemplate CreateTitleLabelTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label();
                // Both paths resolve against the item's BindingContext; DoughnutDataPoint provides
                // TitleColor, and a missing member leaves that binding unresolved rather than
                // throwing.
                label.SetBinding(Label.TextProperty, "Title");
                label.SetBinding(Label.TextColorProperty, "TitleColor");
                return label;
            });
        }
    }


    /// <summary>
    /// Maps anxiety codes to display text: null, 1, 2 and -1 each get their own label, and any
    /// other value gets a catch-all label. The value must be null or a boxed sbyte, because the
    /// cast to sbyte? throws InvalidCastException for a boxed int.
    /// </summary>
    public class AnxietyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            sbyte? sr = (sbyte?)value;
            if (sr == null)
            {
                return "未知";
            }
            if (sr == 1)
            {
                return "紧张";
            }
            if (sr == 2)
            {
                return "焦虑";
            }
            if (sr == -1)
            {
                return "否";
            }
            return "未定义";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Uses the same code scheme and cast rule as the anxiety converter, with labels for low mood
    /// and depression at 1 and 2.
    /// </summary>
    public class DepressionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            sbyte? sr = (sbyte?)value;
            if (sr == null)
            {
                return "未知";
            }
            if (sr == 1)
            {
                return "低落";
            }
            if (sr == 2)
            {
                return "抑郁";
            }
            if (sr == -1)
            {
                return "否";
            }
            return "未定义";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Uses the same code scheme and cast rule as the anxiety converter, with stress-severity
    /// labels at 1 and 2.
    /// </summary>
    public class StressToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            sbyte? sr = (sbyte?)value;
            if (sr == null)
            {
                return "未知";
            }
            if (sr == 1)
            {
                return "轻度";
            }
            if (sr == 2)
            {
                return "重度";
            }
            if (sr == -1)
            {
                return "否";
            }
            return "未定义";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Unlike the three converters above, code 0 has its own label here, and -1 or any other
    /// unmatched code falls through to the final label.
    /// </summary>
    public class SByteToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            sbyte? sr = (sbyte?)value;
            if (sr == null)
            {
                return "暂无";
            }
            if (sr == 1)
            {
                return "是";
            }
            if (sr == 0)
            {
                return "不符";
            }
            return "否";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// The binding's ConverterParameter is placed inside the resource name. For example, parameter
    /// "Band" with state Connected gives "Icon_Band_Connected". A null value, or any state other
    /// than Connected, gives the Disconnected name.
    /// </summary>
    public class DataProducerStateToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return $"Icon_{parameter}_Disconnected";
            }
            DataProducerState state = (DataProducerState)value;
            return state == DataProducerState.Connected
                ? $"Icon_{parameter}_Connected"
                : $"Icon_{parameter}_Disconnected";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps an energy level to an image name in bands: 0–3 gives High, 4–6 Middle, and 7–9 Low.
    /// Negative values or values above 9 give None, so 5 yields "Human_Middle".
    /// </summary>
    public class EnergyStateLevelToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing requires a boxed int, so a null value throws NullReferenceException and any
            // other boxed type throws InvalidCastException.
            var level = (int)value;
            if (level >= 0 && level <= 3)
            {
                return "Human_High";
            }
            else if (level > 3 && level <= 6)
            {
                return "Human_Middle";
            }
            else if (level > 6 && level <= 9)
            {
                return "Human_Low";
            }
            else
            {
                return "Human_None";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Adds a title colour to the base data point so that each doughnut slice's label, built by
    /// CreateTitleLabelTemplate, can carry its own text colour.
    /// </summary>
    public class DoughnutDataPoint : DataPoint
    {
        private Xamarin.Forms.Color titleColor;
        public Xamarin.Forms.Color TitleColor
        {
            get => this.titleColor;
            // Writes through the base SetProperty; the label template's TextColor binding reads
            // this property.
            set => this.SetProperty(ref this.titleColor, value);
        }
    }
}
