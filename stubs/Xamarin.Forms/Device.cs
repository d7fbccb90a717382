// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    // The app runs as on Android; main-thread work goes to the text host's MainThread.
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        public static string RuntimePlatform { get; internal set; } = Android;

        public static bool IsInvokeRequired => MainThread.IsRunning && !MainThread.IsMainThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            MainThread.BeginInvoke(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return true;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (!IsInvokeRequired)
            {
                try
                {
                    return Task.FromResult(func());
                }
                catch (Exception ex)
                {
                    return Task.FromException<T>(ex);
                }
            }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThread.BeginInvoke(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            return InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            MainThread.StartTimer(interval, callback);
        }

        // Android's sizes in device-independent units.
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            return GetNamedSize(size, targetElementType, false);
        }

        public static double GetNamedSize(NamedSize size, Element targetElement)
        {
            return GetNamedSize(size, targetElement?.GetType(), false);
        }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance,
    }

    // Implementations registered by code or declared with [assembly: Dependency(typeof(...))] in loaded assemblies.
    public static class DependencyService
    {
        private static readonly object _lock = new object();
        private static readonly List<Type> _declared = new List<Type>();
        private static readonly Dictionary<Type, Type> _registered = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        private static readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (_lock)
            {
                var implementation = FindImplementation(typeof(T));
                if (implementation == null)
                {
                    return null;
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                {
                    return (T)Activator.CreateInstance(implementation, true);
                }
                if (!_instances.TryGetValue(implementation, out var instance))
                {
                    instance = Activator.CreateInstance(implementation, true);
                    _instances[implementation] = instance;
                }
                return (T)instance;
            }
        }

        public static void Register<T>() where T : class
        {
            lock (_lock)
            {
                _registered[typeof(T)] = typeof(T);
            }
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (_lock)
            {
                _registered[typeof(T)] = typeof(TImpl);
            }
        }

        private static Type FindImplementation(Type requested)
        {
            if (_registered.TryGetValue(requested, out var type))
            {
                return type;
            }
            type = _registered.Values.FirstOrDefault(requested.IsAssignableFrom);
            if (type != null)
            {
                return type;
            }
            for (int pass = 0; pass < 2; pass++)
            {
                Scan(pass == 1);
                type = _declared.FirstOrDefault(requested.IsAssignableFrom);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        // Reads [assembly: Dependency] from loaded assemblies (second pass: also loads the ones they reference).
        private static void Scan(bool loadReferences)
        {
            if (loadReferences)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().ToList())
                {
                    foreach (var name in SafeReferences(assembly))
                    {
                        try
                        {
                            Assembly.Load(name);
                        }
                        catch (Exception)
                        {
                            // not loadable here
                        }
                    }
                }
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!_scanned.Add(assembly) || assembly.IsDynamic)
                {
                    continue;
                }
                foreach (var attribute in assembly.GetCustomAttributes<DependencyAttribute>())
                {
                    if (!_declared.Contains(attribute.Implementor))
                    {
                        _declared.Add(attribute.Implementor);
                    }
                }
            }
        }

        internal static IEnumerable<AssemblyName> SafeReferences(Assembly assembly)
        {
            if (assembly.IsDynamic || IsFramework(assembly.GetName().Name))
            {
                return Enumerable.Empty<AssemblyName>();
            }
            return assembly.GetReferencedAssemblies().Where(n => !IsFramework(n.Name));
        }

        internal static bool IsFramework(string name)
        {
            return name == null || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
                || name == "netstandard" || name == "mscorlib" || name == "WindowsBase";
        }
    }

    public class MessagingCenter
    {
        private sealed class Subscription
        {
            public object Subscriber;
            public object Source;
            public Action<object, object> Callback;
        }

        private static readonly object _lock = new object();
        private static readonly Dictionary<(string, Type, Type), List<Subscription>> _subscriptions =
            new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Deliver((message, typeof(TSender), typeof(TArgs)), sender, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Deliver((message, typeof(TSender), null), sender, null);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            Add((message, typeof(TSender), typeof(TArgs)), subscriber, source, (s, a) => callback((TSender)s, (TArgs)a));
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            Add((message, typeof(TSender), null), subscriber, source, (s, a) => callback((TSender)s));
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            Remove((message, typeof(TSender), typeof(TArgs)), subscriber);
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            Remove((message, typeof(TSender), null), subscriber);
        }

        private static void Add((string, Type, Type) key, object subscriber, object source, Action<object, object> callback)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(key, out var list))
                {
                    _subscriptions[key] = list = new List<Subscription>();
                }
                list.Add(new Subscription { Subscriber = subscriber, Source = source, Callback = callback });
            }
        }

        private static void Remove((string, Type, Type) key, object subscriber)
        {
            lock (_lock)
            {
                if (_subscriptions.TryGetValue(key, out var list))
                {
                    list.RemoveAll(s => s.Subscriber == subscriber);
                }
            }
        }

        private static void Deliver((string, Type, Type) key, object sender, object args)
        {
            List<Subscription> targets;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(key, out var list))
                {
                    return;
                }
                targets = list.ToList();
            }
            foreach (var subscription in targets)
            {
                if (subscription.Source == null || subscription.Source == sender)
                {
                    subscription.Callback(sender, args);
                }
            }
        }
    }

    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        public OnPlatform()
        {
            Platforms = new List<On>();
        }

        public T Default { get; set; }

        public IList<On> Platforms { get; private set; }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (var on in onPlatform.Platforms)
            {
                if (on.Platform != null && on.Platform.Contains(Device.RuntimePlatform))
                {
                    return ValueConverter.TryConvert(on.Value, typeof(T), out var value) ? (T)value : default;
                }
            }
            return onPlatform.Default;
        }
    }

    [ContentProperty(nameof(Value))]
    public class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }

        public object Value { get; set; }
    }

    public class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return value?.Split(',').Select(s => s.Trim()).ToList();
        }
    }
}

namespace Xamarin.Forms.Internals
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }

        public PreserveAttribute(bool allMembers, bool conditional)
        {
            AllMembers = allMembers;
            Conditional = conditional;
        }

        public bool AllMembers;

        public bool Conditional;
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (var item in enumeration)
            {
                action(item);
            }
        }
    }

    public class NameScope
    {
        private readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            return _names.TryGetValue(name, out var value) ? value : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name))
            {
                throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            }
            _names[name] = scopedElement;
        }
    }

    public class DynamicResource
    {
        public DynamicResource(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.Create("UseSafeArea", typeof(bool), typeof(Page), false);

        public static bool GetUseSafeArea(BindableObject element)
        {
            return (bool)element.GetValue(UseSafeAreaProperty);
        }

        public static void SetUseSafeArea(BindableObject element, bool value)
        {
            element.SetValue(UseSafeAreaProperty, value);
        }
    }
}
