using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Issue 14: the main page's buildings, gifts and badge, rob fragments, cottage skills, profile, bottom bar, tutorial.
public class Issue14MainPageTests
{
	const string Page = "Main Camera/UI Root/mainPage/";
	const string Detail = Page + "buildings/build_1/";

	static MainPageUI MainPage()
	{
		return GameObject.Find("Main Camera/UI Root/mainPage").GetComponent<MainPageUI>();
	}

	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	static void Frames(GameRun run, int n)
	{
		run.Host.RunUntil(() => false, n);
	}

	static string Tip()
	{
		return SmallUI.Instance.messageLabel.text;
	}

	static string Toast()
	{
		UIToast[] all = Camera.main.GetComponentsInChildren<UIToast>(true);
		return all.Length == 0 ? null : all[all.Length - 1].msgLabel.text;
	}

	static string L(string key)
	{
		return Helper.GetLocalizationValue(key);
	}

	// Drags the building view by whole page widths, as a finger swipes.
	static void Swipe(GameRun run, int fromPage, int pages)
	{
		GameObject from = GameObject.Find(Page + "buildingDragablePanel/uigrid/" + fromPage);
		UICamera.Press(from, true);
		UICamera.Drag(from, new Vector2(-200f * pages, 0f));
		UICamera.Press(from, false);
		Frames(run, 3);
	}

	[Fact]
	public void BuildingProducesCollectsAndSwipes()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Reply(run, "produceRes", "{\"sync_error\":0,\"szid\":301,\"starttime\":" + Helper.GetCurrentTime() + ",\"resnum\":250}");
			Frames(run, 2);
			Swipe(run, 1, 1);
			Assert.Equal(2, MainPage().curPageIndex);
			Assert.Equal("2", GameRun.Text(Detail + "Progress Bar/Label"));
			Assert.Equal("250", GameRun.Text(Detail + "resource/1/numb"));
			Assert.Equal("2000", GameRun.Text(Detail + "resource/2/numb"));
			Assert.True(GameObject.Find(Page + "buildingDragablePanel/uigrid/2/res_1").activeSelf);

			// Collect: the coins fly, then the reply's silver counts up on the bar.
			Reply(run, "collectBuildingRes", "{\"sync_error\":0,\"cc\":3,\"resnum\":250,\"szid\":301,\"totalnum\":250}");
			Reply(run, "hasnewmsg", "{\"sync_error\":0,\"has_new_msg\":0,\"has_new_msg_2\":0,\"has_new_msg_3\":0,\"silvercount\":12250,\"goldcount\":300}");
			Assert.True(run.Host.Click(Page + "buildingDragablePanel/uigrid/2/res_1"));
			Assert.True(run.Host.RunUntil(() => GlobalData.userInfo.silver_count == 12250, 300));
			Frames(run, 5);
			Assert.Equal("12250", GameRun.Text("Main Camera/UI Root/UserInfoUI/silver/Label"));
			Assert.Equal(3, GlobalData.userInfo.collect_sz_res_count);
			Assert.Equal(250, Helper.GetUserCottageById(301).res_1_total_num);

			// The storage is full: the toast says so.
			Reply(run, "produceRes", "{\"sync_error\":2}");
			Helper.GetUserCottageById(302).res_1_start_time = 0;
			Swipe(run, 2, 1);
			Assert.Equal(3, MainPage().curPageIndex);
			Assert.Equal(L("sz_storage_full"), Toast());
		}
	}

	[Fact]
	public void BuildingUpgradesWithFourFragments()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Frames(run, 2);
			Swipe(run, 1, 1);
			string upgrade = Detail + "resource/button";
			// The sample player lacks fragments 2 and 4.
			Assert.True(run.Host.Click(upgrade));
			Assert.Equal(L("Tip_box_message_16"), Tip());
			GlobalData.userInfo.level = 4;
			Assert.True(run.Host.Click(upgrade));
			Assert.Equal(L("Tip_box_message_level_no"), Tip());
			GlobalData.userInfo.level = 5;

			foreach (int item in new[] { 2, 4 })
			{
				UserBag ub = new UserBag();
				ub.id = 410 + item;
				ub.item_id = item;
				ub.num = 2;
				ub.InitData();
				GlobalData.userBagList.Add(ub);
			}
			Reply(run, "upgradeBuilding", "{\"sync_error\":0,\"sz\":{\"id\":301,\"user_id\":1,\"type\":1,\"level\":3,\"exp\":0,\"cottage_skill_1\":1,\"res_1_start_time\":" + Helper.GetCurrentTime() + ",\"building_space_id\":1}}");
			Assert.True(run.Host.Click(upgrade));
			Frames(run, 5);
			Assert.Equal(1, Helper.GetUserBagByItemId(2).num);
			Assert.Equal(4, Helper.GetUserBagByItemId(1).num);
			Assert.Equal(3, Helper.GetUserCottageById(301).level);
			Assert.Equal("3", GameRun.Text(Detail + "Progress Bar/Label"));

			// The server refuses a building at its top level.
			Reply(run, "upgradeBuilding", "{\"sync_error\":2}");
			Assert.True(run.Host.Click(upgrade));
			Frames(run, 5);
			Assert.Equal(L("Tip_box_message_15"), Tip());
		}
	}

	[Fact]
	public void NewPlayerTutorialStartsAndEachClickMovesOneStep()
	{
		GameRun run = new GameRun();
		using (run)
		{
			run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("complete_tutorial", 0);
			run.LogIn();
			NewGuideMain guide = NewGuideMain.Instance;
			Assert.Equal(NewGuideMain.Type.PveGuide, guide.mType);
			Assert.True(guide.IsGuideIng);
			Assert.False(GameObject.Find(Page + "buttons22").activeSelf);
			// Two dialogs: each click on the dialog's button moves one step.
			for (int step = 0; step < 2; step++)
			{
				Assert.Equal(step, GlobalData.userInfo.complete_step);
				GameObject dialog = guide.mObjList[step];
				Assert.True(dialog.activeSelf);
				Assert.Equal(L("new_guide_0_" + step), dialog.transform.Find("content").GetComponent<UILabel>().text);
				UICamera.Click(dialog.transform.Find("Button").gameObject);
			}
			// Step 2 highlights the bottom bar's PVE button: its copy opens the PVE page and moves on.
			Assert.Equal(2, GlobalData.userInfo.complete_step);
			Assert.True(guide.mObjList[2].activeSelf);
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(Tags.pveUI, BaseUI.GetLastPageTag());
			Assert.Equal(3, GlobalData.userInfo.complete_step);
			Assert.Equal("0", guide.mBtnNext.name);
		}
	}
}
