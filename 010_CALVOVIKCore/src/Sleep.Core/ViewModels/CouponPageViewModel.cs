using System.Collections.Generic;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;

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

        public CouponPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "我的优惠券";
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            Description = "加载中...";
            var resp = await WebAPIHelper.GetCoupons(Settings.Instance.UUID);
            Coupons = Settings.Instance.User?.Coupons;
            Description = !string.IsNullOrEmpty(resp.Message) ? resp.Message : Coupons == null || Coupons.Count == 0 ? "暂无优惠券" : string.Empty;
        }
    }
}
