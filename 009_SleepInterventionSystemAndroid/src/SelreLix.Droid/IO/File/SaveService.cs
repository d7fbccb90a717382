using System.IO;
using SelreLix.Xamarin.IO;

[assembly: Xamarin.Forms.Dependency(typeof(SelreLix.Droid.IO.File.SaveService))]
namespace SelreLix.Droid.IO.File
{
    /// <summary>
    /// 保存到 SD 卡目录
    /// </summary>
    public class SaveService : ISave
    {
        public void SaveFile(MemoryStream stream, string fileName, string contentType)
        {
            var path = Path.Combine(new FileService().SDCardFolder, fileName);
            System.IO.File.WriteAllBytes(path, stream.ToArray());
        }
    }
}
