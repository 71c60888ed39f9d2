using Sfs2X.Entities.Data;

/// <summary>
/// One chat message from the server's msglist. type is the channel (MsgType as int); index is the
/// server's running number of the message, which the channel keeps as ServerIndex.
/// </summary>
public class Chat : BaseEntity
{
	public int id;
	public int index;
	public int type;
	public int user_id;
	public string user_name;
	public int vip_lv;
	public string msg;
	public int send_time;

	public Chat()
	{
	}

	public Chat(ISFSObject dt) : base(dt)
	{
	}
}
