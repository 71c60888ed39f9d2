// Modes of Helper.GetUserHeroProperties.
public class Skill_System_SetStatus
{
	// Battle power: the hero in its line-up, with the set-skill factors (mode 2).
	public const int Battle_Power = 2;
}
