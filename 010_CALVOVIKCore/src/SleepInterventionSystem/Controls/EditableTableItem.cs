using System.Windows.Input;
using Xamarin.Forms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 设置列表项：图标、标题、右侧内容（ContentControl）、底部分隔线；点击执行 Command
    /// </summary>
    [ContentProperty(nameof(ContentControl))]
    public class EditableTableItem : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(EditableTableItem), null,
                propertyChanged: (b, o, n) => ((EditableTableItem)b)._image.Source = (ImageSource)n);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(EditableTableItem), null,
                propertyChanged: (b, o, n) => ((EditableTableItem)b)._title.Text = (string)n);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EditableTableItem));

        public static readonly BindableProperty ContentControlProperty =
            BindableProperty.Create(nameof(ContentControl), typeof(View), typeof(EditableTableItem), null,
                propertyChanged: (b, o, n) => ((EditableTableItem)b).OnContentControlChanged((View)o, (View)n));

        public static readonly BindableProperty FootLineOpacityProperty =
            BindableProperty.Create(nameof(FootLineOpacity), typeof(double), typeof(EditableTableItem), 1d,
                propertyChanged: (b, o, n) => ((EditableTableItem)b)._footLine.Opacity = (double)n);

        public static readonly BindableProperty ShowFootLineProperty =
            BindableProperty.Create(nameof(ShowFootLine), typeof(bool), typeof(EditableTableItem), true,
                propertyChanged: (b, o, n) => ((EditableTableItem)b)._footLine.IsVisible = (bool)n);

        private readonly Grid _grid;
        private readonly Image _image;
        private readonly Label _title;
        private readonly BoxView _footLine;

        public EditableTableItem()
        {
            _image = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 10, 0) };
            _title = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            _title.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            _title.SetDynamicResource(Label.FontSizeProperty, "FontSizeMiddle");
            _footLine = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
            _footLine.SetDynamicResource(BoxView.ColorProperty, "DefaultLineColor");

            _grid = new Grid { ColumnSpacing = 0 };
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            _grid.Children.Add(_image);
            Grid.SetColumn(_title, 1);
            _grid.Children.Add(_title);
            Grid.SetColumnSpan(_footLine, 3);
            _grid.Children.Add(_footLine);
            Content = _grid;

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                if (Command != null && Command.CanExecute(null))
                {
                    Command.Execute(null);
                }
            };
            GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// 点击命令
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 右侧内容
        /// </summary>
        public View ContentControl
        {
            get { return (View)GetValue(ContentControlProperty); }
            set { SetValue(ContentControlProperty, value); }
        }

        /// <summary>
        /// 底部分隔线透明度
        /// </summary>
        public double FootLineOpacity
        {
            get { return (double)GetValue(FootLineOpacityProperty); }
            set { SetValue(FootLineOpacityProperty, value); }
        }

        /// <summary>
        /// 是否显示底部分隔线
        /// </summary>
        public bool ShowFootLine
        {
            get { return (bool)GetValue(ShowFootLineProperty); }
            set { SetValue(ShowFootLineProperty, value); }
        }

        private void OnContentControlChanged(View oldView, View newView)
        {
            if (oldView != null)
            {
                _grid.Children.Remove(oldView);
            }
            if (newView != null)
            {
                Grid.SetColumn(newView, 2);
                _grid.Children.Add(newView);
            }
        }
    }
}
