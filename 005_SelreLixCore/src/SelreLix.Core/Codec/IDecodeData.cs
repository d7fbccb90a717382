namespace SelreLix.Core.Codec
{
    public interface IDecodeData
    {
    }
}
