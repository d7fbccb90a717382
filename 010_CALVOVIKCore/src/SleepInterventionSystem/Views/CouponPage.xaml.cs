/*
 * Sizes coupon list items to the page width and picks a cell template for each coupon by its type.
 * The selector builds its two templates once and hands back the same instances for every item;
 * items that are not coupons, or coupons of any other type, get no template.
 */
using SleepInterventionSystem.Controls;
using SleepInterventionSystem.Models;
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class CouponPage : ContentPage
    {
        public CouponPage()
        {
            InitializeComponent();

            this.SizeChanged += CouponPage_SizeChanged;
        }

        private void CouponPage_SizeChanged(object sender, System.EventArgs e)
        {
            // Item height keeps a 216:676 ratio to the page width, so a width of 338 gives 108. It
            // is recomputed on every size change.
            this.ListViewCoupon.ItemSize = this.Width * 216.0d / 676.0d;
        }


        private void ListViewCoupon_Loaded(object sender, Syncfusion.ListView.XForms.ListViewLoadedEventArgs e)
        {
            this.ListViewCoupon.RefreshListViewItem(-1, -1, false);
        }
    }

    public class CouponTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate _reduceCashDataTemplate;
        readonly DataTemplate _exchangeDataTemplate;

        public CouponTemplateSelector()
        {
            // Built once here so each call reuses them instead of allocating per item.
            _reduceCashDataTemplate = new DataTemplate(typeof(ReduceCashCouponViewCell));
            _exchangeDataTemplate = new DataTemplate(typeof(ExchangeCouponViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is Coupon coupon)
            {
                switch (coupon.coupon_type)
                {
                    case CouponType.ReduceCash:
                        return _reduceCashDataTemplate;
                    case CouponType.Exchange:
                        return _exchangeDataTemplate;
                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
