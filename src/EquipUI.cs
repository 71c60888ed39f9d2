/*
 * Adds an unequip button to the equipment page that EquipUITwo already gives an intensify button.
 * Unequipping sends the hero id, the lineup and the slot type to the server. The reply updates the
 * cached hero and equipment objects in place. The page then closes and the hero lineup page is
 * reinitialized with the same hero selected.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class EquipUI : EquipUITwo
{
    public EquipUI()
    {

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[2]).onClick += OnUnwieldAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnUnwieldAction(GameObject sender)
    {
        if (cur_uh != null)
        {
            // A cur_line_up of 0 is handled as lineup 1. Lineup 1 uses hero equipment slots 1 and
            // 2, and lineup 2 uses slots 3 and 4.
            int curlu = GlobalData.userInfo.cur_line_up;
            if (curlu == 0)
            {
                curlu = 1;
            }

            int id_1 = 0, id_2 = 0; ;
            if (curlu == 1)
            {
                id_1 = cur_uh.equitment_1;
                id_2 = cur_uh.equitment_2;
            }
            else if (curlu == 2)
            {
                id_1 = cur_uh.equitment_3;
                id_2 = cur_uh.equitment_4;
            }

            UserEquipment a = null;
            // equip_type 0 takes the first slot of the pair and 1 the second.
            if (equip_type == 0)
            {

                a = Helper.GetUserEquipmentById(id_1);
            }
            else if (equip_type == 1)
            {

                a = Helper.GetUserEquipmentById(id_2);
            }

            ISFSObject obj = new SFSObject();
            obj.PutInt("uh_id", cur_uh.id);
            obj.PutInt("curlu", GlobalData.userInfo.cur_line_up);
            obj.PutInt("equip_type", equip_type);
            // id_1 is sent as 0, and id_2 carries the id of the equipment being removed.
            obj.PutInt("id_1", 0);
            obj.PutInt("id_2",a.id);

            NetworkManager.Instance.SendRequest(obj, Comands.updateEquip, true, HandleUnWieldEquip);
        }
    }

    private void HandleUnWieldEquip(Sfs2X.Entities.Data.ISFSObject dt)
    {
        if (dt.ContainsKey("hero"))
        {
            Sfs2X.Entities.Data.ISFSObject info = dt.GetSFSObject("hero");
            UserHero hero = new UserHero(info);
            if (cur_uh != null && hero != null)
            {
                // Copies onto the existing cur_uh object so other holders of that reference see
                // the change.
                cur_uh.CopyFrom(hero);
            }
        }

        if (dt.ContainsKey("equips"))
        {//更新装备

            var equips=dt.GetSFSArray("equips");

            for(int i=0;i<equips.Size ();i++)
            {
                var s=equips.GetSFSObject (i);
                UserEquipment u_equip=new UserEquipment (s);
                if(u_equip!=null)
                {
                    // Only equipment already in the local list is updated; returned entries with
                    // no local match are ignored.
                    UserEquipment equip=Helper.GetUserEquipmentById(u_equip.id);
                    if(equip!=null)
                    {
                        equip.CopyFrom(u_equip);
                    }
                }
            }
        }


        CloseCurrentPage(true, Config.IsDestroy);
        // The lineup page is taken from the tag table, so it must already be registered there.
        HeroLineUpUI lineup = (HeroLineUpUI)BaseUI.tagToUITable[Tags.heroLineUpUI];
        lineup.selectedHero = cur_uh;
        lineup.Initialize();
    }
}
