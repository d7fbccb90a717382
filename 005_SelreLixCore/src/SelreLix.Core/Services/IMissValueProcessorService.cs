/*
 * Contract mapping a double through GetMissValue, configured by DataSize, Bottom and Top.
 */
namespace SelreLix.Core.Services
{
    public interface IMissValueProcessorService
    {
        int DataSize { get; set; }

        double Bottom { get; set; }

        double Top { get; set; }

        double GetMissValue(double value);
    }
}
