// Stand-in for Xamarin.Essentials VersionTracking: the versions seen are kept in the preferences file.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string SharedName = "xamarin.essentials.versiontracking";
        const string VersionsKey = "VersionTracking.Versions";
        const string BuildsKey = "VersionTracking.Builds";
        static readonly object Gate = new object();
        static bool _tracked;
        static bool _isFirstLaunchEver;

        public static void Track() => Init();

        public static bool IsFirstLaunchEver
        {
            get
            {
                Init();
                return _isFirstLaunchEver;
            }
        }

        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.BuildString;

        // first launch: no version record before this start; then this version and build are added to the record
        static void Init()
        {
            lock (Gate)
            {
                if (_tracked)
                {
                    return;
                }
                _tracked = true;
                _isFirstLaunchEver = !Preferences.ContainsKey(VersionsKey, SharedName) || !Preferences.ContainsKey(BuildsKey, SharedName);
                Add(VersionsKey, CurrentVersion);
                Add(BuildsKey, CurrentBuild);
            }
        }

        static void Add(string key, string value)
        {
            var list = new List<string>(Preferences.Get(key, string.Empty, SharedName).Split('|').Where(s => s.Length > 0));
            if (!list.Contains(value))
            {
                list.Add(value);
            }
            Preferences.Set(key, string.Join("|", list), SharedName);
        }
    }
}
