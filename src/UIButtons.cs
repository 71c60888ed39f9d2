// Indexes into TuJianPage.buttons, in the order the page registers them.
public enum UIButtons
{
	HeroButton,
	WeaponButton,
	ArmorButton,
	ReturnButton,
	FilterButton,
	AllStarButton,
	OneStarButton,
	TwoStarButton,
	ThreeStarButton,
	FourStarButton,
	FiveStarButton,
	CloseFilterButton,
	RecommendLineUpPageButton,
}
