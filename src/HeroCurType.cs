// Where the hero line-up page was opened from.
public enum HeroCurType
{
	HERO_BAG = 1,
	LINE_UP = 2,
}
