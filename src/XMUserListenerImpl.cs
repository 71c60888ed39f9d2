/*
 * Implements XMUserListener by turning user events into game actions. Login success passes the
 * user's SDK identity to LoginRegisterController.Send, login failure shows a localized toast, and
 * logout clears the stored SDK login before sending a logout request.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class XMUserListenerImpl : MonoBehaviour, XMUserListener
{
    public void OnLoginSuccess(XMUser user, string customParams)
    {
        SFSObject loginObj = new SFSObject();
        loginObj.PutUtfString("userId", user.UserId);
        loginObj.PutUtfString("ChannelUserId", user.ChannelUserId);
        loginObj.PutUtfString("lj_channel", user.ChannelId);
        loginObj.PutUtfString("token", user.Token);
        loginObj.PutUtfString("productCode", user.ProductCode);
        // ChannelID is the value InitSdk read from the manifest, or 0 when it was missing or not a
        // number.
        loginObj.PutInt("channelid", SystemConfig.ChannelID);
        loginObj.PutInt("type", (int)NetOnLogin.GetType());
        loginObj.PutInt("version", Config.version);
        loginObj.PutUtfString("IMEI", SystemInfo.deviceUniqueIdentifier);
        // The account name, password and zone come from fixed Config values; the SDK identity
        // travels only in loginObj.
        LoginRegisterController.Instance.Send(Config.fanwesdkName, Config.presetPwd, Config.zone, loginObj);
        log("XMUserListenerImpl OnLoginSuccess user=" + user.ToString() + ", customParas=" + customParams);
    }

    public void OnLoginFailed(string reason, string customParams)
    {
        UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_1"));
        log("XMUserListenerImpl call OnLoginFailed reason=" + reason + ", customParams=" + customParams);
    }

    public void OnLogout(string customParams)
    {
        LoginRegisterController.Instance.sdkname = string.Empty;
        LoginRegisterController.Instance.sdkpwd = string.Empty;
        LoginRegisterController.Instance.SaveUserInfo(string.Empty, string.Empty, 0, string.Empty);
        Helper.SendLoguotRequest(null);
        log("XMUserListenerImpl call OnLogout customParams=" + customParams);
    }

    private static void log(string msg)
    {
    }
}
