/*
 * Download contract reporting total and received bytes, percent complete, file name and
 * completion. StartDownload returns a Task<long> and takes a progress reporter, an overwrite flag
 * and an optional directory.
 */
using System;
using System.Threading.Tasks;
namespace SelreLix.Core.Net
{
    public interface IDownloadService
    {
        Int64 TotalBytes { get; }

        Int64 BytesReceived { get; }

        float PercentComplete { get; }

        string Filename { get; }

        bool IsFinished { get; }

        event EventHandler PercentCompleteChanged;

        Task<long> StartDownload(string urlToDownload, string file, IProgress<DownloadBytesProgress> progressReporter, bool overwrite, string directory = "");
    }
}
