using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly:global::Xamarin.Forms.Xaml.XamlResourceIdAttribute("SleepInterventionSystem.Views.HistoryPage.xaml", "Views/HistoryPage.xaml", typeof(global::SleepInterventionSystem.Views.HistoryPage))]
namespace SleepInterventionSystem.Views
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\HistoryPage.xaml")]
    public partial class HistoryPage : global::Xamarin.Forms.ContentPage, global::Prism.IActiveAware
    {
        global::SelreLix.Xamarin.Controls.HybridWebView hybridWebView;
        
        public static bool Reload { get; set; }

        [global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery{ AssemblyName = typeof(global::SleepInterventionSystem.Views.HistoryPage).GetTypeInfo().Assembly.GetName(), ResourcePath = "Views/HistoryPage.xaml", Instance = this }))
            {
                __InitComponentRuntime();
                return;
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null)
            {
                __InitComponentRuntime();
                return;
            }
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension_1 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.DynamicResourceExtension __DynamicResourceExtension_1 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension_1 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension_2 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Label label = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension_2 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::SelreLix.Xamarin.Controls.HybridWebView hybridWebView = new global::SelreLix.Xamarin.Controls.HybridWebView();
            global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
            global::SleepInterventionSystem.Views.HistoryPage __rootElement = this;
            global::Xamarin.Forms.Internals.INameScope nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this);
            if (nameScope == null)
                nameScope = new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("hybridWebView", hybridWebView);
            if (hybridWebView.StyleId == null)
                hybridWebView.StyleId = "hybridWebView";
            this.hybridWebView = hybridWebView;
            __rootElement.SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            __rootElement.SetValue(global::Prism.Mvvm.ViewModelLocator.AutowireViewModelProperty, true);
            __BindingExtension_1.Path = "Title";
            global::Xamarin.Forms.BindingBase __bindingBase_1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension_1).ProvideValue(null);
            __rootElement.SetBinding(global::Xamarin.Forms.Page.TitleProperty, __bindingBase_1);
            __rootElement.SetValue(global::Xamarin.Forms.Page.IconProperty, new global::Xamarin.Forms.FileImageSourceConverter().ConvertFromInvariantString("TabPage_Icon_History"));
            __DynamicResourceExtension_1.Key = "PrimaryBackgroundColor";
            global::Xamarin.Forms.Xaml.DynamicResourceExtension __dynamicResourceExtension_1 = __DynamicResourceExtension_1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_1 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_2 = __xamlServiceProvider_1;
            global::System.Type iProvideValueTargetType_1 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider iProvideValueTarget_1 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[]{ __rootElement }, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, nameScope);
            object __object_1 = (object)iProvideValueTarget_1;
            __xamlServiceProvider_2.Add(iProvideValueTargetType_1, iProvideValueTarget_1);
            __xamlServiceProvider_1.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object_1);
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_3 = __xamlServiceProvider_1;
            global::System.Type iXamlTypeResolverType_1 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver xmlNamespaceResolver_1 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            xmlNamespaceResolver_1.Add("", @"http://xamarin.com/schemas/2014/forms");
            xmlNamespaceResolver_1.Add("x", @"http://schemas.microsoft.com/winfx/2009/xaml");
            xmlNamespaceResolver_1.Add("prism", @"clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
            xmlNamespaceResolver_1.Add("conrols", @"clr-namespace:SelreLix.Xamarin.Controls;assembly=SelreLix.Xamarin");
            xmlNamespaceResolver_1.Add("ios", @"clr-namespace:Xamarin.Forms.PlatformConfiguration.iOSSpecific;assembly=Xamarin.Forms.Core");
            __xamlServiceProvider_3.Add(iXamlTypeResolverType_1, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(xmlNamespaceResolver_1, typeof(global::SleepInterventionSystem.Views.HistoryPage).GetTypeInfo().Assembly));
            __xamlServiceProvider_1.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(10, 66)));
            global::Xamarin.Forms.Internals.DynamicResource dynamicResource_1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)__dynamicResourceExtension_1).ProvideValue(__xamlServiceProvider_1);
            ((global::Xamarin.Forms.Internals.IDynamicResourceHandler)__rootElement).SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, dynamicResource_1.Key);
            grid.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);
            __StaticResourceExtension_1.Key = "LabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __staticResourceExtension_1 = __StaticResourceExtension_1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_4 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_5 = __xamlServiceProvider_4;
            global::System.Type iProvideValueTargetType_2 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider iProvideValueTarget_2 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[]{ label, grid, __rootElement }, global::Xamarin.Forms.VisualElement.StyleProperty, nameScope);
            object __object_2 = (object)iProvideValueTarget_2;
            __xamlServiceProvider_5.Add(iProvideValueTargetType_2, iProvideValueTarget_2);
            __xamlServiceProvider_4.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object_2);
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_6 = __xamlServiceProvider_4;
            global::System.Type iXamlTypeResolverType_2 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver xmlNamespaceResolver_2 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            xmlNamespaceResolver_2.Add("", @"http://xamarin.com/schemas/2014/forms");
            xmlNamespaceResolver_2.Add("x", @"http://schemas.microsoft.com/winfx/2009/xaml");
            xmlNamespaceResolver_2.Add("prism", @"clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
            xmlNamespaceResolver_2.Add("conrols", @"clr-namespace:SelreLix.Xamarin.Controls;assembly=SelreLix.Xamarin");
            xmlNamespaceResolver_2.Add("ios", @"clr-namespace:Xamarin.Forms.PlatformConfiguration.iOSSpecific;assembly=Xamarin.Forms.Core");
            __xamlServiceProvider_6.Add(iXamlTypeResolverType_2, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(xmlNamespaceResolver_2, typeof(global::SleepInterventionSystem.Views.HistoryPage).GetTypeInfo().Assembly));
            __xamlServiceProvider_4.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(15, 24)));
            object __object_3 = ((global::Xamarin.Forms.Xaml.IMarkupExtension)__staticResourceExtension_1).ProvideValue(__xamlServiceProvider_4);
            label.Style = (global::Xamarin.Forms.Style)__object_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__object_3, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 15, 24);
            __StaticResourceExtension_2.Key = "FontSizeLarge";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __staticResourceExtension_2 = __StaticResourceExtension_2;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_7 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_8 = __xamlServiceProvider_7;
            global::System.Type iProvideValueTargetType_3 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider iProvideValueTarget_3 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[]{ label, grid, __rootElement }, global::Xamarin.Forms.Label.FontSizeProperty, nameScope);
            object __object_4 = (object)iProvideValueTarget_3;
            __xamlServiceProvider_8.Add(iProvideValueTargetType_3, iProvideValueTarget_3);
            __xamlServiceProvider_7.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object_4);
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __xamlServiceProvider_9 = __xamlServiceProvider_7;
            global::System.Type iXamlTypeResolverType_3 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver xmlNamespaceResolver_3 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            xmlNamespaceResolver_3.Add("", @"http://xamarin.com/schemas/2014/forms");
            xmlNamespaceResolver_3.Add("x", @"http://schemas.microsoft.com/winfx/2009/xaml");
            xmlNamespaceResolver_3.Add("prism", @"clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
            xmlNamespaceResolver_3.Add("conrols", @"clr-namespace:SelreLix.Xamarin.Controls;assembly=SelreLix.Xamarin");
            xmlNamespaceResolver_3.Add("ios", @"clr-namespace:Xamarin.Forms.PlatformConfiguration.iOSSpecific;assembly=Xamarin.Forms.Core");
            __xamlServiceProvider_9.Add(iXamlTypeResolverType_3, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(xmlNamespaceResolver_3, typeof(global::SleepInterventionSystem.Views.HistoryPage).GetTypeInfo().Assembly));
            __xamlServiceProvider_7.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(15, 60)));
            object __object_5 = ((global::Xamarin.Forms.Xaml.IMarkupExtension)__staticResourceExtension_2).ProvideValue(__xamlServiceProvider_7);
            label.FontSize = (double)__object_5;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__object_5, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 15, 60);
            label.SetValue(global::Xamarin.Forms.Label.TextProperty, "暂无历史数据");
            label.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            label.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            grid.Children.Add(label);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(label, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 15, 18);
            hybridWebView.SetValue(global::SelreLix.Xamarin.Controls.HybridWebView.UserAgentProperty, "sleepapp");
            __BindingExtension_2.Mode = global::Xamarin.Forms.BindingMode.OneWayToSource;
            __BindingExtension_2.Path = "EvaluateJavascript";
            global::Xamarin.Forms.BindingBase __bindingBase_2 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension_2).ProvideValue(null);
            hybridWebView.SetBinding(global::SelreLix.Xamarin.Controls.HybridWebView.EvaluateJavascriptProperty, __bindingBase_2);
            hybridWebView.SetValue(global::Xamarin.Forms.VisualElement.AnchorYProperty, 50d);
            grid.Children.Add(hybridWebView);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(hybridWebView, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 16, 18);
            __rootElement.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, grid);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(grid, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 13, 14);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__rootElement, new global::System.Uri("Views\\HistoryPage.xaml;assembly=CALVOVIK.Core", global::System.UriKind.RelativeOrAbsolute), 2, 2);
        }

        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create("IsActive", typeof(bool), typeof(HistoryPage), null, BindingMode.OneWay, null, OnIsActivePropertyChanged);
        public event EventHandler IsActiveChanged;
        private static void OnIsActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as HistoryPage)?.RaiseIsActiveChanged();
        }
        public bool IsActive
        {
            set { SetValue(IsActiveProperty, value); }
            get { return (bool)GetValue(IsActiveProperty); }
        }
        public HistoryPage()
        {
            InitializeComponent();
            Refresh();
        }

        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
            if (IsActive)
            {
                Refresh();
            }
        }

        private void RefreshView_Refreshing(object sender, EventArgs e)
        {
            Reload = true;
            Refresh();
        }

        private void Refresh()
        {
            if (!string.IsNullOrEmpty(SleepInterventionSystem.Helpers.Settings.Instance.UUID))
            {
                hybridWebView.IsVisible = true;
                var url = "https://reports.example/report/index.html?uuid=" + SleepInterventionSystem.Helpers.Settings.Instance.UUID + "&from=mini#/report/BraceletReport";
                if (hybridWebView.Source is UrlWebViewSource urlsource)
                {
                    if (urlsource.Url == url)
                    {
                        if (Reload)
                        {
                            Reload = false;
                            hybridWebView.Reload();
                        }
                    }
                    else
                    {
                        hybridWebView.Source = url;
                    }
                }
                else
                {
                    hybridWebView.Source = url;
                }
                ((SleepInterventionSystem.ViewModels.HistoryPageViewModel)BindingContext).ChangeTheme();
            }
            else
            {
                hybridWebView.IsVisible = false;
            }
        }

        void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::SleepInterventionSystem.Views.HistoryPage));
            hybridWebView = this.FindByName<global::SelreLix.Xamarin.Controls.HybridWebView>("hybridWebView");
        }
    }
}
