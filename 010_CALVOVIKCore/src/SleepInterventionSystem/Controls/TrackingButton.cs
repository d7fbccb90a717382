using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 倒计时按钮（获取验证码）：开始计时后 Duration 秒内不可点击，按钮上显示剩余秒数
    /// </summary>
    public class TrackingButton : SfButton
    {
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(int), typeof(TrackingButton), 60);

        public static readonly BindableProperty AutoTrackingProperty =
            BindableProperty.Create(nameof(AutoTracking), typeof(bool), typeof(TrackingButton), true);

        private string _text;

        public TrackingButton()
        {
            Clicked += TrackingButton_Clicked;
        }

        /// <summary>
        /// 计时时长（秒）
        /// </summary>
        public int Duration
        {
            get { return (int)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// 点击后是否自动开始计时（否则由调用方 StartTracking）
        /// </summary>
        public bool AutoTracking
        {
            get { return (bool)GetValue(AutoTrackingProperty); }
            set { SetValue(AutoTrackingProperty, value); }
        }

        /// <summary>
        /// 是否正在计时
        /// </summary>
        public bool IsTracking { get; private set; }

        public void StartTracking()
        {
            if (IsTracking)
                return;

            IsTracking = true;
            IsEnabled = false;
            _text = Text;
            var remaining = Duration;
            Text = $"{remaining}秒";

            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                remaining--;
                if (remaining > 0)
                {
                    Text = $"{remaining}秒";
                    return true;
                }

                Text = _text;
                IsEnabled = true;
                IsTracking = false;
                return false;
            });
        }

        private void TrackingButton_Clicked(object sender, EventArgs e)
        {
            if (AutoTracking && (Command == null || Command.CanExecute(CommandParameter)))
            {
                StartTracking();
            }
        }
    }
}
