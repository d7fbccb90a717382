using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 减现金优惠券（Coupon.coupon_type = ReduceCash）：金额、备注、有效期
    /// </summary>
    public class ReduceCashCouponViewCell : ViewCell
    {
        public ReduceCashCouponViewCell()
        {
            View = CouponView.Create("value_fee", "¥{0}", "减现金券");
        }
    }

    /// <summary>
    /// 兑换优惠券（Coupon.coupon_type = Exchange）：天数、备注、有效期
    /// </summary>
    public class ExchangeCouponViewCell : ViewCell
    {
        public ExchangeCouponViewCell()
        {
            View = CouponView.Create("free_days", "{0}天", "兑换券");
        }
    }

    internal static class CouponView
    {
        /// <summary>
        /// 左侧为优惠值，右侧为券名、备注、有效期、券码
        /// </summary>
        public static View Create(string valuePath, string valueFormat, string name)
        {
            var value = new Label { FontSize = 24, TextColor = Color.FromHex("#FF7C00"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: valueFormat));
            var memo = new Label { TextColor = Color.Gray };
            memo.SetBinding(Label.TextProperty, "memo");
            var validDate = new Label { TextColor = Color.Gray };
            validDate.SetBinding(Label.TextProperty, new Binding("ValidDate", stringFormat: "有效期至 {0:yyyy-MM-dd}"));
            var code = new Label { TextColor = Color.Gray };
            code.SetBinding(Label.TextProperty, new Binding("coupon_code", stringFormat: "券码 {0}"));

            var grid = new Grid { Padding = new Thickness(10), BackgroundColor = Color.White };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.Children.Add(value);
            var info = new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { new Label { Text = name, TextColor = Color.Black }, memo, validDate, code } };
            Grid.SetColumn(info, 1);
            grid.Children.Add(info);
            return grid;
        }
    }
}
