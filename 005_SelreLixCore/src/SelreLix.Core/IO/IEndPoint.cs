/*
 * Contract for a titled, named endpoint with its own IsEquals comparison.
 */
namespace SelreLix.Core.IO
{
    public interface IEndPoint
    {
        string Title { get; set; }
        string Name { get; set; }

        bool IsEquals(IEndPoint endPoint);
    }
}
