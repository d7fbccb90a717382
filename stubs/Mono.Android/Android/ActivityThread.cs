// Stand-in for Android's activity manager: finds the activity an Intent names, creates it and runs its lifecycle on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace Android.App
{
    internal static class ActivityThread
    {
        private static readonly List<Activity> Stack = new List<Activity>();

        private static Activity Top => Stack.Count == 0 ? null : Stack[Stack.Count - 1];

        internal static void Post(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);

        // fromOtherApp: another app (WeChat) starts it, which Android allows for exported activities only.
        internal static void Start(Intent intent, bool fromOtherApp)
        {
            var type = Resolve(intent);
            var attribute = type?.GetCustomAttribute<ActivityAttribute>();
            if (type == null || (fromOtherApp && attribute?.Exported != true))
            {
                StandIn.Print($"[android] no {(type == null ? "" : "exported ")}activity for {intent}");
                Resume(Top);
                return;
            }
            var existing = Stack.LastOrDefault(a => a.GetType() == type);
            if (existing != null && (attribute?.LaunchMode == LaunchMode.SingleTask || (attribute?.LaunchMode == LaunchMode.SingleTop && existing == Top)))
            {
                while (Top != existing)
                {
                    Finish(Top, false);
                }
                Pause(existing);
                existing.OnNewIntent(intent);
                Resume(existing);
                return;
            }
            var previous = Top;
            Pause(previous);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            Stack.Add(activity);
            activity.OnCreate(null);
            if (!activity.IsFinishing)
            {
                Resume(activity);
                Stop(previous);
            }
        }

        // Another app comes to the front: the app's top activity stops.
        internal static void MoveTaskToBack() => Stop(Top);

        internal static void Finish(Activity activity, bool resumeBelow = true)
        {
            if (!Stack.Contains(activity))
            {
                return;
            }
            bool wasTop = activity == Top;
            Pause(activity);
            Stack.Remove(activity);
            if (wasTop && resumeBelow)
            {
                Resume(Top);
            }
            Stop(activity);
            activity.OnDestroy();
        }

        private static void Resume(Activity activity)
        {
            if (activity == null || activity.IsFinishing)
            {
                return;
            }
            if (!activity.Started)
            {
                activity.Started = true;
                activity.OnStart();
            }
            if (!activity.Resumed)
            {
                activity.Resumed = true;
                activity.OnResume();
            }
        }

        private static void Pause(Activity activity)
        {
            if (activity != null && activity.Resumed)
            {
                activity.Resumed = false;
                activity.OnPause();
            }
        }

        private static void Stop(Activity activity)
        {
            Pause(activity);
            if (activity != null && activity.Started)
            {
                activity.Started = false;
                activity.OnStop();
            }
        }

        // Explicit: the managed type, or the manifest name ([Activity(Name)], ".x" relative to the package); implicit: the intent filters.
        private static Type Resolve(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                return intent.ComponentType;
            }
            var activities = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf).Where(t => t.IsSubclassOf(typeof(Activity)) && !t.IsAbstract);
            if (intent.ClassName != null)
            {
                return activities.FirstOrDefault(t => ManifestName(t) == intent.ClassName);
            }
            return activities.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => Matches(f, intent)));
        }

        private static string ManifestName(Type type)
        {
            var name = type.GetCustomAttribute<ActivityAttribute>()?.Name;
            return name != null && name.StartsWith(".") ? Application.ManifestPackage + name : name;
        }

        private static bool Matches(IntentFilterAttribute filter, Intent intent)
        {
            var categories = filter.Categories ?? new string[0];
            return filter.Actions.Contains(intent.Action)
                && categories.Contains(Intent.CategoryDefault) && intent.Categories.All(categories.Contains)
                && (filter.DataScheme == null || filter.DataScheme == intent.Data?.Scheme)
                && (filter.DataHost == null || filter.DataHost == intent.Data?.Host)
                && (filter.DataPathPrefix == null || (intent.Data?.Path ?? "").StartsWith(filter.DataPathPrefix));
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
