namespace BRARENEX.Standard.WaveCalculatorPlugin
{
    /// <summary>
    /// Wave maths used by the HRV screening; null means invalid input or a failed calculation.
    /// </summary>
    public interface IWaveCalculator
    {
        double? GetAmplitude(double[] arr);

        double? GetWidth(double[] arr);

        double? GetRate(double[] arr);

        double? GetTrend(double[] arr);

        double? GetEnergy(double[] arr);

        double? GetVariance(double[] arr);

        double? GetNoOutlier(double value, double bottom, double top, double mean, double std, double range_limit);

        double[] GetNoOutlier(double[] arr, double bottom, double top, double mean, double std, double range_limit);

        double? GetMissValue(double[] arr, double bottom, double top);
    }
}
