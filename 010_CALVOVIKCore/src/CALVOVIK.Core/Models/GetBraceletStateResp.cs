namespace CALVOVIK.Core.Models
{
    /// <summary>
    /// 获取手环状态返回值
    /// </summary>
    public class GetBraceletStateResp
    {
        /// <summary>
        /// 状态集合，按照区间分，每个区间值是有m_big下标和m_little下标组成，m_big的范围是0到69，m_little的范围是0到69,例：0_63 
        /// 【0，70）区间，[70，140）区间，[140，210）区间，. . . . . . . . . 
        /// </summary>
        public string list { get; set; }
    }
}
