/*
 * Contract for resolving local file paths, exposing SD card, share and download folders, and
 * copying files.
 */
namespace SelreLix.Core.IO.File
{
    public interface IFileService
    {
        string GetLocalFilePath(string filename);

        string SDCardFolder { get; }

        string ShareFolder { get; }

        string DownloadFolder { get; }

        bool Copy(string originalPath, string destPath);
    }
}
