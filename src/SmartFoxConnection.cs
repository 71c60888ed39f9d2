using Sfs2X;

/// <summary>
/// Holds the SmartFox client that the login screen connected, so the main scene's NetworkManager
/// sends through the same connection.
/// </summary>
public static class SmartFoxConnection
{
	private static SmartFox smartFox;

	public static SmartFox Connection
	{
		get { return smartFox; }
		set { smartFox = value; }
	}

	public static bool IsInitialized
	{
		get { return smartFox != null; }
	}
}
