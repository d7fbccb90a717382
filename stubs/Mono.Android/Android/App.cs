// Stand-in for Mono.Android's Android.App: the application, activities and their lifecycle, manifest attributes.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class Application : Context
    {
        private static readonly Lazy<Application> Instance = new Lazy<Application>(() => new Application());

        // The package of AndroidManifest.xml beside the program (the app's build copies it there).
        internal static readonly string ManifestPackage = ReadManifestPackage();

        public static Context Context => Instance.Value;

        private static string ReadManifestPackage()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return (File.Exists(path) ? XDocument.Load(path).Root?.Attribute("package")?.Value : null) ?? "com.calvovik.esleep";
        }
    }

    public class Activity : Context
    {
        internal bool Started;
        internal bool Resumed;

        public virtual Intent Intent { get; set; }

        public Application Application => (Application)global::Android.App.Application.Context;

        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // The permission dialog: the user allows them all; the answer comes on the main thread.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            StandIn.Print("[android] permission request: " + string.Join(", ", permissions) + " -> allowed");
            ActivityThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, Array.ConvertAll(permissions, _ => Permission.Granted)));
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            ActivityThread.Post(() => ActivityThread.Finish(this));
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
    }
}
