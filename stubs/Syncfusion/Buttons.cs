// Stand-in for Syncfusion.XForms.Buttons (SfButton) and Syncfusion.XForms.Border (SfBorder): called members only.
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : ContentView, ITextElement
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), string.Empty);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton), null);

        public event EventHandler Clicked;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        bool CanExecute => Command?.CanExecute(CommandParameter) ?? true;

        string ITextElement.Describe()
        {
            return $"\"{Text}\"" + (CanExecute ? string.Empty : " (disabled)");
        }

        // a tap raises Clicked and runs the command, when the command can execute
        bool ITextElement.Tap()
        {
            if (!CanExecute)
            {
                TextConsole.Write($"{GetType().Name} \"{Text}\" is disabled");
                return true;
            }
            Clicked?.Invoke(this, EventArgs.Empty);
            Command?.Execute(CommandParameter);
            return true;
        }

        bool ITextElement.Pick(string item) => false;
    }
}

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Black);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
