/*
 * Maps a channel name to a CIDInfo record holding an SDK type and five feature flags, kept in a
 * lazily created singleton. The Instance getter builds the pool and fills the table once. The
 * query methods look up the entry for SystemConfig.SDKName through GetCurInfo and return one flag.
 * They fall back to a fixed default when that name has no entry. CIDInfo is a plain holder whose
 * properties wrap private fields.
 */
using System.Collections.Generic;
/// <summary>
/// 渠道Id对应的信息
/// </summary>
class ChannelIDPool
{
    /// <summary>
    /// 各渠道的信息
    /// </summary>
    Dictionary<string, CIDInfo> m_Info;
    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData() {
        // Entries are added with Dictionary.Add, which throws on a duplicate key, so running
        // InitData a second time on the same pool fails at the first Add.
        if (null == m_Info)
        {
           m_Info = new Dictionary<string, CIDInfo>();
        }
       // bNeedLogin, bUseSDKChooseMoneyUI, bUseSDKPayUI
	   m_Info.Add("APP", new CIDInfo(ThirdSDK.eSDKType.APP, true, true, true,true,true));
	   // After the SDK type, the five flags follow the CIDInfo constructor order: need login,
	   // choose-money UI, pay UI, change account, personal center.
	   m_Info.Add("UC", new CIDInfo(ThirdSDK.eSDKType.UC, true, true, true, true,true));
	   // "Baidu" and "SDK91" share the SDK91 type but differ in the second flag: SDK91 turns off
	   // the SDK's choose-money UI.
	   m_Info.Add("Baidu", new CIDInfo(ThirdSDK.eSDKType.SDK91, true, true, true, true, true));
	   m_Info.Add("SDK91", new CIDInfo(ThirdSDK.eSDKType.SDK91, true, false, true, true, true));
	   // PP is the only channel here with the change-account flag off.
	   m_Info.Add("PP", new CIDInfo(ThirdSDK.eSDKType.PP, true, true, true, false, true));
	   m_Info.Add("SDK360", new CIDInfo(ThirdSDK.eSDKType.SDK360, true, true, true, true, true));
	   m_Info.Add("DownJoy", new CIDInfo(ThirdSDK.eSDKType.DownJoy, true, true, true, true, true));
	   m_Info.Add("XiaoMi", new CIDInfo(ThirdSDK.eSDKType.XiaoMi, true, true, true, true, true));
	   m_Info.Add("MZW", new CIDInfo(ThirdSDK.eSDKType.MZW, true, true, true, true, true));
    }
    /// <summary>
    /// 根据Id得到渠道的信息
    /// </summary>
    public CIDInfo GetInfo(string CID)
    {
        // An unknown key returns null instead of throwing; a null CID makes ContainsKey throw.
        // m_Info is filled only through Instance, so a pool made with new and never initialised
        // has a null dictionary.
        if (m_Info.ContainsKey(CID))
        {
            return m_Info[CID];
        }
        return null;
    }
    public CIDInfo GetCurInfo()
    {
        // The channel name is read from SystemConfig on every call, so a later change to SDKName
        // is seen by the next query.
        return GetInfo(SystemConfig.SDKName);
    }
    /// <summary>
    /// 这个接口用来通知底层是不是需要调用SDK的登录接口
    /// </summary>
    /// <returns></returns>
    public bool IsThirsdSDKLogin()
    {
        CIDInfo tempInfo = GetCurInfo();
        // An unknown channel reports no SDK login.
        return (null != tempInfo) ? tempInfo.bNeedLogin : false;
    }
    /// <summary>
    /// 这个接口用来通知底层是不是需要弹出SDK的切换账户的按钮
    /// </summary>
    /// <returns></returns>
    public bool IsUseChangeAccount()
    {
        CIDInfo tempInfo = GetCurInfo();
        // Unlike the other queries, an unknown channel defaults to true here, so the
        // change-account button is still requested.
        return (null != tempInfo) ? tempInfo.bUseSDKChangeAccount : true;
    }
    /// <summary>
    /// 这个接口用来通知底层是不是需要使用第三方的个人中心
    /// </summary>
    /// <returns></returns>
    public bool IsUseThirsdPersonalCenter()
    {
        CIDInfo tempInfo = GetCurInfo();
        return (null != tempInfo) ? tempInfo.bUseSDKPersonalCenter : false;
    }
    /// <summary>
    /// 这个接口用来通知底层是否使用第三方的充值UI界面
    /// </summary>
    /// <returns></returns>
    public bool IsUseThirsdChooseMoneyUI()
    {
        CIDInfo tempInfo = GetCurInfo();
        return (null != tempInfo) ? tempInfo.bUseSDKChooseMoneyUI : false;
    }
    //调用这个表示使用了第三方的支付界面了，那么用户充值之前需要获取充值金额等数据的
    public bool IsUseThirdPayUI()
    {
        CIDInfo tempInfo = GetCurInfo();
        // For example, with SDKName "PP" the entry's pay-UI flag is true, so this returns true; an
        // unregistered name returns false.
        if (null != tempInfo && tempInfo.bUseSDKPayUI)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 如果调用了IsUseThirdPayUI返回了true的话 ，那么就需要调用这个接口通知底层获取相关的数据
    /// </summary>
    public void GetPayInfo(ref int money, ref string strUserData, string strOrderKey)
    {
        CIDInfo tmpCIDInfo = GetCurInfo();
        if (null != tmpCIDInfo && tmpCIDInfo.bUseSDKPayUI)
        {
        }
    }

    private static ChannelIDPool s_instance = null;
    public static ChannelIDPool Instance
    {
        get
        {
            // The first access creates the pool and fills its table; every later access returns
            // that same object.
            if (s_instance == null)
            {
                s_instance = new ChannelIDPool();
                //初始化默认值
                s_instance.InitData();
            }
            return s_instance;
        }
    }
    //该对应渠道地信息
    public class CIDInfo
    {
        private ThirdSDK.eSDKType eSDKType;
        //是否需要登录
        private bool bNeed = false;
        //需要使用第三方的充值UI界面
        private bool bUseSUI = false;
        //需要使用第三方的充值界面
        private bool bUsePay = false;
        //使用第三方的切换账户
        private bool bUseChangeAccount = false;
        //使用第三方的个人中心界面
        private bool bUsePersonalInfo = false;
        public CIDInfo(ThirdSDK.eSDKType eType, bool _bNeedLogin, bool _bUseSDKChooseMoneyUI, bool _bUseSDKPayUI,
            bool _bUseSDKChangeAccount, bool _bUseSDKPersonalCenter)
        {
            this.SDKType = eType;
            this.bNeedLogin = _bNeedLogin;
            this.bUseSDKChooseMoneyUI = _bUseSDKChooseMoneyUI;
            this.bUseSDKPayUI = _bUseSDKPayUI;
            this.bUseSDKChangeAccount = _bUseSDKChangeAccount;
            this.bUseSDKPersonalCenter = _bUseSDKPersonalCenter;
        }
        public ThirdSDK.eSDKType SDKType
        {
            set { eSDKType = value; }
            get { return eSDKType; }
        }
        public bool bNeedLogin
        {
            set { bNeed = value; }
            get { return bNeed; }
        }
        public bool bUseSDKChooseMoneyUI
        {
            set { bUseSUI = value; }
            get { return bUseSUI; }
        }
        public bool bUseSDKPayUI
        {
            set { bUsePay = value; }
            get { return bUsePay; }
        }
        public bool bUseSDKChangeAccount
        {
            set { bUseChangeAccount = value; }
            get { return bUseChangeAccount; }
        }
        public bool bUseSDKPersonalCenter
        {
            set { bUsePersonalInfo = value; }
            get { return bUsePersonalInfo; }
        }
    }
}
