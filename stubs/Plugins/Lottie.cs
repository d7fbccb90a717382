// Stand-in for Lottie.Forms: an animation view that names its animation file; a tap raises Clicked and ClickedCommand.
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Lottie.Forms
{
    public class AnimationView : View, ITextElement
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), null,
            propertyChanged: (b, o, n) => ((AnimationView)b).OnAnimationChanged());
        public static readonly BindableProperty LoopProperty = BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), true);
        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty ClickedCommandProperty = BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(AnimationView), null);

        public event EventHandler Clicked;

        public string Animation
        {
            get { return (string)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        public bool Loop
        {
            get { return (bool)GetValue(LoopProperty); }
            set { SetValue(LoopProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            set { SetValue(IsPlayingProperty, value); }
        }

        public ICommand ClickedCommand
        {
            get { return (ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }

        void OnAnimationChanged()
        {
            IsPlaying = AutoPlay && !string.IsNullOrEmpty(Animation);
        }

        string ITextElement.Describe()
        {
            return $"[lottie {Animation}]" + (IsPlaying ? (Loop ? " (playing, loop)" : " (playing)") : string.Empty);
        }

        bool ITextElement.Tap()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (ClickedCommand?.CanExecute(null) ?? false)
            {
                ClickedCommand.Execute(null);
            }
            return true;
        }

        bool ITextElement.Pick(string item) => false;
    }
}
