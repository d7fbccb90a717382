// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Forms
{
    public interface IPageContainer<out T> where T : Page
    {
        T CurrentPage { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page)
        {
            Page = page;
        }

        public Page Page { get; }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty IconProperty = IconImageSourceProperty;

        private bool _hasAppeared;

        public event EventHandler Appearing;

        public event EventHandler Disappearing;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ImageSource IconImageSource
        {
            get { return (ImageSource)GetValue(IconImageSourceProperty); }
            set { SetValue(IconImageSourceProperty, value); }
        }

        [Obsolete("Icon is obsolete as of 4.0.0. Please use IconImageSource instead.")]
        public FileImageSource Icon
        {
            get { return GetValue(IconProperty) as FileImageSource; }
            set { SetValue(IconProperty, value); }
        }

        internal bool HasAppeared => _hasAppeared;

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return TextConsole.AlertAsync(title, message, null, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return TextConsole.AlertAsync(title, message, accept, cancel);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return TextConsole.ActionSheetAsync(title, cancel, destruction, buttons);
        }

        public void SendAppearing()
        {
            if (_hasAppeared)
            {
                return;
            }
            _hasAppeared = true;
            if (Width <= 0)
            {
                Layout(new Rectangle(0, 0, TextRenderer.ScreenWidth, TextRenderer.ScreenHeight));
            }
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            (this as IPageContainer<Page>)?.CurrentPage?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!_hasAppeared)
            {
                return;
            }
            _hasAppeared = false;
            (this as IPageContainer<Page>)?.CurrentPage?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((ContentPage)b).ReplaceChild((Element)o, (Element)n));

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    // A stack of pages; the top one is shown.
    public class NavigationPage : Page, IPageContainer<Page>
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);

        private readonly List<Page> _stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            PushPage(root);
        }

        public event EventHandler<NavigationEventArgs> Popped;

        public Page CurrentPage => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

        public Page RootPage => _stack.Count > 0 ? _stack[0] : null;

        internal IReadOnlyList<Page> Stack => _stack;

        public static bool GetHasNavigationBar(BindableObject page)
        {
            return (bool)page.GetValue(HasNavigationBarProperty);
        }

        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
            page.SetValue(HasNavigationBarProperty, value);
        }

        public static string GetBackButtonTitle(BindableObject page)
        {
            return (string)page.GetValue(BackButtonTitleProperty);
        }

        public static void SetBackButtonTitle(BindableObject page, string value)
        {
            page.SetValue(BackButtonTitleProperty, value);
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (_stack.Contains(page))
            {
                throw new InvalidOperationException("Page must not already be in the navigation stack.");
            }
            var previous = CurrentPage;
            if (HasAppeared)
            {
                previous?.SendDisappearing();
            }
            PushPage(page);
            if (HasAppeared)
            {
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (_stack.Count <= 1)
            {
                return Task.FromResult<Page>(null);
            }
            var page = CurrentPage;
            if (HasAppeared)
            {
                page.SendDisappearing();
            }
            RemoveFromStack(page);
            Popped?.Invoke(this, new NavigationEventArgs(page));
            if (HasAppeared)
            {
                CurrentPage?.SendAppearing();
            }
            return Task.FromResult(page);
        }

        internal void RemovePage(Page page)
        {
            if (page == CurrentPage && page == RootPage)
            {
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            }
            if (page == CurrentPage)
            {
                PopAsync();
                return;
            }
            RemoveFromStack(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
            {
                return true;
            }
            if (_stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return false;
        }

        private void PushPage(Page page)
        {
            _stack.Add(page);
            AddLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
            OnPropertyChanged(nameof(RootPage));
        }

        private void RemoveFromStack(Page page)
        {
            _stack.Remove(page);
            RemoveLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
        }
    }

    public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
    {
        private readonly ElementCollection<T> _children;
        private T _current;

        protected MultiPage()
        {
            _children = new ElementCollection<T>(this);
            _children.CollectionChanged += (s, e) =>
            {
                if (_current == null && _children.Count > 0)
                {
                    CurrentPage = _children[0];
                }
                else if (_current != null && !_children.Contains(_current))
                {
                    CurrentPage = _children.FirstOrDefault();
                }
            };
        }

        public event EventHandler CurrentPageChanged;

        public IList<T> Children => _children;

        public T CurrentPage
        {
            get { return _current; }
            set
            {
                if (_current == value)
                {
                    return;
                }
                var previous = _current;
                _current = value;
                if (HasAppeared)
                {
                    previous?.SendDisappearing();
                }
                OnPropertyChanged();
                OnCurrentPageChanged();
                if (HasAppeared)
                {
                    value?.SendAppearing();
                }
            }
        }

        protected virtual void OnCurrentPageChanged()
        {
            CurrentPageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override bool OnBackButtonPressed()
        {
            return CurrentPage?.SendBackButtonPressed() ?? false;
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
    }

    public class Application : Element
    {
        private static Application _current;
        private Page _mainPage;
        private ResourceDictionary _resources;
        private readonly List<Page> _modalPages = new List<Page>();

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get { return _current; }
            set { _current = value; }
        }

        public Page MainPage
        {
            get { return _mainPage; }
            set
            {
                if (_mainPage == value)
                {
                    return;
                }
                var previous = _mainPage;
                if (previous != null)
                {
                    previous.SendDisappearing();
                    RemoveLogicalChild(previous);
                }
                _mainPage = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                }
                OnPropertyChanged();
                value?.SendAppearing();
            }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null)
                {
                    _resources = new ResourceDictionary();
                    _resources.Changed += ApplyResourcesToSubtree;
                }
                return _resources;
            }
            set
            {
                if (_resources == value)
                {
                    return;
                }
                if (_resources != null)
                {
                    _resources.Changed -= ApplyResourcesToSubtree;
                }
                _resources = value;
                if (_resources != null)
                {
                    _resources.Changed += ApplyResourcesToSubtree;
                }
                ApplyResourcesToSubtree();
                OnPropertyChanged();
            }
        }

        internal override ResourceDictionary ResourcesOrNull => _resources;

        internal IReadOnlyList<Page> ModalPages => _modalPages;

        public void SendStart()
        {
            OnStart();
        }

        public void SendSleep()
        {
            OnSleep();
        }

        public void SendResume()
        {
            OnResume();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        internal Task PushModal(Page page)
        {
            var covered = _modalPages.Count > 0 ? _modalPages[_modalPages.Count - 1] : _mainPage;
            covered?.SendDisappearing();
            _modalPages.Add(page);
            AddLogicalChild(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            if (_modalPages.Count == 0)
            {
                return Task.FromResult<Page>(null);
            }
            var page = _modalPages[_modalPages.Count - 1];
            page.SendDisappearing();
            _modalPages.RemoveAt(_modalPages.Count - 1);
            RemoveLogicalChild(page);
            var uncovered = _modalPages.Count > 0 ? _modalPages[_modalPages.Count - 1] : _mainPage;
            uncovered?.SendAppearing();
            return Task.FromResult(page);
        }
    }
}

namespace Xamarin.Forms
{
    // Only the attached NavBarIsVisible that the pages set; the app does not use Shell navigation.
    public class Shell : Page
    {
        public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);

        public static bool GetNavBarIsVisible(BindableObject obj)
        {
            return (bool)obj.GetValue(NavBarIsVisibleProperty);
        }

        public static void SetNavBarIsVisible(BindableObject obj, bool value)
        {
            obj.SetValue(NavBarIsVisibleProperty, value);
        }
    }
}
