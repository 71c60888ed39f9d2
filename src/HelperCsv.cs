using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Tables and server lists: reading the stored CSV tables into GlobalData and rebuilding the
/// player's lists from a server reply.
/// </summary>
public static partial class Helper
{
	/// <summary>
	/// Loads a table shipped as a TextAsset (header row = field names).
	/// </summary>
	public static void LoadCsv<T>(TextAsset asset, Hashtable table, int keyType = 1) where T : BaseEntity, new()
	{
		CsvFillTable<T>(asset == null ? string.Empty : asset.text, table, keyType);
	}

	public static void LoadCsv<T>(TextAsset asset, List<T> list) where T : BaseEntity, new()
	{
		CsvFillList<T>(asset == null ? string.Empty : asset.text, list);
	}

	/// <summary>
	/// Loads a table that ResUpdate has fetched and stored (encrypted) under tableName.
	/// </summary>
	public static IEnumerator LoadCsvYield<T>(string tableName, Hashtable table, int keyType = 1) where T : BaseEntity, new()
	{
		CsvFillTable<T>(ResUpdate.Load(tableName), table, keyType);
		yield return null;
	}

	public static IEnumerator LoadCsvYield<T>(string tableName, List<T> list) where T : BaseEntity, new()
	{
		CsvFillList<T>(ResUpdate.Load(tableName), list);
		yield return null;
	}

	/// <summary>
	/// The localization table: first column the key, second the text ("\n" in the text is a line
	/// break). NGUI's Localization reads the same dictionary.
	/// </summary>
	public static IEnumerator LoadCsvYield(string tableName, Dictionary<string, string> dict)
	{
		List<string[]> rows = CsvParse(ResUpdate.Load(tableName));
		dict.Clear();
		for (int i = 1; i < rows.Count; i++)
		{
			string[] row = rows[i];
			if (row.Length < 2 || row[0] == string.Empty)
			{
				continue;
			}
			dict[row[0]] = row[1].Replace("\\n", "\n");
		}
		Localization.dictionary = dict;
		yield return null;
	}

	/// <summary>
	/// Rebuilds list from the records at key: an SFSArray of objects, or an object of objects keyed
	/// by id. A reply without key leaves the list as it was.
	/// </summary>
	public static void UpdateList<T>(ISFSObject dt, string key, List<T> list) where T : BaseEntity
	{
		if (dt == null || list == null || !dt.ContainsKey(key))
		{
			return;
		}
		object value = dt.GetClass(key);
		ISFSArray arr = value as ISFSArray;
		if (arr == null && value is ISFSObject)
		{
			arr = GlobalData.SFSObjToArr((ISFSObject)value);
		}
		list.Clear();
		if (arr == null)
		{
			return;
		}
		for (int i = 0; i < arr.Size(); i++)
		{
			ISFSObject item = arr.GetSFSObject(i);
			if (item != null)
			{
				list.Add(RecordFromSfs<T>(item));
			}
		}
	}

	/// <summary>
	/// The discounted items of the shop: each offer under "preferitem" names its item by id; the item
	/// row is copied so the table keeps its own price, and the offer's current tier becomes the
	/// copy's discount. (The reply key is not visible in the files; "preferitem" is the plainest
	/// reading of Item.preferitem.)
	/// </summary>
	public static List<Item> InitShopList(ISFSObject dt)
	{
		List<Item> shopList = new List<Item>();
		List<PreferItem> offers = new List<PreferItem>();
		UpdateList<PreferItem>(dt, "preferitem", offers);
		foreach (PreferItem offer in offers)
		{
			Item row = (Item)GlobalData.ItemList[offer.id.ToString()];
			if (row == null)
			{
				continue;
			}
			Item item = new Item();
			item.CopyFrom(row);
			item.preferitem = offer;
			item.discount = offer.discount;
			shopList.Add(item);
		}
		return shopList;
	}

	/// <summary>
	/// Builds a record through its ISFSObject constructor (which runs its InitData when the class
	/// does so), or fills a new one and runs InitData.
	/// </summary>
	private static T RecordFromSfs<T>(ISFSObject item) where T : BaseEntity
	{
		ConstructorInfo ctor = typeof(T).GetConstructor(new Type[] { typeof(ISFSObject) });
		if (ctor != null)
		{
			return (T)ctor.Invoke(new object[] { item });
		}
		T bean = (T)Activator.CreateInstance(typeof(T));
		bean.ISFSObjectToBean(item);
		bean.InitData();
		return bean;
	}

	private static void CsvFillTable<T>(string content, Hashtable table, int keyType) where T : BaseEntity, new()
	{
		table.Clear();
		foreach (T bean in CsvReadRows<T>(content))
		{
			table[CsvTableKey(bean, keyType)] = bean;
		}
	}

	private static void CsvFillList<T>(string content, List<T> list) where T : BaseEntity, new()
	{
		list.Clear();
		list.AddRange(CsvReadRows<T>(content));
	}

	/// <summary>
	/// One record a row, its fields named by the header row.
	/// </summary>
	public static List<T> CsvReadRows<T>(string content) where T : BaseEntity, new()
	{
		List<T> beans = new List<T>();
		List<string[]> rows = CsvParse(content);
		if (rows.Count == 0)
		{
			return beans;
		}
		string[] head = rows[0];
		for (int i = 1; i < rows.Count; i++)
		{
			Hashtable hs = new Hashtable();
			for (int j = 0; j < head.Length && j < rows[i].Length; j++)
			{
				hs[head[j]] = rows[i][j];
			}
			T bean = new T();
			bean.HashtableToBean(hs);
			beans.Add(bean);
		}
		return beans;
	}

	/// <summary>
	/// Key forms: 1 id, 2 type_level, 3 pve_section_id_pve_item_id, 4 grade_level,
	/// 5 star_level_level, 6 level_type (VIP: "_1" real, "_0" trial), 8 pve_item_id_is_def_difficulty,
	/// 9 Key, 10 envoy_type_envoy_lv, 11 str (the word); any other type is keyed by id.
	/// </summary>
	private static string CsvTableKey(BaseEntity bean, int keyType)
	{
		switch (keyType)
		{
			case 2: return CsvKeyOf(bean, "type", "level");
			case 3: return CsvKeyOf(bean, "pve_section_id", "pve_item_id");
			case 4: return CsvKeyOf(bean, "grade", "level");
			case 5: return CsvKeyOf(bean, "star_level", "level");
			case 6: return CsvKeyOf(bean, "level", "type");
			case 8: return CsvKeyOf(bean, "pve_item_id", "is_def", "difficulty");
			case 9: return CsvKeyOf(bean, "Key");
			case 10: return CsvKeyOf(bean, "envoy_type", "envoy_lv");
			case 11: return CsvKeyOf(bean, "str");
			default: return CsvKeyOf(bean, "id");
		}
	}

	private static string CsvKeyOf(BaseEntity bean, params string[] fields)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < fields.Length; i++)
		{
			if (i > 0)
			{
				sb.Append('_');
			}
			FieldInfo field = bean.GetType().GetField(fields[i], BindingFlags.Public | BindingFlags.Instance);
			object value = field == null ? null : field.GetValue(bean);
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Rows of comma-separated cells; a cell in double quotes may hold commas ("" is a quote).
	/// Blank lines are skipped.
	/// </summary>
	private static List<string[]> CsvParse(string content)
	{
		List<string[]> rows = new List<string[]>();
		if (string.IsNullOrEmpty(content))
		{
			return rows;
		}
		foreach (string rawLine in content.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim() == string.Empty)
			{
				continue;
			}
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					cells.Add(cell.ToString());
					cell.Length = 0;
				}
				else
				{
					cell.Append(c);
				}
			}
			cells.Add(cell.ToString());
			rows.Add(cells.ToArray());
		}
		return rows;
	}
}
