namespace Sleep
{
    /// <summary>
    /// 音频方案的一步：在第 PlanSeconds 秒对音轨 AudioTrack（1 脑波 2 自然 3 氛围 4 特效 5 引导语）
    /// 执行 Operation（1 播放文件 3 设置音量）
    /// </summary>
    public class ClsAudioPlan
    {
        public int AudioTrack { get; set; }

        public int PlanSeconds { get; set; }

        public int Operation { get; set; }

        public string FileNameWithExtension { get; set; }

        public double Volume { get; set; }
    }
}
