// Stand-in for Prism.Forms / Prism.DryIoc.Forms XAML namespace mapping (xmlns:prism="http://prismlibrary.com").
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.DryIoc")]
