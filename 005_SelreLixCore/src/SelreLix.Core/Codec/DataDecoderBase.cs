using System;
using System.Text;
using SelreLix.Core.Buffer;

namespace SelreLix.Core.Codec
{
    /// <summary>
    /// Collects received chunks in <see cref="Buffer"/> and cuts frames out of them: junk before a header is
    /// skipped, a frame split over chunks waits for the rest, each call returns the next complete frame
    /// (call again with an empty chunk until it returns null to take every frame of a chunk).
    /// </summary>
    public abstract class DataDecoderBase : IDataDecoder
    {
        protected byte[] BYTE_HEADER { get; set; } = new byte[0];

        public Int32 MinDecodableLength { get; set; } = 1;

        public DataBuffer Buffer { get; } = new DataBuffer();

        public bool Decodable() => Decodable(Buffer.Remaining);

        public bool Decodable(Int32 remaining) => remaining >= MinDecodableLength;

        public IDecodeData Decode(String buffer) => Decode(buffer, Encoding.UTF8);

        public IDecodeData Decode(String buffer, Encoding encoding) => Decode(encoding.GetBytes(buffer ?? ""));

        public IDecodeData Decode(Byte[] buffer)
        {
            if (buffer != null && buffer.Length > 0)
                Buffer.Put(buffer);
            while (AlignToHeader() && Decodable())
            {
                var remaining = Buffer.Remaining;
                var data = Decode(Buffer);
                Buffer.Flip();
                if (data != null)
                    return data;
                // nothing consumed: the frame is incomplete, or the header was junk if a later frame decodes
                if (Buffer.Remaining == remaining && !SkipsToLaterFrame())
                    break;
            }
            return null;
        }

        /// <summary>Decodes one frame that starts at index 0 of the buffer; consumes it when complete.</summary>
        protected abstract IDecodeData Decode(DataBuffer buffer);

        protected bool CheckHeader(DataBuffer buffer, byte[] header)
        {
            if (buffer.Remaining < header.Length)
                return false;
            for (int i = 0; i < header.Length; i++)
                if (buffer.Get(buffer.Position + i) != header[i])
                    return false;
            return true;
        }

        /// <summary>Drops the bytes before the first header .</summary>
        private bool AlignToHeader()
        {
            for (int i = Buffer.Position; i < Buffer.Capacity; i++)
            {
                if (BYTE_HEADER.Length == 0 || Buffer.Get(i) == BYTE_HEADER[0])
                {
                    Buffer.Skip(i - Buffer.Position);
                    return true;
                }
            }
            Buffer.Clear();
            return false;
        }

        private bool SkipsToLaterFrame()
        {
            var rest = Buffer.GetRemaining();
            for (int i = 1; i < rest.Count; i++)
            {
                if (BYTE_HEADER.Length > 0 && rest.Array[rest.Offset + i] != BYTE_HEADER[0])
                    continue;
                var probe = new DataBuffer();
                probe.Put(rest.Slice(i).ToArray());
                if (Decodable(probe.Remaining) && Decode(probe) != null)
                {
                    Buffer.Skip(i);
                    return true;
                }
            }
            return false;
        }
    }
}
