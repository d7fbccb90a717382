// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    // Converts attribute strings of XAML into values (Forms' own converter base).
    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public virtual object ConvertFromInvariantString(string value)
        {
            throw new NotSupportedException();
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type)
        {
            ConverterTypeName = type.AssemblyQualifiedName;
            ConverterType = type;
        }

        public string ConverterTypeName { get; }

        internal Type ConverterType { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
        {
            XmlNamespace = xmlNamespace;
            ClrNamespace = clrNamespace;
        }

        public string XmlNamespace { get; }

        public string ClrNamespace { get; }

        public string AssemblyName { get; set; }
    }

    public struct Color : IEquatable<Color>
    {
        private readonly bool _isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            _isDefault = false;
        }

        public Color(double r, double g, double b) : this(r, g, b, 1)
        {
        }

        private Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        public double R { get; }

        public double G { get; }

        public double B { get; }

        public double A { get; }

        public bool IsDefault => _isDefault;

        public static Color Default => new Color(true);

        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color LightGray = FromRgb(211, 211, 211);

        public static Color FromRgb(int r, int g, int b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static Color FromRgb(double r, double g, double b)
        {
            return new Color(r, g, b, 1);
        }

        public static Color FromRgba(int r, int g, int b, int a)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        }

        public static Color FromRgba(double r, double g, double b, double a)
        {
            return new Color(r, g, b, a);
        }

        // "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB".
        public static Color FromHex(string hex)
        {
            if (hex == null || hex.Length < 3)
            {
                return Default;
            }
            var h = hex.TrimStart('#');
            int V(int i, int n)
            {
                var part = h.Substring(i, n);
                int v = int.Parse(n == 1 ? part + part : part, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return v;
            }
            switch (h.Length)
            {
                case 3: return FromRgb(V(0, 1), V(1, 1), V(2, 1));
                case 4: return FromRgba(V(1, 1), V(2, 1), V(3, 1), V(0, 1));
                case 6: return FromRgb(V(0, 2), V(2, 2), V(4, 2));
                case 8: return FromRgba(V(2, 2), V(4, 2), V(6, 2), V(0, 2));
                default: return Default;
            }
        }

        public string ToHex()
        {
            if (_isDefault)
            {
                return "Default";
            }
            int C(double v) => (int)Math.Round(v * 255);
            return A >= 1 ? $"#{C(R):X2}{C(G):X2}{C(B):X2}" : $"#{C(A):X2}{C(R):X2}{C(G):X2}{C(B):X2}";
        }

        internal static Color Parse(string value)
        {
            value = value.Trim();
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                return FromHex(value);
            }
            if (value.Equals("Default", StringComparison.OrdinalIgnoreCase))
            {
                return Default;
            }
            var field = typeof(Color).GetField(value.StartsWith("Color.", StringComparison.Ordinal) ? value.Substring(6) : value,
                BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null && field.FieldType == typeof(Color))
            {
                return (Color)field.GetValue(null);
            }
            throw new FormatException($"Cannot convert \"{value}\" into Xamarin.Forms.Color");
        }

        public bool Equals(Color other)
        {
            return _isDefault == other._isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
        }

        public override bool Equals(object obj)
        {
            return obj is Color other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(R, G, B, A, _isDefault);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Color a, Color b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return ToHex();
        }

        private static double Clamp(double v)
        {
            return v < 0 ? 0 : v > 1 ? 1 : v;
        }
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public double HorizontalThickness => Left + Right;

        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniformSize)
        {
            return new Thickness(uniformSize);
        }

        // "1", "1,2", "1,2,3,4" (commas or spaces).
        internal static Thickness Parse(string value)
        {
            var n = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            switch (n.Length)
            {
                case 1: return new Thickness(n[0]);
                case 2: return new Thickness(n[0], n[1]);
                case 4: return new Thickness(n[0], n[1], n[2], n[3]);
                default: throw new FormatException($"Cannot convert \"{value}\" into Xamarin.Forms.Thickness");
            }
        }

        public bool Equals(Thickness other)
        {
            return Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        }

        public override bool Equals(object obj)
        {
            return obj is Thickness other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Left, Top, Right, Bottom);
        }

        public static bool operator ==(Thickness a, Thickness b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Thickness a, Thickness b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Left},{Top},{Right},{Bottom}");
        }
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius)
        {
        }

        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public double TopLeft { get; }

        public double TopRight { get; }

        public double BottomLeft { get; }

        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius)
        {
            return new CornerRadius(uniformRadius);
        }

        internal static CornerRadius Parse(string value)
        {
            var n = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            switch (n.Length)
            {
                case 1: return new CornerRadius(n[0]);
                case 4: return new CornerRadius(n[0], n[1], n[2], n[3]);
                default: throw new FormatException($"Cannot convert \"{value}\" into Xamarin.Forms.CornerRadius");
            }
        }

        public bool Equals(CornerRadius other)
        {
            return TopLeft == other.TopLeft && TopRight == other.TopRight && BottomLeft == other.BottomLeft && BottomRight == other.BottomRight;
        }

        public override bool Equals(object obj)
        {
            return obj is CornerRadius other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
        }
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto,
    }

    public struct GridLength : IEquatable<GridLength>
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }

        public GridUnitType GridUnitType { get; }

        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;

        public bool IsAuto => GridUnitType == GridUnitType.Auto;

        public bool IsStar => GridUnitType == GridUnitType.Star;

        public static implicit operator GridLength(double absoluteValue)
        {
            return new GridLength(absoluteValue);
        }

        // "Auto", "*", "2*", "100".
        internal static GridLength Parse(string value)
        {
            value = value.Trim();
            if (value.Equals("Auto", StringComparison.OrdinalIgnoreCase))
            {
                return Auto;
            }
            if (value.EndsWith("*", StringComparison.Ordinal))
            {
                var n = value.Substring(0, value.Length - 1);
                return new GridLength(n.Length == 0 ? 1 : double.Parse(n, CultureInfo.InvariantCulture), GridUnitType.Star);
            }
            return new GridLength(double.Parse(value, CultureInfo.InvariantCulture));
        }

        public bool Equals(GridLength other)
        {
            return Value == other.Value && GridUnitType == other.GridUnitType;
        }

        public override bool Equals(object obj)
        {
            return obj is GridLength other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value, GridUnitType);
        }

        public override string ToString()
        {
            return IsAuto ? "Auto" : IsStar ? FormattableString.Invariant($"{Value}*") : FormattableString.Invariant($"{Value}");
        }
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill,
    }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }

        public bool Expands { get; set; }

        internal static LayoutOptions Parse(string value)
        {
            var name = value.Trim();
            if (name.StartsWith("LayoutOptions.", StringComparison.Ordinal))
            {
                name = name.Substring(14);
            }
            var field = typeof(LayoutOptions).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field == null)
            {
                throw new FormatException($"Cannot convert \"{value}\" into Xamarin.Forms.LayoutOptions");
            }
            return (LayoutOptions)field.GetValue(null);
        }

        public bool Equals(LayoutOptions other)
        {
            return Alignment == other.Alignment && Expands == other.Expands;
        }

        public override bool Equals(object obj)
        {
            return obj is LayoutOptions other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Alignment, Expands);
        }
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large,
        Body,
        Header,
        Title,
        Subtitle,
        Caption,
    }

    // FontSize attribute strings: a number or a NamedSize name.
    public sealed class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var size))
            {
                return size;
            }
            if (Enum.TryParse<NamedSize>(value.Trim(), true, out var named))
            {
                return Device.GetNamedSize(named, typeof(Label));
            }
            throw new FormatException($"Cannot convert \"{value}\" into a font size");
        }
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End,
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2,
    }

    [Flags]
    public enum TextDecorations
    {
        None = 0,
        Underline = 1,
        Strikethrough = 2,
    }

    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        CharacterWrap,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation,
    }

    public enum ReturnType
    {
        Default,
        Done,
        Go,
        Next,
        Search,
        Send,
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill,
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum FlowDirection
    {
        MatchParent,
        LeftToRight,
        RightToLeft,
    }
}
