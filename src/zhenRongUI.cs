/*
 * Shows another player's hero lineup. Initialize hides all 15 hero slots, stores the message type
 * and requests the lineup by uid with the zrlook command. The reply handler rebuilds hero_list
 * from the response and titles mName with the player's name and a localized suffix chosen by the
 * message type. It then fills one slot per hero in order and resets the scroll view.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Requests;
//远程布阵

public class zhenRongUI : BaseUI
{
    /// <summary>
    /// Initialize and the reply handler index this array directly, so every slot used must be
    /// assigned.
    /// </summary>
    public Transform[] Hero = new Transform[15];  
    public List<HeroData> hero_list;
    public UILabel mName;  //显示布阵人
    public int mPlayer_msg_type;
    public UIScrollView mUIScrollView;

	// Use this for initialization
	public void Initialize (int uid,int player_msg_type) {
        mPlayer_msg_type = player_msg_type;
        for (int i = 0; i < 15;i++ )
        {
            Hero[i].gameObject.SetActive(false);
        }
        ISFSObject obj = SFSObject.NewInstance();
        obj.PutInt("uid", uid);
        obj.PutInt("player_msg_type", player_msg_type);
        NetworkManager.Instance.SendRequest(obj, Comands.zrlook, true, ZhenRongUI);
	}

    void ZhenRongUI(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if(sync_error==0)
        {
            // A fresh list each reply, so heroes from an earlier lookup are not kept.
            hero_list = new List<HeroData>();
            Helper.UpdateList<HeroData>(dt, "hero_list", hero_list);
            // Type 1 picks the "shanzhai_dt_gj" text and any other value "shanzhai_dt_fy"; the
            // "[26231e]" NGUI tag colors the text after the name.
            if (mPlayer_msg_type == 1)
            {
                mName.text = dt.GetUtfString("name") + "[26231e]" + Helper.GetLocalizationValue("shanzhai_dt_gj");
            }
            else
            {
                mName.text = dt.GetUtfString("name") + "[26231e]" + Helper.GetLocalizationValue("shanzhai_dt_fy");
            }

            Debug.Log("hero_list:"+hero_list.Count);
            // Slots beyond the hero count stay hidden from Initialize. A reply with more heroes
            // than the array has slots would index past it.
            for (int i = 0; i < hero_list.Count; i++)
            {
                Hero[i].gameObject.SetActive(true);
                UpdateItem(Hero[i].transform, hero_list[i].hero, hero_list[i].level);
            }
            mUIScrollView.ResetPosition();
        }
    }

    void UpdateItem(Transform obj,CsvData csv,int level)
    {
        Helper.UpdateHero(obj, csv, level,false);
        // The "name" child is optional; when absent, only Helper.UpdateHero's changes apply.
        Transform trans_name = obj.Find("name");
        if (trans_name != null)
        {
            UILabel label = trans_name.GetComponent<UILabel>();
            label.text = csv.name;
        }
    }

    public void OnClose(GameObject obj)
    {
        // Only hides the panel; hero_list and slot contents stay until the next reply.
        this.gameObject.SetActive(false);
    }


}
