// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    // Keyed resources; lookups fall through to the Source-loaded dictionary and the merged dictionaries (last added first).
    public class ResourceDictionary : IDictionary<string, object>
    {
        private readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        private readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();
        private ResourceDictionary _mergedInstance;

        public ResourceDictionary()
        {
            _merged.CollectionChanged += OnMergedChanged;
        }

        // Raised when this dictionary or one merged into it changes.
        internal event Action Changed;

        public ICollection<ResourceDictionary> MergedDictionaries => _merged;

        [TypeConverter(typeof(RDSourceTypeConverter))]
        public Uri Source { get; set; }

        public int Count => _inner.Count;

        public ICollection<string> Keys => _inner.Keys;

        public ICollection<object> Values => _inner.Values;

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out var value))
                {
                    return value;
                }
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set
            {
                _inner[index] = value;
                Changed?.Invoke();
            }
        }

        public void Add(string key, object value)
        {
            if (_inner.ContainsKey(key))
            {
                throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            }
            _inner.Add(key, value);
            Changed?.Invoke();
        }

        public void Add(Style style)
        {
            if (style.TargetType == null)
            {
                throw new ArgumentException("Style has no TargetType");
            }
            this[style.TargetType.FullName] = style;
        }

        public void Add(ResourceDictionary mergedResourceDictionary)
        {
            MergedDictionaries.Add(mergedResourceDictionary);
        }

        public void Clear()
        {
            _inner.Clear();
            Changed?.Invoke();
        }

        public bool ContainsKey(string key)
        {
            return _inner.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            bool removed = _inner.Remove(key);
            if (removed)
            {
                Changed?.Invoke();
            }
            return removed;
        }

        public bool TryGetValue(string key, out object value)
        {
            if (_inner.TryGetValue(key, out value))
            {
                return true;
            }
            if (_mergedInstance != null && _mergedInstance.TryGetValue(key, out value))
            {
                return true;
            }
            for (int i = _merged.Count - 1; i >= 0; i--)
            {
                if (_merged[i] != null && _merged[i].TryGetValue(key, out value))
                {
                    return true;
                }
            }
            value = null;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return Remove(item.Key);
        }

        // Source="Other.xaml" relative to the including XAML file: the other file's class (or its plain content) is merged in.
        internal void SetAndLoadSource(Uri source, ResourceDictionary loaded)
        {
            Source = source;
            if (_mergedInstance != null)
            {
                _mergedInstance.Changed -= RaiseChanged;
            }
            _mergedInstance = loaded;
            if (loaded != null)
            {
                loaded.Changed += RaiseChanged;
            }
            RaiseChanged();
        }

        private readonly List<ResourceDictionary> _subscribed = new List<ResourceDictionary>();

        private void OnMergedChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var d in _subscribed)
            {
                d.Changed -= RaiseChanged;
            }
            _subscribed.Clear();
            _subscribed.AddRange(_merged.Where(d => d != null));
            foreach (var d in _subscribed)
            {
                d.Changed += RaiseChanged;
            }
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            Changed?.Invoke();
        }

        public sealed class RDSourceTypeConverter : TypeConverter
        {
            public override object ConvertFromInvariantString(string value)
            {
                return new Uri(value, UriKind.RelativeOrAbsolute);
            }
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }

        public IList<Setter> Setters { get; } = new List<Setter>();

        public Style BasedOn { get; set; }

        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            foreach (var setter in Setters)
            {
                setter.Apply(target);
            }
        }

        internal void Unapply(BindableObject target)
        {
            for (var style = this; style != null; style = style.BasedOn)
            {
                foreach (var setter in style.Setters)
                {
                    if (setter.Property != null)
                    {
                        target.ClearStyleLayer(setter.Property);
                    }
                }
            }
        }
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }

        public object Value { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null)
            {
                return;
            }
            if (Value is BindingBase binding)
            {
                target.SetBindingCore(Property, binding, true);
            }
            else if (Value is DynamicResource dynamic)
            {
                if (target is Element element)
                {
                    element.SetDynamicCore(Property, dynamic.Key, true);
                }
            }
            else if (ValueConverter.TryConvert(Value, Property.ReturnType, out var converted))
            {
                target.SetValueCore(Property, converted, true, false);
            }
        }
    }
}
