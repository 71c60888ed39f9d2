/*
 * Holds a friend entry whose user info and cottage list stay raw ISFSObject data; the constructor
 * runs the inherited InitData.
 */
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
	
	public UserFriends(ISFSObject dt) : base(dt)
	{
		InitData ();
	}
}
