// Stand-in for Syncfusion.ListView.XForms: item views made from the templates; a tap on an item selects it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.ListView.XForms
{
    public enum ItemType
    {
        Record,
        Header,
        Footer
    }

    public class ListViewLoadedEventArgs : EventArgs
    {
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }

        public ItemType ItemType { get; set; }

        public int ItemIndex { get; set; }
    }

    public class SfListView : View, ITextElement
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshListViewItem());
        public static readonly BindableProperty SelectedItemTemplateProperty = BindableProperty.Create(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshListViewItem());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshListViewItem());
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 48d);

        readonly List<ListViewItem> _items = new List<ListViewItem>();
        bool _loaded;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<ListViewLoadedEventArgs> Loaded;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public DataTemplate SelectedItemTemplate
        {
            get { return (DataTemplate)GetValue(SelectedItemTemplateProperty); }
            set { SetValue(SelectedItemTemplateProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        // makes the item views again (all of them: the indexes only narrow what the real control redraws)
        public void RefreshListViewItem(int startIndex = -1, int endIndex = -1, bool canReload = false)
        {
            foreach (var old in _items)
            {
                OnChildRemoved(old);
            }
            _items.Clear();
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var template = Equals(item, SelectedItem) && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
                var content = template?.CreateContent(item, this);
                // a template may make a cell holding the view (ViewCell) instead of the view itself
                var view = content as View ?? content?.GetType().GetProperty("View")?.GetValue(content) as View;
                var holder = new ListViewItem(this, item, i) { Content = view ?? new Label { Text = item?.ToString() } };
                holder.BindingContext = item;
                _items.Add(holder);
                OnChildAdded(holder);
            }
        }

        void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldNotify)
            {
                oldNotify.CollectionChanged -= Source_CollectionChanged;
            }
            if (newSource is INotifyCollectionChanged newNotify)
            {
                newNotify.CollectionChanged += Source_CollectionChanged;
            }
            RefreshListViewItem();
        }

        void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => RefreshListViewItem());
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && !_loaded)
            {
                _loaded = true;
                Device.BeginInvokeOnMainThread(() => Loaded?.Invoke(this, new ListViewLoadedEventArgs()));
            }
        }

        internal void OnTapped(ListViewItem holder)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = holder.Item, ItemType = ItemType.Record, ItemIndex = holder.Index });
            SelectedItem = holder.Item;
        }

        string ITextElement.Describe()
        {
            var selected = _items.FindIndex(h => Equals(h.Item, SelectedItem));
            return $"{_items.Count} item(s)" + (selected >= 0 ? $", item {selected + 1} selected" : string.Empty);
        }

        bool ITextElement.Tap() => false;

        // an item by its number (from 1) or by a text shown in it
        bool ITextElement.Pick(string item)
        {
            var holder = int.TryParse(item, out var n) && n >= 1 && n <= _items.Count ? _items[n - 1]
                : _items.FirstOrDefault(h => h.Item?.ToString() == item || h.Shows(item));
            if (holder == null)
            {
                return false;
            }
            OnTapped(holder);
            return true;
        }
    }

    // One shown item: holds the view made from the template.
    public class ListViewItem : ContentView, ITextElement
    {
        readonly SfListView _owner;

        internal ListViewItem(SfListView owner, object item, int index)
        {
            _owner = owner;
            Item = item;
            Index = index;
        }

        internal object Item { get; }

        internal int Index { get; }

        internal bool Shows(string text)
        {
            return Texts(this).Any(t => t == text || t.Contains(text));
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (element is Label label && label.Text != null)
            {
                yield return label.Text;
            }
            foreach (var child in element.LogicalChildren)
            {
                foreach (var text in Texts(child))
                {
                    yield return text;
                }
            }
        }

        string ITextElement.Describe() => $"{Index + 1}" + (Equals(Item, _owner.SelectedItem) ? " (selected)" : string.Empty);

        bool ITextElement.Tap()
        {
            _owner.OnTapped(this);
            return true;
        }

        bool ITextElement.Pick(string item) => false;
    }
}
