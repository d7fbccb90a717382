/*
 * Turns an AudioPlanMode value into a fixed Chinese description for display through a binding. Any
 * mode without a listed case gives an empty string, and ConvertBack throws, so the converter
 * supports one-way bindings only.
 */
using SleepInterventionSystem.Enums;
using System;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 助眠方案枚举描述 转换器
    /// </summary>
    public class AudioPlanModeToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed directly, so a null value throws here instead of reaching the
            // default branch.
            var type = (AudioPlanMode)value;
            switch (type)
            {
                case AudioPlanMode.YJSM:
                    //助眠
                    return "本方案可在入睡有困难时帮助您快速入睡。建议初次使用者，先完成每月一测，系统会根据结果生成专属于您的个性化助眠方案。直接使用，可能影响助眠方案的效果。";
                case AudioPlanMode.QLZM:
                    //强力干预
                    return "若使用夜间睡眠方案效果不明显，建议选择本方案。方案内容可能引起部分人员些许不适。";
                case AudioPlanMode.WSXQ:
                    //午睡小憩
                    return "本方案可提升您的小睡效率，可促使您的大脑快速进入平静状态或浅睡状态，使您在短时间内即可进行充分休息，快速缓解身体疲劳，舒缓压力。午休或者其他时间均可使用。";
                case AudioPlanMode.ZTTZ:
                    //状态唤醒
                    return "本方案建议在精神状态一般时使用。通过几分钟的聆听，让您的精 神状态得到适度修复。本方案可重复使用。";
                case AudioPlanMode.TSXN:
                    return "本方案建议在您感觉到些许疲劳、精神状态欠佳的时候使用。本方 案可重复使用，每次使用10分钟左右。";
                case AudioPlanMode.PLHF:
                    return "本方案建议您在感到疲劳、有明显睡意时使用。本方案可重复使用，每次使用10多分钟。";
                case AudioPlanMode.XHTZ:
                    return "本方案建议您在起床前几分钟使用。本方案可让您的大脑快速恢复清明，避免醒后立即起床所可能引发的潜在健康危害。";
                case AudioPlanMode.ZMTL:
                    return "本方案可提升您的夜间睡眠质量。建议您根据睡眠问题的严重程度，在睡前一小时，进行1-3次，每次10分钟左右，进行使用。";
                // Modes not listed above fall through to the empty string returned below.
                default:
                    break;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is unsupported, so a TwoWay binding that writes back through this
            // converter throws.
            throw new NotImplementedException();
        }
    }
}
