using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SelreLix.Xamarin.Controls
{
    /// <summary>
    /// 与网页互通的 WebView：网页通过 invokeCSharpAction(data) 调用 <see cref="ActionCommand"/>，
    /// ViewModel 通过 <see cref="EvaluateJavascript"/>（OneWayToSource）执行网页脚本。
    /// </summary>
    public class HybridWebView : WebView
    {
        /// <summary>
        /// ExecuteJSMethod 为 true 时执行的网页方法（支付完成）
        /// </summary>
        public const string JSMethod = "appPaySucceed()";

        public static readonly BindableProperty UserAgentProperty =
            BindableProperty.Create(nameof(UserAgent), typeof(string), typeof(HybridWebView));

        public static readonly BindableProperty JavaScriptEnabledProperty =
            BindableProperty.Create(nameof(JavaScriptEnabled), typeof(bool), typeof(HybridWebView), true);

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create(nameof(ActionCommand), typeof(ICommand), typeof(HybridWebView));

        public static readonly BindableProperty ExecuteJSMethodProperty =
            BindableProperty.Create(nameof(ExecuteJSMethod), typeof(bool), typeof(HybridWebView), false, propertyChanged: OnExecuteJSMethodChanged);

        public static readonly BindableProperty EvaluateJavascriptProperty =
            BindableProperty.Create(nameof(EvaluateJavascript), typeof(Func<string, Task<string>>), typeof(HybridWebView));

        public HybridWebView()
        {
            EvaluateJavascript = EvaluateJavaScriptAsync;
        }

        public string UserAgent
        {
            get { return (string)GetValue(UserAgentProperty); }
            set { SetValue(UserAgentProperty, value); }
        }

        public bool JavaScriptEnabled
        {
            get { return (bool)GetValue(JavaScriptEnabledProperty); }
            set { SetValue(JavaScriptEnabledProperty, value); }
        }

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        public bool ExecuteJSMethod
        {
            get { return (bool)GetValue(ExecuteJSMethodProperty); }
            set { SetValue(ExecuteJSMethodProperty, value); }
        }

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }

        /// <summary>
        /// 网页调用 invokeCSharpAction(data) 时由平台渲染器调用
        /// </summary>
        public void InvokeAction(string data)
        {
            if (ActionCommand != null && ActionCommand.CanExecute(data))
            {
                ActionCommand.Execute(data);
            }
        }

        private static async void OnExecuteJSMethodChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
            {
                await ((HybridWebView)bindable).EvaluateJavaScriptAsync(JSMethod);
            }
        }
    }
}
