// Stand-in for Prism.Forms (Prism.PrismApplicationBase, Prism.IPlatformInitializer): the application base.
using System;
using System.Collections.Generic;
using Prism.AppModel;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        private readonly IPlatformInitializer _platformInitializer;
        private IContainerExtension _containerExtension;

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container => _containerExtension;

        protected INavigationService NavigationService { get; set; }

        protected PrismApplicationBase() : this(null)
        {
        }

        // As Prism 7.2: view-model factory, container, the platform's registrations, the app's, then OnInitialized.
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            _platformInitializer = platformInitializer;
            Xamarin.Forms.Platform.Text.TextRenderer.BackRequested ??= PageUtilities.OnBackRequested;
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
            {
                var overrides = new List<(Type, object)>();
                if (view is Page page)
                    overrides.Add((typeof(INavigationService), CreateNavigationService(page)));
                return _containerExtension.Resolve(type, overrides.ToArray());
            });
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            RegisterRequiredTypes(_containerExtension);
            _platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            _containerExtension.FinalizeExtension();
            NavigationService = CreateNavigationService(null);
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IContainerExtension), _containerExtension);
            containerRegistry.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            containerRegistry.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        protected virtual INavigationService CreateNavigationService(Page page)
        {
            var navigationService = _containerExtension.Resolve(typeof(INavigationService)) as INavigationService;
            if (navigationService is IPageAware pageAware)
                pageAware.Page = page;
            return navigationService;
        }

        // The shown page and its view model hear of the app going to sleep and coming back.
        protected override void OnResume()
        {
            base.OnResume();
            PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(PageUtilities.GetCurrentPage(), x => x.OnResume());
        }

        protected override void OnSleep()
        {
            base.OnSleep();
            PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(PageUtilities.GetCurrentPage(), x => x.OnSleep());
        }
    }
}
