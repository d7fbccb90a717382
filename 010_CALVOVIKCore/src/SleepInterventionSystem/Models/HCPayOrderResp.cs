/*
 * A payment-order response made of a code, a message and a data block. The data block holds the
 * app, partner and prepay ids, a nonce, a timestamp, a sign type, a package string, a signature
 * and the order number, all kept as strings.
 */
namespace SleepInterventionSystem.Models
{
    public class HCPayOrderResp
    {
        public HCPayOrderRespData data { get; set; }
        public int code { get; set; }
        public string message { get; set; }
    }

    public class HCPayOrderRespData
    {
        public string partnerid { get; set; } 
        public string appId { get; set; } 
        public string timeStamp { get; set; } 
        public string signType { get; set; } 
        public string package { get; set; } 
        public string nonceStr { get; set; } 
        public string paySign { get; set; } 
        public string prepayid { get; set; } 
        public string out_trade_no { get; set; }
    }
}
