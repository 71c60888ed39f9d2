using System.Collections.Generic;

// Picture-book order within a grade: by the hero table id.
public class UserHeroTujianComparer : IComparer<UserHero>
{
	public int Compare(UserHero x, UserHero y)
	{
		int idX = x.hero != null ? x.hero.id : 0;
		int idY = y.hero != null ? y.hero.id : 0;
		return idX.CompareTo(idY);
	}
}
