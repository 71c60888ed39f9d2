// Where a hero is placed (UserHero.type): 1 the first line-up, 2 the second, 4 both (the third
// placed type BaseUI tags with tag_6_1; the plainest reading of the name). Used as the extra type
// of Helper.GetUserHeroListByType.
public enum SpaceType
{
	FIRST_LINE_UP = 1,
	SECOND_LINE_UP = 2,
	BATTLE = 4,
}
