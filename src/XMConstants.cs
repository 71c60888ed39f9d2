/// <summary>
/// Shared integer log levels and orientations, plus the callbackType strings that XMCallbackMessage
/// switches on. These strings must equal what the native side sends; for example, game exit matches
/// "OnExit", not the constant's name.
/// </summary>
public class XMConstants
{
    //大于等于该值，SDK将输出log
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;


    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;

    //回调类型
    //支付成功
    public const string CALLBACKTYPE_OnPaySuccess = "OnPaySuccess";

    //支付失败
    public const string CALLBACKTYPE_OnPayFail = "OnPayFail";

    //游戏退出
    public const string CALLBACKTYPE_OnGameExit = "OnExit";

    //无退出界面
    public const string CALLBACKTYPE_OnNo3rd = "OnNo3rdExiterProvide";

    //用户登录成功
    public const string CALLBACKTYPE_OnLoginSuccess = "OnLoginSuccess";

    //用户登录失败
    public const string CALLBACKTYPE_OnLoginFailed = "OnLoginFailed";

    //用户登出
    public const string CALLBACKTYPE_OnLogout = "OnLogout";

}
