namespace SleepInterventionSystem
{
    public interface IDownloadService1
    {
        void StartDownload(string urlToDownload, string file, int versionCode, string versionName, string description, bool forcedUpdate = false);
    }
}
