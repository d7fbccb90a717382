/*
 * A bindable user profile. Every setter goes through SetProperty, so views bound to a property are
 * told when it changes. Name is derived from NickName and UserName, and CheckBasicInfo tells
 * whether the required personal fields have been filled in.
 */
using System;
using System.Collections.Generic;
using SelreLix.Core.Mvvm;
using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserModel : NotifyPropertyChanged
    {
        #region 接口字段

        private string _userName;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        private string _nickName;
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName
        {
            get { return _nickName; }
            set { SetProperty(ref _nickName, value); }
        }

        /// <summary>
        /// Falls back to UserName when NickName is null or empty, so a NickName of "" with a
        /// UserName of "abc" gives "abc". It can return null when both are unset. The NickName and
        /// UserName setters pass only their own field to SetProperty.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(NickName))
                {
                    return UserName;
                }
                else
                {
                    return NickName;
                }
            }
        }

        private string _userLogo;
        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserLogo
        {
            get { return _userLogo; }
            set { SetProperty(ref _userLogo, value); }
        }

        private Gender _gender;
        /// <summary>
        /// 用户性别
        /// </summary>
        public Gender Gender
        {
            get { return _gender; }
            set { SetProperty(ref _gender, value); }
        }

        /// <summary>
        /// The expiry is kept as text exactly as assigned; nothing in this class parses it.
        /// </summary>
        private string _validDate;
        /// <summary>
        /// 用户到期时间
        /// </summary>
        public string ValidDate
        {
            get { return _validDate; }
            set { SetProperty(ref _validDate, value); }
        }

        private string _mobilePhone;
        /// <summary>
        /// 绑定账号，手机号码
        /// </summary>
        public string MobilePhone
        {
            get { return _mobilePhone; }
            set { SetProperty(ref _mobilePhone, value); }
        }

        /// <summary>
        /// Only assigning a new list goes through SetProperty. Adding to or removing from the
        /// existing List&lt;Coupon&gt; raises no notification.
        /// </summary>
        private List<Coupon> _coupons;
        /// <summary>
        /// 优惠券列表
        /// </summary>
        public List<Coupon> Coupons
        {
            get { return _coupons; }
            set { SetProperty(ref _coupons, value); }
        }
        #endregion

        #region 全局信息
        /// <summary>
        /// DateTime.MinValue, the default, means the birth date is unset; CheckBasicInfo treats it
        /// that way.
        /// </summary>
        private DateTime birth;
        /// <summary>
        /// 出生年月
        /// </summary>
        public DateTime Birth
        {
            get { return birth; }
            set { SetProperty(ref birth, value); }
        }
        private string address;
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return address; }
            set { SetProperty(ref address, value); }
        }
        private string education;
        /// <summary>
        /// 学历
        /// </summary>
        public string Education
        {
            get { return education; }
            set { SetProperty(ref education, value); }
        }
        private string qRCode;
        /// <summary>
        /// 二维码
        /// </summary>
        public string QRCode
        {
            get { return qRCode; }
            set { SetProperty(ref qRCode, value); }
        }
        private bool bindWeChat;
        /// <summary>
        /// 是否绑定微信
        /// </summary>
        public bool BindWeChat
        {
            get { return bindWeChat; }
            set { SetProperty(ref bindWeChat, value); }
        }
        #endregion

        #region 业务逻辑
        /// <summary>
        /// 检查个人基本信息是否填写完整
        /// </summary>
        public bool CheckBasicInfo()
        {
            // All four must hold: a non-empty nickname, a gender other than Unknown, a birth date
            // other than MinValue and a non-empty address. UserName, Education and the other
            // fields are not checked, so a profile complete except for its default Birth returns
            // false.
            if (string.IsNullOrEmpty(NickName) == false && Gender != Enums.Gender.Unknown
                && Birth != DateTime.MinValue && string.IsNullOrEmpty(Address) == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
