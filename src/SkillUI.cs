using UnityEngine;

/// <summary>
/// Skill detail over the hero line-up page: icon, name, level and description of the hero's wx
/// skill. labels: 0 name, 1 level, 2 description, 3 hero name; sprites: 0 icon; buttons: 0 close.
/// </summary>
public class SkillUI : BaseUI
{
	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
	}

	public void Initialize(UserHero uh, int skill_id)
	{
		WxSkill skill = (WxSkill)GlobalData.WxSkilList[skill_id.ToString()];
		if (skill == null)
		{
			return;
		}
		sprites[0].spriteName = skill.icon;
		labels[0].text = skill.name;
		labels[1].text = "Lv" + skill.level;
		labels[2].text = skill.desc;
		labels[3].text = uh != null ? uh.hero.name : string.Empty;
	}

	private void OnReturnAction(GameObject sender)
	{
		// The line-up page stays open underneath, so only this page closes.
		CloseCurrentPage(true, Config.IsDestroy);
	}
}
