using Xamarin.Forms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 无边框输入框（边框由外层 SfBorder 绘制）
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
