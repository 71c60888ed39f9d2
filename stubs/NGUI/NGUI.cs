// UI library replacement (NGUI): shared helpers, NGUITools and Localization, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// No audio device here: the sound is not played.
	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// Looks on the object and then up its parents, without making placeholder components.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = Find<T>(t.gameObject);
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	// The component already on the object, or null (GetComponent would add one to a placeholder).
	internal static T Find<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		T[] found = go.GetComponents<T>();
		return found.Length > 0 ? found[0] : null;
	}

	// Position of t in the space of root, from the local positions on the way up (no rotation or scale).
	internal static Vector3 PositionIn(Transform t, Transform root)
	{
		Vector3 pos = Vector3.zero;
		for (; t != null && t != root; t = t.parent)
		{
			pos += t.localPosition;
		}
		return pos;
	}
}

public static class Localization
{
	// Filled by the game from its own localization table.
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

	public static string Get(string key)
	{
		string val;
		if (key != null && dictionary.TryGetValue(key, out val))
		{
			return val;
		}
		return key;
	}
}
