using SelreLix.Core.Codec;

namespace SelreLix.MindBody.HRV.Codec
{
    /// <summary>
    /// Heart data for the HRV analysis: heart rate and the RR interval of the latest beat.
    /// </summary>
    public class HRVDecodeData : IDecodeData
    {
        /// <summary>心率 (bpm)</summary>
        public double HeartRate { get; set; }

        /// <summary>心跳间期, RR interval in milliseconds</summary>
        public int HeartBeatInterphase { get; set; }
    }
}
