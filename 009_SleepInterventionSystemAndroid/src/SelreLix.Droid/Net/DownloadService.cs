using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SelreLix.Core.Net;
using Xamarin.Essentials;

namespace SelreLix.Droid.Net
{
    /// <summary>
    /// 下载文件到指定目录（默认应用数据目录下的 Download）
    /// </summary>
    public class DownloadService : IDownloadService
    {
        public long TotalBytes { get; private set; }

        public long BytesReceived { get; private set; }

        public float PercentComplete => TotalBytes > 0 ? BytesReceived * 100f / TotalBytes : 0;

        public string Filename { get; private set; }

        public bool IsFinished { get; private set; }

        public event EventHandler PercentCompleteChanged;

        public async Task<long> StartDownload(string urlToDownload, string file, IProgress<DownloadBytesProgress> progressReporter, bool overwrite, string directory = "")
        {
            var folder = string.IsNullOrEmpty(directory) ? Path.Combine(FileSystem.AppDataDirectory, "Download") : directory;
            Directory.CreateDirectory(folder);
            Filename = Path.Combine(folder, file);
            IsFinished = false;
            if (File.Exists(Filename) && !overwrite)
            {
                IsFinished = true;
                return new FileInfo(Filename).Length;
            }
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(urlToDownload, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                TotalBytes = response.Content.Headers.ContentLength ?? 0;
                BytesReceived = 0;
                using (var source = await response.Content.ReadAsStreamAsync())
                using (var target = File.Create(Filename + ".part"))
                {
                    var buffer = new byte[8192];
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read);
                        BytesReceived += read;
                        PercentCompleteChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
                File.Move(Filename + ".part", Filename, true);
            }
            IsFinished = true;
            return BytesReceived;
        }
    }
}
