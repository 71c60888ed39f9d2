/*
 * Builds and shows a PvE chapter-selection page. PrincipalSort groups the global plot table into
 * one PveData per principal id and caches the result in the static mPveList. UpdateInfo fills up
 * to five section cards for the current principal, enabling or graying each by the player's
 * progress. It also lays the centering container's children out as previous, current and next
 * entries 640 units apart, wrapping around the list. Awake wires the drag-center callback to
 * OnFinished and each card click to OnPve, which opens the item page for the clicked section.
 */
using UnityEngine;
using System.Collections.Generic;

public class PveMainPage : BaseUI
{
    /// <summary>
    /// 五角星的数值
    /// </summary>
	public Transform[] m_Card;

    /// <summary>
    /// pve数据
    /// </summary>
    public static List<PveData> mPveList;

    /// <summary>
    /// UI的每个焦点
    /// </summary>
    public UICenterOnChild mUICenterOnChild;

    /// <summary>
    /// Each read goes through PrincipalSort, so the list is built on first access and the same
    /// cached list is returned while mPveList stays non-null.
    /// </summary>
    public static List<PveData> GetPveList
    {
        get
        {
            return PrincipalSort();
        }
    }

    /// <summary>
    /// UI视图面板
    /// </summary>
    public UIScrollView mUIScrollView;

    /// <summary>
    /// 视图面板的层
    /// </summary>
    public UIGrid mUIGrid;

    public Transform iconlist;

    /// <summary>
    /// List index into GetPveList of the principal currently shown; -1 means nothing has been shown
    /// yet.
    /// </summary>
    public int m_principal_id;

    public void OnEnable()
    {
        // Calls BaseUI's Initialize directly, so the override below, with its positioning, does
        // not run from here.
        base.Initialize();
    }

    protected override void Awake()
    {
        base.Awake();
        // When no grid is assigned, it is taken from the centering object; repositionNow is
        // cleared so child positions come from UpdateInfo's explicit localPosition values.
        if (mUIGrid == null)
        {
            mUIGrid = mUICenterOnChild.GetComponent<UIGrid>();
            mUIGrid.repositionNow = false;
        }
        // OnFinished and Initialize both branch on this -1 marker.
        m_principal_id = -1;
        mUICenterOnChild.OnDragDel = OnFinished;
        for (int i = 0; i < m_Card.Length; i++)
            UIEventListener.Get(m_Card[i].gameObject).onClick = OnPve;
    }

    /// <summary>
    /// 回调那个焦点
    /// </summary>
    /// <param name="obj">第几个</param>
    public void OnFinished(GameObject obj)
    {

        // Child names are list indexes because UpdateInfo renames every child; a non-numeric name
        // makes int.Parse throw.
        int principalindex = int.Parse(obj.name);
        Debug.Log("OnFinished:" + principalindex);
        if (principalindex != m_principal_id)
        {
            // The first callback after Awake ignores the centered child and jumps to
            // max_pve_principal_id - 1; for example, max 3 shows list index 2.
            if (m_principal_id == -1)
            {
                m_principal_id = GlobalData.userInfo.max_pve_principal_id - 1;
                UpdateInfo(m_principal_id, obj.transform.localPosition.x);
            }
            else
            {
                m_principal_id = principalindex;
                UpdateInfo(principalindex, obj.transform.localPosition.x);
            }

        }
    }

    public override void Initialize()
    {
        // Once something has been shown, re-entering resets to the player's latest principal
        // centered at x 640; otherwise a build happens here only while the guide is unfinished.
        if (m_principal_id != -1)
        {
            m_principal_id = GlobalData.userInfo.max_pve_principal_id - 1;
            UpdateInfo(m_principal_id, 640);
        }
        else
        {
            if (!NewGuideMain.Instance.IsGuideEnd)
                UpdateInfo(GlobalData.userInfo.max_pve_principal_id - 1, 640);
        }
        mUIScrollView.ScrollToItem(mUIGrid, 1, 12);
        base.Initialize();
    }

    private int GetIndex(int index)
    {
        // Maps non-negative input to 0..2; for example, 7 gives 1, while negative input gives a
        // negative remainder in C#.
        return index % 3;
    }

    /// <summary>
    /// 左侧UI列表个数显示
    /// </summary>
    /// <param name="items"></param>
    /// <param name="i"></param>
    /// <param name="x"></param>
    /// <param name="isbool"></param>
    private void UpdateListItem(GameObject items, int i, float x, bool isbool)
    {
        Transform Nor = items.transform.Find("Nor");
        Transform Gray = items.transform.Find("Gray");
        GameObject clone = null;
        // Only one of the Nor and Gray variants is active, and the textures are loaded into that
        // one.
        if (isbool)
        {
            Gray.gameObject.SetActive(false);
            Nor.gameObject.SetActive(true);
            clone = Nor.gameObject;
        }
        else
        {
            Gray.gameObject.SetActive(true);
            Nor.gameObject.SetActive(false);
            clone = Gray.gameObject;
        }
        //图文平铺
        UITexture texture = clone.transform.Find("Texture").GetComponent<UITexture>();
        string path;
        // i is a list index, not a principal id; with an empty picture and id 4 the path becomes
        // "Pve/pve_4".
        if (GetPveList[i].picture == null || string.Empty.Equals(GetPveList[i].picture))
        {
            path = "Pve/pve_" + GetPveList[i].id;
        }
        else
        {
            path = "Pve/" + GetPveList[i].picture;
        }
        Debug.Log("Path" + path);
        // The as cast leaves tex null if the resource is missing or is not a Texture2D, and the
        // UITexture then shows nothing.
        Texture2D tex = Resources.Load(path) as Texture2D;
        texture.mainTexture = tex;
        //图文
        texture = clone.transform.Find("name").GetComponent<UITexture>();
        // The name texture falls back the same way with a "_1" suffix, for example "Pve/pve_4_1".
        if (GetPveList[i].icon_name == null || string.Empty.Equals(GetPveList[i].icon_name))
        {
            path = "Pve/pve_" + GetPveList[i].id + "_1";
        }
        else
        {
            path = "Pve/" + GetPveList[i].icon_name;
        }
        tex = Resources.Load(path) as Texture2D;
        texture.mainTexture = tex;

        items.transform.localScale = Vector3.one;
        items.transform.localPosition = new Vector3(x, 0, 0);
        items.gameObject.SetActive(true);
    }

    public static List<PveData> PrincipalSort()
    {
        if (mPveList != null)
        {
            return mPveList;
        }
        // Built only once; later calls return the cache above.
        mPveList = new List<PveData>();
        foreach (PvePlot p in GlobalData.PvePlotTable)
        {
            PvePlot tempPvePlot = p;
            // Looks for an existing entry with this principal id; icon_name and picture come from
            // the first plot seen for that principal.
            int i = mPveList.FindIndex(delegate(PveData p1) { return (p1.id == tempPvePlot.pve_principal_id); });
            PveData pve;
            //when the searched objedt is not exist,create new one.
            if (i == -1)
            {
                pve = new PveData();
                pve.mPvePlot = new List<PvePlot>();
                pve.id = tempPvePlot.pve_principal_id;
                pve.icon_name = tempPvePlot.icon_name;
                pve.picture = tempPvePlot.picture;
                mPveList.Add(pve);
            }
            else
            {
                pve = mPveList[i];
            }
            PvePlot c = tempPvePlot;
            c.List = new List<Pve>();
            // Collects every Pve row whose principal and section ids both match this plot, so the
            // build cost is plots times rows.
            foreach (Pve pv in GlobalData.PveTable)
            {
                if ((tempPvePlot.pve_principal_id == pv.pve_principal_id) && (tempPvePlot.pve_section_id == pv.pve_section_id))
                {
                    c.List.Add(pv);
                }
            }
            //根据item_id排序
            c.List.Sort(delegate(Pve x, Pve y) { return x.pve_item_id.CompareTo(y.pve_item_id); });
            pve.mPvePlot.Add(c);
        }
        // Principals are sorted by id, and then each principal's sections are sorted by section
        // id.
        mPveList.Sort(delegate(PveData x, PveData y) { return (x.id.CompareTo(y.id)); });
        foreach (PveData p in mPveList)
        {
            p.mPvePlot.Sort(delegate(PvePlot x, PvePlot y) { return x.pve_section_id.CompareTo(y.pve_section_id); });
        }

        return mPveList;
    }

    /// <summary>
    /// 大窗口 UI面板 左侧显示
    /// </summary>
    /// <param name="index">位于第几个星系</param>
    /// <param name="x">位置</param>
    public void UpdateInfo(int index, float x)
    {
        Debug.Log("index:" + index);
        // An index at or past the end falls back to the first principal.
        if (index >= GetPveList.Count)
        {
            index = 0;
        }
        // Needs m_Card to hold at least five entries; cards beyond the section count are hidden.
        for (int i = 0; i < 5; i++)
        {
            if (i < GetPveList[index].mPvePlot.Count)
            {
                m_Card[i].gameObject.SetActive(true);
                // Earlier principals are fully open; in the current principal, sections up to
                // max_pve_section_id are open; for example, with max principal 3 and section 2,
                // section 3 of principal 3 is grayed.
                if (GetPveList[index].mPvePlot[i].pve_principal_id < GlobalData.userInfo.max_pve_principal_id)
                {
                    SetHeadState(GetPveList[index].mPvePlot, iconlist, m_Card[i].gameObject, i, true);
                }
                else if (GetPveList[index].mPvePlot[i].pve_principal_id == GlobalData.userInfo.max_pve_principal_id && GetPveList[index].mPvePlot[i].pve_section_id <= GlobalData.userInfo.max_pve_section_id)
                {
                    SetHeadState(GetPveList[index].mPvePlot, iconlist, m_Card[i].gameObject, i, true);
                }
                else
                {
                    SetHeadState(GetPveList[index].mPvePlot, iconlist, m_Card[i].gameObject, i, false);
                }
            }
            else
            {
                m_Card[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < mUICenterOnChild.transform.childCount; i++)
        {
            Transform child = mUICenterOnChild.transform.GetChild(i);
            GameObject ip = null;
            // When no child is returned, a pve_principal prefab is instantiated, parented to the
            // container and given the scroll view.
            if (child == null)
            {
                ip = Instantiate(Resources.Load("Battle/Prefabs/pve_principal")) as GameObject;
                Debug.Log(ip);
                ip.transform.parent = mUICenterOnChild.transform;
                //新生成的名字是以数字开始的 
                ip.name = i + string.Empty;
                //设置他们的UI面板
                UIDragScrollViewOne u = ip.GetComponent<UIDragScrollViewOne>();
                u.scrollView = mUIScrollView;
            }
            else
            {
                ip = child.gameObject;
            }
            // Child 0 shows the previous principal, child 1 the current one and child 2 the next;
            // with 5 entries, index 0 wraps child 0 to 4, and index 4 wraps child 2 to 0.
            int new_index = index + (i - 1);
            if (new_index < 0)
            {
                new_index = GetPveList.Count - 1;
            }
            else if (new_index > GetPveList.Count - 1)
            {
                new_index = 0;
            }
            float new_x = 0;
            // With x 640, the three children land at 0, 640 and 1280.
            if (i == 0)
            {
                new_x = x - 640;
            }
            else if (i == 2)
            {
                new_x = x + 640;
            }
            else
            {
                new_x = x;
            }
            //给物体重新命名
            ip.name = new_index + string.Empty;
            // Compares the principal id itself, not the list index, with the player's maximum.
            if (GetPveList[new_index].id <= GlobalData.userInfo.max_pve_principal_id)
            {
                UpdateListItem(ip, new_index, new_x, true);
            }
            else
            {
                UpdateListItem(ip, new_index, new_x, false);
            }
        }
    }
    //控制物体显示和不显示
    public static void SetHeadState(List<PvePlot> PvePlotlist, Transform uigrid, GameObject obj, int i, bool Isbool)
    {
        Transform Nor = obj.transform.Find("Nor");
        Transform Gray = obj.transform.Find("Gray");
        if (Isbool)
        {
            // Enabled cards get an active collider and the whole section list in UIButton.Data so
            // OnPve can look up the clicked section by card position.
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            collider.enabled = true;
            UIButton uibutton = obj.gameObject.GetComponent<UIButton>();
            uibutton.Data = PvePlotlist;
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            // The card position is stored as the name, which OnPve parses.
            obj.name = i + string.Empty;
            obj.transform.parent = uigrid;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            ControlFight.mControlFight.UpdateIcon(null, Nor.gameObject, i, PvePlotlist);
        }
        else
        {
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            // With the collider disabled, grayed cards cannot be clicked, and their Data is left
            // untouched.
            collider.enabled = false;
            obj.name = i + string.Empty;
            obj.transform.parent = uigrid;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            ControlFight.mControlFight.UpdateIcon(null, Gray.gameObject, i, PvePlotlist);
        }
    }

    public void OnPlot()
    {
        Debug.Log("测试");
    }
    /// <summary>
    /// 任务被选中
    /// </summary>
    /// <param name="obj"></param>
    public void OnPve(GameObject obj)
    {
        // index is the card position that SetHeadState stored as the name, and it is used to pick
        // the section from the list kept in Data.
        int index = int.Parse(obj.name);
        // Does nothing when the item page is already the last opened page.
        if (GetLastPageTag() != Tags.pveItemUI)
        {
            OpenFunctionPage(Tags.pveItemUI);
            UIButton ub = obj.gameObject.GetComponent<UIButton>();
            List<PvePlot> pvelist = (List<PvePlot>)ub.Data;
            PveItemUI item = (PveItemUI)tagToUITable[Tags.pveItemUI];
            item.Initialize(pvelist[index].pve_principal_id, index, pvelist, true);
        }
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        isRefresh = false;
    }

    protected override void RefreshUI()
    {
        base.RefreshUI();
    }
    /// <summary>
    /// 写入Pve的Key
    /// 存储在PreferencesData.mPveCurrTask中
    /// </summary>
    /// <param name="pve"></param>
    /// <returns></returns>
    public static string GetPveKey(Pve pve)
    {
        // For example, principal 2, section 3 and item 5 give "2_3_5".
        return pve.pve_principal_id + "_" + pve.pve_section_id + "_" + pve.pve_item_id;
    }
}
