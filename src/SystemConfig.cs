/// <summary>
/// Settings kept in the sysconfig file (key=value lines, read and written through IniFile in
/// IniFile.GetCfgDirPath(), beside the Config tables): login address, channel and SDK.
/// </summary>
public class SystemConfig
{
	private const string SYS_CFG_NAME = "sysconfig.ini";

	// Login server address.
	public static string URL = Config.ip;
	public static int ChannelID = 0;
	public static bool IsSdk = false;
	// Channel name looked up in ChannelIDPool; empty means no third-party SDK.
	public static string SDKName = string.Empty;

	public static void LoadSysCfg()
	{
		IniFile ini = IniFile.Load(SYS_CFG_NAME);
		URL = ini.Get("URL", Config.ip);
		ChannelID = ini.GetInt("ChannelID", 0);
		IsSdk = ini.GetBool("IsSdk", false);
		SDKName = ini.Get("SDKName", string.Empty);
	}

	public static void SaveSysCfg()
	{
		IniFile ini = IniFile.Load(SYS_CFG_NAME);
		ini.Set("URL", URL);
		ini.Set("ChannelID", ChannelID);
		ini.Set("IsSdk", IsSdk);
		ini.Set("SDKName", SDKName);
		ini.Save();
	}
}
