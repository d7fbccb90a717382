/*
 * Declares an asynchronous lookup of an image file's original size, returned as a Size.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace SleepInterventionSystem.Controls
{
    public interface IImageSizer
    {
        /// <summary>
        /// 原始图片的大小
        /// </summary>
        Task<Size> GetSizeForImage(string fileName);
    }
}
