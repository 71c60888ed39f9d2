/*
 * Shows the icon, name and description of one cottage skill taken from
 * GlobalData.CottageSkillList; the first button closes the page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

/**
 * 山寨铺子技能详情
 */
public class SzSkillDetailUI : BaseUI
{
	public SzSkillDetailUI ()
	{}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		UIEventListener.Get (buttons [0]).onClick += OnReturnAction;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	public void Initialize (int skill_id)
	{
		// The skill id is turned into a string key for the table.
		CottageSkill buffs = (CottageSkill)GlobalData.CottageSkillList [skill_id.ToString ()];
		sprites [0].spriteName = buffs.icon;
		labels [0].text = buffs.name;
		labels [1].text = buffs.desc;
	}

	private void OnReturnAction (GameObject sender)
	{
		CloseCurrentPage (true, Config.IsDestroy);
	}
}
