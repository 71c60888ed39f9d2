using UnityEngine;

// Sort functions for UIGrid.onCustomSort.
public class GridSortFunctions
{
	// Orders items by their names read as numbers (ids); a name that is not a number sorts by text after the numbers.
	public static int NumComPareFunc(Transform a, Transform b)
	{
		int na = 0;
		int nb = 0;
		bool isNumA = int.TryParse(a.name, out na);
		bool isNumB = int.TryParse(b.name, out nb);
		if (isNumA && isNumB)
		{
			return na.CompareTo(nb);
		}
		if (isNumA != isNumB)
		{
			return isNumA ? -1 : 1;
		}
		return string.CompareOrdinal(a.name, b.name);
	}
}
