/*
 * Response carrying the list of Coupon records returned by the server.
 */
using System.Collections.Generic;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 获取优惠券响应。
    /// </summary>
    public class GetCouponsResp
    {
        public List<Coupon> coupons { get; set; }
    }
}
