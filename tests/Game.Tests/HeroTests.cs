/*
 * Drives whole hero screens through a logged-in GameRun: taps go through UICamera, Engine.Step
 * advances frames, and a fake server answers each command with the JSON set by Reply while
 * recording requests for Sent. Each test opens a page from the main screen (hero bag, line-up,
 * tavern or handbook), acts on it, then checks the labels, the GlobalData records the reply
 * changed, the toast or tip box text and the parameters sent. Pages are fetched from BaseUI's tag
 * cache, and tiles are found by the int id stored on their buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Heroes and equipment (hero bag, line-up, equipment, upgrades, inheritance, recruit, handbook).
public class HeroTests
{
	const string UI = "Main Camera/UI Root/";

	/// <summary>
	/// The answer stays set for every later request of that command until replaced, which is why
	/// the second sale in the bag test needs no new Reply.
	/// </summary>
	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	static void Tap(GameObject go)
	{
		UICamera.Click(go);
	}

	static void Tap(Component c)
	{
		UICamera.Click(c.gameObject);
	}

	static void On(string page)
	{
		Assert.Equal(page, BaseUI.GetLastPageTag());
	}

	/// <summary>
	/// Parameters of the latest request with that command; earlier ones stay in Requests.
	/// </summary>
	static Sfs2X.Entities.Data.ISFSObject Sent(GameRun run, string cmd)
	{
		return run.Host.Server.Requests.Last(r => r.Command == cmd).Params;
	}

	static string L(string key)
	{
		return Helper.GetLocalizationValue(key);
	}

	static UserHero Hero(int id)
	{
		return Helper.GetUserHeroById(id, GlobalData.UserHeroList);
	}

	static string Text(Transform t, string path)
	{
		return t.Find(path).GetComponent<UILabel>().text;
	}

	static string Toast()
	{
		// Searches inactive toasts too and reads the last one found; null when there is none.
		UIToast toast = Camera.main.GetComponentsInChildren<UIToast>(true).LastOrDefault();
		return toast == null ? null : toast.msgLabel.text;
	}

	static T Page<T>(string tag) where T : Component
	{
		return ((BaseUI)BaseUI.cachedtagUITable[tag]).GetComponent<T>();
	}

	static HeroBagUI OpenBag(GameRun run)
	{
		// Button 2 of the bottom function bar opens the hero bag; two frames let the page open
		// before its tag is checked.
		Assert.True(run.Host.Click(UI + "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Engine.Step(2);
		On(Tags.heroBagPage);
		return Page<HeroBagUI>(Tags.heroBagPage);
	}

	static Transform Tile(Transform parent, int id)
	{
		// Tiles carry their record id in UIButton.Data; First throws when no tile has it, failing
		// the test.
		return parent.GetComponentsInChildren<UIButton>().First(b => b.Data is int && (int)b.Data == id).transform;
	}

	[Fact]
	public void HeroBagShowsItemsThenHeroesByStarAndSellsABatch()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroBagUI bag = OpenBag(run);
			// The bag opens on the items tab, and only active tiles count.
			Assert.Equal(new[] { "401", "402" }, bag.itemParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
			// buttons[2] and [3] list weapons and armour; armour tile order is not checked, hence
			// the sort below.
			Tap(bag.buttons[2]);
			Engine.Step(1);
			Assert.Equal(new[] { "201" }, bag.otherParent.GetComponentsInChildren<UIButton>().Select(b => b.Data.ToString()));
			Tap(bag.buttons[3]);
			Engine.Step(1);
			Assert.Equal(new[] { "202", "203" }, bag.otherParent.GetComponentsInChildren<UIButton>().Select(b => b.Data.ToString()).OrderBy(d => d));
			Tap(bag.buttons[0]);
			Engine.Step(2);
			Assert.True(bag.otherRegion.activeSelf);
			// Rows by star: hero 3 and 6 (grade 3) in row "2", hero 2 in row "3", hero 1 in row "4".
			Assert.Equal(new[] { "2", "3", "4" }, bag.otherParent.Cast<Transform>().Select(t => t.name));
			Assert.Equal("Guan Yu", Text(Tile(bag.otherParent, 102), "Label"));
			// Selecting Guan Yu and then buttons[5] opens his detail page.
			Tap(Tile(bag.otherParent, 102));
			Tap(bag.buttons[5]);
			Engine.Step(2);
			HeroDetailUITwo detail = Page<HeroDetailUITwo>(Tags.heroDetailPage2);
			Assert.Equal("Guan Yu", detail.name_2.text);
			Assert.Equal(L("set_skill_name_2"), detail.setskill_lbls[0].text);
			// The background button returns to the bag, and buttons[0] brings the hero list back.
			Tap(detail.background_btn);
			Engine.Step(2);
			On(Tags.heroBagPage);
			Tap(bag.buttons[0]);

			// buttons[7] enters sell mode, which lists only heroes that can be sold.
			Tap(bag.buttons[7]);
			Engine.Step(2);
			// Only the idle hero (not in a line-up) can be sold.
			Assert.Equal(new[] { "104" }, bag.otherParent.GetComponentsInChildren<UIButton>().Select(b => b.Data.ToString()));
			Tap(Tile(bag.otherParent, 104));
			int silver = GlobalData.userInfo.silver_count;
			// Hero 104 sells for the sell_price of star level row 3_1: grade 3, level 1.
			int price = ((StarLevel)GlobalData.starLevelList["3_1"]).sell_price;
			Reply(run, "sell", "{\"sync_error\":0}");
			// The reply holds no totals, so the silver gain and the hero's removal are applied on
			// the client.
			Tap(bag.buttons[6]);
			Engine.Step(3);
			Assert.Equal(silver + price, GlobalData.userInfo.silver_count);
			Assert.Null(Hero(104));
			Assert.Equal(string.Format(L("hero_bag_1"), price), Toast());
			Assert.Equal(new[] { 104 }, Sent(run, "sell").GetIntArray("sell_ids"));

			// Armour: only pieces no hero wears can be sold.
			Engine.Step(30);
			// Sell mode works the same on the armour tab; the earlier sell Reply still answers.
			Tap(bag.buttons[3]);
			Tap(bag.buttons[7]);
			Engine.Step(1);
			Tap(Tile(bag.otherParent, 203));
			silver = GlobalData.userInfo.silver_count;
			Tap(bag.buttons[6]);
			Engine.Step(3);
			// Armour 203 is priced by row 2_1: two stars, level 1. Type 1 in the request marks an
			// equipment sale.
			Assert.Equal(silver + ((EquipStarLevel)GlobalData.equipStarLevelList["2_1"]).sell_price, GlobalData.userInfo.silver_count);
			Assert.Null(Helper.GetUserEquipmentById(203));
			Assert.Equal(1, Sent(run, "sell").GetInt("type"));
		}
	}

	[Fact]
	public void HeroesHiddenByTheSkillFilterLeaveTheSale()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroBagUI bag = OpenBag(run);
			Tap(bag.buttons[0]);
			Tap(bag.buttons[7]);
			Engine.Step(2);
			// Hero 104 is chosen for sale before the filter is switched on.
			Tap(Tile(bag.otherParent, 104));
			// Only heroes with a skill: the idle hero has none, so he is hidden and not sold.
			Tap(bag.hasSkillHeroToggle);
			Engine.Step(2);
			Assert.Empty(bag.otherParent.GetComponentsInChildren<UIButton>());
			// Confirming now sells nothing and sends no request: a hidden hero drops out of the
			// sale.
			Tap(bag.buttons[6]);
			Engine.Step(3);
			Assert.NotNull(Hero(104));
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == "sell");
		}
	}

	[Fact]
	public void UsingAnItemAppliesTheRepliedTotalsAndItsErrorsAreShown()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroBagUI bag = OpenBag(run);
			// Choosing item 401 shows the use button, buttons[8].
			Tap(bag.itemParent.Find("401"));
			Assert.True(bag.buttons[8].activeSelf);
			// wheat_count in the reply is written as the new total, not added.
			Reply(run, "useItem", "{\"sync_error\":0,\"item_id\":1,\"wheat_count\":160}");
			Tap(bag.buttons[8]);
			Engine.Step(3);
			Assert.Equal(160, GlobalData.userInfo.wheat_count);
			Assert.Equal(4, Helper.GetUserBagById(401).num);
			Assert.Equal(string.Format(L("hero_bag_3"), 100), Toast());

			// sync_error 5 shows message 45 as a toast and leaves the stack count alone.
			Reply(run, "useItem", "{\"sync_error\":5}");
			Engine.Step(30);
			Tap(bag.itemParent.Find("401"));
			Tap(bag.buttons[8]);
			Engine.Step(3);
			Assert.Equal(L("Tip_box_message_45"), Toast());
			Assert.Equal(4, Helper.GetUserBagById(401).num);

			// A full bag refuses before asking the server.
			int sent = run.Host.Server.Requests.Count;
			// A bag padded to 75 entries counts as full: the use is refused with message 42 before
			// any request goes out.
			while (GlobalData.userBagList.Count < 75)
			{
				GlobalData.userBagList.Add(new UserBag());
			}
			Tap(bag.buttons[8]);
			Engine.Step(3);
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Equal(L("Tip_box_message_42"), GameRun.Text("SmallUI/TipBox/message"));
		}
	}

	static HeroLineUpUI OpenLineUp(GameRun run)
	{
		// The info button of the main page's first hero space opens the line-up page.
		MainPageUI main = Page<MainPageUI>(Tags.mainPage);
		Tap(main.heroSpaces[0].Find("info_button"));
		Engine.Step(2);
		On(Tags.heroLineUpUI);
		return Page<HeroLineUpUI>(Tags.heroLineUpUI);
	}

	[Fact]
	public void TheLineUpHerosSkillOpensTheSkillPage()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroLineUpUI lineUp = OpenLineUp(run);
			// buttons[4] opens the skill page, which here shows WxSkill 1's name and sprite.
			Tap(lineUp.buttons[4]);
			Engine.Step(2);
			On(Tags.skillUI);
			SkillUI skill = Page<SkillUI>(Tags.skillUI);
			WxSkill w = (WxSkill)GlobalData.WxSkilList["1"];
			Assert.Equal(w.name, skill.labels[0].text);
			Assert.Equal("wx_skill_1", skill.sprites[0].spriteName);
		}
	}

	[Fact]
	public void AddingAHeroToTheLineUpPlacesItAndRaisesTheTotals()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroLineUpUI lineUp = OpenLineUp(run);
			Assert.Equal("Liu Bei", lineUp.labels[1].text);
			// 510 is the line-up's attack total before a hero joins; the picker shows the same
			// figure until one is chosen.
			string totalAp = UI + "Panel_contents/HeroLineUpUI/Contents/LineUp/TotalAp/Label";
			Assert.Equal("510", GameRun.Text(totalAp));
			// heroSpaces[3] is an empty seat, so its plus button opens the picker.
			Tap(lineUp.heroSpaces[3].Find("plus_button"));
			Engine.Step(2);
			On(Tags.heroBagLineUpUI);
			HeroBagLineUpUI pick = Page<HeroBagLineUpUI>(Tags.heroBagLineUpUI);
			Assert.Equal("510", pick.labels[10].text);

			// The preview counts the chosen hero; the server refuses first (no room), then accepts.
			Tap(Tile(pick.otherParent, 104));
			Assert.Equal("inherit_4", pick.sprites[0].spriteName);
			Assert.True(int.Parse(pick.labels[10].text) > 510);
			// sync_error 3 keeps the picker open with the no-room toast; 104 is chosen again
			// before the retry.
			Reply(run, "updateHeroSpace", "{\"sync_error\":3}");
			Tap(pick.buttons[11]);
			Engine.Step(30);
			Assert.Equal(L("pos_is_not_enough"), Toast());
			On(Tags.heroBagLineUpUI);
			// The success reply carries hero 104 with battle_order_1 4, the seat at heroSpaces[3].
			Reply(run, "updateHeroSpace", 
				"{\"sync_error\":0,\"heros\":[{\"id\":104,\"hero_id\":6,\"type\":1,\"level\":1,\"battle_order_1\":4}]}");
			Tap(Tile(pick.otherParent, 104));
			Tap(pick.buttons[11]);
			Engine.Step(3);
			// id_1 is 0 because the seat was empty; id_2 is the hero placed.
			SentWith(run, "updateHeroSpace", "id_1", 0, "id_2", 104);
			On(Tags.heroLineUpUI);
			Assert.Equal("104", lineUp.heroSpaces[3].name);
			// The seat's tile takes the hero id as its name, and the panel now shows the placed
			// hero.
			Assert.Equal("Huang Zhong", lineUp.labels[1].text);
			Assert.True(int.Parse(GameRun.Text(totalAp)) > 510);

			// The line-up has no return of its own: the bottom bar leaves it.
			Tap(UIManager.Instance.functionsUI.transform.Find("Functions/ScrollView/UIGrid/button_1"));
			On(Tags.mainPage);
		}
	}

	/// <summary>
	/// Both values are read from the latest request of the command.
	/// </summary>
	static void SentWith(GameRun run, string cmd, string key1, int value1, string key2, int value2)
	{
		Assert.Equal(value1, Sent(run, cmd).GetInt(key1));
		Assert.Equal(value2, Sent(run, cmd).GetInt(key2));
	}

	[Fact]
	public void AdjustingTheLineUpSwapsTwoHeroesAndSwitchesTheActiveLineUp()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Liu Bei's set skill here needs a cottage of type 3, which the player lacks: the panel shows it unlit.
			SetSkil setSkill = (SetSkil)GlobalData.SetSkilList["1"];
			setSkill.trigger_type = 6;
			setSkill.condition_1 = 3;
			HeroLineUpUI lineUp = OpenLineUp(run);
			// hero_info_1 and the dark grey colour show the set skill as not met.
			Assert.Equal(L("hero_info_1"), lineUp.labels[10].text);
			Assert.Equal((Color)new Color32(24, 24, 24, 255), lineUp.labels[6].color);
			Tap(lineUp.transform.Find("Contents/LineUp/SwitchLineUpButton"));
			Engine.Step(2);
			On(Tags.adjustLineUpUI);
			HeroAdjustLineUpUI adjust = Page<HeroAdjustLineUpUI>(Tags.adjustLineUpUI);
			Assert.Equal(new[] { "101", "102", "103" }, adjust.heroTransforms.Where(t => t.gameObject.activeSelf).Select(t => t.name));
			Assert.Equal("Liu Bei", Text(adjust.heroTransforms[0], "Label"));

			// Tapping the first hero then the second hero's button swaps battle orders 1 and 2 and
			// reorders the tiles.
			Tap(adjust.heroTransforms[0]);
			Tap(adjust.heroTransforms[1].Find("Button"));
			Engine.Step(3);
			Assert.Equal(2, Hero(101).battle_order_1);
			Assert.Equal(1, Hero(102).battle_order_1);
			Assert.Equal(new[] { "102", "101", "103" }, adjust.heroTransforms.Where(t => t.gameObject.activeSelf).Select(t => t.name));
			// The first hero tapped is sent as id_1.
			SentWith(run, "transPosition", "id_1", 101, "id_2", 102);

			// buttons[1] opens the quick switch list of line-ups.
			Tap(adjust.buttons[1]);
			Assert.True(adjust.QuickSwitchPage.activeSelf);
			// The player's two line-ups, each with its heroes over the seats open at the player's level.
			Assert.Equal(new[] { "3/4", "0/4" }, adjust.lineUpTransforms.Select(t => Text(t, "Label")));
			// other_26 marks the current line-up and other_2 the other; tapping line-up 2 makes it
			// current.
			Assert.Equal("other_26", adjust.lineUpTransforms[0].Find("Button/Background").GetComponent<UISprite>().spriteName);
			Tap(adjust.lineUpTransforms[1].Find("Button"));
			Assert.Equal(2, GlobalData.userInfo.cur_line_up);
			Assert.Equal("other_26", adjust.lineUpTransforms[1].Find("Button/Background").GetComponent<UISprite>().spriteName);
			Assert.Equal("other_2", adjust.lineUpTransforms[0].Find("Button/Background").GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void EquippingShowsDetailsThenUnequippingEmptiesTheSlot()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			HeroLineUpUI lineUp = OpenLineUp(run);
			// buttons[2] is the add button of the second equipment slot, shown while it is empty.
			Assert.True(lineUp.buttons[2].activeSelf);
			Tap(lineUp.buttons[2]);
			Engine.Step(2);
			On(Tags.heroBagEquipUI);
			HeroBagEquipUI equips = Page<HeroBagEquipUI>(Tags.heroBagEquipUI);
			// The free armour 203 (two stars) is offered; the selection shows its attack and defence.
			Tap(Tile(equips.otherParent, 203));
			Assert.Equal("10", equips.labels[10].text);
			Assert.Equal("20", equips.labels[11].text);
			// buttons[10] opens the chosen piece's detail; closing it and opening the previous
			// page returns to the picker.
			Tap(equips.buttons[10]);
			Engine.Step(2);
			BaseEquipUI detail = Page<BaseEquipUI>(Tags.equipUI3);
			Assert.True(detail.gameObject.activeSelf);
			Assert.Equal(L("equip_name_4"), detail.labels[0].text);
			BaseUI.CloseCurrentPage(true);
			BaseUI.OpenPreviousPage();

			// The reply replaces the hero record (equitment_2 203) and piece 203's record (hero_id
			// 101).
			Reply(run, "updateEquip", "{\"sync_error\":0,\"hero\":{\"id\":101,\"hero_id\":1,\"type\":1,\"level\":5,"
				+ "\"equitment_1\":201,\"equitment_2\":203,\"battle_order_1\":1},\"equips\":[{\"id\":203,\"equipment_id\":4,\"level\":1,\"hero_id\":101}]}");
			Tap(equips.buttons[11]);
			Engine.Step(3);
			// equip_type 1 is the slot that equitment_2 fills.
			SentWith(run, "updateEquip", "id_1", 203, "equip_type", 1);
			On(Tags.heroLineUpUI);
			Assert.Equal("203", lineUp.equipTrans[1].name);
			Assert.True(lineUp.buttons[3].activeSelf);
			Assert.Equal(L("equip_name_4"), Text(lineUp.buttons[3].transform, "skill_nam"));
			Assert.Equal(101, Helper.GetUserEquipmentById(203).hero_id);

			// buttons[3] is the filled slot; it opens EquipUI, whose buttons[2] takes the piece
			// off.
			Tap(lineUp.buttons[3]);
			Engine.Step(2);
			EquipUI equipUI = Page<EquipUI>(Tags.equipUI);
			Assert.Equal(L("equip_name_4"), equipUI.labels[0].text);
			Reply(run, "updateEquip", "{\"sync_error\":0,\"hero\":{\"id\":101,\"hero_id\":1,\"type\":1,\"level\":5,"
				+ "\"equitment_1\":201,\"equitment_2\":0,\"battle_order_1\":1},\"equips\":[{\"id\":203,\"equipment_id\":4,\"level\":1,\"hero_id\":0}]}");
			Engine.Step(30);
			Tap(equipUI.buttons[2]);
			Engine.Step(3);
			// For removal id_1 is 0 and id_2 names the piece; EquipUI closes and the slot shows
			// its add button again.
			SentWith(run, "updateEquip", "id_1", 0, "id_2", 203);
			Assert.False(equipUI.gameObject.activeSelf);
			Assert.True(lineUp.buttons[2].activeSelf);
			Assert.False(lineUp.buttons[3].activeSelf);
			Assert.Equal(0, Hero(101).equitment_2);
		}
	}

	static UserBag Stack(int id, int itemId, int num)
	{
		// Built from JSON as a server record is, then added to the shared bag list.
		UserBag bag = new UserBag(GameServer.Server.FromJson("{\"id\":" + id + ",\"item_id\":" + itemId + ",\"num\":" + num + "}"));
		GlobalData.userBagList.Add(bag);
		return bag;
	}

	[Fact]
	public void UpgradingAHeroWithExpItemsRaisesItsLevelAndASilverShortageShowsItsTip()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Item 44 is a hero exp item: each gives 200 exp. Liu Bei is level 5 and needs 300 for level 6.
			UserBag stack = Stack(405, 44, 3);
			HeroLineUpUI lineUp = OpenLineUp(run);
			Tap(lineUp.buttons[6]);
			Engine.Step(2);
			IntensifyByItemUI page = Page<IntensifyByItemUI>(Tags.intensifyByItemUI);
			Assert.True(page.gameObject.activeSelf);
			Assert.Equal("Lv5", page.labels[1].text);
			Assert.Equal("0/300", page.labels[2].text);
			// One tap of buttons[2] picks 2 items, 400 exp, enough for the 300 needed.
			Tap(page.buttons[2]);
			Assert.Equal("2", page.labels[3].text);
			Assert.Equal("+400", page.labels[4].text);

			// sync_error 2 is a silver shortage: message 27 and no level change.
			Reply(run, "intensifyHero", "{\"sync_error\":2}");
			Tap(page.buttons[3]);
			Engine.Step(30);
			Assert.Equal(L("Tip_box_message_27"), Toast());
			Assert.Equal(5, Hero(101).level);

			// The bare success reply means the new level, leftover exp and stack count are worked
			// out on the client: 400 exp takes level 5 to 6 with 400 - 300 = 100 left, and the
			// stack drops from 3 to 1.
			Reply(run, "intensifyHero", "{\"sync_error\":0}");
			Tap(page.buttons[3]);
			Engine.Step(3);
			SentWith(run, "intensifyHero", "exp_id", 44, "uh_id", 101);
			UserHero hero = Hero(101);
			Assert.Equal(6, hero.level);
			Assert.Equal(100, hero.exp);
			Assert.Equal(1, stack.num);
			Assert.Equal("Lv6", page.labels[1].text);
			// buttons[0] closes the page, and the line-up's level label follows the new level.
			Tap(page.buttons[0]);
			Engine.Step(2);
			Assert.False(page.gameObject.activeSelf);
			Assert.Equal("6", lineUp.labels[4].text);
		}
	}

	[Fact]
	public void UpgradingEquipmentWithExpItemsRaisesItsLevel()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Item 21 is an equipment exp item: one gives 150 exp; the level-2 sword needs 120 for level 3.
			Stack(406, 21, 1);
			HeroLineUpUI lineUp = OpenLineUp(run);
			// buttons[1] opens the worn sword 201 in EquipUI, whose buttons[1] leads to the same
			// upgrade page.
			Tap(lineUp.buttons[1]);
			Engine.Step(2);
			Tap(Page<EquipUI>(Tags.equipUI).buttons[1]);
			Engine.Step(2);
			IntensifyByItemUI page = Page<IntensifyByItemUI>(Tags.intensifyByItemUI);
			Assert.Equal(L("equip_name_1"), page.labels[0].text);
			Reply(run, "intensifyEquip", "{\"sync_error\":0}");
			// Confirming straight away still sends item 21 and lifts the sword to level 3, as 150
			// exp passes the 120 needed.
			Tap(page.buttons[3]);
			Engine.Step(3);
			SentWith(run, "intensifyEquip", "exp_id", 21, "ue_id", 201);
			Assert.Equal(3, Helper.GetUserEquipmentById(201).level);
			Assert.Equal("Lv3", page.labels[1].text);
		}
	}

	[Fact]
	public void SkillBrowserOpensOnASkillThatHeroesHold()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The strip names each skill once, whatever its levels: the table's two. Only one level (the table's last row in
			// its order) is held, by Liu Bei and Guan Yu; the browser opens on it.
			WxSkill held = GlobalData.WxSkilList.Values.Cast<WxSkill>().Last();
			Hero(101).wx_skill_id = held.id;
			Hero(102).wx_skill_id = held.id;
			HeroBagUI bag = OpenBag(run);
			Tap(bag.buttons[4]);
			Engine.Step(3);
			WxSkillHeroSelectionUI browser = bag.GetComponent<WxSkillHeroSelectionUI>();
			Assert.Equal(2, browser.skillNameParent.childCount);
			Assert.Equal(held.desc, browser.labels[0].text);
			// Holders of the shown skill fill the lower strip; ids are sorted before comparing.
			Assert.Equal(new[] { 101, 102 }, browser.skillHeroParent.GetComponentsInChildren<UIButton>().Select(b => (int)b.Data).OrderBy(i => i));
		}
	}

	[Fact]
	public void InheritingASkillPassesItToTheChosenHeroAfterTheCardAnimation()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Hero 104 is given skill 4 so that he can pass it on.
			Hero(104).wx_skill_id = 4;
			HeroLineUpUI lineUp = OpenLineUp(run);
			Tap(lineUp.buttons[7]);
			Engine.Step(2);
			On(Tags.inheritPage);
			InheriteUI inherit = Page<InheriteUI>(Tags.inheritPage);
			// The receiver's skill label is kept to be read again after the card animation.
			UILabel receiverSkill = inherit.buttons[1].transform.Find("Card/skill_label/Label_2").GetComponent<UILabel>();
			Assert.Equal(L("five_elements_skill_1"), receiverSkill.text);

			// The donor: Huang Zhong, found under his skill in the picker.
			Tap(inherit.buttons[2]);
			Engine.Step(3);
			HeroBagInheritUI picker = Page<HeroBagInheritUI>(Tags.heroBagInheritUI);
			// Skill tiles hold WxSkilList keys as strings in Data; the tile named
			// five_elements_skill_2 lists hero 104.
			Tap(picker.skillNameParent.GetComponentsInChildren<UIButton>().First(b => ((WxSkill)GlobalData.WxSkilList[(string)b.Data]).name_key == "five_elements_skill_2"));
			Tap(Tile(picker.skillHeroParent, 104));
			Tap(picker.buttons[2]);
			Engine.Step(2);
			On(Tags.inheritPage);
			Assert.Equal("500", inherit.labels[0].text);

			// Silver is checked first; then the server's refusal; then the transfer.
			int silver = GlobalData.userInfo.silver_count;
			// With silver at 0 the tap stops at message 12 and sends nothing; the real amount is
			// restored after.
			GlobalData.userInfo.silver_count = 0;
			int sent = run.Host.Server.Requests.Count;
			Tap(inherit.buttons[3]);
			Assert.Equal(L("Tip_box_message_12"), Toast());
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			GlobalData.userInfo.silver_count = silver;
			int cost = int.Parse(inherit.labels[0].text);
			Reply(run, "inherit", "{\"sync_error\":2}");
			// Each attempt with enough silver needs the tip box's sure button before the request
			// goes out.
			Tap(inherit.buttons[3]);
			Tap(GameRun.Small("TipBox/sure"));
			Engine.Step(3);
			// sync_error 2 comes back as message 9.
			Assert.Equal(L("Tip_box_message_9"), Toast());
			Engine.Step(30);
			// del_id removes the donor, and hero_2 replaces the receiver's record, now with skill
			// 4.
			Reply(run, "inherit", "{\"sync_error\":0,\"del_id\":104,\"hero_2\":"
				+ "{\"id\":101,\"hero_id\":1,\"type\":1,\"level\":5,\"wx_skill_id\":4,\"equitment_1\":201,\"battle_order_1\":1}}");
			Tap(inherit.buttons[3]);
			Tap(GameRun.Small("TipBox/sure"));
			Engine.Step(3);
			SentWith(run, "inherit", "id_1", 104, "id_2", 101);
			Assert.Equal(silver - 2 * cost, GlobalData.userInfo.silver_count);
			Assert.Null(Hero(104));
			Assert.Equal(4, Hero(101).wx_skill_id);
			// The label is read again only after 100 frames of the card animation.
			Engine.Step(100);
			Assert.Equal(L("five_elements_skill_2"), receiverSkill.text);
		}
	}

	/// <summary>
	/// Player record sent back with draws: level 5, 300 gold, 12000 silver and one free recruit
	/// taken.
	/// </summary>
	const string DrawnUserInfo = "\"userinfo\":{\"id\":1,\"user_name\":\"Tester\",\"level\":5,\"gold_count\":300,\"silver_count\":12000,\"free_recruit_is_get\":1}";
	/// <summary>
	/// Heroes the reel spins over: hero 1 of grade 1 and hero 5 of grade 5.
	/// </summary>
	const string Reel = "\"d_heros\":[{\"id\":1,\"name_key\":\"hero_name_1\",\"grade\":1},{\"id\":5,\"name_key\":\"hero_name_5\",\"grade\":5}]";

	[Fact]
	public void RecruitingDrawsHeroesOnTheReelAndShowsTheResultCard()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Reply(run, "hire", "{\"sync_error\":0,\"viplv\":0,\"f\":0}");
			Tap(Page<MainPageUI>(Tags.mainPage).buttons[5]);
			Engine.Step(3);
			On(Tags.hirePage);
			HirePage hire = Page<HirePage>(Tags.hirePage);
			// cards[3] shows one free draw left.
			Assert.Equal("1", Text(hire.cards[3], "free/label"));
			// The tavern's own tier (silver): the hired hero's card is shown at once.
			GameObject card = UIManager.Instance.highGradeCardEffect;
			// The reply's userinfo sets silver to 11000, and the hero card opens without the reel.
			Reply(run, "hire", "{\"sync_error\":0,\"result_hero\":{\"id\":109,\"hero_id\":2,\"level\":1},\"userinfo\":{\"id\":1,\"level\":5,\"silver_count\":11000}}");
			Tap(hire.cards[0]);
			Engine.Step(3);
			// cards[0] sends grade 1.
			Assert.Equal(1, Sent(run, "hire").GetInt("grade"));
			Assert.True(card.activeSelf);
			Assert.Equal("Guan Yu", Text(card.transform, "Info/name/Label_1"));
			Assert.Equal(11000, GlobalData.userInfo.silver_count);
			Tap(card.transform.Find("Background"));

			// The recruitment card draws at once, free: its page opens with the costs of the next draws, the reel spins and
			// stops on Zhuge Liang, whose card is shown.
			Reply(run, "dHire", "{\"sync_error\":0," + Reel + ",\"result_hero\":{\"id\":110,\"hero_id\":5,\"level\":1},"
				+ DrawnUserInfo + ",\"userhire\":[{\"id\":504,\"grade\":4,\"luck_value\":3}]}");
			Tap(hire.cards[3]);
			Engine.Step(2);
			On("dHirePage");
			DhirePage dHire = Page<DhirePage>("dHirePage");
			Assert.True(dHire.buttons[0].transform.Find("vip").gameObject.activeSelf);
			Assert.Equal("3600", dHire.labels[1].text);
			// RunUntil steps frames, at most 600, until the card shows; isfree marks the free
			// draw.
			Assert.True(run.Host.RunUntil(() => card.activeSelf, 600));
			Assert.True(Sent(run, "dHire").GetBool("isfree"));
			Assert.Equal("Zhuge Liang", Text(card.transform, "Info/name/Label_1"));
			// The reply's userhire entry sets the grade 4 luck value.
			Assert.Equal(3, Helper.GetUserHireByGrade(4).luck_value);

			// Continuing puts the card in the results strip; the next draw is paid in gold.
			Tap(card.transform.Find("Background"));
			Engine.Step(15);
			Assert.False(card.activeSelf);
			Assert.NotNull(dHire.displayAreaTrans.Find("110"));
			Assert.Equal("400", dHire.labels[0].text);

			// A many draw that raises the VIP level: each hero of the list is revealed in turn.
			Reply(run, "dHire", "{\"sync_error\":0," + Reel + ",\"herolist\":[{\"id\":111,\"hero_id\":1,\"level\":1},"
				+ "{\"id\":112,\"hero_id\":5,\"level\":1}]," + DrawnUserInfo.Replace("\"level\"", "\"vip_lv\":1,\"level\"") + "}");
			// The reply above uses Replace to put vip_lv 1 just before the only level key of the
			// player record, raising VIP from 0 to 1. buttons[3] draws again with iscontinue set,
			// and the list's heroes are revealed in order.
			Tap(dHire.buttons[3]);
			Assert.True(run.Host.RunUntil(() => card.activeSelf, 600));
			Assert.True(Sent(run, "dHire").GetBool("iscontinue"));
			Assert.Equal("Liu Bei", Text(card.transform, "Info/name/Label_1"));
			Tap(card.transform.Find("Background"));
			// Each card tap brings the next hero of the list.
			Assert.True(run.Host.RunUntil(() => card.activeSelf, 600));

			// With the last hero revealed, the VIP level-up popup shows the old and new levels and the new level's perks.
			Tap(card.transform.Find("Background"));
			Engine.Step(30);
			Transform vip = ((BaseUI)BaseUI.cachedtagUITable[Tags.viplevelupPage]).transform;
			Assert.True(vip.gameObject.activeSelf);
			Assert.Equal("VIP0", Text(vip, "vip_ago"));
			Assert.Equal("VIP1", Text(vip, "vip_later"));
			// vip_content_1 is split on '-' into one perk per row.
			Assert.Equal(L("vip_content_1").Split('-'), vip.Find("boxs/uigrid").Cast<Transform>().Select(row => Text(row, "1")));
			Tap(vip.Find("Button"));
			Assert.False(vip.gameObject.activeSelf);

			// Not enough gold: the tip, and the page gives way to the tavern.
			Reply(run, "dHire", "{\"sync_error\":4}");
			// sync_error 4 is a gold shortage: message 28 in the tip box, and the draw page gives
			// way to the tavern.
			Tap(dHire.buttons[3]);
			Engine.Step(3);
			Assert.Equal(L("Tip_box_message_28"), GameRun.Text("SmallUI/TipBox/message"));
			On(Tags.hirePage);
		}
	}

	static string[] Shown(Transform parent)
	{
		// Names of active item tiles in active rows, row by row in hierarchy order.
		return parent.Cast<Transform>().Where(row => row.gameObject.activeSelf)
			.SelectMany(row => row.Find("Items").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)).ToArray();
	}

	[Fact]
	public void HandbookFiltersHeroesByElementAndStarAndShowsRecommendedLineUps()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The handbook reply marks heroes 1 and 2 as met.
			Reply(run, "tujian", "{\"sync_error\":0,\"usertujian\":[{\"id\":801,\"hero_id\":1},{\"id\":802,\"hero_id\":2}]}");
			Tap(Page<MainPageUI>(Tags.mainPage).buttons[11]);
			Engine.Step(3);
			On(Tags.tuJianPage);
			TuJianPage tuJian = Page<TuJianPage>(Tags.tuJianPage);
			// Gold heroes by star: two of 3 stars (not yet met) and Liu Bei (met).
			Assert.Equal(new[] { "6", "63", "1" }, Shown(tuJian.heroItemParent));
			// Row 2's label counts met heroes over the row's total: none of its 2.
			Assert.Equal("0/2", Text(tuJian.heroItemParent, "2/label"));
			// not_empty is lit on the tile of the met hero 1.
			Assert.True(tuJian.heroItemParent.Find("4/Items/1/not_empty").gameObject.activeSelf);
			Tap(tuJian.woodToggle);
			Assert.Equal(new[] { "64", "2" }, Shown(tuJian.heroItemParent));
			// The "all" toggle: every hero of the table.
			Tap(tuJian.allToggle);
			Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "63", "64", "65" }, Shown(tuJian.heroItemParent).OrderBy(n => n));

			Tap(tuJian.goldToggle);
			// The filter button opens the star filter; picking three stars closes it and renames
			// the button.
			Tap(tuJian.buttons[(int)UIButtons.FilterButton]);
			Assert.True(tuJian.filterPage.activeSelf);
			Tap(tuJian.buttons[(int)UIButtons.ThreeStarButton]);
			Assert.False(tuJian.filterPage.activeSelf);
			Assert.Equal("三星", Text(tuJian.buttons[(int)UIButtons.FilterButton].transform, "Label"));
			Assert.Equal(new[] { "6", "63" }, Shown(tuJian.heroItemParent));

			// Recommended line-ups: each recommended hero as many times as the table says, in its type's column.
			Tap(tuJian.buttons[(int)UIButtons.RecommendLineUpPageButton]);
			Engine.Step(2);
			Assert.True(tuJian.recommendRegion.activeSelf);
			// Hero 2 appears twice in recommended line-up 1; names are sorted before comparing.
			Assert.Equal(new[] { "1", "2", "2" }, tuJian.recommendRegion.transform.Find("uigrid/1/heros").Cast<Transform>().Select(t => t.name).OrderBy(n => n));

			// Return leaves the handbook for the main page.
			Tap(tuJian.buttons[(int)UIButtons.ReturnButton]);
			Engine.Step(2);
			On(Tags.mainPage);
			Assert.False(tuJian.gameObject.activeSelf);
		}
	}
}
