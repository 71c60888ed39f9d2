using Sfs2X.Entities.Data;

public class UserFriends:BaseEntity {

	public ISFSObject fuserinfo;

	public ISFSObject cottagesList;

	public bool isSteal;
	/// <summary>
	/// 是否被俘营玩家
	/// </summary>
	public int is_captured;

	public UserFriends()
	{
	}
	
	/// <summary>
	/// dt is not read here; only InitData runs.
	/// </summary>
	public UserFriends(ISFSObject dt)
	{
		InitData ();
	}
}
