namespace ESleep.DAL
{
    /// <summary>
    /// 用户打开应用的记录（insertAppUserRecord 的请求体）
    /// </summary>
    public class AppUserRecord
    {
    }
}
