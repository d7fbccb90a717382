using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 我的优惠券
    /// </summary>
    public class CouponPageViewModel : ViewModelBase
    {
        private List<Coupon> _coupons;
        public List<Coupon> Coupons
        {
            get => _coupons;
            set => SetProperty(ref _coupons, value);
        }

        private string _description;
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// 使用优惠券（参数：券码），之后刷新列表和会员有效期
        /// </summary>
        public ICommand UseCouponCommand { get; }

        public CouponPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "我的优惠券";

            UseCouponCommand = new Command<string>(async couponCode =>
            {
                var coupon = Coupons?.FirstOrDefault(c => c.coupon_code == couponCode);
                if (coupon == null || !coupon.CanUse())
                    return;
                var resp = await WebAPIHelper.UseCoupon(coupon.coupon_code);
                if (!string.IsNullOrEmpty(resp.Message))
                {
                    Description = resp.Message;
                    return;
                }
                await WebAPIHelper.GetUserInfo();
                await LoadAsync();
            });
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await LoadAsync();
        }

        async Task LoadAsync()
        {
            Description = "加载中...";
            var resp = await WebAPIHelper.GetCoupons(Settings.Instance.UUID, isUsed: 0);
            Coupons = Settings.Instance.User?.Coupons;
            Description = !string.IsNullOrEmpty(resp.Message) ? resp.Message : Coupons == null || Coupons.Count == 0 ? "暂无优惠券" : string.Empty;
        }
    }
}
