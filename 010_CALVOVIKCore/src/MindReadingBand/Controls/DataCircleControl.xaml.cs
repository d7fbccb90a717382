/*
 * Draws a single-colour ring with SkiaSharp on the skCanvasView surface, and hosts an optional
 * child view inside the Root layout. Changing Color or StrokeWidth invalidates the canvas, which
 * raises PaintSurface. The paint handler centres a square sized to the smaller side of the surface
 * and hands it to DrawProgressCircle, which builds the paint and passes it to DrawCircle to stroke
 * the path. ContentControl swaps its view in and out of Root. The constructor points Root's
 * bindings at the control itself.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MindReadingBand.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataCircleControl : ContentView
    {

        /// <summary>
        /// Title has no change callback, so setting it never repaints the canvas; it only reaches
        /// the screen through bindings inside Root.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                propertyName: nameof(Title),
                returnType: typeof(string),
                defaultValue: default(string),
                declaringType: typeof(DataCircleControl),
                defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(
                propertyName: nameof(Color),
                returnType: typeof(Color),
                defaultValue: default(Color),
                declaringType: typeof(DataCircleControl),
                defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnColorPropertyChanged);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        void skCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // StrokeWidth defaults to zero, so nothing is drawn until a width is set; the early
            // return also skips Clear.
            if (StrokeWidth == 0)
                return;

            var info = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            int min = Math.Min(info.Width, info.Height);
            int max = Math.Max(info.Width, info.Height);

            // Shifts by half the difference between the sides to centre the square horizontally: a
            // 300x200 surface gives min 200 and max 300, so the drawing moves 50 px right.
            canvas.Translate((max - min) / 2, 0);
            canvas.Clear();

            // Save and Restore bracket the rotation about the square's centre so the transform
            // stays within this paint; at 0 degrees it leaves the drawing unchanged.
            canvas.Save();
            canvas.RotateDegrees(0, min / 2, min / 2);

            DrawProgressCircle(info, canvas);

            canvas.Restore();
        }

        void DrawProgressCircle(SKImageInfo info, SKCanvas canvas)
        {
            int min = Math.Min(info.Width, info.Height);
            // Both gradient stops use the same Color, so the sweep shader paints one uniform
            // colour; the shader and paint are disposed once the circle is drawn.
            using (var shader = SKShader.CreateSweepGradient(
                  new SKPoint(min / 2, min / 2), new SKColor[] { Color.ToSKColor(), Color.ToSKColor() },
                  new float[] { 0, 1 }))
            using (var paint = new SKPaint
            {
                Shader = shader,
                StrokeWidth = this.StrokeWidth,
                IsStroke = true,
                IsAntialias = true,
                StrokeCap = SKStrokeCap.Round
            })
            {
                DrawCircle(info, canvas, paint);
            }
        }

        void DrawCircle(SKImageInfo info, SKCanvas canvas, SKPaint paint)
        {
            int min = Math.Min(info.Width, info.Height);

            using (var path = new SKPath())
            {
                // The rectangle is inset by StrokeWidth on each side because the stroke is centred
                // on the path: with min 200 and width 10 the arc spans 10 to 190, and the stroke
                // covers 5 to 195.
                var rectangle = new SKRect(StrokeWidth, StrokeWidth, min - StrokeWidth, min - StrokeWidth);
                // A 360-degree sweep starting at angle 0 traces the full ring.
                path.AddArc(rectangle, 0, 360);

                canvas.DrawPath(path, paint);
            }
        }

        /// <summary>
        /// A bindable that is not a DataCircleControl is ignored; otherwise invalidating the
        /// surface raises PaintSurface so the ring redraws in the new colour.
        /// </summary>
        static void OnColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as DataCircleControl;
            if (control != null)
            {
                control.skCanvasView.InvalidateSurface();
            }
        }



        public static readonly BindableProperty ContentControlProperty =
            BindableProperty.Create(
                propertyName: nameof(ContentControl),
                returnType: typeof(View),
                defaultValue: default(View),
                declaringType: typeof(DataCircleControl),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnContentControlPropertyChanged);

        public View ContentControl
        {
            get { return (View)GetValue(ContentControlProperty); }
            set { SetValue(ContentControlProperty, value); }
        }

        static void OnContentControlPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as DataCircleControl;
            if (control != null)
            {
                // The old view is removed only while it is still one of Root's children, so a view
                // already taken out elsewhere is left alone.
                if (oldValue is View view && control.Root.Children.Contains(oldValue))
                {
                    control.Root.Children.Remove(view);
                }
                if (newValue is View newView)
                {
                    // The new view goes into column 0 and is appended last, so it is drawn over
                    // Root's earlier children.
                    Grid.SetColumn(newView, 0);
                    control.Root.Children.Add(newView);
                }
            }
        }

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(
                propertyName: nameof(StrokeWidth),
                returnType: typeof(float),
                defaultValue: default(float),
                declaringType: typeof(DataCircleControl),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnStrokeWidthPropertyChanged);

        public float StrokeWidth
        {
            get
            {
                return (float)GetValue(StrokeWidthProperty);
            }

            set
            {
                SetValue(StrokeWidthProperty, value);
            }
        }

        /// <summary>
        /// Like a colour change, a new width only takes effect through a repaint; a width of zero
        /// makes that repaint return without drawing.
        /// </summary>
        static void OnStrokeWidthPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as DataCircleControl;
            if (control != null)
            {
                control.skCanvasView.InvalidateSurface();
            }
        }

        public DataCircleControl()
        {
            InitializeComponent();

            // Root's binding context is the control itself, so bindings declared inside Root read
            // Title, Color and the other properties, while the control's own BindingContext stays
            // free for outside bindings.
            this.Root.BindingContext = this;
        }
    }
}
