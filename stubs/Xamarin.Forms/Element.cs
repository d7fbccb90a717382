// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    // A node of the logical tree: parent, children, names, dynamic resources, binding-context inheritance.
    public abstract class Element : BindableObject
    {
        private Element _parent;
        private readonly List<Element> _logicalChildren = new List<Element>();

        public Guid Id { get; } = Guid.NewGuid();

        public string StyleId { get; set; }

        public Element Parent
        {
            get { return _parent; }
            set
            {
                if (_parent == value)
                {
                    return;
                }
                _parent = value;
                if (value != null)
                {
                    SetInheritedBindingContext(this, value.BindingContext);
                }
                OnParentSet();
                ApplyResourcesToSubtree();
                OnPropertyChanged();
            }
        }

        // The logical children (layout children, page content, navigation stack, tabs, views hosted by controls).
        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        public void SetDynamicResource(BindableProperty property, string key)
        {
            SetDynamicCore(property, key, false);
        }

        protected virtual void OnChildAdded(Element child)
        {
            if (!_logicalChildren.Contains(child))
            {
                _logicalChildren.Add(child);
            }
            child.Parent = this;
        }

        protected virtual void OnChildRemoved(Element child)
        {
            _logicalChildren.Remove(child);
            if (child.Parent == this)
            {
                child.Parent = null;
            }
        }

        protected virtual void OnParentSet()
        {
        }

        protected override void OnBindingContextChanged()
        {
            var context = BindingContext;
            foreach (var child in ContextChildren.ToList())
            {
                SetInheritedBindingContext(child, context);
            }
            base.OnBindingContextChanged();
        }

        // A single child (Content) replaced by another.
        internal void ReplaceChild(Element oldChild, Element newChild)
        {
            if (oldChild != null)
            {
                RemoveLogicalChild(oldChild);
            }
            if (newChild != null)
            {
                AddLogicalChild(newChild);
            }
        }

        internal void AddLogicalChild(Element child)
        {
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            OnChildRemoved(child);
        }

        internal void MoveLogicalChild(Element child, int index)
        {
            if (_logicalChildren.Remove(child))
            {
                _logicalChildren.Insert(Math.Min(index, _logicalChildren.Count), child);
            }
        }

        // Objects that inherit this element's BindingContext.
        internal virtual IEnumerable<BindableObject> ContextChildren => _logicalChildren;

        internal NameScope NameScope { get; set; }

        internal virtual ResourceDictionary ResourcesOrNull => null;

        // Looks a key up in this element's resources, its ancestors', then the application's.
        internal bool TryFindResource(string key, out object value)
        {
            bool sawApplication = false;
            for (var e = this; e != null; e = e.Parent)
            {
                sawApplication |= e is Application;
                var resources = e.ResourcesOrNull;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            if (!sawApplication && Application.Current?.ResourcesOrNull is ResourceDictionary appResources
                && appResources.TryGetValue(key, out value))
            {
                return true;
            }
            value = null;
            return false;
        }

        internal void SetDynamicCore(BindableProperty property, string key, bool styleLevel)
        {
            var slot = GetSlot(property);
            if (styleLevel)
            {
                slot.StyleBinding?.Unapply();
                slot.StyleBinding = null;
                slot.StyleDynamic = key;
            }
            else
            {
                slot.LocalBinding?.Unapply();
                slot.LocalBinding = null;
                slot.LocalDynamic = key;
            }
            ResolveDynamic(property, key, styleLevel);
        }

        private void ResolveDynamic(BindableProperty property, string key, bool styleLevel)
        {
            if (TryFindResource(key, out var value) && ValueConverter.TryConvert(value, property.ReturnType, out var converted))
            {
                SetValueCore(property, converted, styleLevel, false, null);
            }
        }

        // Re-resolves dynamic resources and implicit styles (after reparenting or a resource change).
        internal virtual void ApplyResources()
        {
            foreach (var property in SetProperties.ToList())
            {
                if (TryGetSlot(property, out var slot))
                {
                    if (slot.StyleDynamic != null)
                    {
                        ResolveDynamic(property, slot.StyleDynamic, true);
                    }
                    if (slot.LocalDynamic != null)
                    {
                        ResolveDynamic(property, slot.LocalDynamic, false);
                    }
                }
            }
        }

        internal void ApplyResourcesToSubtree()
        {
            ApplyResources();
            foreach (var child in _logicalChildren.ToList())
            {
                child.ApplyResourcesToSubtree();
            }
        }

    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e.NameScope != null)
                {
                    return (T)e.NameScope.FindByName(name);
                }
            }
            return default;
        }
    }

    public abstract class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement),
            null, propertyChanged: (b, o, n) => ((NavigableElement)b).UpdateStyle());

        private Style _appliedStyle;
        private Style _implicitStyle;
        private INavigation _navigation;

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        public INavigation Navigation
        {
            get { return _navigation ?? (_navigation = new NavigationProxy(this)); }
            internal set { _navigation = value; }
        }

        internal override void ApplyResources()
        {
            base.ApplyResources();
            Style found = null;
            for (var type = GetType(); type != null && type != typeof(NavigableElement); type = type.BaseType)
            {
                if (TryFindResource(type.FullName, out var value) && value is Style style && type == GetType())
                {
                    found = style;
                    break;
                }
            }
            if (found != _implicitStyle)
            {
                _implicitStyle = found;
                UpdateStyle();
            }
        }

        private void UpdateStyle()
        {
            var effective = Style ?? _implicitStyle;
            if (effective == _appliedStyle)
            {
                return;
            }
            _appliedStyle?.Unapply(this);
            _appliedStyle = effective;
            effective?.Apply(this);
        }
    }

    public class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), .5d);

        private static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;
        private static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        private static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;

        private ResourceDictionary _resources;

        public event EventHandler SizeChanged;

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public double WidthRequest
        {
            get { return (double)GetValue(WidthRequestProperty); }
            set { SetValue(WidthRequestProperty, value); }
        }

        public double HeightRequest
        {
            get { return (double)GetValue(HeightRequestProperty); }
            set { SetValue(HeightRequestProperty, value); }
        }

        public FlowDirection FlowDirection
        {
            get { return (FlowDirection)GetValue(FlowDirectionProperty); }
            set { SetValue(FlowDirectionProperty, value); }
        }

        public double AnchorY
        {
            get { return (double)GetValue(AnchorYProperty); }
            set { SetValue(AnchorYProperty, value); }
        }

        public bool IsFocused => (bool)GetValue(IsFocusedProperty);

        public double Width => (double)GetValue(WidthProperty);

        public double Height => (double)GetValue(HeightProperty);

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null)
                {
                    _resources = new ResourceDictionary();
                    _resources.Changed += OnResourcesChanged;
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
                    _resources.Changed -= OnResourcesChanged;
                }
                _resources = value;
                if (_resources != null)
                {
                    _resources.Changed += OnResourcesChanged;
                }
                OnResourcesChanged();
                OnPropertyChanged();
            }
        }

        internal override ResourceDictionary ResourcesOrNull => _resources;

        public bool Focus()
        {
            if (!IsEnabled || !IsVisible)
            {
                return false;
            }
            SetValue(IsFocusedPropertyKey, true);
            return true;
        }

        public void Unfocus()
        {
            SetValue(IsFocusedPropertyKey, false);
        }

        // Sets the element's bounds (the text host gives pages the screen size).
        public void Layout(Rectangle bounds)
        {
            bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
            SetValue(WidthPropertyKey, bounds.Width);
            SetValue(HeightPropertyKey, bounds.Height);
            if (sizeChanged)
            {
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnResourcesChanged()
        {
            ApplyResourcesToSubtree();
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        private readonly ObservableCollection<IGestureRecognizer> _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        public View()
        {
            _gestureRecognizers.CollectionChanged += (s, e) =>
            {
                foreach (var item in (e.NewItems ?? new object[0]).OfType<Element>())
                {
                    item.Parent = this;
                }
                foreach (var item in (e.OldItems ?? new object[0]).OfType<Element>())
                {
                    if (item.Parent == this)
                    {
                        item.Parent = null;
                    }
                }
            };
        }

        public LayoutOptions HorizontalOptions
        {
            get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); }
            set { SetValue(HorizontalOptionsProperty, value); }
        }

        public LayoutOptions VerticalOptions
        {
            get { return (LayoutOptions)GetValue(VerticalOptionsProperty); }
            set { SetValue(VerticalOptionsProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers;

        internal override IEnumerable<BindableObject> ContextChildren => base.ContextChildren.Concat(_gestureRecognizers.OfType<BindableObject>());
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }

        IReadOnlyList<Page> ModalStack { get; }

        Task<Page> PopAsync();

        Task<Page> PopAsync(bool animated);

        Task<Page> PopModalAsync();

        Task<Page> PopModalAsync(bool animated);

        Task PushAsync(Page page);

        Task PushAsync(Page page, bool animated);

        Task PushModalAsync(Page page);

        Task PushModalAsync(Page page, bool animated);

        void RemovePage(Page page);
    }

    // Navigation of an element: the nearest NavigationPage for the stack, the application for modal pages.
    internal sealed class NavigationProxy : INavigation
    {
        private readonly Element _owner;

        public NavigationProxy(Element owner)
        {
            _owner = owner;
        }

        private NavigationPage Host
        {
            get
            {
                for (var e = _owner; e != null; e = e.Parent)
                {
                    if (e is NavigationPage navigationPage)
                    {
                        return navigationPage;
                    }
                }
                return null;
            }
        }

        private NavigationPage RequireHost()
        {
            return Host ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var host = Host;
                if (host != null)
                {
                    return host.Stack.ToList();
                }
                return _owner is Page page ? new List<Page> { page } : new List<Page>();
            }
        }

        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalPages.ToList() ?? new List<Page>();

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            return RequireHost().PopAsync(animated);
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            return Application.Current.PopModal();
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            return RequireHost().PushAsync(page, animated);
        }

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            return Application.Current.PushModal(page);
        }

        public void RemovePage(Page page)
        {
            RequireHost().RemovePage(page);
        }
    }
}
