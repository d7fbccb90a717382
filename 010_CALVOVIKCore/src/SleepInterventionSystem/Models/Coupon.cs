using System;
using SelreLix.Core.Mvvm;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Views;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 优惠券的基本信息
    /// </summary>
    public class Coupon : NotifyPropertyChanged
    {
        #region 基本信息

        /// <summary>
        /// 唯一键
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 优惠券类型
        /// </summary>
        public CouponType coupon_type { get; set; }

        /// <summary>
        /// 优惠码（优惠券编码）
        /// </summary>
        public string coupon_code { get; set; }

        /// <summary>
        /// 优惠金额（单位为元，抵扣费用价值）
        /// </summary>
        public double value_fee { get; set; }

        /// <summary>
        /// 优惠天数
        /// </summary>
        public int free_days { get; set; }

        /// <summary>
        /// 权限类型（显示监测报告和测量数据、显示干预结果、干预方案次数、时间）
        /// </summary>
        public int permission_type { get; set; }

        /// <summary>
        /// 过期时间：有效日期
        /// </summary>
        public long valid_date { get; set; }

        /// <summary>
        /// 过期日期
        /// </summary>
        public DateTime ValidDate
        {
            get { return WebAPIHelper.ConvertMillisecondsToDateTime(valid_date); }
        }

        /// <summary>
        /// 领取人手机号
        /// </summary>
        public string user_phone { get; set; }

        /// <summary>
        /// 领取人uuid
        /// </summary>
        public string user_uuid { get; set; }

        private int _is_used;
        /// <summary>
        /// 是否已使用（1表示已使用，0表示未使用，2表示已过期，默认值0）
        /// </summary>
        public int is_used
        {
            get { return _is_used; }
            set { SetProperty(ref _is_used, value); }
        }

        /// <summary>
        /// 是否已使用
        /// </summary>
        public bool IsUsed
        {
            get { return is_used == 1 ? true : false; }
        }

        /// <summary>
        /// 使用优惠券
        /// </summary>
        public void Use()
        {
            is_used = 1;
        }

        /// <summary>
        /// 渠道码
        /// </summary>
        public string channel_id { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 活动ID/获赠ID
        /// </summary>
        public string activity_id { get; set; }

        /// <summary>
        /// 领取日期
        /// </summary>
        public long create_date { get; set; }

        /// <summary>
        /// 使用日期
        /// </summary>
        public long update_date { get; set; }
        #endregion

        #region 业务逻辑

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool CanUse()
        {
            return !IsUsed && ValidDate >= DateTime.Now;
        }
        #endregion
    }
}
