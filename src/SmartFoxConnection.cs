using Sfs2X;

/// <summary>
/// Holds the SmartFox client that the login screen connected, so the main scene's NetworkManager
/// sends through the same connection.
/// </summary>
public static class SmartFoxConnection
{
	public static SmartFox Connection { get; set; }

	public static bool IsInitialized
	{
		get { return Connection != null; }
	}
}
