using System;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The tutorials (NewGuideMain.ControlEvents and the guides), run by a new player from the first to the
// last by tapping only what each step shows: its highlighted copy, its dialog's button, or the backdrop a suspended step
// leaves; the server answers each step's request.
public class GuideTests
{
	static ISFSObject J(string json)
	{
		return GameServer.Server.FromJson(json.Replace('\'', '"'));
	}

	// A reply with the server's user record, as the load gave it and with the player's progress as it stands.
	static void Reply(GameRun run, string cmd, string json, bool withUser = false)
	{
		ISFSObject reply = J(json);
		if (withUser)
		{
			ISFSObject user = run.Host.Server.Replies["load"].GetSFSObject("userinfo");
			user.PutInt("complete_tutorial", GlobalData.userInfo.complete_tutorial);
			user.PutInt("complete_step", GlobalData.userInfo.complete_step);
			reply.PutSFSObject("userinfo", user);
		}
		run.Host.Server.Replies[cmd] = reply;
	}

	// What the step shows to tap: its highlighted copy, else its dialog's button, else the backdrop of a suspended step.
	static GameObject Shown(NewGuideMain guide)
	{
		if (guide.mBtnNext != null)
		{
			return guide.mBtnNext.gameObject;
		}
		foreach (GameObject dialog in guide.mObjList)
		{
			GameObject button = dialog.transform.Find("Button").gameObject;
			if (dialog.activeInHierarchy && button.activeSelf)
			{
				return button;
			}
		}
		return guide.mTran_back.activeInHierarchy ? guide.mTran_back : null;
	}

	// Taps what each step shows until the tutorial reaches the step (or ends); a fight that a tap starts is won and its
	// result left as the player does (a stage's victory flips a card first).
	static void TapTo(GameRun run, int step)
	{
		NewGuideMain guide = NewGuideMain.Instance;
		int tutorial = guide.Complete_tutorial;
		VictoryNew victory = ControlFight.mControlFight.mVictoryNew;
		while (guide.Complete_tutorial == tutorial && guide.Complete_Step < step)
		{
			int from = guide.Complete_Step;
			Assert.True(run.Host.RunUntil(() => Shown(guide) != null || victory.gameObject.activeSelf, 900), "tutorial " + tutorial + " shows nothing at step " + from);
			if (victory.gameObject.activeSelf)
			{
				UICamera.Click(victory.m_Btn[1].gameObject);
				Victory_Fanpai flip = victory.mVictory_Fanpai;
				if (flip.gameObject.activeSelf)
				{
					Assert.True(run.Host.RunUntil(() => flip.mIndex == 1 && flip.mbtn[0].gameObject.activeSelf, 300));
					UICamera.Click(flip.mbtn[0].gameObject);
					UICamera.Click(victory.m_Btn[1].gameObject);
				}
				run.Host.RunUntil(() => false, 5);
				continue;
			}
			GameObject tapped = Shown(guide);
			UICamera.Click(tapped);
			Assert.True(run.Host.RunUntil(() => guide.Complete_tutorial != tutorial || guide.Complete_Step != from || victory.gameObject.activeSelf
				|| (Shown(guide) != null && Shown(guide) != tapped), 900), "tutorial " + tutorial + " stays at step " + from);
			run.Host.RunUntil(() => false, 5);
		}
	}

	const string Rivals = "{'sync_error':0,'time':0,'item_list':[{'id':9,'user_name':'Rival','level':7,'attack_top':12,'is_dummy':0}],"
		+ "'hero_list':[{'id':901,'user_id':9,'hero_id':2,'level':3}]}";
	const string Win = "{'sync_error':0,'Result':1,'Attack_List':[{'id':101,'hero_id':1,'level':5}],'Defend_List':[{'id':1,'hero_id':3,'level':1}],"
		+ "'a_potency':[500],'d_potency':[300],'BattleList':[{'type':0,'attack_potency':500,'defend_potency':300,'attack_hit_dps':-50,'defend_hit_dps':-300,'silver_count':40}],"
		+ "'userinfo':{'wheat_count':58,'shiqi_count':25,'gold_count':300,'silver_count':12040},'Rewards_List':[],"
		+ "'PveReward_List':[{'bonus':1,'type':1},{'bonus':2,'type':1},{'bonus':1,'type':0},{'bonus':2,'type':0}]}";

	[Fact]
	public void NewPlayerRunsEveryTutorialToTheEnd()
	{
		using (GameRun run = new GameRun())
		{
			// The new player: the first hero alone in the line-up, with no gear or skill yet, the first two stages open,
			// no building yet but two of the first one's fragments, hero exp items; the idle hero's skill is the one the
			// inheritance picker opens on (the first of its strip, which follows the skill table's order).
			Assert.True(run.Host.RunUntil(() => ResUpdate.IsInit, 3000));
			ISFSObject load = run.Host.Server.Replies["load"];
			load.GetSFSObject("userinfo").PutInt("complete_tutorial", 0);
			ISFSArray heroes = load.GetSFSArray("userhero");
			heroes.GetSFSObject(0).PutInt("wx_skill_id", 0);
			heroes.GetSFSObject(0).PutInt("equitment_1", 0);
			for (int i = 1; i < 3; i++)
			{
				heroes.GetSFSObject(i).PutInt("type", 0);
				heroes.GetSFSObject(i).PutInt("battle_order_1", 0);
			}
			heroes.GetSFSObject(1).PutInt("wx_skill_id", ((WxSkill)GlobalData.WxSkilList.Values.Cast<object>().First()).id);
			load.GetSFSArray("userequipment").GetSFSObject(0).PutInt("hero_id", 0);
			load.GetSFSArray("userpve").GetSFSObject(1).PutInt("state", 1);
			load.GetSFSArray("usercottage").RemoveElementAt(0);
			foreach (string bag in new[] { "{'id':412,'item_id':2,'num':1}", "{'id':414,'item_id':4,'num':1}", "{'id':444,'item_id':44,'num':10}" })
			{
				load.GetSFSArray("userbag").AddSFSObject(J(bag));
			}
			run.LogIn();
			NewGuideMain guide = NewGuideMain.Instance;

			// 0: the first stage's fight, then the wheel stage's spin; the main page and the tavern tutorial follow.
			Assert.Equal(NewGuideMain.Type.PveGuide, guide.mType);
			Assert.Equal(Helper.GetLocalizationValue("new_guide_0_0"), guide.mObjList[0].transform.Find("content").GetComponent<UILabel>().text);
			Reply(run, Comands.Battle, Win);
			Reply(run, Comands.Turnplate, "{'sync_error':0,'result':1,'resultValue':0,'newUserLv':0}");
			TapTo(run, 7);
			Assert.Equal(Tags.TurnPlateUI, BaseUI.GetLastPageTag());
			TapTo(run, int.MaxValue);
			Assert.Equal(NewGuideMain.Type.HireGuide, guide.mType);

			// 1: the tavern: three hires on its cards, then the recruitment's free draw, which opens its page and spins it.
			Reply(run, "hire", "{'sync_error':0,'viplv':0,'f':1}");
			TapTo(run, 5);
			Assert.Equal(Tags.hirePage, BaseUI.GetLastPageTag());
			for (int grade = 1; grade <= 3; grade++)
			{
				Reply(run, "hire", "{'sync_error':0,'result_hero':{'id':" + (120 + grade) + ",'hero_id':" + grade + ",'level':1}}", true);
				TapTo(run, 5 + grade);
				Assert.Equal(grade, run.Host.Server.Requests.Last(r => r.Command == "hire").Params.GetInt("grade"));
			}
			Reply(run, "dHire", "{'sync_error':0,'d_heros':[{'id':5,'name_key':'hero_name_5','grade':5}],'result_hero':{'id':130,'hero_id':5,'level':1}}", true);
			run.Host.Server.Replies["dHire"].GetSFSObject("userinfo").PutInt("free_recruit_is_get", 1);
			TapTo(run, 9);
			Assert.Equal("dHirePage", BaseUI.GetLastPageTag());
			Assert.True(run.Host.RunUntil(() => UIManager.Instance.highGradeCardEffect.activeSelf, 600));
			Assert.NotNull(Helper.GetUserHeroById(130, GlobalData.UserHeroList));
			TapTo(run, int.MaxValue);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());

			// 2: the second line-up place takes the picker's first hero (the five-star one just drawn).
			TapTo(run, 4);
			int picked = (int)guide.mMain.transform.Find(guide.GuideDataList[3].path).GetComponent<UIButton>().Data;
			Assert.Equal(130, picked);
			Reply(run, "updateHeroSpace", "{'sync_error':0,'heros':[{'id':130,'user_id':1,'hero_id':5,'type':1,'level':1,'battle_order_1':2}]}");
			TapTo(run, int.MaxValue);
			Assert.Equal(2, Helper.GetUserHeroById(130, GlobalData.UserHeroList).battle_order_1);

			// 3: the first hero's first equipment place takes the picker's first piece.
			Reply(run, "updateEquip", "{'sync_error':0,'hero':{'id':101,'user_id':1,'hero_id':1,'type':1,'level':5,'equitment_1':201,'battle_order_1':1},"
				+ "'equips':[{'id':201,'user_id':1,'equipment_id':1,'level':2,'hero_id':101}]}");
			TapTo(run, int.MaxValue);
			Assert.Equal(201, run.Host.Server.Requests.Last(r => r.Command == Comands.updateEquip).Params.GetInt("id_1"));
			Assert.Equal(201, Helper.GetUserHeroById(101, GlobalData.UserHeroList).equitment_1);

			// 4: the first hero levels with an exp item.
			Reply(run, Comands.intensifyHero, "{'sync_error':0}");
			TapTo(run, int.MaxValue);
			Assert.Equal(9, Helper.GetUserBagByItemId(44).num);

			// 5: a fragment robbed in a fight, then the first building activated with its four fragments.
			Reply(run, Comands.loadRobFrag, Rivals);
			Reply(run, Comands.Battle, Win);
			TapTo(run, 6);
			Assert.Equal((int)ControlFight.BattleType.LdPvp, run.Host.Server.Requests.Last(r => r.Command == Comands.Battle).Params.GetInt("attack_type"));
			Reply(run, Comands.upgradeBuilding, "{'sync_error':0,'sz':{'id':301,'user_id':1,'type':1,'level':1,'res_1_start_time':0}}");
			Reply(run, Comands.produceRes, "{'sync_error':0,'szid':301,'starttime':" + Helper.GetCurrentTime() + ",'resnum':50}");
			TapTo(run, int.MaxValue);
			Assert.Equal(1, Helper.GetUserCottageById(301).level);

			// 6: a plunder fight for another fragment, then the building's resource collected and a skill rerolled.
			Reply(run, Comands.collectBuildingRes, "{'sync_error':0,'cc':1,'resnum':50,'szid':301,'totalnum':50}");
			Reply(run, Comands.lockUnlockSzSkill, "{'sync_error':0}");
			Reply(run, Comands.switchBuildingSkill, "{'sync_error':0,'index':1,'skill_id':3,'userbag':[{'id':402,'item_id':3,'num':1}]}");
			TapTo(run, int.MaxValue);
			Assert.Equal(2, run.Host.Server.Requests.Count(r => r.Command == Comands.Battle && r.Params.GetInt("attack_type") == (int)ControlFight.BattleType.LdPvp));
			Assert.Equal(3, Helper.GetUserCottageById(301).cottage_skill_1);

			// 7: the idle hero's skill passes to the first hero; after the card's animation the last dialogs end the tutorials.
			// The tutorial shows the transfer as free, and it is free even with no silver.
			run.Host.Server.Replies["hasnewmsg"].PutInt("silvercount", 0);
			GlobalData.userInfo.silver_count = 0;
			Reply(run, Comands.inherit, "{'sync_error':0,'del_id':102,'hero_2':{'id':101,'hero_id':1,'type':1,'level':5,'wx_skill_id':"
				+ Helper.GetUserHeroById(102, GlobalData.UserHeroList).wx_skill_id + ",'equitment_1':201,'battle_order_1':1}}");
			TapTo(run, int.MaxValue);
			Assert.Equal(8, GlobalData.userInfo.complete_tutorial);
			Assert.True(guide.IsGuideEnd);
			Assert.Null(Helper.GetUserHeroById(102, GlobalData.UserHeroList));
			Assert.Equal(0, GlobalData.userInfo.silver_count);
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == "crashlog");
		}
	}
}
