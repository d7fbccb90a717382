// Stand-in for Prism.Forms (Prism.Navigation): navigation parameters, parsed from a segment's query string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        IEnumerable<string> Keys { get; }

        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        IEnumerable<T> GetValues<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    // Parameters the navigation service adds for itself (the navigation mode); not listed among the user's ones.
    internal interface INavigationParametersInternal
    {
        void AddInternal(string key, object value);

        bool TryGetInternal(string key, out object value);
    }

    public class NavigationParameters : INavigationParameters, INavigationParametersInternal
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();
        private readonly Dictionary<string, object> _internal = new Dictionary<string, object>();

        public NavigationParameters()
        {
        }

        // "a=1&b=two&b=three" (a leading '?' is allowed); keys and values are URL-unescaped.
        public NavigationParameters(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return;
            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                Add(Uri.UnescapeDataString(key.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
        }

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key)
                    return Convert<T>(entry.Value);
            }
            return default;
        }

        public IEnumerable<T> GetValues<T>(string key) => _entries.Where(e => e.Key == key).Select(e => Convert<T>(e.Value)).ToList();

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key)
                {
                    value = Convert<T>(entry.Value);
                    return true;
                }
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            return _entries.Count == 0 ? string.Empty
                : "?" + string.Join("&", _entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value?.ToString() ?? string.Empty)));
        }

        void INavigationParametersInternal.AddInternal(string key, object value) => _internal[key] = value;

        bool INavigationParametersInternal.TryGetInternal(string key, out object value) => _internal.TryGetValue(key, out value);

        private static T Convert<T>(object value)
        {
            if (value == null)
                return default;
            if (value is T typed)
                return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)(value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value));
            return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    public static class INavigationParametersExtensions
    {
        internal const string NavigationModeKey = "__NavigationMode";

        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters is INavigationParametersInternal p && p.TryGetInternal(NavigationModeKey, out var mode))
                return (NavigationMode)mode;
            throw new ArgumentNullException(nameof(parameters), "These parameters carry no navigation mode (not made by a navigation).");
        }
    }
}
