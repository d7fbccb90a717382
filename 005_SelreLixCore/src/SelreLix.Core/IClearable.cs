/*
 * Contract for objects that can reset their contents through Clear.
 */
namespace SelreLix.Core
{
    public interface IClearable
    {
        void Clear();
    }
}
