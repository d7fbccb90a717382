using SelreLix.Core.Codec;

namespace SelreLix.Core.Models
{
    /// <summary>
    /// Raw bytes sent as they are.
    /// </summary>
    public class ByteData : IEncodeData
    {
        private readonly byte[] _data;

        public ByteData(byte[] data)
        {
            _data = data;
        }

        public byte[] ToBytes() => _data;
    }
}
