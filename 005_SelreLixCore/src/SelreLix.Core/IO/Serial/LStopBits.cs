/*
 * Serial-port stop-bit options, with NotSet as minus one.
 */
namespace SelreLix.Core.IO.Serial
{
    public enum LStopBits {
        None = 0,
        One = 1,
        Two = 2,
        OnePointFive = 3,
        NotSet = -1
    }
}
