/*
 * Holds one faction message record with sender, rank, time and amount fields; the ISFSObject
 * constructor passes the server object to BaseEntity, and the empty one builds a blank record.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UserFactionMsg : BaseEntity {
    public int id;
    public int faction_id;
    public string faction_name;
    public string msg;
    public int user_id;
    public string user_name;
    public int user_faction_position_1;
    public int user_faction_position_2;
    public int user_exp;
    public int send_time;
    public int msg_type;
    public int op_type;
    public string op_name;
    public int op_positon;
    public int end_time;
    public int silver_count;
    public int user_lv;
    public int ap;
    public int dp;



    public UserFactionMsg() {

    }

    public UserFactionMsg(ISFSObject dt) : base(dt) {

    }
}
