using System.IO;

namespace SelreLix.Xamarin.IO
{
    /// <summary>
    /// 保存文件（由各平台实现）
    /// </summary>
    public interface ISave
    {
        void SaveFile(MemoryStream stream, string fileName, string contentType);
    }
}
