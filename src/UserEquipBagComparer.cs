using System.Collections.Generic;

// Equipment bag order: higher star level first, then higher level, then by id.
public class UserEquipBagComparer : IComparer<UserEquipment>
{
	public int Compare(UserEquipment x, UserEquipment y)
	{
		int starX = x.equipment != null ? x.equipment.star_level : 0;
		int starY = y.equipment != null ? y.equipment.star_level : 0;
		if (starX != starY)
		{
			return starY.CompareTo(starX);
		}
		if (x.level != y.level)
		{
			return y.level.CompareTo(x.level);
		}
		return x.id.CompareTo(y.id);
	}
}
