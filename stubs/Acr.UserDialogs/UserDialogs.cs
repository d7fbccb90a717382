// Stand-in for Acr.UserDialogs: loading and action sheets shown through the text host.
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms.Platform.Text;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
    }

    public static class UserDialogs
    {
        static IUserDialogs _instance;
        static Activity _activity; // the dialogs' host; the text host needs none

        public static void Init(Activity activity)
        {
            _activity = activity;
        }

        public static IUserDialogs Instance
        {
            get => _instance ?? (_instance = new TextUserDialogs());
            set => _instance = value;
        }
    }

    class TextUserDialogs : IUserDialogs
    {
        bool _loading;

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            _loading = true;
            TextConsole.Write("[loading] " + (title ?? "..."));
        }

        public void HideLoading()
        {
            if (_loading)
            {
                _loading = false;
                TextConsole.Write("[loading done]");
            }
        }

        // through the text host's action sheet: numbered options, answered by number or text; anything else cancels
        public async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var answer = await TextConsole.ActionSheetAsync(title, string.IsNullOrEmpty(cancel) ? null : cancel, string.IsNullOrEmpty(destructive) ? null : destructive, buttons);
            cancelToken?.ThrowIfCancellationRequested();
            return answer ?? cancel;
        }
    }
}
