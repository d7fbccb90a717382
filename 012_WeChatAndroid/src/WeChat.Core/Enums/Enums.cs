// WeChat.Core (own library, written from its callers): mini-program version and subscribe-message scene.
namespace WeChat.Core.Enums
{
    // 正式版:0，测试版:1，体验版:2 (WeChatHelper.ShareMiniProgram).
    public enum MiniprogramType
    {
        Release = 0,
        Test = 1,
        Preview = 2,
    }

    // The scene number the app chooses for a subscription; passed on as an int.
    public enum SubscribeMessageScene
    {
    }
}
