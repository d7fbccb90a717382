/*
 * Holds the live values a view binds to: nervous status, blood oxygen, LFNorm and energy level.
 * Each setter goes through SetProperty so listeners are notified. CALVOVIKViewModel writes
 * BloodOxygen, LFNorm and the energy level. Start sets the running flag and resets Status, and
 * Stop only clears the flag.
 */
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.MindReading.Model;
using MindReadingBand.Enums;
using MindReadingBand.Helpers;

namespace CALVOVIK.Core.Models
{
    /// <summary>
    /// 生物反馈主数据
    /// </summary>
    public class CALVOVIKModel : NotifyPropertyChanged, IMindBodyModel
    {
        /// <summary>
        /// Changed only by Start and Stop. As a plain auto-property it raises no change
        /// notification, unlike the other properties.
        /// </summary>
        public bool IsStarted { get; private set; }

        protected NervousStatus _status;
        /// <summary>
        /// 紧张状态
        /// </summary>
        public NervousStatus Status
        {
            get { return _status; }
            set
            {
                SetProperty(ref _status, value);
            }
        }

        private byte bloodOxygen;
        /// <summary>
        /// 血氧
        /// </summary>
        public byte BloodOxygen
        {
            get { return bloodOxygen; }
            set { SetProperty(ref bloodOxygen, value); }
        }

        private float lFNorm;
        /// <summary>
        /// LFNorm值
        /// </summary>
        public float LFNorm
        {
            get { return lFNorm; }
            set
            {
                SetProperty(ref lFNorm,value);
            }

        }
       

        private int energy_Energy_State_Level;

        /// <summary>
        /// 状态模式心身能量等级
        /// </summary>
        public int Energy_Energy_State_Level
        {
            get => energy_Energy_State_Level;
            set => SetProperty(ref energy_Energy_State_Level, value);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Clear()
        {
            // Only Status is reset. BloodOxygen, LFNorm and the energy level keep their last
            // values across Clear and Start.
            Status = NervousStatus.Balance;
        }

        public void Start()
        {
            IsStarted = true;
            // The flag is set first, then Status returns to Balance, so every run starts from
            // Balance.
            Clear();
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
