/*
 * Shows a faction battle. One grid lists own members with their attacks left, the other lists
 * rivals with an attack button for each one still open, and a label counts down the battle time.
 * Initialize fills everything from a server object. An attack starts a fight through ControlFight,
 * after which CallBattlePvP either returns to the faction page or redraws from the reply.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections;

public class Faction_fight_g : BaseUI
{
    public UIGrid mUIGrid1;
    public UIGrid mUIGrid2;
    public UILabel battle_time;
    public int battletime;

    public Transform backbutton;
    /// <summary>
    /// Own members still able to attack, reset in Initialize and counted by UpdateMyFactionInfo.
    /// </summary>
    private int m;
    /// <summary>
    /// Rivals finished (defense lost or attacks used up), reset in Initialize and counted by
    /// UpdateRivalFactionInfo.
    /// </summary>
    private int e;

    public void Initialize(ISFSObject dt)
    {
        Debug.Log("succeed");
        battle_time = transform.Find("content/time/time/numb").GetComponent<UILabel>();

        backbutton = transform.Find("button_return");
        UILabel zhanduiname = transform.Find("content/own_faction/info/name").GetComponent<UILabel>();
        UILabel yinduiname = transform.Find("content/enemy_faction/info/name").GetComponent<UILabel>();
        UILabel zhandui = transform.Find("content/own_faction/info/fighters/numb").GetComponent<UILabel>();
        UILabel yindui = transform.Find("content/enemy_faction/info/fighters/numb").GetComponent<UILabel>();

        // Names are read before "mFaction" may replace GlobalData.myUserFaction below; the battle
        // time is read after, from the new one.
        zhanduiname.text = GlobalData.myUserFaction.faction_name;
        yinduiname.text = GlobalData.myUserFaction.target_faction_name;
        ISFSArray jilu = dt.GetSFSArray("player");
        ISFSArray temp = dt.GetSFSArray("mplayer");
        m = 0;
        e = 0;
        // All rows are hidden first and one is reshown per entry, so rows past the reply's count
        // stay hidden.
        foreach (Transform t1 in mUIGrid1.transform)
        {
            t1.gameObject.SetActive(false);
        }
        foreach (Transform t2 in mUIGrid2.transform)
        {
            t2.gameObject.SetActive(false);
        }
        for (int i = 0; i < temp.Size(); i++)
        {
            ISFSObject t = temp.GetSFSObject(i);
            WarsPlayer x = new WarsPlayer(t);
            // Entry i fills the child named i + 1 ("1", "2", ...), so each grid needs one such
            // child per entry.
            UpdateMyFactionInfo(mUIGrid1.transform.Find(i + 1 + string.Empty), x);
        }
        for (int i = 0; i < jilu.Size(); i++)
        {
            ISFSObject t = jilu.GetSFSObject(i);
            WarsPlayer x = new WarsPlayer(t);
            UpdateRivalFactionInfo(mUIGrid2.transform.Find(i + 1 + string.Empty), x);
        }
        if (dt.ContainsKey("mFaction"))
        {
            ISFSObject factionObj = dt.GetSFSObject("mFaction");
            GlobalData.myUserFaction = new UserFaction(factionObj);
        }
        zhandui.text = m + "/" + temp.Count;
        yindui.text = e + "/" + jilu.Count;
        battletime = GlobalData.myUserFaction.target_faction_attack_time;
        UIEventListener.Get(backbutton.gameObject).onClick = OnClickBack;
        isRefresh = true;

        RefreshUI();
    }
    public void OnClickBack(GameObject sender)
    {
        Debug.Log(sender.name);
        CloseCurrentPage(true, Config.IsDestroy);
        FactionPageUI fp = (FactionPageUI)OpenFunctionPage(Tags.factionPage);
        fp.Initialize();
    }

    private void UpdateMyFactionInfo(Transform t, WarsPlayer data)
    {
        t.gameObject.SetActive(true);
        UITexture x1 = t.Find("bg").GetComponent<UITexture>();
        UISprite complete = t.Find("complete").GetComponent<UISprite>();
        UILabel post = t.Find("post").GetComponent<UILabel>();
        post.text = data.faction_position;
        UILabel con = t.Find("name").GetComponent<UILabel>();
        con.text = data.user_name;
        UILabel wipeResult = t.Find("wipeout").GetComponent<UILabel>();
        wipeResult.gameObject.SetActive(false);
        UILabel num = t.Find("num").GetComponent<UILabel>();
        // Attacks left = atk_count - atk_times: 3 and 1 show 2 and count toward m; none left shows
        // the complete mark instead.
        if (data.atk_times >= data.atk_count)
        {
            x1.gameObject.SetActive(false);
            complete.gameObject.SetActive(true);
            num.text = Helper.GetLocalizationValue("complete");
        }
        else
        {
            x1.gameObject.SetActive(true);
            complete.gameObject.SetActive(false);
            num.text = "进攻" + (data.atk_count - data.atk_times) + "次";
            m++;
        }

    }
    private void UpdateRivalFactionInfo(Transform t, WarsPlayer data)
    {
        t.gameObject.SetActive(true);
        UILabel num = t.Find("evolve").GetComponent<UILabel>();
        UILabel con = t.Find("name").GetComponent<UILabel>();
        UILabel post = t.Find("post").GetComponent<UILabel>();
        UILabel wipeOut = t.Find("numb").GetComponent<UILabel>();
        UITexture complete = t.Find("tag").GetComponent<UITexture>();
        Transform attackButton = t.Find("attackButton");
        Transform defense = t.Find("defense");

        con.text = data.user_name;
        num.text = data.msg;
        // Lost defense or no attacks left both show the tag, hide the attack button and count
        // toward e.
        if (data.def_lose == 1)
        {
            complete.gameObject.gameObject.SetActive(true);
            attackButton.gameObject.SetActive(false);
            e++;
        }
        else if (data.atk_times >= data.atk_count)
        {
            complete.gameObject.gameObject.SetActive(true);
            attackButton.gameObject.SetActive(false);
            e++;
        }
        else
        {
            complete.gameObject.gameObject.SetActive(false);
            attackButton.gameObject.SetActive(true);
        }
        wipeOut.gameObject.SetActive(false);
        defense.gameObject.SetActive(false);
        post.text = data.faction_position;
        // Only open rivals get a button handler and data, holding user id then name for OnBZPvP.
        if (!complete.gameObject.activeInHierarchy)
        {
            ArrayList info = new ArrayList();
            info.Add(data.user_id);
            info.Add(data.user_name);
            attackButton.GetComponent<UIButton>().Data = info;
            UIEventListener.Get(attackButton.gameObject).onClick = OnBZPvP;
        }
    }
    public void OnBZPvP(GameObject obj)
    {
        UIButton x = obj.GetComponent<UIButton>();
        ArrayList data = (ArrayList)x.Data;
        PveInfo pi = new PveInfo();
        pi.id = (int)data[0];
        pi.user_name = (string)data[1];
        // Cleared before the fight so a second click does nothing until Initialize sets the button
        // up again.
        UIEventListener.Get(obj).onClick = null;
        obj.GetComponent<UIButton>().Data = null;
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.BzPvp, pi, CallBattlePvP);
    }
    public void CallBattlePvP(object obj)
    {
        int x = (int)obj;
        ISFSObject temp = ControlFight.mControlFight.mData;
        // The result is read from ControlFight's mData, not the argument; an "end" key toasts by
        // whether end is 0 and returns to the faction page, otherwise Initialize redraws from it.
        if (temp.ContainsKey("end"))
        {
            int end = temp.GetInt("end");
            if (end == 0)
            {
                UIToast.Create(Helper.GetLocalizationValue("Faction_fight_1"));
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Faction_fight_2"));
            }
            CloseCurrentPage(true, Config.IsDestroy);
            FactionPageUI fp = (FactionPageUI)OpenFunctionPage(Tags.factionPage);
            fp.Initialize();
        }
        else
        {
            Initialize(temp);
        }

    }
    protected override void RefreshUI()
    {
        UpdateTime();
    }
    public void UpdateTime()
    {
        
        int time = Helper.GetCurrentTime();
        if (battle_time.gameObject.activeInHierarchy == true)
        {
            // Remaining = battletime + 18000 - now, clamped at 0: battletime 1000 and now 10000
            // give 9000; nothing is written while the label is inactive.
            if (battletime + 18000 - time > 0)
            {
                battle_time.text = Helper.TimeToString(battletime + 18000 - time);
            }
            else
            {
                battle_time.text = Helper.TimeToString(0);
            }
        }
       
    }

}
