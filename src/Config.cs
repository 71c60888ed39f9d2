/// <summary>
/// Fixed client settings. The preset names are the account names the login server reads as the
/// server-list request, the registration and the SDK login (NetOnLogin, LoginRegisterController).
/// </summary>
public class Config
{
	// Pages are meant to be unloaded on close; BaseUI.ClosePage still only hides them.
	public static bool IsDestroy = true;

	public static string ip = "127.0.0.1";
	public static int port = 9933;
	public static string zone = "GameZone";

	// Client version sent with every login; the server list reply carries ServerVersion.
	public static int version = 1;
	public static int ServerVersion = 0;
	// Download address from the server list reply.
	public static string down = string.Empty;

	public static string presetPwd = "preset";
	public static string requestDataName = "requestdata";
	public static string registerPresetName = "register";
	public static string fanwesdkName = "fanwesdk";

	public static bool is_wap_pay = false;
	// Baidu push message set by the Android side; empty when there is none.
	public static string androidBaiduMsg = string.Empty;

	/// <summary>
	/// UserGift.is_get. A claim sets it to 1 (GiftPage); the plainest reading gives 0 for an
	/// unclaimed gift and -1 for a first-recharge gift not yet recharged.
	/// </summary>
	public enum GiftStatus
	{
		NotRecharge = -1,
		NotGet = 0,
		Got = 1,
	}

	/// <summary>
	/// UserGift.type: 1 level gift, 2 daily sign-in.
	/// </summary>
	public enum GiftType
	{
		LevelGift = 1,
		SignInGift = 2,
	}

	/// <summary>
	/// thing_N_type of gift rows: 0 item, 1 hero, 2 equipment (as VipPage reads the same columns).
	/// </summary>
	public enum ItemType
	{
		Property = 0,
		Heros = 1,
		Equip = 2,
	}
}
