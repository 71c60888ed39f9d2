// Kinds of picture-book entry: hero 0, weapon 1, armor 2 (equipment type + 1).
public enum Element
{
	Hero,
	Weapon,
	Armor,
}
