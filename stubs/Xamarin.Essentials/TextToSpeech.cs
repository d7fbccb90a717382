// Stand-in for Xamarin.Essentials TextToSpeech: prints what it would say.
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Essentials
{
    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, SpeechOptions options = null, CancellationToken cancelToken = default)
        {
            TextConsole.Write("[speech] " + text);
            return Task.CompletedTask;
        }
    }

    public class SpeechOptions
    {
        public float? Volume { get; set; }
    }
}
