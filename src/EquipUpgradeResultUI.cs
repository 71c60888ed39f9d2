/// <summary>
/// Page for equipment upgrade results; adds nothing beyond BaseUI.
/// </summary>
public class EquipUpgradeResultUI : BaseUI {

	public EquipUpgradeResultUI()
    {

    }
}
