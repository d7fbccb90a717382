/*
 * Declares starting an app update download; forcedUpdate defaults to false when omitted.
 */
namespace SleepInterventionSystem
{
    public interface IAppUpdateService
    {
        void StartDownload(string urlToDownload, string file, int versionCode, string versionName, string description, bool forcedUpdate = false);
    }
}
