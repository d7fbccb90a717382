/*
 * Byte order for multi-byte values; DataBuffer starts out BigEndian.
 */
using System;

namespace SelreLix.Core.Buffer
{
    public enum ByteOrder
    {
        BigEndian = 0,
        LittleEndian = 1,
    }
}
