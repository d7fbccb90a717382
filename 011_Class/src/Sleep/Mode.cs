namespace Sleep
{
    /// <summary>
    /// 体动指数的计算模式（SleepAssessment 构造参数）
    /// </summary>
    public enum Mode
    {
        StandardMode = 1,
        PlusMode = 2
    }
}
