/*
 * Drives the friends page, player profiles, the mailbox and chat from the logged-in game by
 * clicks, scripting each server answer in Host.Server.Replies beforehand. Checks read the sent
 * parameters through Sent, the shown messages through Toasts, and labels by scene path. Replies
 * are written in single-quoted JSON that Json converts, and Friend and Mails are shared by several
 * tests. OpenFriends, OpenMailbox and OpenChat each store the reply their page needs and open it,
 * returning the page component for later clicks.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Friends, another player's profile, the mailbox and chat, each from its click in the started game.
public class SocialTests
{
	const string Root = "Main Camera/UI Root/";

	/// <summary>
	/// Lets the JSON below use single quotes; every one becomes a double quote, so values cannot
	/// contain an apostrophe.
	/// </summary>
	static ISFSObject Json(string json)
	{
		return GameServer.Server.FromJson(json.Replace('\'', '"'));
	}

	/// <summary>
	/// Includes inactive toasts, so a message still counts after its toast has been hidden.
	/// </summary>
	static string[] Toasts()
	{
		return Camera.main.GetComponentsInChildren<UIToast>(true).Select(t => t.msgLabel.text).ToArray();
	}

	/// <summary>
	/// The path is the assertion message, so a failed click names its target; five engine steps
	/// follow.
	/// </summary>
	static void Click(GameRun run, string path)
	{
		Assert.True(run.Host.Click(Root + path), path);
		Engine.Step(5);
	}

	/// <summary>
	/// One friend, id 7, with isSteal set and a cottage holding 500; it is the row whose steal and
	/// delete buttons the tests use.
	/// </summary>
	const string Friend = "{'fuserinfo':{'id':7,'user_name':'Ally','level':9},'isSteal':true,'is_captured':0,"
		+ "'cottagesList':{'1':{'id':1,'type':1,'level':1,'res_1_num':500}}}";

	[Fact]
	public void FriendsButtonListsFriendsWithCountAndStealableRow()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[" + Friend + "]}");
			Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5");
			Assert.Equal(Tags.friendsPage, BaseUI.GetLastPageTag());
			FriendsPage page = ((BaseUI)BaseUI.cachedtagUITable[Tags.friendsPage]).GetComponent<FriendsPage>();
			Transform row = page.friendsItemParent.Find("0");
			Assert.Equal("Ally", row.Find("Label_name1").GetComponent<UILabel>().text);
			// friendsCount follows the list, and one friend shows as 1/20.
			Assert.Equal(1, GlobalData.friendsCount);
			Assert.Equal("1/20", page.friendsParent.Find("Button_searchfriend/Label_renshunumber").GetComponent<UILabel>().text);
			// Back to the main page; with no friends yet (sync_error 2) the page opens on the search panel.
			UICamera.Click(page.buttons[0]);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			// Both getfriend and matchingfriend refuse with 2; the page still asks matchingfriend
			// for the search panel, and the friend_ermsg_10 toast is checked.
			run.Host.Server.Replies["getfriend"] = Json("{'sync_error':2}");
			run.Host.Server.Replies["matchingfriend"] = Json("{'sync_error':2}");
			Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5");
			Assert.True(page.friendsearchParent.gameObject.activeSelf && !page.friendsParent.gameObject.activeSelf);
			Assert.Contains(run.Host.Server.Requests, r => r.Command == Comands.matchingfriend);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_10"), Toasts());
		}
	}

	/// <summary>
	/// friends is spliced in as raw array items, so several comma-joined Friend strings give
	/// several rows.
	/// </summary>
	static FriendsPage OpenFriends(GameRun run, string friends)
	{
		run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[" + friends + "]}");
		Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5");
		return ((BaseUI)BaseUI.cachedtagUITable[Tags.friendsPage]).GetComponent<FriendsPage>();
	}

	/// <summary>
	/// Reads the parameter of the latest request with that command as text, so ints and strings
	/// compare alike; with no such request, Last throws.
	/// </summary>
	static string Sent(GameRun run, string cmd, string key)
	{
		return run.Host.Server.Requests.Last(r => r.Command == cmd).Params.GetClass(key).ToString();
	}

	[Fact]
	public void StealFlipsACardShowingTheTakeAndCreditsTheResource()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The second friend is Friend with id 8, so row 0 is id 7 and row 1 id 8.
			FriendsPage page = OpenFriends(run, Friend + "," + Friend.Replace("'id':7", "'id':8"));
			// Already stolen today: the server refuses, the player is told and the button stays grey.
			run.Host.Server.Replies["stealfriend"] = Json("{'sync_error':5}");
			UICamera.Click(page.friendsItemParent.Find("1/Button_yingjiu").gameObject);
			Engine.Step(5);
			Assert.Equal("8", Sent(run, Comands.stealfriend, "uid"));
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_8"), Toasts());
			Assert.False(page.fanpaiParent.gameObject.activeSelf);
			// Accepted steal: the take is 90, and silver is set to player_Silver, 12090.
			run.Host.Server.Replies["stealfriend"] = Json("{'sync_error':0,'rndType':1,'percentIndex':1,'result':90,'player_Silver':12090}");
			GameObject steal = page.friendsItemParent.Find("0/Button_yingjiu").gameObject;
			UICamera.Click(steal);
			Engine.Step(5);
			Assert.Equal("7", Sent(run, Comands.stealfriend, "uid"));
			Assert.Equal(Helper.GetLocalizationValue("friend_stolen"), steal.transform.Find("Label_qiequ").GetComponent<UILabel>().text);
			Assert.True(page.fanpaiParent.gameObject.activeSelf);
			Assert.Equal(12090, GlobalData.userInfo.silver_count);
			Transform card = page.fanpaiParent.Find("fanpai/zhong");
			// Turning the middle card shows the take of 90, a face of 10% with the silver icon,
			// and hides the card's back.
			UICamera.Click(card.gameObject);
			Engine.Step(30);
			Assert.Equal("90", page.fanpaiParent.Find("Label_number").GetComponent<UILabel>().text);
			Assert.Equal("10%", card.Find("zhengmian/Label_number").GetComponent<UILabel>().text);
			Assert.True(card.Find("zhengmian/2_yinding").gameObject.activeSelf);
			Assert.False(card.Find("beimian").gameObject.activeSelf);
			// Button_shouqu closes the card page.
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
			// The random match returns one player, id 8, shown in row 0 of the search list.
			run.Host.Server.Replies["matchingfriend"] = Json("{'sync_error':0,'findfriend_sfs':[{'id':8,'user_name':'Rand','level':3,'is_captured':0}]}");
			Click(run, "Panel_contents/FriendsPage/friendsParent/Button_searchfriend");
			Assert.True(page.friendsearchParent.gameObject.activeSelf);
			Assert.Equal("1/20", page.friendsearchParent.Find("Button_shuaxin/Label_renshunumber").GetComponent<UILabel>().text);
			Transform row = page.findfriendsItemParent.Find("0");
			Assert.Equal("Rand", row.Find("Label_name").GetComponent<UILabel>().text);
			// An empty search is refused before anything is sent.
			int sent = run.Host.Server.Requests.Count;
			Click(run, "Panel_contents/FriendsPage/friendsearchParent/Button_search");
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_9"), Toasts());
			run.Host.Server.Replies["findfriend"] = Json("{'sync_error':0,'findfriend_sfs':[{'id':9,'user_name':'Found','level':12,'is_captured':1}]}");
			// The padded " 9 " is sent as "9", so the input is trimmed before the request.
			page.searchInput.value = " 9 ";
			Click(run, "Panel_contents/FriendsPage/friendsearchParent/Button_search");
			Assert.Equal("9", Sent(run, Comands.findfriend, "suid"));
			Assert.Equal(("Found", "12"), (row.Find("Label_name").GetComponent<UILabel>().text, row.Find("Label_number").GetComponent<UILabel>().text));
			// is_captured 1 shows Label_furu on the found player's row.
			Assert.True(row.Find("zhuangtai/Label_furu").gameObject.activeSelf);
			run.Host.Server.Replies["addfriend"] = Json("{'sync_error':0}");
			UICamera.Click(row.Find("yaoqing/Button_yaoqing").gameObject);
			Engine.Step(5);
			Assert.Equal("9", Sent(run, Comands.addfriend, "uid"));
			// After the invite, the row shows the invited label and a friend_ermsg_12 toast is
			// raised.
			Assert.True(row.Find("yaoqing/Label_yiyaoqing").gameObject.activeSelf);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_12"), Toasts());
			// An id the server cannot take.
			run.Host.Server.Replies["findfriend"] = Json("{'sync_error':3}");
			page.searchInput.value = "x";
			Click(run, "Panel_contents/FriendsPage/friendsearchParent/Button_search");
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_11"), Toasts());
		}
	}

	[Fact]
	public void DeletingAFriendAfterConfirmReloadsTheList()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			FriendsPage page = OpenFriends(run, Friend);
			// The confirm box is a child of the page itself, hidden until a delete is asked for.
			Transform box = page.transform.Find("TipBox");
			Assert.False(box.gameObject.activeSelf);
			Click(run, "Panel_contents/FriendsPage/friendsParent/friendsItemParentView/friendsItemParent/0/Button_juejiao");
			Assert.True(box.gameObject.activeSelf);
			run.Host.Server.Replies["deletefriend"] = Json("{'sync_error':0}");
			// The reload that follows the delete gets an empty list.
			run.Host.Server.Replies["getfriend"] = Json("{'sync_error':0,'friends':[]}");
			Click(run, "Panel_contents/FriendsPage/TipBox/3/SureButton");
			Assert.Equal("7", Sent(run, Comands.deletefriend, "uid"));
			Assert.False(box.gameObject.activeSelf);
			Assert.Equal(0, GlobalData.friendsCount);
			// Row 0 is hidden rather than removed, and the count drops to 0/20.
			Assert.False(page.friendsItemParent.Find("0").gameObject.activeSelf);
			Assert.Equal("0/20", page.friendsParent.Find("Button_searchfriend/Label_renshunumber").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// Three mails, each shown in the log of its type and named by its id: id 1, type 0, under the
	/// battle log; id 2, type 2, under the system log; id 3, type 1, under the friend log.
	/// </summary>
	const string Mails = "{'sync_error':0,'usermsg':["
		+ "{'id':1,'type':0,'msg_key':'uimsg_1','parm_1':'Foe','opp_user_name':'Foe','opp_user_level':8,'battle_result':0,'is_put_bag':0,'silver_num':100},"
		+ "{'id':2,'type':2,'msg_key':'uimsg_5','parm_1':'x','is_put_bag':0,'gold_num':10},"
		+ "{'id':3,'type':1,'msg_key':'uimsg_8','parm_1':'Ally','parm_2':'7','opp_user_name':'Ally','opp_user_level':9,'is_put_bag':0}]}";

	static UIMsgPage OpenMailbox(GameRun run)
	{
		run.Host.Server.Replies["getusermsg"] = Json(Mails);
		// buttons[13] of the main page opens the mailbox.
		UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.mainPage]).GetComponent<MainPageUI>().buttons[13]);
		Engine.Step(5);
		Assert.Equal(Tags.uiMsgPage, BaseUI.GetLastPageTag());
		return ((BaseUI)BaseUI.cachedtagUITable[Tags.uiMsgPage]).GetComponent<UIMsgPage>();
	}

	// The bag is full when it holds as many stacks as the player's level row allows.
	static void BagFull(bool full)
	{
		// Filler stacks use ids from 1000 up, so they can be removed again without touching the
		// loaded rows; with 10 rows and a level maximum of 12, ids 1010 and 1011 are added.
		GlobalData.userBagList.RemoveAll(b => b.id >= 1000);
		while (full && GlobalData.userBagList.Count < ((Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()]).max_item_count)
		{
			GlobalData.userBagList.Add(new UserBag { id = 1000 + GlobalData.userBagList.Count, item_id = 1, num = 1 });
		}
	}

	[Fact]
	public void MailboxClaimsABattlesSpoilsUnlessTheBagIsFull()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			UIMsgPage page = OpenMailbox(run);
			Transform row = page.battleLogItemParent.Find("1");
			Assert.True(row.gameObject.activeSelf);
			Assert.Equal("Foe", row.Find("title/name").GetComponent<UILabel>().text);
			Assert.False(page.spoilsPage.activeSelf);
			// The victory row's button opens the spoils page with the mail's silver_num of 100.
			UICamera.Click(row.Find("succeed/Button").gameObject);
			Assert.True(page.spoilsPage.activeSelf);
			Assert.Equal("100", page.spoilsPage.transform.Find("box/silver/Label").GetComponent<UILabel>().text);
			BagFull(true);
			int sent = run.Host.Server.Requests.Count;
			UICamera.Click(page.buttons[4]);
			// With the bag full, the claim button sends no request and shows Tip_box_message_42
			// instead.
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_42"), GameRun.Text("SmallUI/TipBox/message"));
			BagFull(false);
			run.Host.Server.Replies["putintobag"] = Json("{'sync_error':0,'silver_count':12100,'gold_count':300,'exploits':4,'additems':[{'id':900,'item_id':1,'num':2}]}");
			UICamera.Click(page.buttons[4]);
			Engine.Step(5);
			// The claim names the mail by um_id 1.
			Assert.Equal("1", Sent(run, Comands.putintobag, "um_id"));
			Assert.False(page.spoilsPage.activeSelf);
			// The reply sets silver and exploits, adds bag row 900 and marks mail 1 as put in the
			// bag.
			Assert.Equal((12100, 4), (GlobalData.userInfo.silver_count, GlobalData.userInfo.exploits));
			Assert.NotNull(Helper.GetUserBagById(900));
			Assert.Equal(1, Helper.GetUserMsgById(1).is_put_bag);
		}
	}

	[Fact]
	public void MailboxClaimsOneSystemMessageThenAllBattles()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			UIMsgPage page = OpenMailbox(run);
			// buttons[2] opens the system tab, where mail 2 is row "2".
			UICamera.Click(page.buttons[2]);
			Transform row = page.systemLogItemParent.Find("2");
			Assert.True(page.systemPage.activeSelf && row.gameObject.activeSelf);
			run.Host.Server.Replies["putintobag"] = Json("{'sync_error':0,'silver_count':12000,'gold_count':310,'exploits':0}");
			UICamera.Click(row.Find("Button_jujue").gameObject);
			Engine.Step(5);
			// Claiming a system mail sends its id and takes the gold from the reply, 310.
			Assert.Equal("2", Sent(run, Comands.putintobag, "um_id"));
			Assert.Equal(310, GlobalData.userInfo.gold_count);
			Assert.Contains(Helper.GetLocalizationValue("message_attack_6"), Toasts());
			// The claim button's label switches to mission_page_12 after the claim.
			Assert.Equal(Helper.GetLocalizationValue("mission_page_12"), row.Find("Button_jujue/Label_tianjiahaoyou").GetComponent<UILabel>().text);
			int heroes = GlobalData.UserHeroList.Count;
			// processing with type 0 claims the battle mails: putintobags [1] marks mail 1 as
			// claimed, and addheros appends one hero.
			run.Host.Server.Replies["processing"] = Json("{'sync_error':0,'type':0,'putintobags':[1],'silver_count':12100,'gold_count':310,'exploits':0,"
				+ "'addheros':[{'id':500,'hero_id':1,'level':1}]}");
			UICamera.Click(page.buttons[6]);
			Engine.Step(5);
			Assert.Equal("0", Sent(run, Comands.processing, "type"));
			Assert.Equal(heroes + 1, GlobalData.UserHeroList.Count);
			Assert.Equal((12100, 1), (GlobalData.userInfo.silver_count, Helper.GetUserMsgById(1).is_put_bag));
		}
	}

	[Fact]
	public void MailboxAnswersAFriendRequest()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			UIMsgPage page = OpenMailbox(run);
			// buttons[1] opens the friend tab, where mail 3 is row "3".
			UICamera.Click(page.buttons[1]);
			Transform row = page.friendLogItemParent.Find("3");
			Assert.Equal("Ally", row.Find("name/Label_name1").GetComponent<UILabel>().text);
			GameObject accept = row.Find("buttons/Button_jieshou").gameObject;
			Assert.True(accept.activeSelf);
			// The other side's friend list is full: the request stays open.
			run.Host.Server.Replies["feedbackfriend"] = Json("{'sync_error':4,'um_id':3}");
			UICamera.Click(accept);
			Engine.Step(5);
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_4"), Toasts());
			Assert.True(accept.activeSelf);
			run.Host.Server.Replies["feedbackfriend"] = Json("{'sync_error':0,'um_id':3}");
			UICamera.Click(accept);
			Engine.Step(5);
			// The answer carries uid 7, the mail's parm_2, and agree 1.
			Assert.Equal(("7", "1"), (Sent(run, Comands.feedbackfriend, "uid"), Sent(run, Comands.feedbackfriend, "agree")));
			Assert.Contains(Helper.GetLocalizationValue("friend_msg_1"), Toasts());
			Assert.False(accept.activeSelf);
			// Once accepted, the accept button hides and the row's label reads friend_ermsg_13.
			Assert.Equal(Helper.GetLocalizationValue("friend_ermsg_13"), row.Find("buttons/label").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// One string per UILayer, including inactive ones: its labels' texts joined with no separator
	/// and with the [u] tags stripped, so a row reads like Friend:Hello.
	/// </summary>
	static string[] Rows(GameObject page)
	{
		return page.GetComponentsInChildren<UILayer>(true).Select(r => string.Concat(r.GetComponentsInChildren<UILabel>(true).Select(l => l.text.Replace("[u]", "").Replace("[/u]", "")))).ToArray();
	}

	static ChatWindow OpenChat(GameRun run)
	{
		// buttons[17] of the main page opens the chat window.
		UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.mainPage]).GetComponent<MainPageUI>().buttons[17]);
		Engine.Step(2);
		return ((BaseUI)BaseUI.cachedtagUITable[Tags.chatwindow]).GetComponent<ChatWindow>();
	}

	[Fact]
	public void ChatShowsTheLoadedMessagesAndAMessageSentAndAnswered()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			ChatWindow chat = OpenChat(run);
			Assert.True(chat.gameObject.activeSelf && chat.mPages[0].activeSelf);
			// Before anything is sent, the world page holds one row, Friend:Hello.
			Assert.Equal(new[] { "Friend:Hello" }, Rows(chat.mPages[0]));
			// One reply holds a message for each channel: type 1 with index 2, type 2 with index
			// 4, type 3 with index 3.
			run.Host.Server.Replies["chatmsg"] = Json("{'sync_error':0,'msglist':[{'id':2,'index':2,'type':1,'user_id':1,'user_name':'Tester','msg':'Hi all'},"
				+ "{'id':3,'index':4,'type':2,'user_id':7,'user_name':'Ally','msg':'Guild hi'},{'id':4,'index':3,'type':3,'msg':'Ally joined'}]}");
			chat.mInput.value = "Hi all";
			UICamera.Click(chat.buttons[1]);
			Engine.Step(3);
			ISFSObject sent = run.Host.Server.Requests.Last(r => r.Command == Comands.chatmsg).Params;
			// The sent message goes out as type 1 with index 1, and the input is emptied
			// afterwards.
			Assert.Equal(("Hi all", 1, 1), (sent.GetUtfString("msg"), sent.GetInt("type"), sent.GetInt("index")));
			Assert.Equal("", chat.mInput.value);
			Assert.Equal(new[] { "Friend:Hello", "Tester:Hi all" }, Rows(chat.mPages[0]));
			// The world index becomes 2, the index of the reply's type-1 message.
			Assert.Equal(2, ChatMain.Instance.ServerIndex);
			// The guild's messages and its system lines in their own tabs.
			UICamera.Click(chat.buttons[3]);
			Assert.True(chat.mPages[1].activeSelf && !chat.mPages[0].activeSelf);
			Assert.Equal(new[] { "Ally:Guild hi" }, Rows(chat.mPages[1]));
			Assert.Equal(new[] { "Ally joined" }, Rows(chat.mPages[2]));
			// Each channel keeps its own index from the reply: guild 4, system 3.
			Assert.Equal((4, 3), (ChatFactionMain.Instance.ServerIndex, SystemFactionMain.Instance.ServerIndex));
			// Every intervaltime seconds the newer messages of all channels are fetched.
			run.Host.Server.Replies["chatmsg"] = Json("{'sync_error':0,'msglist':[{'id':5,'index':5,'type':1,'user_id':2,'user_name':'Friend','msg':'Later'}]}");
			int fetches = run.Host.Server.Requests.Count(r => r.Command == Comands.chatmsg);
			Assert.True(run.Host.RunUntil(() => run.Host.Server.Requests.Count(r => r.Command == Comands.chatmsg) > fetches, 600));
			sent = run.Host.Server.Requests.Last(r => r.Command == Comands.chatmsg).Params;
			// The timed fetch sends all three indexes, 2, 4 and 3, with no msg key, and its one
			// new message is appended to the world page.
			Assert.Equal((2, 4, 3, false), (sent.GetInt("index"), sent.GetInt("chat_index"), sent.GetInt("system_index"), sent.ContainsKey("msg")));
			Engine.Step(3);
			Assert.Equal("Friend:Later", Rows(chat.mPages[0]).Last());
			// The guild page's chat opens on the guild channel with its messages, and closes back to the guild page.
			UICamera.Click(chat.buttons[0]);
			Assert.False(chat.gameObject.activeSelf);
			// Level 25 is set on the global state directly, with no server round trip, before the
			// guild page is opened.
			GlobalData.userInfo.level = 25;
			UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.mainPage]).GetComponent<MainPageUI>().buttons[18]);
			UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.factionPage]).GetComponent<FactionPageUI>().buttons[14]);
			// The guild chat is another ChatWindow, under the factionchat tag, yet it shows the
			// same guild message as the main chat.
			ChatWindow guild = ((BaseUI)BaseUI.cachedtagUITable[Tags.factionchat]).GetComponent<ChatWindow>();
			Assert.Equal(Tags.factionchat, BaseUI.GetLastPageTag());
			Assert.True(guild.mPages[1].activeSelf && !guild.mPages[0].activeSelf);
			Assert.Equal(new[] { "Ally:Guild hi" }, Rows(guild.mPages[1]));
			UICamera.Click(guild.buttons[0]);
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void ASpeakersNameOpensTheirProfileToBefriendOrJoinTheirGuild()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			ChatWindow chat = OpenChat(run);
			LookPlayerInfo look = chat.mLookPlayerInfo;
			// The first link button on the world page is the speaker's name on the Friend:Hello
			// row.
			GameObject name = chat.mPages[0].GetComponentInChildren<UILinkButton>().gameObject;
			const string Profile = "{'sync_error':0,'userinfo':{'id':2,'user_name':'Friend','vip_lv':3,'level':20,'faction_id':5,'faction_position':0}}";
			run.Host.Server.Replies["lookplayerinfo"] = Json(Profile);
			UICamera.Click(name);
			Engine.Step(3);
			Assert.True(look.gameObject.activeSelf);
			// The profile request names the speaker by obj_id 2.
			Assert.Equal("2", Sent(run, Comands.lookplayerinfo, "obj_id"));
			Assert.Equal(("Friend", "VIP3", "Lv20"), (look.name.text, look.vip.text, look.lv.text));
			// With faction_position 0, only the befriend button mBtn[1] shows.
			Assert.True(look.mBtn[1].activeSelf && !look.mBtn[0].activeSelf);
			run.Host.Server.Replies["addfriend"] = Json("{'sync_error':3}");
			UICamera.Click(look.mBtn[1]);
			Engine.Step(3);
			Assert.Equal("2", Sent(run, Comands.addfriend, "uid"));
			// addfriend refused with 3 shows friend_ermsg_3.
			Assert.Contains(Helper.GetLocalizationValue("friend_ermsg_3"), Toasts());
			run.Host.Click(Root + "Panel_contents/Chatwindow/mLookPlayerInfo/Close");
			Assert.False(look.gameObject.activeSelf);
			// One who holds a post in a guild, seen by a player without one: the join button shows.
			run.Host.Server.Replies["lookplayerinfo"] = Json(Profile.Replace("'faction_position':0}}", "'faction_position':1},"
				+ "'factionObj':{'faction_name':'Wolves','join_faction_require_level':10,'join_faction_require_silver':500}}"));
			UICamera.Click(name);
			Engine.Step(3);
			Assert.Equal("Wolves", look.factionName.text);
			Assert.True(look.mBtn[0].activeSelf && !look.mBtn[1].activeSelf);
			run.Host.Server.Replies["factionMsg"] = Json("{'sync_error':7}");
			UICamera.Click(look.mBtn[0]);
			Engine.Step(3);
			// Error 7 names the silver requirement: the toast is join_faction_require, Silver and
			// the faction's 500 joined together.
			Assert.Contains(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + 500, Toasts());
			run.Host.Server.Replies["factionMsg"] = Json("{'sync_error':0,'silver':11500}");
			UICamera.Click(look.mBtn[0]);
			Engine.Step(3);
			// The join request sends the profile's faction_id 5 as fid and msgtype 1.
			Assert.Equal(("5", "1"), (Sent(run, Comands.factionMsg, "fid"), Sent(run, Comands.factionMsg, "msgtype")));
			// Silver is set to the reply's 11500.
			Assert.Equal(11500, GlobalData.userInfo.silver_count);
		}
	}
}
