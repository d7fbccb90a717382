using System.IO;
using Xamarin.Essentials;

namespace SelreLix.Droid.IO.File
{
    /// <summary>
    /// 文件目录：SD 卡、分享、下载目录都在应用数据目录下
    /// </summary>
    public class FileService : SelreLix.Core.IO.File.IFileService
    {
        public string GetLocalFilePath(string filename) => Path.Combine(FileSystem.AppDataDirectory, filename);

        public string SDCardFolder => Folder("SDCard");

        public string ShareFolder => Folder("Share");

        public string DownloadFolder => Folder("Download");

        public bool Copy(string originalPath, string destPath)
        {
            if (!System.IO.File.Exists(originalPath))
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            System.IO.File.Copy(originalPath, destPath, true);
            return true;
        }

        static string Folder(string name) => Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, name)).FullName;
    }
}
