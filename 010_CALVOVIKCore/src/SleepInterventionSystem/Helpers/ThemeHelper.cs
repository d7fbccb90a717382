using System;
using System.Linq;
using SleepInterventionSystem.Themes;
using Xamarin.Forms;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 主题：Light / Dark，保存在 Settings.CurrentTheme
    /// </summary>
    public static class ThemeHelper
    {
        public static event EventHandler ThemeChanged;

        public static string CurrentTheme => Settings.Instance.CurrentTheme;

        public static void Initialize()
        {
            Apply(CurrentTheme);
        }

        public static void ChangeTheme(string theme)
        {
            if (theme == CurrentTheme)
                return;
            Settings.Instance.CurrentTheme = theme;
            Apply(theme);
            ThemeChanged?.Invoke(null, EventArgs.Empty);
        }

        static void Apply(string theme)
        {
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            foreach (var old in dictionaries.Where(d => d is LightTheme || d is DarkTheme).ToList())
                dictionaries.Remove(old);
            dictionaries.Add(theme == "Dark" ? (ResourceDictionary)new DarkTheme() : new LightTheme());
        }
    }
}
