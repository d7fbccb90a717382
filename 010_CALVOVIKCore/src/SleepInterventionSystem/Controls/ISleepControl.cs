using SleepInterventionSystem.Enums;
using System.Threading.Tasks;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 睡眠界面控件
    /// </summary>
    public interface ISleepControl
    {
        /// <summary>
        /// 是否正在进行中
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// 进程状态
        /// </summary>
        ProcessStatus Status { get; }

        /// <summary>
        /// 开始睡眠
        /// </summary>
        void Start();

        /// <summary>
        /// 停止睡眠
        /// </summary>
        Task Stop();

        /// <summary>
        /// 恢复
        /// </summary>
        void Resume();

        /// <summary>
        /// 恢复播放音频
        /// </summary>
        void ResumePlayAudio();
    }
}
