namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 交易状态
    /// </summary>
    public enum TradeState
    {
        /// <summary>
        /// 支付成功
        /// </summary>
        SUCCESS,
        /// <summary>
        /// 转入退款
        /// </summary>
        REFUND,
        /// <summary>
        /// 未支付
        /// </summary>
        NOTPAY,
        /// <summary>
        /// 已关闭
        /// </summary>
        CLOSED,
        /// <summary>
        /// 已撤销（仅支付成功返回，条码支付）
        /// </summary>
        REVOKED,
        /// <summary>
        /// 用户支付中（仅付款失败返回，条码支付）
        /// </summary>
        USERPAYING,
        /// <summary>
        /// 支付失败（仅付款失败返回）
        /// </summary>
        PAYERROR
    }
}
