using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SelreLix.Xamarin.Device
{
    /// <summary>
    /// 屏幕适配服务：把设计稿上的像素换算成界面尺寸。
    /// XAML 用法：{Binding Source={StaticResource ss}, Path=M[60-0]}、{Binding Source={StaticResource ss}, Path=PX[150]}
    /// </summary>
    public interface IScreenService
    {
        /// <summary>
        /// 设计稿宽度（像素）
        /// </summary>
        double DesignWidth { get; set; }

        /// <summary>
        /// 边距：M["a"]、M["h-v"]、M["l-t-r-b"]（设计稿像素，以 '-' 分隔）
        /// </summary>
        ScreenThickness M { get; }

        /// <summary>
        /// 尺寸：PX["n"]（设计稿像素）
        /// </summary>
        ScreenPixel PX { get; }
    }

    /// <summary>
    /// 设计稿像素 → 界面尺寸
    /// </summary>
    public class ScreenPixel
    {
        private readonly Func<double, double> _scale;

        public ScreenPixel(Func<double, double> scale)
        {
            _scale = scale;
        }

        public double this[string px] => _scale(double.Parse(px.Trim('"', '\''), NumberStyles.Float, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 设计稿边距 → 界面边距
    /// </summary>
    public class ScreenThickness
    {
        private readonly ScreenPixel _px;

        public ScreenThickness(ScreenPixel px)
        {
            _px = px;
        }

        public ScaledThickness this[string margin]
        {
            get
            {
                var n = margin.Trim('"', '\'').Split('-').Select(s => _px[s]).ToArray();
                switch (n.Length)
                {
                    case 1: return new ScaledThickness(n[0], n[0], n[0], n[0]);
                    case 2: return new ScaledThickness(n[0], n[1], n[0], n[1]);
                    case 4: return new ScaledThickness(n[0], n[1], n[2], n[3]);
                    default: throw new FormatException($"无效的边距：{margin}");
                }
            }
        }
    }

    /// <summary>
    /// 换算后的边距：可绑定到 Thickness（Margin、Padding）和 CornerRadius（圆角）
    /// </summary>
    public struct ScaledThickness
    {
        public ScaledThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }

        public double Top { get; }

        public double Right { get; }

        public double Bottom { get; }

        public static implicit operator Thickness(ScaledThickness t)
        {
            return new Thickness(t.Left, t.Top, t.Right, t.Bottom);
        }

        public static implicit operator CornerRadius(ScaledThickness t)
        {
            return new CornerRadius(t.Left, t.Top, t.Right, t.Bottom);
        }
    }
}
