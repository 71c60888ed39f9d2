/*
 * Receives JSON strings from the native SDK side and parses them with LitJson. Each message is
 * routed by its "callbackType" value to a private handler. The handler creates a fresh callback or
 * listener implementation and passes it fields read from the "data" object. Instance looks for an
 * existing XMCallbackMessage component in the scene and never creates one. Every step is logged
 * through print with a "ljSdk " prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class XMCallbackMessage : MonoBehaviour
{
    public const string GAME_OBJECT_NAME = "XM_U3D_GAMEOBJECT_NAME";

    private static XMCallbackMessage instance;

    private static Dictionary<string, int> hx;

    public static XMCallbackMessage Instance
    {
        get
        {
            // FindObjectOfType returns null when no such component is active; Instance then
            // returns null, and the search is repeated on the next access.
            XMCallbackMessage.InitSdk();

            return XMCallbackMessage.instance;
        }
    }

    public static void InitSdk()
    {
        if (instance == null)
            instance = FindObjectOfType(typeof(XMCallbackMessage)) as XMCallbackMessage;
    }

    public void OnXMGameSdkCallback(string jsonstr)
    {
        log("CallbackMessage - OnXMGameSdkCallback message: jsonstr=" + jsonstr);

        JsonData jd = JsonMapper.ToObject(jsonstr);
        string Callbackkind = (string)jd["callbackType"];
        // The IDictionary cast lets Contains test for the key without indexing it. When "data" is
        // absent, data is null, and the handlers that read fields from it fail; OnGameExit and
        // OnNo3rd do not read it.
        JsonData data = ((System.Collections.IDictionary)jd).Contains("data") ? jd["data"] : null;

        log("callbackType=" + Callbackkind);

        // The case labels are the XMConstants strings, so a message {"callbackType":"OnExit"}
        // reaches OnGameExit, and "OnNo3rdExiterProvide" reaches OnNo3rd.
        switch (Callbackkind)
        {
            case XMConstants.CALLBACKTYPE_OnPaySuccess:
                this.OnPaySuccess(data);
                break;
            case XMConstants.CALLBACKTYPE_OnPayFail:
                this.OnPayFail(data);
                break;
            case XMConstants.CALLBACKTYPE_OnGameExit:
                this.OnGameExit();
                break;
            case XMConstants.CALLBACKTYPE_OnNo3rd:
                this.OnNo3rd();
                break;
            case XMConstants.CALLBACKTYPE_OnLoginSuccess:
                this.OnLoginSuccess(data);
                break;
            case XMConstants.CALLBACKTYPE_OnLoginFailed:
                this.OnLoginFailed(data);
                break;
            case XMConstants.CALLBACKTYPE_OnLogout:
                this.OnLogout(data);
                break;
            default:
                // Unmatched callback types are only logged and otherwise ignored.
                log("c");
                break;
        }
    }

    private void OnPaySuccess(JsonData data)
    {
        log(string.Format("XMCallbackMessage - OnPaySuccess: data={0}", data));
        //接口回调:支付完成
        PayCallback payCallback = new PayCallbackImpl();
        // The "successInfo" field must be present in data; its string is passed straight to the
        // callback.
        payCallback.OnPaySuccess((string)data["successInfo"]);
    }

    private void OnPayFail(JsonData data)
    {
        log(string.Format("XMCallbackMessage - OnPayFail: data={0}", data));
        //接口回调:支付失败
        PayCallback payCallback = new PayCallbackImpl();
        payCallback.OnPayFail((string)data["failInfo"]);
    }

    private void OnGameExit()
    {
        log(string.Format("XMCallbackMessage - OnGameExit"));
        //接口回调:退出游戏
        ExitCallback exitCallback = new ExitCallbackImpl();
        exitCallback.OnGameExit();
    }

    private void OnNo3rd()
    {
        log(string.Format("XMCallbackMessage - OnNo3rd"));
        //无第三方 SDK退出 
        ExitCallback exitCallback = new ExitCallbackImpl();
        exitCallback.OnNo3rd();
    }

    private void OnLoginSuccess(JsonData data)
    {
        log(string.Format("XMCallbackMessage - OnLoginSuccess: data={0}", data));

        XMUserListener xMUserListener = new XMUserListenerImpl();
        XMUser user = new XMUser();

        // All five user fields and "param" are read from data; each must be present for the
        // listener to be called.
        user.UserId = (string)data["userId"];
        user.ChannelId = (string)data["channelId"];
        user.Token = (string)data["token"];
        user.ChannelUserId = (string)data["channelUserId"];
        user.ProductCode = (string)data["productCode"];
        //接口回调:登录成功
        xMUserListener.OnLoginSuccess(user, (string)data["param"]);
    }

    private void OnLoginFailed(JsonData data)
    {
        log(string.Format("XMCallbackMessage - OnLoginFailed: data={0}", data));
        XMUserListener xMUserListener = new XMUserListenerImpl();
        //接口回调:登录失败
        xMUserListener.OnLoginFailed((string)data["reason"], (string)data["param"]);
    }

    private void OnLogout(JsonData data)
    {
        log(string.Format("XMCallbackMessage - OnLogout: data={0}", data));
        XMUserListener xMUserListener = new XMUserListenerImpl();
        xMUserListener.OnLogout((string)data["param"]);
    }

    private static void log(string msg)
    {
        // print is MonoBehaviour's static wrapper, so this static helper works without an
        // instance.
        print("ljSdk " + msg);
    }
}
