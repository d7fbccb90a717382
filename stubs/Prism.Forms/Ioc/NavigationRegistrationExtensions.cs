// Stand-in for Prism.Forms (Prism.Ioc RegisterForNavigation extensions).
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public static class NavigationRegistrationExtensions
    {
        // The page is registered under its type name unless a name is given; navigation segments use that name.
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            name = string.IsNullOrWhiteSpace(name) ? typeof(TView).Name : name;
            containerRegistry.Register(typeof(object), typeof(TView), name);
            PageNavigationRegistry.Register(name, typeof(TView));
        }

        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
            where TViewModel : class
        {
            ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            containerRegistry.RegisterForNavigation<TView>(name);
        }
    }
}
