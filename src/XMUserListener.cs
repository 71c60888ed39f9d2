// The XM SDK's user listener, as XMUserListenerImpl implements it; it lives here because it names the game's XMUser.
public interface XMUserListener
{
	void OnLoginSuccess(XMUser user, string customParams);
	void OnLoginFailed(string reason, string customParams);
	void OnLogout(string customParams);
}
