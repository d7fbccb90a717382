using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace BRARENEX.Standard.MattressUpdatePlugin
{
    /// <summary>
    /// 下载固件
    /// </summary>
    public static class Downloader
    {
        public static async Task<byte[]> DownloadUpdatePackAsync(string url, int timeoutSeconds)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                return await client.GetByteArrayAsync(url);
            }
        }
    }
}
