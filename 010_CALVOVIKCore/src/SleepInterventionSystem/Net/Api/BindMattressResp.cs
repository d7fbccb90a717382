/*
 * Bind-mattress response: it inherits the update record from CheckDeviceResp and adds the
 * coupon_used flag.
 */
using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.Net.Api
{
    public class BindMattressResp : CheckDeviceResp
    {
        /// <summary>
        /// 第一次绑定系统床垫，为false，表示成功领取一个月会员周期；
        /// 已经绑定过其他床垫，为true，表示已有绑定记录，不会送会员周期。
        /// </summary>
        public bool coupon_used { get; set; }
    }
}
