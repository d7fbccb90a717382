/*
 * Contract with settable title and content text plus Start and Stop.
 */
namespace SelreLix.Core.Services
{
    public interface IKeepLiveService
    {
        string Title { get; set; }

        string Content { get; set; }

        void Start();
        void Stop();
    }
}
