/*
 * Serial-port parity options, with NotSet as minus one.
 */
namespace SelreLix.Core.IO.Serial
{
    public enum LParity
    {
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4,
        NotSet = -1
    }
}
