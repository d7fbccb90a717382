namespace SelreLix.Core.Net
{
    public class DownloadBytesProgress
    {
    }
}
