using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// AppUser ID
        /// </summary>
        public string uuid { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string nick_name { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string user_pwd { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string user_logo { get; set; }
        /// <summary>
        /// 用户性别
        /// </summary>
        public Gender? user_gender { get; set; }
        /// <summary>
        /// 用户生日
        /// </summary>
        public long? user_birth { get; set; }
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string real_name { get; set; }
        /// <summary>
        /// 用户手机号
        /// </summary>
        public string user_phone { get; set; }
        /// <summary>
        /// 用户身份证
        /// </summary>
        public string user_id_card { get; set; }
        /// <summary>
        /// 用户所在地区
        /// </summary>
        public string user_location { get; set; }
        /// <summary>
        /// 学历
        /// </summary>
        public string user_education { get; set; }
        /// <summary>
        /// 统一租户ID
        /// </summary>
        public long? tenant_id { get; set; }
        /// <summary>
        /// 绑定账号（手机号、微信号等）
        /// </summary>
        public string bind_account { get; set; }
        /// <summary>
        /// 渠道码
        /// </summary>
        public string channel_id { get; set; }
        /// <summary>
        /// 渠道绑定时间
        /// </summary>
        public long? channel_time { get; set; }
        /// <summary>
        /// 微信公众号openId
        /// </summary>
        public string open_id { get; set; }
        /// <summary>
        /// 微信启放平台unionId
        /// </summary>
        public string union_id { get; set; }
        /// <summary>
        /// 微信小程序openId
        /// </summary>
        public string mini_openid { get; set; }
        /// <summary>
        /// 微信APP openId
        /// </summary>
        public string app_openid { get; set; }
        /// <summary>
        /// 国家
        /// </summary>
        public string country { get; set; }
        /// <summary>
        /// 省
        /// </summary>
        public string province { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// 公众号关注状态：0-未关注；1-已关注；
        /// </summary>
        public int? follow_status { get; set; }
        /// <summary>
        /// 账户状态：0-禁用；1-启用
        /// </summary>
        public bool? enabled { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public long? create_date { get; set; }
        /// <summary>
        /// 用户权限：权限--》0 路人   1：体验用户 2：到期用户 3：会员用户 4：专业用户 5：普通用户 6：临时用户
        /// </summary>
        public int? permission { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public int? age { get; set; }
        /// <summary>
        /// Both create_date and createDate exist as nullable longs. They are separate members, and
        /// nothing here keeps them equal. Nullable types let a missing field stay null instead of
        /// becoming 0 or false.
        /// </summary>
        public long? createDate { get; set; }
        /// <summary>
        /// This is a nullable long, while EUser.valid_date is a string, so copying between them
        /// needs a conversion.
        /// </summary>
        public long? valid_date { get; set; }
    }
}
