namespace SleepInterventionSystem.DAL
{
    /// <summary>
    /// 睡眠监测的分段状态（status, time），与 StateParameter.HandData 相同
    /// </summary>
    public class StatusData : BRARENEX.Bracelet.State.StateParameter.HandData
    {
    }
}
