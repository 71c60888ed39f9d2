/*
 * Test harness: Start calls XMCallbackMessage.InitSdk, and OnGUI draws eight tall buttons, each
 * firing one XMGameProxy call with fixed sample arguments so the SDK flows can be triggered by
 * hand.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private void Start()
    {
        XMCallbackMessage.InitSdk();
    }

    /// <summary>
    /// OnGUI can run several times per frame, but GUILayout.Button returns true only on the event
    /// that completes a click, so each press makes one call.
    /// </summary>
    private void OnGUI()
    {
        if (GUILayout.Button("SetUserListener", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.SetUserListener();
        }

        if (GUILayout.Button("ChargeTest", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.Charge("钻石", 10, 300, "game callback information", "http://callbackUrl");
        }

        if (GUILayout.Button("PayTest", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.Pay(0, "钻石", 10, "xxxx-xxx-xxx-xxx", "http://callbackUrl");
        }

        if (GUILayout.Button("LoginTest", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.Login("login params");
        }

        if (GUILayout.Button("LogoutTest", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.Logout("logout params");
        }

        if (GUILayout.Button("SetRoleData", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.SetRoleData("roleId", "roleName", "roleLevel", "zoneId", "zoneName");
        }

        if (GUILayout.Button("GetManifestMeta", GUILayout.Height(100)))
        {
            // The returned value is discarded, so this press only exercises the call.
            XMGameProxy.Instance.GetManifestMeta("XMGAME_CHANNEL_CODE");
        }

        if (GUILayout.Button("Exit", GUILayout.Height(100)))
        {
            XMGameProxy.Instance.Exit();
        }
    }
}
