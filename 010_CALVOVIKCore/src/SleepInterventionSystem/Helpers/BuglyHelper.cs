/*
 * Broadcasts a caught exception through Xamarin.Forms MessagingCenter under the "CatchException"
 * message, for any subscriber to that message to handle.
 */
using System;
using Xamarin.Forms;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 代码错误跟踪助手
    /// </summary>
    public static class BuglyHelper
    {
        /// <summary>
        /// 捕获异常事件
        /// </summary>
        public static void CatchException(Exception e)
        {
            MessagingCenter.Send(new object(), "CatchException", e);
        }
    }
}
