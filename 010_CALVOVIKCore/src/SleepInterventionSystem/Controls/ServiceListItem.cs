using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 会员套餐列表项（绑定 HCServiceItem）：标题、现价、原价、备注
    /// </summary>
    public class ServiceListItem : SfBorder
    {
        public ServiceListItem()
        {
            BorderColor = Color.LightGray;
            BorderWidth = 1;
            BackgroundColor = Color.White;

            var feeConverter = new OrgFeeToStringConverter();
            var title = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
            title.SetBinding(Label.TextProperty, "title");
            var fee = new Label { TextColor = Color.FromHex("#FF7C00") };
            fee.SetBinding(Label.TextProperty, new Binding("fee", converter: feeConverter));
            var orgFee = new Label { TextColor = Color.Gray, TextDecorations = TextDecorations.Strikethrough };
            orgFee.SetBinding(Label.TextProperty, new Binding("org_fee", converter: feeConverter));
            var memo = new Label { TextColor = Color.Gray };
            memo.SetBinding(Label.TextProperty, "memo");

            Content = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    title,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { fee, orgFee } },
                    memo
                }
            };
        }
    }
}
