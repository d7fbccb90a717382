// Stand-in for Prism.Forms (Prism.Common.PageUtilities): page tree walks, view + view-model callbacks, active state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        private static readonly ConditionalWeakTable<Page, object> _attached = new ConditionalWeakTable<Page, object>();
        private static readonly List<IActiveAware> _active = new List<IActiveAware>();

        // Counts pops made by the navigation service itself, so that NavigationPage.Popped handles only the others.
        internal static int OwnPops;

        public static void InvokeViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
                action(viewAsT);
            if (view is BindableObject element && element.BindingContext is T viewModelAsT && !ReferenceEquals(element.BindingContext, view))
                action(viewModelAsT);
        }

        // A TabbedPage passes the call on to its selected tab.
        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            if (page == null)
                return;
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedTo(parameters));
            if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                OnNavigatedTo(tabbed.CurrentPage, parameters);
        }

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            if (page == null)
                return;
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedFrom(parameters));
            if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                OnNavigatedFrom(tabbed.CurrentPage, parameters);
        }

        // Destroys the page, the pages it holds (navigation stack, tabs) and their view models.
        public static void DestroyPage(Page page)
        {
            if (page == null)
                return;
            foreach (var child in ChildPages(page).Reverse().ToList())
                DestroyPage(child);
            InvokeViewAndViewModelAction<IDestructible>(page, v => v.Destroy());
        }

        public static IEnumerable<Page> ChildPages(Page page)
        {
            if (page is NavigationPage navigationPage)
                return navigationPage.Navigation.NavigationStack;
            if (page is TabbedPage tabbedPage)
                return tabbedPage.Children;
            return Enumerable.Empty<Page>();
        }

        // The application's pages: the main page, then the modal pages above it.
        public static IEnumerable<Page> RootPages()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                yield break;
            yield return main;
            foreach (var modal in main.Navigation.ModalStack)
                yield return modal;
        }

        // Pages from a root page down to the target (inclusive); null when the target is not shown anywhere.
        public static List<Page> PathTo(Page target)
        {
            foreach (var root in RootPages())
            {
                var path = new List<Page>();
                if (Find(root, target, path))
                    return path;
            }
            return null;
        }

        private static bool Find(Page page, Page target, List<Page> path)
        {
            path.Add(page);
            if (page == target)
                return true;
            foreach (var child in ChildPages(page))
            {
                if (Find(child, target, path))
                    return true;
            }
            path.RemoveAt(path.Count - 1);
            return false;
        }

        // The NavigationPage that holds the page directly, or through the TabbedPage the page is a tab of.
        public static NavigationPage GetNavigationPageParent(Page page)
        {
            if (page is NavigationPage self)
                return self;
            var path = PathTo(page);
            if (path == null || path.Count < 2)
                return null;
            if (path[path.Count - 2] is NavigationPage parent)
                return parent;
            if (path.Count >= 3 && path[path.Count - 2] is TabbedPage && path[path.Count - 3] is NavigationPage grandParent)
                return grandParent;
            return null;
        }

        // The page shown: top modal page (or the main page), through NavigationPage and TabbedPage current pages.
        public static Page GetCurrentPage()
        {
            var page = RootPages().LastOrDefault();
            while (page != null)
            {
                var next = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage;
                if (next == null || next == page)
                    break;
                page = next;
            }
            return page;
        }

        // Makes IsActive true on the pages (and view models) shown as a NavigationPage's current page or a TabbedPage's
        // selected tab, false on those that stopped being shown.
        public static void UpdateActiveStates()
        {
            var shown = new List<IActiveAware>();
            var page = RootPages().LastOrDefault();
            while (page != null)
            {
                var next = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage;
                if (next == null || next == page)
                    break;
                InvokeViewAndViewModelAction<IActiveAware>(next, a => shown.Add(a));
                page = next;
            }
            List<IActiveAware> stopped;
            lock (_active)
            {
                stopped = _active.Where(a => !shown.Contains(a)).ToList();
                _active.Clear();
                _active.AddRange(shown);
            }
            foreach (var a in stopped)
                a.IsActive = false;
            foreach (var a in shown)
            {
                if (!a.IsActive)
                    a.IsActive = true;
            }
        }

        // Hooks what Prism's page behaviors watch: tab changes and pops the service did not make (system back).
        public static void Attach(Page page)
        {
            if (page == null || _attached.TryGetValue(page, out _))
                return;
            _attached.Add(page, null);
            if (page is TabbedPage tabbed)
                tabbed.CurrentPageChanged += (s, e) => UpdateActiveStates();
            if (page is NavigationPage navigationPage)
                navigationPage.Popped += (s, e) => OnSystemPopped(navigationPage, e.Page);
        }

        private static void OnSystemPopped(NavigationPage navigationPage, Page popped)
        {
            if (OwnPops == 0)
                OnPopped(popped, navigationPage.CurrentPage);
        }

        // After a pop the service did not make: OnNavigatedFrom / OnNavigatedTo (mode Back), Destroy, active states.
        internal static void OnPopped(Page popped, Page shown)
        {
            var parameters = new NavigationParameters();
            ((INavigationParametersInternal)parameters).AddInternal(INavigationParametersExtensions.NavigationModeKey, NavigationMode.Back);
            OnNavigatedFrom(popped, parameters);
            OnNavigatedTo(shown, parameters);
            DestroyPage(popped);
            UpdateActiveStates();
        }

        // The text host's `back` (Android back button): the top modal page is asked first, then popped; otherwise the
        // main page handles it (a NavigationPage pops, which Popped above reports).
        public static async Task<bool> OnBackRequested()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return false;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal == null)
                return main.SendBackButtonPressed();
            if (!modal.SendBackButtonPressed())
            {
                var popped = await main.Navigation.PopModalAsync(true);
                var shown = main.Navigation.ModalStack.LastOrDefault() ?? main;
                while (shown is NavigationPage n && n.CurrentPage != null)
                    shown = n.CurrentPage;
                OnPopped(popped, shown);
            }
            return true;
        }
    }
}
