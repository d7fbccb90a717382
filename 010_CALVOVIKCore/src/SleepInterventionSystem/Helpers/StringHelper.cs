/*
 * Turns sleep types and audio plan modes into the Chinese display labels the app shows, with a
 * fallback for values not listed; one overload reads the current mode from Settings.
 */
namespace SleepInterventionSystem.Helpers
{
    using SleepInterventionSystem.Enums;
    public static  class StringHelper
    {
        public static string GetSleepTypeString(SleepType sleepType) {
            // Refresh has a label here even though UpdateSleepSettings has no key for it; any type
            // not listed gives an empty string.
            switch (sleepType)
            {
                case SleepType.Sleep:
                    return "普通助眠";
                case SleepType.Refresh:
                    return "脑波提神";
                case SleepType.Auto:
                    return "智能助眠";
                case SleepType.Monitor:
                    return "健康监测";
                default:
                    return string.Empty;
            }
        }

        public static string GetProjectString() {
            return  "脑力模式";
        }

        public static string GetAudioPlanModeString(AudioPlanMode audioPlanMode) {

            switch (audioPlanMode)
            {
                case AudioPlanMode.PLHF:
                    return "疲劳恢复";

                case AudioPlanMode.QLZM:
                    return  "强力助眠";

                case AudioPlanMode.TSXN:
                    return "提神醒脑";

                case AudioPlanMode.WSXQ:
                    return "高效小睡";

                case AudioPlanMode.XHTZ:
                    return "醒后调整";

                case AudioPlanMode.YJSM:
                    return "夜间睡眠";

                case AudioPlanMode.ZMTL:
                    return "助眠调理";

                case AudioPlanMode.ZTTZ:
                    return "状态调整";

                // Also reached for AudioPlanMode.Invalid, the value Settings returns when no mode
                // is stored.
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// Uses the persisted mode, so it reflects the last value written to
        /// Settings.AudioPlanMode.
        /// </summary>
        public static string GetAudioPlanModeString()
        {
            return GetAudioPlanModeString(Helpers.Settings.Instance.AudioPlanMode);
        }
    }
}
