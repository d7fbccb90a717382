// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    // Converts XAML strings and binding results into property types (type converters, enums, numbers, implicit operators).
    internal static class ValueConverter
    {
        public static object Convert(object value, Type type, MemberInfo member = null)
        {
            if (TryConvert(value, type, out var result, member))
            {
                return result;
            }
            throw new InvalidCastException($"Cannot convert \"{value}\" ({value?.GetType().Name}) into {type}");
        }

        public static bool TryConvert(object value, Type type, out object result, MemberInfo member = null)
        {
            result = value;
            if (type == null || type == typeof(object))
            {
                return true;
            }
            if (value == null)
            {
                result = type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
                return true;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return true;
            }
            try
            {
                if (value is string s && TryFromString(s, target, member, out result))
                {
                    return true;
                }
                if (TryOperator(value, target, out result))
                {
                    return true;
                }
                if (target == typeof(string))
                {
                    result = value.ToString();
                    return true;
                }
                if (target.IsEnum && value is IConvertible && !(value is string))
                {
                    result = Enum.ToObject(target, value);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !(value is string))
                {
                    result = System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
            }
            result = null;
            return false;
        }

        private static bool TryFromString(string s, Type target, MemberInfo member, out object result)
        {
            result = null;
            var converter = FindConverter(member) ?? FindConverter(target);
            if (converter != null)
            {
                result = converter(s);
                return true;
            }
            if (target.IsEnum)
            {
                var names = s.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim());
                long bits = 0;
                foreach (var name in names)
                {
                    var n = name.StartsWith(target.Name + ".", StringComparison.Ordinal) ? name.Substring(target.Name.Length + 1) : name;
                    bits |= System.Convert.ToInt64(Enum.Parse(target, n, true));
                }
                result = Enum.ToObject(target, bits);
                return true;
            }
            if (target == typeof(bool))
            {
                result = bool.Parse(s.Trim());
                return true;
            }
            if (target.IsPrimitive || target == typeof(decimal))
            {
                result = System.Convert.ChangeType(s.Trim(), target, CultureInfo.InvariantCulture);
                return true;
            }
            if (target == typeof(TimeSpan))
            {
                result = TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                return true;
            }
            if (target == typeof(DateTime))
            {
                result = DateTime.Parse(s, CultureInfo.InvariantCulture);
                return true;
            }
            if (target == typeof(Uri))
            {
                result = new Uri(s, UriKind.RelativeOrAbsolute);
                return true;
            }
            if (target == typeof(Guid))
            {
                result = Guid.Parse(s);
                return true;
            }
            if (target == typeof(Color))
            {
                result = Color.Parse(s);
                return true;
            }
            if (target == typeof(Thickness))
            {
                result = Thickness.Parse(s);
                return true;
            }
            if (target == typeof(CornerRadius))
            {
                result = CornerRadius.Parse(s);
                return true;
            }
            if (target == typeof(GridLength))
            {
                result = GridLength.Parse(s);
                return true;
            }
            if (target == typeof(LayoutOptions))
            {
                result = LayoutOptions.Parse(s);
                return true;
            }
            if (TryOperator(s, target, out result))
            {
                return true;
            }
            var parse = target.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null && target.IsAssignableFrom(parse.ReturnType))
            {
                result = parse.Invoke(null, new object[] { s });
                return true;
            }
            return false;
        }

        private static Func<string, object> FindConverter(MemberInfo member)
        {
            if (member == null)
            {
                return null;
            }
            var forms = member.GetCustomAttribute<TypeConverterAttribute>(true);
            if (forms != null)
            {
                var converter = (TypeConverter)Activator.CreateInstance(forms.ConverterType);
                return converter.ConvertFromInvariantString;
            }
            var system = member.GetCustomAttribute<System.ComponentModel.TypeConverterAttribute>(true);
            if (system != null)
            {
                var type = Type.GetType(system.ConverterTypeName);
                if (type != null && Activator.CreateInstance(type) is System.ComponentModel.TypeConverter converter)
                {
                    return converter.ConvertFromInvariantString;
                }
            }
            return null;
        }

        private static bool TryOperator(object value, Type target, out object result)
        {
            var source = value.GetType();
            foreach (var method in source.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(target.GetMethods(BindingFlags.Public | BindingFlags.Static)))
            {
                if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && target.IsAssignableFrom(method.ReturnType))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(source))
                    {
                        result = method.Invoke(null, new[] { value });
                        return true;
                    }
                }
            }
            if (value is double || value is float || value is int || value is long)
            {
                // A number for Thickness, GridLength, CornerRadius and the like.
                var number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                var op = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == target && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(double));
                if (op != null)
                {
                    result = op.Invoke(null, new object[] { number });
                    return true;
                }
            }
            result = null;
            return false;
        }
    }
}
