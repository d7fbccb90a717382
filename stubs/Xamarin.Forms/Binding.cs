// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Platform.Text;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }
    }

    public abstract class BindingBase
    {
        internal BindingBase()
        {
        }

        public BindingMode Mode { get; set; }

        public string StringFormat { get; set; }

    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }

        public IValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object Source { get; set; }
    }

    // One applied binding: reads the path from its source (listening to INotifyPropertyChanged on every step)
    // and writes the converted value into the target's local or style layer; pushes back for TwoWay/OneWayToSource.
    internal sealed class BindingExpression
    {
        private sealed class Part
        {
            public string Name;
            public string Index;
            public bool IsIndexer => Index != null;
        }

        private readonly BindableObject _target;
        private readonly BindableProperty _property;
        private readonly bool _styleLevel;
        private readonly Part[] _parts;
        private readonly List<(INotifyPropertyChanged source, PropertyChangedEventHandler handler)> _subscriptions =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private bool _applying;
        private bool _pushing;
        private bool _detached;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding, bool styleLevel)
        {
            _target = target;
            _property = property;
            Binding = binding;
            _styleLevel = styleLevel;
            _parts = ParsePath((binding as Binding)?.Path);
        }

        public BindingBase Binding { get; }

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        private object SourceRoot
        {
            get
            {
                var source = (Binding as Binding)?.Source;
                if (source != null)
                {
                    return source;
                }
                return _property == BindableObject.BindingContextProperty ? _target.InheritedBindingContext : _target.BindingContext;
            }
        }

        public void Apply()
        {
            _detached = false;
            Unsubscribe();
            var mode = Mode;
            var root = SourceRoot;
            if (mode == BindingMode.OneWayToSource)
            {
                Resolve(root, _parts.Length - 1, true, out _);
                PushToSource(_target.GetValue(_property));
                return;
            }
            object value;
            if (Resolve(root, _parts.Length, mode != BindingMode.OneTime, out var sourceValue)
                && TryConvertToTarget(sourceValue, out var converted))
            {
                value = converted;
            }
            else
            {
                value = _property.DefaultValue;
            }
            _applying = true;
            try
            {
                _target.SetValueCore(_property, value, _styleLevel, false, this);
            }
            catch (ArgumentException)
            {
                // A value the property does not take is skipped, as Forms does.
            }
            finally
            {
                _applying = false;
            }
        }

        public void Unapply()
        {
            _detached = true;
            Unsubscribe();
        }

        public void PushToSource(object targetValue)
        {
            if (_applying || _detached)
            {
                return;
            }
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
            {
                return;
            }
            if (_parts.Length == 0 || !Resolve(SourceRoot, _parts.Length - 1, false, out var container) || container == null)
            {
                return;
            }
            var last = _parts[_parts.Length - 1];
            var binding = Binding as Binding;
            try
            {
                _pushing = true;
                if (last.IsIndexer)
                {
                    var indexer = FindIndexer(container.GetType(), last.Index, out var key);
                    if (indexer != null && indexer.CanWrite)
                    {
                        indexer.SetValue(container, ConvertBack(targetValue, indexer.PropertyType, binding), new[] { key });
                    }
                    else if (container is IList list && int.TryParse(last.Index, out var i))
                    {
                        list[i] = targetValue;
                    }
                }
                else
                {
                    var property = FindProperty(container.GetType(), last.Name);
                    if (property != null && property.CanWrite && property.SetMethod.IsPublic)
                    {
                        property.SetValue(container, ConvertBack(targetValue, property.PropertyType, binding));
                    }
                }
            }
            finally
            {
                _pushing = false;
            }
        }

        private static object ConvertBack(object value, Type type, Binding binding)
        {
            if (binding?.Converter != null)
            {
                value = binding.Converter.ConvertBack(value, type, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            return ValueConverter.TryConvert(value, type, out var converted) ? converted : value;
        }

        private bool TryConvertToTarget(object value, out object result)
        {
            var binding = Binding as Binding;
            if (binding?.Converter != null)
            {
                value = binding.Converter.Convert(value, _property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            if (value == BindableProperty.UnsetValue)
            {
                result = null;
                return false;
            }
            if (Binding.StringFormat != null)
            {
                value = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, value);
            }
            return ValueConverter.TryConvert(value, _property.ReturnType, out result);
        }

        // Walks the first `count` parts from root; subscribes to each INotifyPropertyChanged on the way.
        private bool Resolve(object root, int count, bool subscribe, out object value)
        {
            value = root;
            for (int i = 0; i < count; i++)
            {
                if (value == null)
                {
                    return false;
                }
                if (subscribe && value is INotifyPropertyChanged npc)
                {
                    var part = _parts[i];
                    PropertyChangedEventHandler handler = (s, e) => OnSourceChanged(part, e);
                    npc.PropertyChanged += handler;
                    _subscriptions.Add((npc, handler));
                }
                if (!TryGetPart(value, _parts[i], out value))
                {
                    return false;
                }
            }
            return true;
        }

        private void OnSourceChanged(Part part, PropertyChangedEventArgs e)
        {
            if (_pushing || _detached)
            {
                return;
            }
            var name = e.PropertyName;
            bool relevant = string.IsNullOrEmpty(name)
                || (part.IsIndexer ? name == "Item" || name.StartsWith("Item[", StringComparison.Ordinal) || name.EndsWith("[]", StringComparison.Ordinal)
                    : name == part.Name);
            if (!relevant)
            {
                return;
            }
            if (MainThread.IsRunning && !MainThread.IsMainThread)
            {
                MainThread.BeginInvoke(() =>
                {
                    if (!_detached)
                    {
                        Apply();
                    }
                });
            }
            else
            {
                Apply();
            }
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
            {
                source.PropertyChanged -= handler;
            }
            _subscriptions.Clear();
        }

        private static bool TryGetPart(object obj, Part part, out object value)
        {
            value = null;
            try
            {
                if (part.IsIndexer)
                {
                    if (obj is Array array && array.Rank == 1 && int.TryParse(part.Index, out var ai))
                    {
                        if (ai < 0 || ai >= array.Length)
                        {
                            return false;
                        }
                        value = array.GetValue(ai);
                        return true;
                    }
                    var indexer = FindIndexer(obj.GetType(), part.Index, out var key);
                    if (indexer == null)
                    {
                        return false;
                    }
                    value = indexer.GetValue(obj, new[] { key });
                    return true;
                }
                var property = FindProperty(obj.GetType(), part.Name);
                if (property == null || property.GetMethod == null || !property.GetMethod.IsPublic)
                {
                    return false;
                }
                value = property.GetValue(obj);
                return true;
            }
            catch (TargetInvocationException)
            {
                return false;
            }
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            foreach (var i in type.GetInterfaces())
            {
                var property = i.GetProperty(name);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        // Indexers: string first, then int, then anything the index text converts to.
        private static PropertyInfo FindIndexer(Type type, string index, out object key)
        {
            var indexers = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 1).ToList();
            foreach (var i in type.GetInterfaces())
            {
                indexers.AddRange(i.GetProperties().Where(p => p.GetIndexParameters().Length == 1));
            }
            var ordered = indexers.OrderBy(p => p.GetIndexParameters()[0].ParameterType == typeof(string) ? 0
                : p.GetIndexParameters()[0].ParameterType == typeof(int) ? 1 : 2);
            foreach (var indexer in ordered)
            {
                var parameterType = indexer.GetIndexParameters()[0].ParameterType;
                if (parameterType == typeof(object))
                {
                    key = index;
                    return indexer;
                }
                if (ValueConverter.TryConvert(index, parameterType, out key))
                {
                    return indexer;
                }
            }
            key = null;
            return null;
        }

        private static Part[] ParsePath(string path)
        {
            var parts = new List<Part>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".")
            {
                return parts.ToArray();
            }
            foreach (var raw in SplitPath(path.Trim()))
            {
                var segment = raw.Trim();
                if (segment.Length == 0 || segment == ".")
                {
                    continue;
                }
                int bracket = segment.IndexOf('[');
                if (bracket < 0)
                {
                    parts.Add(new Part { Name = segment });
                    continue;
                }
                if (bracket > 0)
                {
                    parts.Add(new Part { Name = segment.Substring(0, bracket).Trim() });
                }
                while (bracket >= 0)
                {
                    int close = segment.IndexOf(']', bracket);
                    if (close < 0)
                    {
                        throw new XamlParseException($"Binding path \"{path}\": missing ]");
                    }
                    parts.Add(new Part { Index = segment.Substring(bracket + 1, close - bracket - 1).Trim() });
                    bracket = segment.IndexOf('[', close);
                }
            }
            return parts.ToArray();
        }

        private static IEnumerable<string> SplitPath(string path)
        {
            int depth = 0;
            int start = 0;
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] == '[')
                {
                    depth++;
                }
                else if (path[i] == ']')
                {
                    depth--;
                }
                else if (path[i] == '.' && depth == 0)
                {
                    yield return path.Substring(start, i - start);
                    start = i + 1;
                }
            }
            yield return path.Substring(start);
        }
    }
}
