// Stand-in for FFImageLoading (.Forms, .Transformations): an image view that shows its source as text.
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace FFImageLoading.Forms
{
    public class CachedImage : View, ITextElement
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null,
            defaultValueCreator: b => new List<ITransformation>());

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public List<ITransformation> Transformations
        {
            get { return (List<ITransformation>)GetValue(TransformationsProperty); }
            set { SetValue(TransformationsProperty, value); }
        }

        string ITextElement.Describe()
        {
            var transformations = Transformations?.Count > 0 ? " " + string.Join(" ", Transformations.Select(t => t.Key)) : string.Empty;
            return $"[{Source}]{transformations}";
        }

        bool ITextElement.Tap() => false;

        bool ITextElement.Pick(string item) => false;
    }
}

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public CircleTransformation() : this(0d, null)
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        public string Key => $"(circle border {BorderSize:0.##} {BorderHexColor})";
    }
}
