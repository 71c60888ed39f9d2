/*
 * Forwards game requests to static methods of a Java helper class through Unity's Android bridge.
 * These requests are listener setup, login, logout, charge, pay, exit, role data and manifest
 * lookup. Each Java method is named by a string. Arguments travel as a boxed object array. A
 * lazily created instance is exposed, but the class keeps no per-instance state.
 */
using UnityEngine;
using LitJson;

internal class XMGameProxy
{
    private const string SDK_JAVA_CLASS = "com.xinmei365.game.proxy.U3DHelper";


    private static XMGameProxy instance;

    /// <summary>
    /// 因为静态构造不是线程安全的
    /// 所以用懒人模式来创建实例
    /// </summary>
    public XMGameProxy()
    {

    }

    public static XMGameProxy Instance
    {
        get
        {
            
            if (instance == null)
            {
                instance = new XMGameProxy();
            }

            return instance;
        }
    }

    //设置用户监听
    public void SetUserListener()
    {
        callSdkApi("setUserListener");
    }
    //登录
    public void Login(string customParams)
    {
        callSdkApi("login", customParams);
    }
    //登出
    public void Logout( string customParams)
    {
        callSdkApi("logout", customParams);
    }

    //计费 itemName：道具名称，10元=1个金币，20元=2个金币 unitPrice	：价格，int型数据，1000 = 10元 3000=30元，defaultNum ：默认数量,10个金币，eg:10, callbackInfo：自定义字段, callbackUrl：回调URL
    public void Charge(string itemName , int unitPrice , int defaultNum , string callbackInfo, string callbackUrl)
    {
        // Arguments are sent in this order as boxed int and string values, so the Java method must
        // accept matching types in the same order.
        callSdkApi("charge", itemName, unitPrice, defaultNum, callbackInfo, callbackUrl);
    }

    //支付amount:支付金额, 1000 = 10元, unitName:道具名称, 金币, count: 默认数量, 10个金币 eg: 10, callbackInfo:自定义字段, callbackUrl：回调URL
    public void Pay(int amount, string unitName, int count, string callbackInfo, string callbackUrl)
    {
        callSdkApi("pay", amount, unitName, count, callbackInfo, callbackUrl);
    }

    //退出
    public void Exit()
    {
        callSdkApi("exit");
    }

    //设置角色信息 roleId：角色ID, roleName:角色名称, roleLevel:角色等级，zoneId：游戏服ID, zoneName:游戏服名称
    public void SetRoleData(string roleId, string roleName , string roleLevel , string zoneId , string zoneName)
    {
        callSdkApi("setRoleData", roleId, roleName, roleLevel, zoneId, zoneName);
    }

    public string GetManifestMeta(string key)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaClass jcs = new AndroidJavaClass(SDK_JAVA_CLASS);
            // The Java helper's result for key is logged and returned unchanged.
            string str = jcs.CallStatic<string>("getManifestMeta", key);

            log("LjSDK GetManifestMeta key=" + key + ",retun value=" + str);

            return str;
        }
    }

    private static void callSdkApi(string apiName, params System.Object[] args)
    {
        log("LjSDK " + apiName + " calling...");

        // A new class handle is made and disposed on each call, so no Java reference is held
        // between calls; this bridge works only in an Android player.
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            // The params array is forwarded as is; with no extra arguments, such as "exit", the
            // Java method is called with none.
            jc.CallStatic(apiName, args);
        }
    }

    private static void log(string msg)
    {
        Debug.Log(msg);
    }
}
