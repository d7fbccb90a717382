// Stand-in for Sofia (status bar styling): the bar type MainActivity declares; nothing is called on it.
namespace Com.Yanzhenjie.Sofia
{
    public interface IBar
    {
    }
}
