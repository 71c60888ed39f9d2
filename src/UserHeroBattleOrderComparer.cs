using System.Collections.Generic;

// Line-up order: by the slot (battle_order) of the current line-up, as the line-up pages read it.
public class UserHeroBattleOrderComparer : IComparer<UserHero>
{
	public int Compare(UserHero x, UserHero y)
	{
		if (GlobalData.userInfo.cur_line_up == 1)
		{
			return x.battle_order_1.CompareTo(y.battle_order_1);
		}
		return x.battle_order_2.CompareTo(y.battle_order_2);
	}
}
