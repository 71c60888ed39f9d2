// Equipment.type: 0 weapon, 1 armor.
public enum EquipType
{
	Weapon = 0,
	Armor = 1,
}
