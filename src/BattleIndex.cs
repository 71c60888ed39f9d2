// Line-up numbers, as UserInfo.cur_line_up holds them.
public enum BattleIndex
{
	FIRST_LINE_UP = 1,
	SECOND_LINE_UP = 2,
}
