// Stand-in for Mono.Android's Android.Content, .Content.PM, .Content.Res, .Util and .Net: contexts, intents, the package manager, resources, Uri.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual string PackageName => Application.ManifestPackage;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual Resources Resources => Resources.Instance;

        // Android starts the activity on the main thread, after the caller's work.
        public virtual void StartActivity(Intent intent) => ActivityThread.Post(() => ActivityThread.Start(intent, false));
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent()
        {
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; private set; }

        public Net.Uri Data { get; private set; }

        public ICollection<string> Categories { get; } = new List<string>();

        internal Type ComponentType { get; private set; }

        internal string ClassName { get; private set; }

        internal Dictionary<string, object> ExtraValues { get; } = new Dictionary<string, object>();

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent SetClassName(string packageName, string className)
        {
            ClassName = className;
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} cat=[{string.Join(",", Categories)}] dat={Data} cmp={ClassName ?? ComponentType?.FullName} }}";
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new Granting();

        public abstract Permission CheckPermission(string permName, string pkgName);

        // The app holds every permission its manifest asks for (granted at install or by the user).
        private sealed class Granting : PackageManager
        {
            public override Permission CheckPermission(string permName, string pkgName) => Permission.Granted;
        }
    }
}

namespace Android.Content.Res
{
    // A 1080 x 1920 phone screen at 2.75 pixels per dp.
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 2.75f };

        public Configuration Configuration { get; } = new Configuration { FontScale = 1f };
    }

    public class Configuration : Java.Lang.Object
    {
        public float FontScale { get; set; }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Net
{
    // A parsed URI reference: scheme://host/path?query#fragment, decoded as Android decodes it.
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;
        private readonly string _query;

        private Uri(string text)
        {
            _text = text;
            string rest = text;
            int hash = rest.IndexOf('#');
            rest = hash < 0 ? rest : rest.Substring(0, hash);
            int colon = rest.IndexOf(':');
            int slash = rest.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash))
            {
                Scheme = rest.Substring(0, colon);
                rest = rest.Substring(colon + 1);
            }
            int question = rest.IndexOf('?');
            if (question >= 0)
            {
                _query = rest.Substring(question + 1);
                rest = rest.Substring(0, question);
            }
            if (rest.StartsWith("//"))
            {
                int end = rest.IndexOf('/', 2);
                string authority = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
                rest = end < 0 ? "" : rest.Substring(end);
                authority = authority.Substring(authority.LastIndexOf('@') + 1);
                int port = authority.LastIndexOf(':');
                Host = port < 0 ? authority : authority.Substring(0, port);
            }
            Path = Decode(rest, false);
        }

        public string Scheme { get; }

        public string Host { get; }

        public string Path { get; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        // The first value of the parameter, decoded ('+' is a space); "" when it has no '='; null when absent.
        public string GetQueryParameter(string key)
        {
            foreach (var pair in (_query ?? "").Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (Decode(equals < 0 ? pair : pair.Substring(0, equals), true) == key)
                {
                    return equals < 0 ? "" : Decode(pair.Substring(equals + 1), true);
                }
            }
            return null;
        }

        private static string Decode(string text, bool plusIsSpace) => System.Uri.UnescapeDataString(plusIsSpace ? text.Replace('+', ' ') : text);

        public override string ToString() => _text;
    }
}
