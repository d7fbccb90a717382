/*
 * Contract that turns IEncodeData into either a byte array or a string.
 */
using System;

namespace SelreLix.Core.Codec
{
    public interface IDataEncoder
    {
        Byte[] EncodeToByte(IEncodeData data);

        String EncodeToString(IEncodeData data);
    }
}
