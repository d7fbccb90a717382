// Stand-in for SkiaSharp.Views.Forms: a canvas view that paints on an off-screen SkiaSharp surface.
using System;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View, ITextElement
    {
        // the size used while the view has no size of its own
        const int DefaultSize = 200;
        int _painted;
        SKSizeI _size;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        // paints now: the handlers draw on a surface of the view's size (as the real view does on its next draw)
        public void InvalidateSurface()
        {
            var width = (int)Math.Round(Width > 0 ? Width : WidthRequest > 0 ? WidthRequest : DefaultSize);
            var height = (int)Math.Round(Height > 0 ? Height : HeightRequest > 0 ? HeightRequest : DefaultSize);
            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
            _size = new SKSizeI(width, height);
            _painted++;
        }

        string ITextElement.Describe() => _painted == 0 ? "[canvas, not painted]" : $"[canvas {_size.Width}x{_size.Height}, painted {_painted}x]";

        bool ITextElement.Tap() => false;

        bool ITextElement.Pick(string item) => false;
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor(Byte(color.R), Byte(color.G), Byte(color.B), Byte(color.A));
        }

        // a channel 0..1 as 0..255 (the default colour's -1 as 0)
        static byte Byte(double channel) => (byte)Math.Round(Math.Clamp(channel, 0, 1) * 255);
    }
}
