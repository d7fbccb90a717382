using System;
using Prism;
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class HistoryPage : ContentPage, IActiveAware
    {
        public static bool Reload { get; set; }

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
    }
}
