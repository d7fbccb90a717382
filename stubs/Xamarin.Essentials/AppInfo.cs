// Stand-in for Xamarin.Essentials AppInfo: package and version as Android gives them (the manifest beside the program), else the entry assembly's version.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Lazy<XElement> Manifest = new Lazy<XElement>(() =>
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? XDocument.Load(path).Root : null;
        });

        public static string PackageName => Android.App.Application.Context.PackageName;

        // versionName; without a manifest: major.minor.build of the entry assembly's version
        public static string VersionString => Manifest.Value?.Attribute(AndroidNs + "versionName")?.Value ?? AssemblyVersion.ToString(3);

        // versionCode; without a manifest: the revision of that version, or its major part when the revision is 0
        public static string BuildString => Manifest.Value?.Attribute(AndroidNs + "versionCode")?.Value
            ?? (AssemblyVersion.Revision > 0 ? AssemblyVersion.Revision : AssemblyVersion.Major).ToString();

        static Version AssemblyVersion
        {
            get
            {
                var v = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);
                return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
            }
        }
    }
}
