/*
 * Response shapes for a pay-order check. An outer envelope holds code, message and a data object.
 * The data fields all arrive as strings, including the order number and the trade state with its
 * description.
 */
namespace SleepInterventionSystem.Models
{
    public class CheckPayOrderResp
    {
        public int code { get; set; }
        public string message { get; set; }
        public CheckPayOrderRespData data { get; set; }
    }

    public class CheckPayOrderRespData
    {
        public string return_code { get; set; }
        public string return_msg { get; set; }
        public string result_code { get; set; }
        public string err_code { get; set; }
        public string err_code_des { get; set; }
        public string out_trade_no { get; set; }
        public string trade_state { get; set; }
        public string trade_state_desc { get; set; }
    }
}
