namespace HC.XamPlugin.Solution
{
    /// <summary>
    /// 睡眠方案中的一步音频操作（与 Sleep.ClsAudioPlan 相同）
    /// </summary>
    public class AudioPlan : Sleep.ClsAudioPlan
    {
    }
}
