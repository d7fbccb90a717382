/*
 * Contract with Long and Short methods, each taking one message string.
 */
namespace SelreLix.Core.Services
{
    public interface INotifyService
    {
        void Long(string message);

        void Short(string message);
    }
}
