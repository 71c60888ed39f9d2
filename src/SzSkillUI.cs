/*
 * Manages the five skill slots of a player's cottage: showing them, locking or unlocking a slot
 * with a lock item, and switching skills for silver and an item. Initialize stores the cottage,
 * and UpdateCottageSkills copies its cottage_skill and is_skill_lock fields into skill_ids and
 * is_skill_locks before drawing every slot. Clicking an open slot sends lockUnlockSzSkill; the
 * reply updates the bag and cottage data and calls Initialize again. The change button sends
 * switchBuildingSkill, and its reply shows the old and new skill in the result panel and writes
 * the new skill into cur_uc. Both arrays hold the state last drawn, which CheckIsLast and the
 * switch reply read.
 */
using System;
using UnityEngine;
using Sfs2X.Entities.Data;

/**
 * 铺子技能
 */

public class SzSkillUI : BaseUI
{
	/// <summary>
	/// Result panel for a skill switch; Initialize hides it and HandleSwitchBuildingSkill shows it.
	/// </summary>
	public GameObject szSkillChange;

	public GameObject Centre;
	
	public Transform[] cottageSkills;

	/**
	 * 铺子技能更改成果
	 */
	public Transform[] switchSzSkillResults;

	/**
	 * 当前铺子对象
	 */
	private UserCottage cur_uc;

	/**
	 * 铺子技能如果是0，代表该技能未开启，不是0代表开启,[ 0, 0, 0, 0, 0]
	 */
	private int[] skill_ids = new int[5];

	/**
	 * 锁定状态，0未锁定，1锁定,铺子技能锁定状态[ 0, 0, 0, 0, 0]
	 */
	private int[] is_skill_locks = new int[5];

	public SzSkillUI ()
	{
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		UIEventListener.Get (buttons [0]).onClick += OnReturnAction;
		UIEventListener.Get (buttons [1]).onClick += OnChangeSkillAction;
		UIEventListener.Get (buttons [2]).onClick += OnSureResultAction;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	/// <summary>
	/// Asks the server to reset the cottage's lock state, sending skill_index 0 with isreset true.
	/// Nothing is sent when there is no cottage or the player holds none of the building's lock
	/// item.
	/// </summary>
	private void ResetBuildingLockState ()
	{
		UserBag userbags = null;
		if (cur_uc != null)
		{
			userbags = Helper.GetUserBagByItemId (cur_uc.building.lock_sz_skill_item);
		}
		if (userbags != null)
		{
			ISFSObject data = SFSObject.NewInstance ();
			data.PutInt ("bag_id", userbags.id);
			data.PutInt ("cottage_id", cur_uc.id);
			data.PutInt ("skill_index", 0);
			data.PutBool ("isreset", true);
			NetworkManager.Instance.SendRequest (data, Comands.lockUnlockSzSkill, true, HandleLockUnLockSzSkill);
		}
	}

	/// <summary>
	/// UpdateSkill sets slot click handlers with =, so clearing them here removes them all.
	/// </summary>
	protected override void UnRegisterEvent ()
	{
		base.UnRegisterEvent ();
		foreach (Transform skill in cottageSkills) {
			UIEventListener.Get (skill.gameObject).onClick = null;
		}
	}

	public void Initialize (UserCottage uc, bool isResetState = false)
	{
		base.Initialize ();
		Centre.gameObject.SetActive (true);
		cur_uc = uc;

		szSkillChange.SetActive (false);

		// The reset request goes out before the redraw, so the slots show the current lock state
		// until HandleLockUnLockSzSkill redraws them.
		if (isResetState) {
			ResetBuildingLockState ();
		}
		UpdateCottageSkills (uc);
		UpdateChangeSkillRequireRes (uc);
	}

	private void UpdateCottageSkills (UserCottage uc)
	{
		skill_ids [0] = uc.cottage_skill_1;
		skill_ids [1] = uc.cottage_skill_2;
		skill_ids [2] = uc.cottage_skill_3;
		skill_ids [3] = uc.cottage_skill_4;
		skill_ids [4] = uc.cottage_skill_5;

		is_skill_locks [0] = uc.is_skill_1_lock;
		is_skill_locks [1] = uc.is_skill_2_lock;
		is_skill_locks [2] = uc.is_skill_3_lock;
		is_skill_locks [3] = uc.is_skill_4_lock;
		is_skill_locks [4] = uc.is_skill_5_lock;

		// Only as many slots as cottageSkills holds are drawn, and array index i gets slot number
		// i + 1.
		for (int i = 0; i < cottageSkills.Length; i++) {
			Transform skillTrans = cottageSkills [i];
			int skill_id = skill_ids [i];
			int is_skill_lock = is_skill_locks [i];
			UpdateSkill (skillTrans, skill_id, is_skill_lock, i + 1);
		}
	}

	private void UpdateSkill (Transform skillTrans, int skill_id, int is_skill_lock, int index)
	{
		GameObject lockO = skillTrans.Find ("lock_small").gameObject;
		UISprite skill_icon = skillTrans.Find ("skill_icon").GetComponent<UISprite> ();
		GameObject back = skillTrans.Find ("lock_big").gameObject;
		UILabel skill_name_label = skillTrans.Find ("skill_name/Label").GetComponent<UILabel> ();
		// 技能说明
		UILabel cottage_skill_label = skillTrans.Find ("Label_1").GetComponent<UILabel> ();
		UILabel status_label = skillTrans.Find ("Label_2").GetComponent<UILabel> ();

		// A skill_id above 0 shows the skill's icon, name, localized description and small lock
		// mark, and makes the slot clickable. Otherwise it shows the big lock and the localized
		// text formatted with index, and removes the click handler.
		if (skill_id > 0) {
			status_label.gameObject.SetActive (false);
			skill_icon.gameObject.SetActive (true);
			skill_name_label.transform.parent.gameObject.SetActive (true);
			cottage_skill_label.gameObject.SetActive (true);
			back.SetActive (false);
			
			
			CottageSkill buffs = (CottageSkill)GlobalData.CottageSkillList [skill_id.ToString ()];
			skill_icon.spriteName = buffs.icon;
			skill_name_label.text = buffs.name;
			cottage_skill_label.text = Helper.GetLocalizationValue (buffs.desc);
			
			if (is_skill_lock == 1) {
				lockO.gameObject.SetActive (true);
			} else {
				lockO.gameObject.SetActive (false);
			}
			
			UIEventListener.Get (skillTrans.gameObject).onClick = OnClickSkillAction;
		} else {
			lockO.gameObject.SetActive (false);
			skill_icon.gameObject.SetActive (false);
			skill_name_label.transform.parent.gameObject.SetActive (false);
			cottage_skill_label.gameObject.SetActive (false);
			back.SetActive (true);
			status_label.gameObject.SetActive (true);
			status_label.text = string.Format (Helper.GetLocalizationValue ("shanzhai_skill_label_1"), index);
			UIEventListener.Get (skillTrans.gameObject).onClick = null;
			
		}		
	}

	private void UpdateChangeSkillRequireRes (UserCottage uc)
	{
		Building building = uc.building;


		// labels[1] gets the player's count of item 25 and labels[0] the count of item 24, with 0
		// when the item is not in the bag.
		UserBag userbag = Helper.GetUserBagByItemId(25);
		int num = userbag == null ? 0 : userbag.num;
		labels [1].text = num.ToString();

		UserBag userbag2 = Helper.GetUserBagByItemId(24);
		int num2 = userbag2 == null ? 0 : userbag2.num;
		labels [0].text = num2.ToString();
	}

	/**
	 * 检查最后一次是不是已解锁的状态，例如1，2技能未解锁前，2技能解锁，执行完毕解锁后调用此方法返回给我true，因为此时2技能是已解锁的，和计划一致
	 */
	private bool CheckIsLast ()
	{
		// True when locked slots plus one equals open slots, meaning one open slot is still
		// unlocked. With skills [5, 7, 0, 0, 0] and locks [1, 0, 0, 0, 0], 1 + 1 == 2 gives true.
		bool result = true;
		int openCellNum = 0;
		foreach (int skill_id in skill_ids) {
			if (skill_id > 0) {
				openCellNum++;
			}
		}
		int lockCellNum = 0;
		foreach (int lockState in is_skill_locks) {
			if (lockState == 1) {
				lockCellNum++;
			}
		}

		if (lockCellNum + 1 == openCellNum) {
			result = true;
		} else {
			result = false;
		}
		
		return result;
	}

	public void OnReturnAction (GameObject sender)
	{
		CloseCurrentPage (true, Config.IsDestroy);
		BaseUI.OpenPreviousPage ();
		
		MainPageUI mInstance =  BaseUI.cachedtagUITable [Tags.mainPage] as MainPageUI;
		mInstance.Initialize(false);
	}

	private void OnClickSkillAction (GameObject sender)
	{
		// The slot number is the last character of the clicked object's name, so a name ending in
		// "3" gives slot 3; int.Parse throws if that character is not a digit.
		int skill_index = int.Parse (((UnityEngine.Object)sender).name.Substring (((UnityEngine.Object)sender).name.Length - 1));

		UserBag userbags = null;
		if (cur_uc != null) {

            userbags = Helper.GetUserBagByItemId(cur_uc.building.lock_sz_skill_item);

            bool ignore = false;
            int skill_lock = 0;

            if (skill_index == 1)
            {
                skill_lock = cur_uc.is_skill_1_lock;
            }
            else if (skill_index == 2)
            {
                skill_lock = cur_uc.is_skill_2_lock;
            }
            else if (skill_index == 3)
            {
                skill_lock = cur_uc.is_skill_3_lock;
            }
            else if (skill_index == 4)
            {
                skill_lock = cur_uc.is_skill_4_lock;
            }
            else if (skill_index == 5)
            {
                skill_lock = cur_uc.is_skill_5_lock;
            }

            // A locked slot always gets the request. An unlocked slot gets it only when
            // CheckIsLast is false, so the last unlocked open slot cannot be locked and a toast
            // appears instead.
            if (skill_lock == 1)
            {
                // 当前是锁住的技能
                ignore = true;
            }
            else
            {
                // 检查是不是最后一个，最后一个技能保留，忽略掉
				
				ignore = !CheckIsLast();
            }

            if (ignore)
            {
                // With no lock item in the bag, nothing is sent and no message is shown.
                if (userbags != null)
                {
                    ISFSObject data = SFSObject.NewInstance();
                    data.PutInt("bag_id", userbags.id);
                    data.PutInt("cottage_id", cur_uc.id);
                    data.PutInt("skill_index", skill_index);
                    data.PutBool("isreset", false);
                    NetworkManager.Instance.SendRequest(data, Comands.lockUnlockSzSkill, true, HandleLockUnLockSzSkill);
                }
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_22"));
            }			
		}		
	}

	private void OnChangeSkillAction (GameObject sender)
	{
		Building building = cur_uc.building;
		Debug.Log (building.switch_skill_cost_1_num + " " + GlobalData.userInfo.silver_count);
		// Checks the silver cost against silver_count, then the bag entry found by the localized
		// name of switch_skill_cost_2 against its required count, and shows a different toast for
		// each shortfall.
		if (building.switch_skill_cost_1_num <= GlobalData.userInfo.silver_count) {
			UserBag userbag = Helper.GetUserBagByName (Helper.GetLocalizationValue (building.switch_skill_cost_2));
			if (userbag != null && userbag.num >= building.switch_skill_cost_2_num) {
                // Silver is taken and all five locks are cleared locally before the request goes
                // out, so the page reflects them before the server replies.
                Helper.SetResourceCount("Silver", -building.switch_skill_cost_1_num);
				cur_uc.is_skill_1_lock = 0;
				cur_uc.is_skill_2_lock = 0;
				cur_uc.is_skill_3_lock = 0;
				cur_uc.is_skill_4_lock = 0;
				cur_uc.is_skill_5_lock = 0;
				// This calls the parameterless Initialize inherited from BaseUI, not
				// Initialize(UserCottage, bool).
				Initialize ();
				
				//更改铺子技能请求
				ISFSObject data = SFSObject.NewInstance ();
				data.PutInt ("id", cur_uc.id);
				NetworkManager.Instance.SendRequest (data, Comands.switchBuildingSkill, true, HandleSwitchBuildingSkill);
			} else {
				UIToast.Create (Helper.GetLocalizationValue ("Tip_box_message_55"));
			}
		} else {
			UIToast.Create (Helper.GetLocalizationValue ("Tip_box_message_27"));
		}
	}

	public void OnSureResultAction (GameObject sender)
	{
		// Redraws the slots from cur_uc, which HandleSwitchBuildingSkill has already updated, and
		// hides the result panel.
		Initialize (cur_uc, false);
	}

	/**
	 * 铺子技能锁定解锁请求返回
	 */

	private void HandleLockUnLockSzSkill (ISFSObject dt)
	{
		int sync_error = dt.GetInt ("sync_error");

		// sync_error 2 and 3 show tip boxes and leave all data unchanged; any other value is
		// handled as success.
		if (sync_error == 2) {
			SmallUI.Instance.PopUpTipBox ("Tip_box_title_2", "Tip_box_message_20", null, null, null, 1, null);
		} else if (sync_error == 3) {
			SmallUI.Instance.PopUpTipBox ("Tip_box_title_2", "Tip_box_message_21", null, null, null, 1, null);
		} else {
			// 减少材料，更新状态
			
			if (dt.ContainsKey ("bag")) {
				ISFSObject db = dt.GetSFSObject ("bag");
				int bag_id = db.GetInt ("id");
				int num = db.GetInt ("num");
				int temp_num = db.GetInt ("temp_num");
				// The bag and cottage are looked up by the ids in the reply and left alone if they
				// are not found locally.
				UserBag bag = Helper.GetUserBagById (bag_id);
				if (bag != null) {
					bag.num = num;
					bag.temp_num = temp_num;
				}
			}

			if (dt.ContainsKey ("cottage")) {
				ISFSObject db = dt.GetSFSObject ("cottage");
				int cottage_id = db.GetInt ("id");
				int is_skill_1_lock = db.GetInt ("is_skill_1_lock");
				int is_skill_2_lock = db.GetInt ("is_skill_2_lock");
				int is_skill_3_lock = db.GetInt ("is_skill_3_lock");
				int is_skill_4_lock = db.GetInt ("is_skill_4_lock");
				int is_skill_5_lock = db.GetInt ("is_skill_5_lock");
				UserCottage cottage = Helper.GetUserCottageById (cottage_id);
				if (cottage != null) {
					cottage.is_skill_1_lock = is_skill_1_lock;
					cottage.is_skill_2_lock = is_skill_2_lock;
					cottage.is_skill_3_lock = is_skill_3_lock;
					cottage.is_skill_4_lock = is_skill_4_lock;
					cottage.is_skill_5_lock = is_skill_5_lock;

				}
			}

			// Redraws all slots and refreshes the lock arrays that CheckIsLast reads.
			Initialize (cur_uc, false);
		}
	}

	/**
	 * 更换铺子技能请求返回
	 */
	private void HandleSwitchBuildingSkill (ISFSObject dt)
	{
		int sync_error = dt.GetInt ("sync_error");
		if (sync_error == 2) {
			SmallUI.Instance.PopUpTipBox ("Tip_box_title_2", "Tip_box_message_22", null, null, null, 1, null);
		} else if (sync_error == 3) {
			SmallUI.Instance.PopUpTipBox ("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1, null);
		} else {
			// The index is 1-based, e.g. 2 means cottage_skill_2 and skill_ids[1].
			int replace_skill_index = dt.GetInt ("index");
			int skill_id = dt.GetInt ("skill_id");
			//用户背包物品 list<UserBag>
			Helper.UpdateList<UserBag> (dt, "userbag", GlobalData.userBagList);

			szSkillChange.SetActive (true);
			// skill_ids still holds the values from the last redraw, so this result slot shows the
			// replaced skill; index 0 affects only the empty-slot text.
			UpdateSkill (switchSzSkillResults [2], skill_ids [replace_skill_index - 1], 0, 0);
			if (replace_skill_index == 1) {
				cur_uc.cottage_skill_1 = skill_id;
			} else if (replace_skill_index == 2) {
				cur_uc.cottage_skill_2 = skill_id;
			} else if (replace_skill_index == 3) {
				cur_uc.cottage_skill_3 = skill_id;
			} else if (replace_skill_index == 4) {
				cur_uc.cottage_skill_4 = skill_id;
			} else if (replace_skill_index == 5) {
				cur_uc.cottage_skill_5 = skill_id;
			}
			// The new skill goes into result slots 0 and 1, and lock state 0 hides their lock
			// marks.
			UpdateSkill (switchSzSkillResults [0], skill_id, 0, 0);
			UpdateSkill (switchSzSkillResults [1], skill_id, 0, 0);

			// The plunder guide is notified after every successful switch.
			NewGuideMain.Instance.gameObject.GetComponent<PlunderGuide>().CallDel();
		}
	}
}
