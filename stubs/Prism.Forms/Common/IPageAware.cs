// Stand-in for Prism.Forms (Prism.Common.IPageAware): a service that belongs to one page.
using Xamarin.Forms;

namespace Prism.Common
{
    public interface IPageAware
    {
        Page Page { get; set; }
    }
}
