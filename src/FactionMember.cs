using Sfs2X.Entities.Data;

/// <summary>
/// One member of a guild, as getFactionMemberList returns it. id is the member's user id.
/// </summary>
public class FactionMember : BaseEntity
{
	public int id;
	public string user_name;
	public int level;
	public int faction_position;
	// Silver the member has put into the guild store, shown as the contribution.
	public int faction_store_silver;
	// Only the current user's own record carries it: 1 while join requests wait.
	public int has_new_apply;

	public FactionMember()
	{
	}

	public FactionMember(ISFSObject dt) : base(dt)
	{
	}
}
