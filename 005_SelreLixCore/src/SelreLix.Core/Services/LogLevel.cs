/*
 * Log severity levels, ascending from Debug at zero to Error at three.
 */
namespace SelreLix.Core.Services
{
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3
    }
}
