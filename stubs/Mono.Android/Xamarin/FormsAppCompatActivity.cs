// Stand-in for Xamarin.Forms.Platform.Android (Xamarin.Forms's Android host): Forms.Init and the activity that shows the app.
using System;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;
        private bool _started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        // The window shows Application.Current.MainPage (the text renderer prints it).
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            global::Xamarin.Forms.Application.Current = application;
        }

        // The first start starts the app; a start after a stop (back from another app) resumes it; a stop puts it to sleep.
        protected internal override void OnStart()
        {
            base.OnStart();
            if (_started)
            {
                _application?.SendResume();
            }
            else
            {
                _application?.SendStart();
            }
            _started = true;
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
