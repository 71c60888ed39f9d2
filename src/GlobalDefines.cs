// Guild codes shared with the server: positions, operations and the sync_error values of their replies.
public class GlobalDefines
{
	// Positions 1, 2 and 3 are the officers (FactionPageUI lets only 1, 2 and 3 edit the notice); 0 is no guild.
	public enum FactionPosition
	{
		FPNone = 0,
		FPBoss1 = 1,
		FPChairman = 2,
		FP4 = 3,
	}

	// op_type of factionOperation: 1 kick a member, 2 change a member's position.
	public enum FactionOPT
	{
		OPT1 = 1,
		OPT2 = 2,
	}

	// op_type of a guild message answer: 1 agree, 2 refuse.
	public enum FactionMsgOpt
	{
		OPT1 = 1,
		OPT2 = 2,
	}

	// msg_type of factionMsgList: 1 the join applications.
	public enum FactionMsgType
	{
		FMT1 = 1,
	}

	// sync_error of factionOperation.
	public enum FactionOptError
	{
		FOE2 = 2,
		FOE3 = 3,
		FOE4 = 4,
		FOE5 = 5,
	}

	// sync_error of a guild message answer.
	public enum FactionMsgOptError
	{
		FMOE2 = 2,
		FMOE3 = 3,
		FMOE4 = 4,
		FMOE5 = 5,
		FMOE6 = 6,
		FMOE7 = 7,
		FMOE8 = 8,
	}

	// sync_error of the guild store silver access.
	public enum FactionFundError
	{
		FFE2 = 2,
		FFE3 = 3,
		FFE4 = 4,
	}
}
