/*
 * Contract for outgoing data that can serialize itself to a byte array.
 */
using System;

namespace SelreLix.Core.Codec
{
    public interface IEncodeData
    {
        Byte[] ToBytes();
    }
}
