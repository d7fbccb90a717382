using System.Collections.Generic;

namespace SleepInterventionSystem.Models
{
    public class HCServiceListResp
    {
        /// <summary>
        /// This stays null unless the response sets it.
        /// </summary>
        public List<HCServiceItem> priceList { get; set; }
    }

    /// <summary>
    /// fee and org_fee are float, so prices with cents may not be held exactly. date counts days of
    /// service, as its summary says.
    /// </summary>
    public class HCServiceItem
    {
        /// <summary>
        /// 商品自增Id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 商品类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public float fee { get; set; }
        /// <summary>
        /// 原价
        /// </summary>
        public float org_fee { get; set; }
        public string title { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 良眠次数
        /// </summary>
        public int sleep_test_num { get; set; }
        public string tag { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        public short validity { get; set; }
        /// <summary>
        /// 开通时间（商品服务时间：天）
        /// </summary>
        public long date { get; set; }
    }
}
