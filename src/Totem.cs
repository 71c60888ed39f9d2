/*
 * Holds one totem level's data, looked up by type and level in GlobalData.totemList; the
 * ISFSObject constructor passes the server object to BaseEntity.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class Totem : BaseEntity {

    public int id;
    public int type;
    public string name_key;
    public int level;
    public int require_exp;
    public int max_level;
    public float function_parm_1;
    public string function_desc_key;
    public string totem_icon;


    public Totem() {

    }

    public Totem(ISFSObject dt) : base(dt) {

    }
}
