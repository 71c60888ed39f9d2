/*
 * Represents one of the faction's totems and links it to its Totem level data. The static
 * GetFactiorTotemFunctionParm checks the first totem of the requested type in
 * GlobalData.userFactionTotemList. If that totem has a level and its start time is within
 * faction_totem_f_time, the factor and start time come from GlobalData.myUserFaction. If its time
 * has run out, a totemList request is sent, and HandleGetTotemList later rebuilds the shared list
 * and faction. In that case the returned struct stays zeroed, as it does for level 0 or an unknown
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class UserFactionTotem : BaseEntity {

    public int id;
    public int faction_id;
    public int totem_id;
    public string totem_name_key;
    public int totem_level;
    public int totem_exp;
    public int totem_type;
    public int f_start_time;

    public Totem totem;

    public UserFactionTotem() {

    }

    public UserFactionTotem(ISFSObject dt) : base(dt) {
        InitData();
    }

    public override void InitData() {
        base.InitData();

        // The key is type then level, e.g. type 2 at level 3 reads "2_3".
        this.totem = (Totem)GlobalData.totemList[this.totem_type + "_" + this.totem_level];
    }

    public struct TotemFuncitonParm{
        public float factor;
        public int startTime;
    }

    public static TotemFuncitonParm GetFactiorTotemFunctionParm(int type) {
        TotemFuncitonParm tfp=new TotemFuncitonParm();

        List<UserFactionTotem> userFactionTotemList=GlobalData.userFactionTotemList;

        for (int i = 0; i < userFactionTotemList.Count; i++) {
            UserFactionTotem uft = userFactionTotemList[i];
            if (uft.totem_type == type) {
                if(uft.totem_level>0){
                    int cur_time = Helper.GetCurrentTime();
                    int start_time = uft.f_start_time;

                    // The totem is active while elapsed time is under the limit, e.g. start 1000,
                    // now 1500 and a limit of 600 give 500 < 600, so it is active.
                    if ((cur_time - start_time) < GlobalData.factionConfig.faction_totem_f_time) {
                        if (uft.totem_type == 1) {
                            tfp.factor = GlobalData.myUserFaction.totem_1_factor;
                            tfp.startTime = GlobalData.myUserFaction.totem_1_start_time;
                        } else if (uft.totem_type == 2) {
                            tfp.factor = GlobalData.myUserFaction.totem_2_factor;
                            tfp.startTime = GlobalData.myUserFaction.totem_2_start_time;
                        } else if (uft.totem_type == 3) {
                            tfp.factor = GlobalData.myUserFaction.totem_3_factor;
                            tfp.startTime = GlobalData.myUserFaction.totem_3_start_time;
                        } else if (uft.totem_type == 4) {
                            tfp.factor = GlobalData.myUserFaction.totem_4_factor;
                            tfp.startTime = GlobalData.myUserFaction.totem_4_start_time;
                        }
                    }
                    else {
                        ISFSObject dt=SFSObject.NewInstance();
                        NetworkManager.Instance.SendRequest(dt,Comands.totemList, true, HandleGetTotemList);
                    }
                }
                // Only the first entry of the type is checked; the loop stops there whatever its
                // level or time.
                break;
            }
        }
        return tfp;
    }

    private static void HandleGetTotemList(ISFSObject dt) {
        if (dt.ContainsKey("totems")) {
            
            ISFSArray list = dt.GetSFSArray("totems");
            int num = list.Size();
            // The shared list is cleared only when the response has totems, so an empty array
            // keeps the old entries. "faction" is read only when "totems" is present.
            if(num>0){
                GlobalData.userFactionTotemList.Clear();
            }
            for (int i = 0; i < num; i++) {
                ISFSObject obj=list.GetSFSObject(i);
                UserFactionTotem uft = new UserFactionTotem(obj);
                GlobalData.userFactionTotemList.Add(uft);
            }
            if (dt.ContainsKey("faction")) {
                ISFSObject f = dt.GetSFSObject("faction");
                GlobalData.myUserFaction = new UserFaction(f);
            }
            
        }
    }
}
