/*
 * Checks the data tables end to end. LoadTables drives ResUpdate.Init over a folder that plays the
 * server, and the tests then read GlobalData's static tables. One test checks that the shipped
 * data is keyed the way callers build keys. The other shows that a table is fetched only when its
 * version in the bag list changes, and that stored copies are unreadable on disk yet load back as
 * plain text.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tables: ResUpdate fetching, storing and loading them, and the keys their callers look up.
public class TableTests
{
	// Runs ResUpdate.Init against the server folder with the version list bags, as the login screen starts it.
	static void LoadTables(string serverDir, string bags, string runDir)
	{
		// Engine.Reset and clearing IsInit let the loader run again within one test; with IsInit
		// left true, the wait below would end at once on stale tables.
		Engine.Reset();
		Application.persistentDataPath = runDir;
		ResUpdate.IsInit = false;
		ResUpdate res = new GameObject("ResUpdate").AddComponent<ResUpdate>();
		res.StartCoroutine(res.Init(string.Empty, bags, new Uri(serverDir + "/").AbsoluteUri));
		// Each Step advances the engine so the coroutine runs. The 2000 cap ends a load that never
		// finishes, and the assert then fails instead of hanging.
		for (int i = 0; i < 2000 && !ResUpdate.IsInit; i++)
		{
			Engine.Step();
		}
		Assert.True(ResUpdate.IsInit);
	}

	static string TempDir()
	{
		// A GUID in "N" form makes each folder new, so no run sees tables stored by another.
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"))).FullName;
	}

	[Fact]
	public void ShippedTablesAreKeyedAsTheirCallersLookThemUp()
	{
		string data = Path.Combine(GameHost.FindRoot(), "data");
		LoadTables(data, File.ReadAllText(Path.Combine(data, "Config", "prisalio_bags.txt")), TempDir());
		Assert.Equal(2, ((CsvData)GlobalData.csvTable["2"]).id);
		// Two-part tables use the key first + "_" + second, so type 1 level 2 is "1_2".
		Building building = (Building)GlobalData.BuildingList[1 + "_" + 2];
		Assert.Equal(new[] { 1, 2 }, new[] { building.type, building.level });
		StarLevel sl = (StarLevel)GlobalData.starLevelList[1 + "_" + 2];
		Assert.Equal(new[] { 1, 2 }, new[] { sl.grade, sl.level });
		EquipStarLevel esl = (EquipStarLevel)GlobalData.equipStarLevelList[1 + "_" + 2];
		Assert.Equal(new[] { 1, 2 }, new[] { esl.star_level, esl.level });
		// viplevelList is keyed level + "_" + type: "2_1" is level 2 of type 1, and "1_0" is level
		// 1 of type 0.
		VipLevel real = (VipLevel)GlobalData.viplevelList[2 + "_1"];
		VipLevel trial = (VipLevel)GlobalData.viplevelList[1 + "_0"];
		Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { real.level, real.type, trial.level, trial.type });
		Envoy envoy = (Envoy)GlobalData.EnvoyList[1 + "_" + 2];
		Assert.Equal(new[] { 1, 2 }, new[] { envoy.envoy_type, envoy.envoy_lv });
		Totem totem = (Totem)GlobalData.totemList[1 + "_" + 2];
		Assert.Equal(new[] { 1, 2 }, new[] { totem.type, totem.level });
		// YclsPage: item_id + "_" + is_def + "_" + difficulty.
		Pve ycls = (Pve)GlobalData.yclsList[1 + "_" + 0 + "_" + 2];
		Assert.Equal(new[] { 1, 0, 2 }, new[] { ycls.pve_item_id, ycls.is_def, ycls.difficulty });
		Assert.Equal(2, ((GameConfig)GlobalData.gameConfigList["Ycls_MaxAttack_count"]).Value);
		Assert.True(Shield_Key.hash.ContainsKey("cheat"));
		// IsExist returns the blocked word it found, and ReplaceStr masks that word with one
		// asterisk per letter.
		Assert.Equal("cheat", Shield_Key.IsExist("no cheating"));
		Assert.Equal("no *****ing", Shield_Key.ReplaceStr("no cheating"));
		Assert.NotEmpty(GlobalData.PveTable);
		// A key that resolved to itself would mean the localization text was not loaded.
		Assert.NotEqual("Tip_box_down_2", Localization.Get("Tip_box_down_2"));
	}

	[Fact]
	public void ChangedTableIsFetchedStoredEncryptedAndLoadedUnchangedOneIsKept()
	{
		string server = TempDir();
		string run = TempDir();
		Directory.CreateDirectory(Path.Combine(server, "Config"));
		string heroFile = Path.Combine(server, "Config", "prisalio_hero.txt");
		File.WriteAllText(heroFile, "id,name_key,grade\n5,hero_old,2\n");
		File.WriteAllText(Path.Combine(server, "Config", "prisalio_item.txt"), "id,name_key\n9,item_one\n");
		string bags = "bag_name,version\nprisalio_hero,1\nprisalio_item,1";
		LoadTables(server, bags, run);
		Assert.Equal("hero_old", ((CsvData)GlobalData.csvTable["5"]).name_key);
		Assert.Equal(2, ((CsvData)GlobalData.csvTable["5"]).grade);
		// The stored copy must not hold the plain text. Load reads it back, without the server
		// file's trailing newline.
		string stored = File.ReadAllText(Path.Combine(run, "Config", "prisalio_hero.txt"));
		Assert.DoesNotContain("hero_old", stored);
		Assert.Equal("id,name_key,grade\n5,hero_old,2", ResUpdate.Load("prisalio_hero"));
		Assert.Equal(bags, ResUpdate.Load(ResUpdate.VERSION_FILE));

		// Same version: the stored copy is loaded, the server's new text is not fetched.
		File.WriteAllText(heroFile, "id,name_key,grade\n5,hero_new,2\n");
		// Deleting the server's item table shows that the next load reads the stored copy.
		File.Delete(Path.Combine(server, "Config", "prisalio_item.txt"));
		LoadTables(server, bags, run);
		Assert.Equal("hero_old", ((CsvData)GlobalData.csvTable["5"]).name_key);
		Assert.Equal("item_one", ((Item)GlobalData.ItemList["9"]).name_key);

		// Raising only the hero version refetches the hero table, while the item table still comes
		// from its stored copy.
		string bags2 = "bag_name,version\nprisalio_hero,2\nprisalio_item,1";
		LoadTables(server, bags2, run);
		Assert.Equal("hero_new", ((CsvData)GlobalData.csvTable["5"]).name_key);
		Assert.Equal("item_one", ((Item)GlobalData.ItemList["9"]).name_key);
		Assert.Equal(bags2, ResUpdate.Load(ResUpdate.VERSION_FILE));
	}
}
