using System.Collections.Generic;

// Hero bag order: higher grade first, then higher level, then by id.
public class UserHeroBagComparer : IComparer<UserHero>
{
	public int Compare(UserHero x, UserHero y)
	{
		int gradeX = x.hero != null ? x.hero.grade : 0;
		int gradeY = y.hero != null ? y.hero.grade : 0;
		if (gradeX != gradeY)
		{
			return gradeY.CompareTo(gradeX);
		}
		if (x.level != y.level)
		{
			return y.level.CompareTo(x.level);
		}
		return x.id.CompareTo(y.id);
	}
}
