using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Issue 18: friends, another player's profile, the mailbox and chat, each from its click in the started game.
public class Issue18SocialTests
{
	const string Root = "Main Camera/UI Root/";

	static ISFSObject Json(string json)
	{
		return GameServer.Server.FromJson(json.Replace('\'', '"'));
	}

	static string[] Toasts()
	{
		return Camera.main.GetComponentsInChildren<UIToast>(true).Select(t => t.msgLabel.text).ToArray();
	}

	static void Click(GameRun run, string path)
	{
		Assert.True(run.Host.Click(Root + path), path);
		Engine.Step(5);
	}

	const string Friend = "{'fuserinfo':{'id':7,'user_name':'Ally','level':9},'isSteal':true,'is_captured':0,"
		+ "'cottagesList':{'1':{'id':1,'type':1,'level':1,'res_1_num':500}}}";

	[Fact]
	public void FriendsButtonListsFriendsWithCountAndStealableRow()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[" + Friend + "]}");
			Click(run, "BottomFunctionsUI/Functions/ScrollView/UIGrid/button_5");
			Assert.Equal(Tags.friendsPage, BaseUI.GetLastPageTag());
			FriendsPage page = GameObject.Find(Root + Tags.friendsPage).GetComponent<FriendsPage>();
			Transform row = page.friendsItemParent.Find("0");
			Assert.Equal("Ally", row.Find("Label_name1").GetComponent<UILabel>().text);
			Assert.Equal(1, GlobalData.friendsCount);
		}
	}

	static FriendsPage OpenFriends(GameRun run, string friends)
	{
		run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[" + friends + "]}");
		Click(run, "BottomFunctionsUI/Functions/ScrollView/UIGrid/button_5");
		return GameObject.Find(Root + Tags.friendsPage).GetComponent<FriendsPage>();
	}

	static string Sent(GameRun run, string cmd, string key)
	{
		return run.Host.Server.Requests.Last(r => r.Command == cmd).Params.GetClass(key).ToString();
	}

	[Fact]
	public void StealFlipsACardShowingTheTakeAndCreditsTheResource()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			FriendsPage page = OpenFriends(run, Friend + "," + Friend.Replace("'id':7", "'id':8"));
			// Already stolen today: the server refuses, the player is told and the button stays grey.
			run.Host.Server.Replies["stealfriend"] = Json("{'sync_error':5}");
			UICamera.Click(page.friendsItemParent.Find("1/Button_yingjiu").gameObject);
			Engine.Step(5);
			Assert.Equal("8", Sent(run, Comands.stealfriend, "uid"));
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_8"), Toasts());
			Assert.False(page.fanpaiParent.gameObject.activeSelf);
			run.Host.Server.Replies["stealfriend"] = Json("{'sync_error':0,'rndType':1,'percentIndex':1,'result':90,'player_Silver':12090}");
			GameObject steal = page.friendsItemParent.Find("0/Button_yingjiu").gameObject;
			UICamera.Click(steal);
			Engine.Step(5);
			Assert.Equal("7", Sent(run, Comands.stealfriend, "uid"));
			Assert.Equal(Helper.GetLocalizationValue("friend_stolen"), steal.transform.Find("Label_qiequ").GetComponent<UILabel>().text);
			Assert.True(page.fanpaiParent.gameObject.activeSelf);
			Assert.Equal(12090, GlobalData.userInfo.silver_count);
			Transform card = page.fanpaiParent.Find("fanpai/zhong");
			UICamera.Click(card.gameObject);
			Engine.Step(30);
			Assert.Equal("90", page.fanpaiParent.Find("Label_number").GetComponent<UILabel>().text);
			Assert.Equal("10%", card.Find("zhengmian/Label_number").GetComponent<UILabel>().text);
			Assert.True(card.Find("zhengmian/2_yinding").gameObject.activeSelf);
			Assert.False(card.Find("beimian").gameObject.activeSelf);
			UICamera.Click(page.fanpaiParent.Find("fanpai/Button_shouqu").gameObject);
			Assert.False(page.fanpaiParent.gameObject.activeSelf);
		}
	}

	[Fact]
	public void SearchPanelMatchesAtRandomFindsByIdAndInvites()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			FriendsPage page = OpenFriends(run, Friend);
			run.Host.Server.Replies["matchingfriend"] = Json("{'sync_error':0,'findfriend_sfs':[{'id':8,'user_name':'Rand','level':3,'is_captured':0}]}");
			Click(run, Tags.friendsPage + "/friendsParent/Button_searchfriend");
			Assert.True(page.friendsearchParent.gameObject.activeSelf);
			Assert.Equal("1/20", page.friendsearchParent.Find("Button_shuaxin/Label_renshunumber").GetComponent<UILabel>().text);
			Transform row = page.findfriendsItemParent.Find("0");
			Assert.Equal("Rand", row.Find("Label_name").GetComponent<UILabel>().text);
			// An empty search is refused before anything is sent.
			int sent = run.Host.Server.Requests.Count;
			Click(run, Tags.friendsPage + "/friendsearchParent/Button_search");
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_9"), Toasts());
			run.Host.Server.Replies["findfriend"] = Json("{'sync_error':0,'findfriend_sfs':[{'id':9,'user_name':'Found','level':12,'is_captured':1}]}");
			page.searchInput.value = " 9 ";
			Click(run, Tags.friendsPage + "/friendsearchParent/Button_search");
			Assert.Equal("9", Sent(run, Comands.findfriend, "suid"));
			Assert.Equal(("Found", "12"), (row.Find("Label_name").GetComponent<UILabel>().text, row.Find("Label_number").GetComponent<UILabel>().text));
			Assert.True(row.Find("zhuangtai/Label_furu").gameObject.activeSelf);
			run.Host.Server.Replies["addfriend"] = Json("{'sync_error':0}");
			UICamera.Click(row.Find("yaoqing/Button_yaoqing").gameObject);
			Engine.Step(5);
			Assert.Equal("9", Sent(run, Comands.addfriend, "uid"));
			Assert.True(row.Find("yaoqing/Label_yiyaoqing").gameObject.activeSelf);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_12"), Toasts());
			// An id the server cannot take.
			run.Host.Server.Replies["findfriend"] = Json("{'sync_error':3}");
			page.searchInput.value = "x";
			Click(run, Tags.friendsPage + "/friendsearchParent/Button_search");
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_11"), Toasts());
		}
	}

	[Fact]
	public void DeletingAFriendAfterConfirmReloadsTheList()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			FriendsPage page = OpenFriends(run, Friend);
			Click(run, Tags.friendsPage + "/friendsParent/friendsItemParentView/friendsItemParent/0/Button_juejiao");
			Transform box = page.transform.Find("TipBox");
			Assert.True(box.gameObject.activeSelf);
			run.Host.Server.Replies["deletefriend"] = Json("{'sync_error':0}");
			run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[]}");
			Click(run, Tags.friendsPage + "/TipBox/3/SureButton");
			Assert.Equal("7", Sent(run, Comands.deletefriend, "uid"));
			Assert.False(box.gameObject.activeSelf);
			Assert.Equal(0, GlobalData.friendsCount);
			Assert.False(page.friendsItemParent.Find("0").gameObject.activeSelf);
			Assert.Equal("0/20", page.friendsParent.Find("Button_searchfriend/Label_renshunumber").GetComponent<UILabel>().text);
		}
	}
}
