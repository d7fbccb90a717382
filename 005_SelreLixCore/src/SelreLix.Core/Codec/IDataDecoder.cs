/*
 * Decoder contract exposing its DataBuffer, a minimum decodable length, readiness checks and
 * Decode overloads for bytes or text.
 */
using System;

namespace SelreLix.Core.Codec
{
    public interface IDataDecoder
    {
        Int32 MinDecodableLength { get; set; }

        Buffer.DataBuffer Buffer { get; }

        bool Decodable();

        bool Decodable(Int32 remaining);

        IDecodeData Decode(Byte[] buffer);

        IDecodeData Decode(String buffer);

        IDecodeData Decode(String buffer, System.Text.Encoding encoding);
    }
}
