/*
 * Adds an intensify button (buttons[1]) to the equipment detail page. Clicking it closes this page
 * and opens the item-based intensify page for the current equipment.
 */
using UnityEngine;

public class EquipUITwo : BaseEquipUI
{

    public EquipUITwo()
    {

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[1]).onClick += OnIntensifyAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnIntensifyAction(GameObject sender)
    {

        CloseCurrentPage(true, Config.IsDestroy);

        IntensifyByItemUI equipIntensifUI = (IntensifyByItemUI)OpenPage(Tags.intensifyByItemUI, false);
        equipIntensifUI.gameObject.SetActive(true);

        // Passes the equipment type plus one, so type 0 becomes 1 and type 1 becomes 2.
        equipIntensifUI.Initialize(cur_ue.equipment.type +1,
            null,
            cur_ue);
    }
}
