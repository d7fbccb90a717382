// Stand-in for Prism.Forms (Prism.Navigation.PageNavigationService): URI navigation over Xamarin.Forms pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    // "A/B?x=1/C": segments made from the registered pages, each placed in the one before it (a NavigationPage
    // pushes it, a ContentPage pushes it on its NavigationPage or modally); a leading "/" replaces the main page.
    public class PageNavigationService : INavigationService, IPageAware
    {
        public const string CreateTabKey = "createTab";
        public const string SelectedTabKey = "selectedTab";

        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        // The page this service navigates from (null: the application's main page).
        public Page Page { get; set; }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null, true);

        public virtual async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(name))
                    throw new ArgumentException("No page name to navigate to.", nameof(name));
                name = name.Trim();
                bool absolute = name.StartsWith("/", StringComparison.Ordinal);
                var segments = new Queue<string>(name.Split('/', StringSplitOptions.RemoveEmptyEntries));
                if (segments.Any(s => s == ".." || s == "."))
                    throw new NotSupportedException($"Relative segments (\"..\") are not supported: {name}");
                if (absolute)
                {
                    var oldPages = PageUtilities.RootPages().ToList();
                    await ProcessNavigation(null, segments, parameters, useModalNavigation, animated);
                    foreach (var old in oldPages.AsEnumerable().Reverse())
                        PageUtilities.DestroyPage(old);
                }
                else
                {
                    await ProcessNavigation(GetCurrentPage(), segments, parameters, useModalNavigation, animated);
                }
                PageUtilities.UpdateActiveStates();
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                var inner = e;
                while (inner is System.Reflection.TargetInvocationException && inner.InnerException != null)
                    inner = inner.InnerException;
                Xamarin.Forms.Platform.Text.TextConsole.Write($"[navigation] {name} failed: {inner.GetType().Name}: {inner.Message}");
                return new NavigationResult { Success = false, Exception = e };
            }
        }

        // Pops the page's NavigationPage when it holds more than one page, else the top modal page.
        public virtual async Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                var page = GetCurrentPage() ?? throw new InvalidOperationException("There is no page to go back from.");
                var navigationPage = PageUtilities.GetNavigationPageParent(page);
                var main = Application.Current.MainPage;
                Page popped;
                Page target;
                PageUtilities.OwnPops++;
                try
                {
                    if (useModalNavigation != true && navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
                    {
                        popped = await navigationPage.PopAsync(animated);
                        target = navigationPage.CurrentPage;
                    }
                    else if (useModalNavigation != false && main.Navigation.ModalStack.Count > 0)
                    {
                        popped = await main.Navigation.PopModalAsync(animated);
                        target = main.Navigation.ModalStack.LastOrDefault() ?? main;
                        while (target is NavigationPage n && n.CurrentPage != null)
                            target = n.CurrentPage;
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot go back: the page is the first page of its navigation stack.");
                    }
                }
                finally
                {
                    PageUtilities.OwnPops--;
                }
                var segmentParameters = GetSegmentParameters(null, parameters, NavigationMode.Back);
                PageUtilities.OnNavigatedFrom(popped, segmentParameters);
                PageUtilities.OnNavigatedTo(target, segmentParameters);
                PageUtilities.DestroyPage(popped);
                PageUtilities.UpdateActiveStates();
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Success = false, Exception = e };
            }
        }

        // The service's own page when it is still shown, else the application's main page (null before the first).
        protected Page GetCurrentPage()
        {
            if (Page != null && PageUtilities.PathTo(Page) != null)
                return Page;
            return Application.Current?.MainPage;
        }

        private async Task ProcessNavigation(Page currentPage, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            if (segments.Count == 0)
                return;
            var segment = segments.Dequeue();
            if (currentPage == null)
            {
                var page = CreatePageFromSegment(segment);
                await ProcessNavigation(page, segments, parameters, useModalNavigation, animated);
                var oldMain = Application.Current.MainPage;
                await DoNavigateAction(oldMain == null ? null : PageUtilities.GetCurrentPage(), segment, page, parameters, () =>
                {
                    Application.Current.MainPage = page;
                    return Task.CompletedTask;
                });
            }
            else if (currentPage is NavigationPage navigationPage)
            {
                var page = CreatePageFromSegment(segment);
                await ProcessNavigation(page, segments, parameters, useModalNavigation, animated);
                bool empty = navigationPage.Navigation.NavigationStack.Count == 0;
                await DoNavigateAction(empty ? null : navigationPage.CurrentPage, segment, page, parameters, () =>
                    useModalNavigation == true ? navigationPage.Navigation.PushModalAsync(page, animated)
                        : navigationPage.PushAsync(page, animated && !empty));
            }
            else if (currentPage is TabbedPage tabbedPage && FindTab(tabbedPage, segment) is Page tab)
            {
                // A segment naming one of the tabs selects it; the rest of the segments go on from that tab.
                tabbedPage.CurrentPage = tab;
                await ProcessNavigation(tab, segments, parameters, useModalNavigation, animated);
            }
            else
            {
                var page = CreatePageFromSegment(segment);
                await ProcessNavigation(page, segments, parameters, useModalNavigation, animated);
                await DoNavigateAction(currentPage, segment, page, parameters, () => DoPush(currentPage, page, useModalNavigation, animated));
            }
        }

        private static Task DoPush(Page currentPage, Page page, bool? useModalNavigation, bool animated)
        {
            var navigationPage = PageUtilities.GetNavigationPageParent(currentPage);
            bool modal = useModalNavigation ?? navigationPage == null;
            if (!modal && navigationPage != null)
                return navigationPage.PushAsync(page, animated);
            return (Application.Current.MainPage ?? currentPage).Navigation.PushModalAsync(page, animated);
        }

        private static async Task DoNavigateAction(Page fromPage, string segment, Page toPage, INavigationParameters parameters, Func<Task> navigationAction)
        {
            var segmentParameters = GetSegmentParameters(segment, parameters, NavigationMode.New);
            await navigationAction();
            PageUtilities.OnNavigatedFrom(fromPage, segmentParameters);
            PageUtilities.OnNavigatedTo(toPage, segmentParameters);
        }

        // The segment's query parameters, then those passed to the call, plus the navigation mode.
        private static INavigationParameters GetSegmentParameters(string segment, INavigationParameters parameters, NavigationMode mode)
        {
            int query = segment?.IndexOf('?') ?? -1;
            var result = new NavigationParameters(query < 0 ? null : segment.Substring(query + 1));
            if (parameters != null)
            {
                foreach (var pair in parameters)
                    result.Add(pair.Key, pair.Value);
            }
            ((INavigationParametersInternal)result).AddInternal(INavigationParametersExtensions.NavigationModeKey, mode);
            return result;
        }

        private static string GetSegmentName(string segment)
        {
            int query = segment.IndexOf('?');
            return Uri.UnescapeDataString(query < 0 ? segment : segment.Substring(0, query)).Trim();
        }

        private static Page FindTab(TabbedPage tabbedPage, string segment)
        {
            var type = PageNavigationRegistry.GetPageType(GetSegmentName(segment));
            return type == null ? null : tabbedPage.Children.FirstOrDefault(c => c.GetType() == type
                || (c is NavigationPage n && n.Navigation.NavigationStack.FirstOrDefault()?.GetType() == type));
        }

        protected virtual Page CreatePage(string name)
        {
            if (PageNavigationRegistry.GetPageType(name) == null)
                throw new KeyNotFoundException($"No page is registered for navigation under the name \"{name}\".");
            var page = (Page)_container.Resolve(typeof(object), name);
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
                ViewModelLocator.SetAutowireViewModel(page, true);
            PageUtilities.Attach(page);
            return page;
        }

        protected virtual Page CreatePageFromSegment(string segment)
        {
            var page = CreatePage(GetSegmentName(segment));
            if (page is TabbedPage tabbedPage)
                ConfigureTabbedPage(tabbedPage, segment);
            return page;
        }

        // createTab=A (or createTab=NavigationPage|A: A inside a NavigationPage) adds tabs; selectedTab=A selects one.
        private void ConfigureTabbedPage(TabbedPage tabbedPage, string segment)
        {
            foreach (var child in tabbedPage.Children)
            {
                if (ViewModelLocator.GetAutowireViewModel(child) == null)
                    ViewModelLocator.SetAutowireViewModel(child, true);
            }
            var parameters = GetSegmentParameters(segment, null, NavigationMode.New);
            foreach (var tabName in parameters.GetValues<string>(CreateTabKey))
            {
                var parts = tabName.Split('|');
                var tab = CreatePage(parts[0]);
                if (parts.Length > 1 && tab is NavigationPage navigationPage)
                    navigationPage.PushAsync(CreatePage(parts[1]), false);
                tabbedPage.Children.Add(tab);
            }
            if (parameters.TryGetValue<string>(SelectedTabKey, out var selected) && FindTab(tabbedPage, selected) is Page selectedTab)
                tabbedPage.CurrentPage = selectedTab;
            else if (tabbedPage.CurrentPage == null && tabbedPage.Children.Count > 0)
                tabbedPage.CurrentPage = tabbedPage.Children[0];
        }
    }
}
