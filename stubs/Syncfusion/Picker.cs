// Stand-in for Syncfusion.SfPicker.XForms: a picker shown as text; `pick NAME ITEM` (ITEM "a/b/c" for several columns) selects and confirms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode
    {
        Default,
        Dialog,
        RelativeDialog
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public static class PickerResourceManager
    {
        public static ResourceManager Manager { get; set; }
    }

    public class SfPicker : View, ITextElement
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfPicker), null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPicker)b).OnIsOpenChanged((bool)n));
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SfPicker), string.Empty);
        public static readonly BindableProperty ColumnHeaderTextProperty = BindableProperty.Create(nameof(ColumnHeaderText), typeof(object), typeof(SfPicker), null);
        public static readonly BindableProperty PickerModeProperty = BindableProperty.Create(nameof(PickerMode), typeof(PickerMode), typeof(SfPicker), PickerMode.Default);
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPicker), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPicker), false);
        public static readonly BindableProperty ShowColumnHeaderProperty = BindableProperty.Create(nameof(ShowColumnHeader), typeof(bool), typeof(SfPicker), false);

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<SelectionChangedEventArgs> OkButtonClicked;

        public event EventHandler<SelectionChangedEventArgs> CancelButtonClicked;

        // a collection of items, or (several columns) a collection of collections
        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        // the item, or (several columns) a list with one item per column
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        // a string, or (several columns) a collection of strings
        public object ColumnHeaderText
        {
            get { return GetValue(ColumnHeaderTextProperty); }
            set { SetValue(ColumnHeaderTextProperty, value); }
        }

        public PickerMode PickerMode
        {
            get { return (PickerMode)GetValue(PickerModeProperty); }
            set { SetValue(PickerModeProperty, value); }
        }

        public bool ShowHeader
        {
            get { return (bool)GetValue(ShowHeaderProperty); }
            set { SetValue(ShowHeaderProperty, value); }
        }

        public bool ShowFooter
        {
            get { return (bool)GetValue(ShowFooterProperty); }
            set { SetValue(ShowFooterProperty, value); }
        }

        public bool ShowColumnHeader
        {
            get { return (bool)GetValue(ShowColumnHeaderProperty); }
            set { SetValue(ShowColumnHeaderProperty, value); }
        }

        bool IsDialog => PickerMode != PickerMode.Default;

        bool IsMultiColumn
        {
            get
            {
                var first = (ItemsSource as IEnumerable)?.Cast<object>().FirstOrDefault();
                return first is IEnumerable && !(first is string);
            }
        }

        List<List<object>> Columns()
        {
            var items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            return IsMultiColumn ? items.Select(c => ((IEnumerable)c).Cast<object>().ToList()).ToList() : new List<List<object>> { items };
        }

        List<string> ColumnHeaders()
        {
            var headers = ColumnHeaderText;
            return headers is IEnumerable list && !(headers is string) ? list.Cast<object>().Select(h => h?.ToString()).ToList() : new List<string> { headers as string };
        }

        // the selected item of each column
        List<object> Selection(int columns)
        {
            var selected = SelectedItem;
            var list = IsMultiColumn ? (selected as IList)?.Cast<object>().ToList() ?? new List<object>() : new List<object> { selected };
            while (list.Count < columns)
            {
                list.Add(null);
            }
            return list;
        }

        string Name => !string.IsNullOrEmpty(StyleId) ? StyleId : !string.IsNullOrEmpty(HeaderText) ? HeaderText : GetType().Name;

        void OnIsOpenChanged(bool open)
        {
            if (open)
            {
                TextConsole.Write($"[picker {Name}] {HeaderText}".TrimEnd() + Environment.NewLine + string.Join(Environment.NewLine, ColumnLines())
                    + Environment.NewLine + $"  (pick {Name} {(IsMultiColumn ? string.Join("/", Columns().Select((c, i) => "ITEM" + (i + 1))) : "ITEM")}, or pick {Name} cancel)");
            }
        }

        IEnumerable<string> ColumnLines()
        {
            var columns = Columns();
            var headers = ColumnHeaders();
            var selection = Selection(columns.Count);
            for (var i = 0; i < columns.Count; i++)
            {
                var texts = columns[i].Select(item => Same(item, selection[i]) ? $"[{item}]" : $"{item}").ToList();
                if (texts.Count > 40)
                {
                    // a long column: its start, end and the selected item's neighbourhood
                    var at = texts.FindIndex(t => t.StartsWith("[", StringComparison.Ordinal));
                    var shown = texts.Select((t, n) => n < 8 || n >= texts.Count - 3 || (at >= 0 && Math.Abs(n - at) <= 2) ? t : "…").ToList();
                    texts = shown.Where((t, n) => t != "…" || shown[n - 1] != "…").Concat(new[] { $"({columns[i].Count} items)" }).ToList();
                }
                var header = i < headers.Count && !string.IsNullOrEmpty(headers[i]) ? headers[i] + ": " : string.Empty;
                yield return "  " + header + string.Join(" ", texts);
            }
        }

        static bool Same(object item, object selected) => selected != null && (Equals(item, selected) || item?.ToString() == selected.ToString());

        string ITextElement.Describe()
        {
            var columns = Columns();
            var selected = string.Join("/", Selection(columns.Count).Select(s => s?.ToString() ?? "-"));
            var header = string.IsNullOrEmpty(HeaderText) ? string.Empty : $"\"{HeaderText}\" ";
            return $"{header}selected={selected}" + (IsDialog ? (IsOpen ? " (open: " + string.Join(" | ", ColumnLines().Select(l => l.Trim())) + ")" : " (closed)") : string.Empty);
        }

        bool ITextElement.Tap() => false;

        // one item per column, each selected in turn (a handler of SelectionChanged may refill the next columns), then OK
        bool ITextElement.Pick(string item)
        {
            if (IsDialog && !IsOpen)
            {
                TextConsole.Write($"[picker {Name}] is not open");
                return true;
            }
            var before = SelectedItem;
            if (item.Trim() == "cancel" && !Columns().Any(c => c.Any(i => i?.ToString() == "cancel")))
            {
                IsOpen = false;
                CancelButtonClicked?.Invoke(this, new SelectionChangedEventArgs(before, before));
                return true;
            }
            var parts = IsMultiColumn ? item.Split('/').Select(p => p.Trim()).ToArray() : new[] { item.Trim() };
            if (parts.Length != Columns().Count)
            {
                TextConsole.Write($"[picker {Name}] needs {Columns().Count} item(s), separated by '/'");
                return true;
            }
            for (var i = 0; i < parts.Length; i++)
            {
                var column = Columns()[i];
                var found = column.FirstOrDefault(c => c?.ToString() == parts[i]);
                if (found == null)
                {
                    TextConsole.Write($"[picker {Name}] has no \"{parts[i]}\" in column {i + 1}");
                    return true;
                }
                var current = Selection(Columns().Count)[i];
                var old = SelectedItem;
                object value = found;
                if (IsMultiColumn)
                {
                    var selection = new ObservableCollection<object>(Selection(Columns().Count));
                    selection[i] = found;
                    value = selection;
                }
                SelectedItem = value;
                if (!Same(found, current))
                {
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old, value));
                }
            }
            IsOpen = false;
            OkButtonClicked?.Invoke(this, new SelectionChangedEventArgs(before, SelectedItem));
            return true;
        }
    }
}
