/*
 * A lazily created singleton readies the login SDK layer: InitData chooses between a
 * channel-specific third-party SDK and the XMGameProxy path. ResUpdate.Init later calls
 * DoThirsdSDKLogin once resources are loaded.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InitSdk
{
    private static InitSdk mInitSdk;
    public static InitSdk Instance
    {
        get
        {
            if (mInitSdk == null)
            {
                mInitSdk = new InitSdk();
            }
            return mInitSdk;
        }
    }


    public void InitData(GameObject XM_U3D_GAMEOBJECT_NAME)
    {
        InitThirdSDK(XM_U3D_GAMEOBJECT_NAME);

    }


    private void InitThirdSDK(GameObject XM_U3D_GAMEOBJECT_NAME)
    {
        // Channel info, when present, takes priority; SystemConfig.IsSdk is checked only when
        // there is none.
        ChannelIDPool.CIDInfo mCidInfo = ChannelIDPool.Instance.GetCurInfo();
        if (mCidInfo != null)
        {
            ThirdSDK.Instance.InitSDK(mCidInfo.SDKType);
        }
        else
        {
            Debug.Log("SystemConfig.IsSdk2:" + SystemConfig.IsSdk);
            if (SystemConfig.IsSdk)
            {
                GameObject.DontDestroyOnLoad(XM_U3D_GAMEOBJECT_NAME);
                Debug.Log("SetUserListener:" + SystemConfig.IsSdk);
                XMGameProxy.Instance.SetUserListener();
                int channelid = 0;
                // A missing or non-numeric manifest value leaves ChannelID at 0, which
                // XMUserListenerImpl later sends as "channelid".
                if (int.TryParse(XMGameProxy.Instance.GetManifestMeta("Msh_ChannelID"), out channelid))
                {
                    SystemConfig.ChannelID = channelid;
                }
                else
                {
                    SystemConfig.ChannelID = 0;
                }
            }

        }
    }

    public void DoThirsdSDKLogin()
    {
        ThirdSDK.Instance.Login();
    }
}
