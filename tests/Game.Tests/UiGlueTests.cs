/*
 * Tests the UI pieces that pages rest on by driving them through the engine and reading the scene
 * back. It covers the tip box's two buttons and their delegates, the bag's hero sort order, and
 * the user info bar opening a page by its tag. Tests that set static state clear it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The UI glue the pages rest on: the tip box, the bag's hero order, a page opened by its tag.
public class UiGlueTests
{
	[Fact]
	public void TipBoxSureAndCancelEachCallTheirOwnDelegateWithThePayload()
	{
		Engine.Reset();
		SmallUI ui = new GameObject("SmallUI").AddComponent<SmallUI>();
		List<string> got = new List<string>();
		ISFSObject content = new SFSObject();
		content.PutUtfString("title", "Sell");
		content.PutUtfString("message", "Sell this hero?");
		// Using both buttons on one box shows that it reopens after closing and that each click
		// reaches only its own delegate, with the payload.
		foreach (string button in new[] { "sure", "cancel" })
		{
			ui.PopUpTipBox(content, "hero 7", o => got.Add("sure:" + o), o => got.Add("cancel:" + o), 3);
			Assert.Equal(("Sell", "Sell this hero?"), (GameRun.Text("SmallUI/TipBox/title"), GameRun.Text("SmallUI/TipBox/message")));
			UICamera.Click(GameRun.Small("TipBox/" + button));
			Assert.False(GameRun.Small("TipBox").activeSelf);
		}
		ISFSObject data = new SFSObject();
		// This overload takes title and message keys and a data object; d == data checks that the
		// very same instance comes back.
		ui.PopUpTipBox("Tip_box_title_1", "Tip_box_network_1", data, d => got.Add("sure data:" + (d == data)), d => got.Add("cancel data:" + (d == data)), 3);
		UICamera.Click(GameRun.Small("TipBox/cancel"));
		// There are only three entries because the last box's sure delegate never ran.
		Assert.Equal(new[] { "sure:hero 7", "cancel:hero 7", "cancel data:True" }, got);
		Engine.Reset();
	}

	[Fact]
	public void BagComparerOrdersHeroesHigherLevelFirstThenById()
	{
		GlobalData.csvTable.Clear();
		foreach (string row in new[] { "1:5", "2:4" })
		{
			Hashtable h = new Hashtable();
			h["id"] = row.Split(':')[0];
			h["grade"] = row.Split(':')[1];
			GlobalData.csvTable[h["id"]] = new CsvData(h);
		}
		List<UserHero> all = new List<UserHero>();
		// Each triple is id, hero_id, level. Hero 1 is grade 5 and hero 2 is grade 4. Ids 9, 12
		// and 13 (level 8) come before 10 (level 3), with ties broken by id. Id 11 has the top
		// level yet sorts last, so grade is compared before level.
		foreach (int[] idHeroLevel in new[] { new[] { 10, 1, 3 }, new[] { 11, 2, 9 }, new[] { 12, 1, 8 }, new[] { 13, 1, 8 }, new[] { 9, 1, 8 } })
		{
			ISFSObject dt = new SFSObject();
			dt.PutInt("id", idHeroLevel[0]);
			dt.PutInt("hero_id", idHeroLevel[1]);
			dt.PutInt("level", idHeroLevel[2]);
			all.Add(new UserHero(dt));
		}
		// As the bag does: the five-star row, sorted.
		List<UserHero> five = Helper.GetUserHeroListByGrade(5, all);
		five.Sort(new UserHeroBagComparer());
		Assert.Equal(new[] { 9, 12, 13, 10 }, five.ConvertAll(h => h.id));
		all.Sort(new UserHeroBagComparer());
		Assert.Equal(new[] { 9, 12, 13, 10, 11 }, all.ConvertAll(h => h.id));
		GlobalData.csvTable.Clear();
	}

	[Fact]
	public void UserInfoBarOpensThePlayerInfoPageByItsTag()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Assert.True(run.Host.Click("Main Camera/UI Root/Panel_UI/UserInfoUI/Background"));
			Engine.Step();
			Assert.Equal(Tags.playerInfoPage, BaseUI.GetLastPageTag());
			PlayerInfoPage page = (PlayerInfoPage)BaseUI.cachedtagUITable[Tags.playerInfoPage];
			Assert.True(page.gameObject.activeSelf);
			Assert.Equal("Tester", page.labels[0].text);
		}
	}
}
