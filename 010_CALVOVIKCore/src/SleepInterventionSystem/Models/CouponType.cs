namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 优惠券类型
    /// </summary>
    public enum CouponType
    {
        /// <summary>
        /// 减现金
        /// </summary>
        ReduceCash = 1,
        /// <summary>
        /// 兑换
        /// </summary>
        Exchange = 2
    }
}
