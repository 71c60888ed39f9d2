/*
 * Runs an event screen with six panels that ShowTab switches between: an auction card, a
 * twelve-box prize wheel, a three-reel slot machine, a worship round with battles and rankings, a
 * timed drinking event and a ycls panel. A tab click caches that panel's widgets and sends a
 * request through NetworkManager, and the callback fills the panel from the reply. Animations are
 * driven from Update by polling flags: per-reel fast and slow phases that end in ResultPage, and a
 * chain of birth-wheel phases that ends by fetching the wheel state again. Reply handlers replace
 * GlobalData.userInfo but carry over the local wheat and shiqi counts, and they patch
 * GlobalData.userBagList in place. Countdowns are written by Updatetime, which RefreshUI also
 * calls.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

/// <summary>
/// A BaseUI page whose reply handlers write shared data as well as its own widgets:
/// GlobalData.userInfo, userBagList, UserHeroList and userEquipmentList are all changed from here.
/// </summary>
public class EventPage : BaseUI
{
    private Transform mCentre;
    private Transform auction;
    private Transform brith;
    private Transform slotmachine;
    private Transform worship;
    /// <summary>
    /// Panel roots that ShowTab switches between; Awake resolves them under Centre, and OnAction3
    /// resolves sale, birthbox and itemturntable again.
    /// </summary>
    public Transform sale;
    public Transform itemturntable;
    public Transform birthbox;
    public Transform douJiuPage;
    public Transform worshipPage;
    private UILabel user_name;
    private UILabel maxgold;
    private UILabel mygold;
    private UILabel endtime;
    private UILabel hero_name;
    private UILabel hero_name_1;
    private Transform portrait;
    private Transform five_element_back;
    private Transform endtimetxt;
    private Transform gold_10;
    private Transform gold_100;
    private Transform gold_500;
    /// <summary>
    /// Set once an auction has been loaded. Bids are only sent while it is true, and Updatetime
    /// uses it to choose between the ended text and the placeholder.
    /// </summary>
    private bool isauction = false;
    /// <summary>
    /// Auction deadline from the getauction reply, on the same scale as Helper.GetCurrentTime.
    /// </summary>
    private int end = 0;
    /// <summary>
    /// Bid step of the last bid click. Auctionback reads it again to charge gold, so it must not
    /// change while a bid reply is pending.
    /// </summary>
    private int num = 0;
    private Transform doujiuBtn;
    private Transform yclsBtn;
    private YclsPage yclsPage;
    private Transform BirthButton;
    private Transform ResetBirthButton;
    private Transform birthgold;
    private Transform resetbirthgold;
    private Transform birthnum;
    private Transform birthtext;
    private Transform resetbirthnum;
    private Transform resetbirthtext;
    /// <summary>
    /// Birth wheel phases, with at most one set at a time: starton counts down and startoff counts
    /// up (together they make the blinking), startend moves the halo, and updatebirth holds before
    /// the refresh.
    /// </summary>
    private bool starton = false;
    private bool startoff = false;
    private bool startend = false;
    private bool updatebirth = false;
    /// <summary>
    /// Frame counter shared by all four birth phases. Its meaning changes with the phase, so each
    /// phase leaves it set up for the next one.
    /// </summary>
    private int starttime = 100;
    /// <summary>
    /// Step for the blinking counters. From 100, the first half blink takes 11 frames and later
    /// ones take 12.
    /// </summary>
    private int b_time = 10;
    /// <summary>
    /// Number of finished blinks; the fourth one ends the blinking.
    /// </summary>
    private int b_cycle = 0;
    /// <summary>
    /// 0-based box index where the travelling halo must stop, set by Birthback.
    /// </summary>
    private int result = 0;
    /// <summary>
    /// Boxes already taken on the wheel, from the last birth state. This count also sets the reset
    /// price.
    /// </summary>
    private int birthtimes = 0;
    /// <summary>
    /// 0-based indexes of taken boxes. itemidList, typeList and numList hold the twelve configured
    /// prizes by box position.
    /// </summary>
    private List<int> itemList = new List<int>();
    private List<int> itemidList = new List<int>();
    private List<int> typeList = new List<int>();
    private List<int> numList = new List<int>();
    /// <summary>
    /// Free spins left; 0 means a spin costs gold.
    /// </summary>
    private int freetimes = 0;
    /// <summary>
    /// True for an all-reel spin. It is chosen in OnslotmachineAction and read by HandleSlotmachine
    /// and ResultPage.
    /// </summary>
    private bool iscrazy = false;
    /// <summary>
    /// Data of the last clicked spin button: 0 for all reels, 1..3 for a single reel.
    /// </summary>
    private int smid = 0;
    private Transform Button;
    private Transform Button1;
    private Transform Button2;
    private Transform Button3;
    private Transform InfoButton;
    private Transform showUI;
    private Transform GameInfo;
    private Transform showUI1;
    private List<int> itemList1 = new List<int>();
    private List<int> itemList2 = new List<int>();
    private List<int> itemList3 = new List<int>();
    private List<int> numList1 = new List<int>();
    private List<int> numList2 = new List<int>();
    private List<int> numList3 = new List<int>();
    /// <summary>
    /// Item containers of the three reels. Each holds ten children named 1..10.
    /// </summary>
    private Transform[] uigrid = new Transform[3];
    /// <summary>
    /// SlotMachine configs for reels 0..2, filled in OnAction3.
    /// </summary>
    private List<SlotMachine> smList = new List<SlotMachine>();
    /// <summary>
    /// Item id shown by the single-reel popup. showType is passed with it to
    /// VictoryNew.SetItemInfo.
    /// </summary>
    private int showId = 0;
    private int showType = 1;
    /// <summary>
    /// Reward line written by HandleSlotmachine and shown by ResultPage.
    /// </summary>
    private string labelstr = string.Empty;
    /// <summary>
    /// Per reel, the 0-based position of the winning item from the server reply.
    /// </summary>
    private int[] resultIndex = new int[3];
    /// <summary>
    /// Won item per reel. Starting with empty objects keeps the entries non-null before the first
    /// all-reel reply.
    /// </summary>
    private ISFSObject[] obj = new ISFSObject[] { SFSObject.NewInstance(), SFSObject.NewInstance(), SFSObject.NewInstance() };
    /// <summary>
    /// Per-reel phase flags polled by Update: fast scrolling first, then slowing.
    /// </summary>
    private bool[] startMove = new bool[3];
    private bool[] startSlowMove = new bool[3];
    /// <summary>
    /// Marks the first frame of a phase for each reel; StartQuickMove and StartSlowDownSpeed flip
    /// it and set it back.
    /// </summary>
    private bool[] isFirst = new bool[] { true, true, true };
    /// <summary>
    /// Set in the inspector. speed is the fast scroll rate in units per second, slowSpeed is the
    /// rate c_speed eases toward, and slowDownSpeed is how fast that easing happens.
    /// </summary>
    public float speed = 10f;
    public float slowSpeed = 5f;
    public float slowDownSpeed = 50f;
    /// <summary>
    /// Per-reel target positions for the slow phase, kept across frames.
    /// </summary>
    private Vector3[] targetPoses0 = new Vector3[10];
    private Vector3[] targetPoses1 = new Vector3[10];
    private Vector3[] targetPoses2 = new Vector3[10];
    /// <summary>
    /// Strip geometry: items sit 105 apart over ten slots, 1050 in total. An item reaching -105
    /// wraps to the top, the result comes to rest at 105, and 900 is where the countdown to slowing
    /// starts.
    /// </summary>
    private float bottomYpos = -105f;
    private float centerYpos = 105f;
    /// <summary>
    /// Distance scrolled since the result item passed 900. Two loops, 2100 units, end the fast
    /// phase.
    /// </summary>
    private float[] moveDistance = new float[3];
    private bool[] startCountDistance = new bool[3];
    private int[] cycle = new int[3];
    private float slowDownYpos = 900f;
    /// <summary>
    /// Current scroll rate of each reel during the slow phase.
    /// </summary>
    private float[] c_speed = new float[3];
    public TweenScale mUITweener;
    public TweenScale mUITweener1;
    public TweenScale mUITweener2;
    public TweenScale mUITweener3;
    /// <summary>
    /// Effect objects for the all-reel spin. SetAniPlayState uses the first four entries.
    /// </summary>
    public GameObject[] m_AniList;
    public Animator m_Ani;

    /// <summary>
    /// Set from the all-reel reply: isdouble doubles the shown counts, and isevent (set when the
    /// isEvent key is present) makes them triple.
    /// </summary>
    private bool isdouble = false;
    private bool isevent = false;

    private Transform lab1;

    /// <summary>
    /// Countdown ends for the three leading rows of sub-panel 1, each stored as begintime plus
    /// 1800.
    /// </summary>
    private int[] worshipendtime = new int[3];
    /// <summary>
    /// Raw begintime for the five rows of sub-panel 2; Updatetime adds the 1800 when counting down.
    /// </summary>
    private int[] playerlistendtime = new int[5]; 
    /// <summary>
    /// Envoy config of the current round. OnWgPve reads its attack limit and gold cost.
    /// </summary>
    private Envoy envoy = new Envoy();


    private Transform Button_player;
    private Transform Button_envoy;
    private Transform Button_award;
    private Transform Button_refresh;
    private UILabel Label_tittle;
    private UILabel Label_silver;
    private UILabel Label_time;
    private UILabel Label_retime;
    private UILabel Label_mysilver;
    private UILabel Label_end_title;
    private UILabel Label_mysilver2;
    private UILabel Label_mytop;
    private UILabel Label_mytop2;
    private UILabel Label_next; 
    private UILabel Lable_hum_num;
    private Transform playtop;
    private Transform playerlist;
    private Transform playerendtop;
    /// <summary>
    /// Worship times on the Helper.GetCurrentTime scale. envoytime is shown first and then
    /// last_moment; mytime is the player's own return time, and 0 means the player is not out.
    /// </summary>
    private int envoytime = 0;
    private int last_moment = 0;
    private int mytime = 0;
    /// <summary>
    /// Attacks made this round, compared with envoy.free_attack_count.
    /// </summary>
    private int mAtktimes = 0;
    
	/// <summary>
	/// Switches the all-reel spin effect. The first two entries of m_AniList are shown or hidden
	/// and the Animator is enabled to match. When turning it off, entries 2 and 3 get their
	/// rotation reset so the next run starts from rest. UpdateResult calls this with true;
	/// OnAction3 and ResultPage call it with false.
	/// </summary>
	void SetAniPlayState(bool Isbool)
	{
		for (int i=0; i<2; i++)
		{
            m_AniList[i].gameObject.SetActive(Isbool);
		}
        if (Isbool == false)
        {
            m_AniList[2].transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_AniList[3].transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        Debug.Log("SetAniPlayState" + Isbool);
        m_Ani.enabled = Isbool;
	}

    /// <summary>
    /// Resolves the panel roots and tab buttons once by fixed hierarchy paths. A missing path
    /// leaves null here, and the failure shows up at the first click. The exception is ycls, whose
    /// GetComponent call throws in Awake itself.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        sale = transform.Find("Centre/sale");
        birthbox = transform.Find("Centre/birthbox");
        itemturntable = transform.Find("Centre/itemturntable");
        worshipPage = thisTrans.Find("Centre/worship");
        douJiuPage = thisTrans.Find("Centre/duel_wine");
        yclsPage = thisTrans.Find("Centre/ycls").GetComponent<YclsPage>();
        mCentre = transform.Find("Centre");
        auction = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/auction");
        brith = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/brith");
        slotmachine = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/slotmachine");
        worship = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/worship");
        doujiuBtn = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/doujiu");
        yclsBtn = mCentre.transform.Find("boxs/activity/scrollview/UIGrid/ycls");
    }

    /// <summary>
    /// Rewires the tab buttons each time the page is enabled. Assigning onClick with = replaces the
    /// handler, so repeated enables don't stack handlers.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        base.Initialize();
        UIEventListener.Get(auction.gameObject).onClick = OnAction1;
        UIEventListener.Get(brith.gameObject).onClick = OnAction2;
        UIEventListener.Get(slotmachine.gameObject).onClick = OnAction3;
        UIEventListener.Get(worship.gameObject).onClick = OnAction4;
        UIEventListener.Get(doujiuBtn.gameObject).onClick = OnDoujiuAction;
        UIEventListener.Get(yclsBtn.gameObject).onClick = OnYclsAction;
    }

    /// <summary>
    /// Drops isRefresh when the page is hidden. Updatetime raises it again once a live countdown is
    /// shown.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        this.isRefresh = false;
    }
    
    /// <summary>
    /// Per-frame driver for both animations. Each reel runs StartQuickMove while startMove is set
    /// and StartSlowDownSpeed while startSlowMove is set. Because the fast check comes first, a
    /// reel that leaves the fast phase starts slowing in the same frame. The birth flags form a
    /// chain: blink, travel, then hold. UpdateDoujiuUI is polled here so the drinking button
    /// follows the clock.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (startMove[0])
        {
            StartQuickMove(0);
        }
        if (startSlowMove[0])
        {
            StartSlowDownSpeed(0);
        }
        if (startMove[1])
        {
            StartQuickMove(1);
        }
        if (startSlowMove[1])
        {
            StartSlowDownSpeed(1);
        }
        if (startMove[2])
        {
            StartQuickMove(2);
        }
        if (startSlowMove[2])
        {
            StartSlowDownSpeed(2);
        }
        if (starton)
        {
            StartBirth();
        }
        if (startoff)
        {
            StartEndBirth();
        }
        if (startend)
        {
            EndBirth();
        }
        if (updatebirth)
        {
            UpdateGetBirth();
        }

        UpdateDoujiuUI();
    }

    /// <summary>
    /// Counts starttime down by b_time each frame. From 100 with a step of 10, it takes 11 frames
    /// to reach -10; then all 12 halos light and StartEndBirth takes over. When re-entered from
    /// StartEndBirth it starts from 110.
    /// </summary>
    private void StartBirth()
    {
        starttime -= b_time;
        if (starttime < 0)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform tfbox = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                tfbox.transform.Find("halo").gameObject.SetActive(true);
            }
            starton = false;
            startoff = true;            
        }
    }

    /// <summary>
    /// Mirror of StartBirth: it counts up until starttime passes 100, turns every halo off, hands
    /// back to StartBirth and counts one blink. The b_cycle check runs in the same frame. After the
    /// fourth blink the blinking stops, b_cycle is reset, and EndBirth starts with starttime at 0.
    /// </summary>
    private void StartEndBirth()
    {
        starttime += b_time;
        if (starttime > 100)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform tfbox = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                tfbox.transform.Find("halo").gameObject.SetActive(false);
            }
            starton = true;
            startoff = false;
            b_cycle++;
        }
        if (b_cycle > 3)
        {
            b_cycle = 0;
            starton = false;
            startoff = false;
            startend = true;
            starttime = 0;
        }
    }
    /// <summary>
    /// Moves a single halo round the wheel, using starttime as a frame counter. Up to 120 it steps
    /// every 5 frames to box (starttime/5)%12; after that it steps every 10 frames to
    /// (starttime/10)%12, so the halo slows down. Example with result 3: at 150, i is 15 and box_4
    /// lights; 15%12 is 3, so the chain moves to UpdateGetBirth, and the final increment leaves
    /// starttime at 151.
    /// </summary>
    private void EndBirth()
    {
        if (starttime > 120)
        {
            int i = starttime / 10;
            if (starttime % 10 == 0)
            {
                showhalo(i % 12);
            }

            Debug.Log("result=" + result);
            // Checked on every frame past 120, not only on steps, so result must lie in 0..11 for
            // the travel to end. Birthback maps values above 11 into that range.
            if (i % 12 == result)
            {
                starton = false;
                startoff = false;
                startend = false;
                updatebirth = true;
            }

        }
        else
        {
            // Before 121 the halo moves twice as fast: starttime 0, 5 and 10 light box_1, box_2
            // and box_3.
            if (starttime % 5 == 0)
            {
                int i = starttime / 5;
                showhalo(i % 12);
            }
        }
        starttime++;
    }

    /// <summary>
    /// Keeps the final halo on screen by counting starttime back down to 100 before fetching the
    /// wheel state; stopping at 151 gives a 51-frame pause. All flags are cleared first, so no
    /// phase runs while the get_birth reply is pending. HandleBirth then rebinds the wheel buttons.
    /// </summary>
    private void UpdateGetBirth()
    {
        starttime--;
        if (starttime <= 100)
        {
            starton = false;
            startoff = false;
            startend = false;
            updatebirth = false;
            starttime = 0;
            NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.get_birth, true, HandleBirth);
        }
    }

    /// <summary>
    /// Lights box_(i+1) and turns off the box before it; for i 0 that is box_12, closing the ring.
    /// Only the previous box is cleared, so the single-halo effect depends on consecutive indexes,
    /// which EndBirth supplies.
    /// </summary>
    private void showhalo(int i)
    {
        if (i == 0)
        {
            birthbox.transform.Find("turnplate/boxs/box_1/halo").gameObject.SetActive(true);
            birthbox.transform.Find("turnplate/boxs/box_12/halo").gameObject.SetActive(false);
        }
        else
        {
            birthbox.transform.Find("turnplate/boxs/box_" + (i + 1) + "/halo").gameObject.SetActive(true);
            birthbox.transform.Find("turnplate/boxs/box_" + (i) + "/halo").gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Fast phase of reel n. Every item slides down by speed*deltaTime and wraps at the bottom. The
    /// first time the result item comes within one step of 900, distance counting starts. Once 2100
    /// more units have passed, cycle reaches 1 and the reel moves to the slow phase. isFirst is set
    /// back to true so the slow phase can take its own first-frame snapshot.
    /// </summary>
    private void StartQuickMove(int n)
    {
        c_speed[n] = speed;
        for (int i = 0; i < 10; i++)
        {
            // Items are found by the names 1..10, which UpdateItem assigns; renamed items would
            // break every lookup in the reel code.
            Transform tfItem = uigrid[n].transform.Find("" + (i + 1) + "");
            tfItem.localPosition = new Vector3(0, tfItem.localPosition.y - speed * Time.deltaTime, 0);
            if (tfItem.localPosition.y <= bottomYpos)
            {
                // Subtracting -1050 adds 1050, so an item at -106 reappears at 944 and the 105
                // spacing of the strip is kept.
                tfItem.localPosition = new Vector3(0, tfItem.localPosition.y - -1050, 0);
            }
        }
        
        Debug.Log("resultIndex=" + resultIndex[n]);
        // The tolerance is one frame's travel, so the pass near 900 is caught on the frame the
        // item reaches it. isFirst stops later passes from restarting the count.
        if (Mathf.Abs(uigrid[n].transform.Find("" + (resultIndex[n] + 1) + "").localPosition.y - slowDownYpos) < speed * Time.deltaTime && isFirst[n])
        {
            isFirst[n] = false;
            startCountDistance[n] = true;
        }
        if (startCountDistance[n])
        {
            moveDistance[n] += speed * Time.deltaTime;
            // With speed left at 10, 2100 units take 210 seconds; raising speed in the inspector
            // shortens this in proportion.
            if (moveDistance[n] >= 2100)
            {
                moveDistance[n] = 0;
                cycle[n]++;
            }
        }
        if (cycle[n] >= 1)
        {
            cycle[n] = 0;
            isFirst[n] = true;
            startCountDistance[n] = false;
            startMove[n] = false;
            startSlowMove[n] = true;
        }

    }
    /// <summary>
    /// Slow phase of reel n. c_speed is lerped toward slowSpeed by slowDownSpeed*deltaTime, which
    /// Mathf.Lerp clamps to 1. At 50 with a 0.016 s frame the factor is 0.8, so 10 falls to 6 in
    /// one frame. The method then does one of three things: it finishes and snaps the strip, eases
    /// the items into place when the result item is within one step, or keeps scrolling at c_speed.
    /// </summary>
    private void StartSlowDownSpeed(int n)
    {
        c_speed[n] = Mathf.Lerp(c_speed[n], slowSpeed, slowDownSpeed * Time.deltaTime);
        // This new array is replaced by the reel's own targetPoses0/1/2 below, so targets written
        // through it persist between frames.
        Vector3[] targetPoses = new Vector3[10];
        if (n == 0)
        {
            targetPoses = targetPoses0;
        }
        else if (n == 1)
        {
            targetPoses = targetPoses1;
        }
        else if (n == 2)
        {
            targetPoses = targetPoses2;
        }

        // On the first slow frame, each item's target is its current position shifted by 105 minus
        // the result item's y, so the result item's target is exactly 105. Example: a result item
        // at 400 shifts the whole strip by -295.
        if (isFirst[n])
        {
            isFirst[n] = false;
            Transform resultItem = uigrid[n].transform.Find("" + (resultIndex[n] + 1) + "");
            float y = resultItem.localPosition.y;

            float z = centerYpos - y;
            for (int i = 0; i < 10; i++)
            {
                Transform cylinderItem = uigrid[n].transform.Find("" + (i + 1) + "");
                targetPoses[i] = cylinderItem.localPosition + new Vector3(0, z, 0);
            }
        }
        // Stops once the result item's y is approximately at its target, which is reached through
        // the Lerp branch below.
        if (Mathf.Approximately(uigrid[n].transform.Find("" + (resultIndex[n] + 1) + "").localPosition.y, targetPoses[resultIndex[n]].y))
        {
            // Finished: the strip is rebuilt as a fixed ladder, so the next spin starts from exact
            // positions. topIndex is the item placed at the top, at 945; starting two past the
            // result and wrapping 9 to 0 puts the result on the ninth rung, at 105. Example:
            // result 3 gives topIndex 5, so items named 6,7,8,9,10,1,2,3,4,5 get 945 down to 0 and
            // item 4 lands at 105.
            startSlowMove[n] = false;
            isFirst[n] = true;
            int topIndex = -1;
            // Results 9 and 8 are written out because adding 2 would pass the last index; they
            // give tops 1 and 0.
            if (resultIndex[n] == 9)
            {
                topIndex = 1;
            }
            else if (resultIndex[n] == 8)
            {
                topIndex = 0;
            }
            else
            {
                topIndex = resultIndex[n] + 2;
            }
            Debug.Log("topIndex=" + topIndex);
            for (int i = 0; i < 10; i++)
            {
                Transform cylinderItem = uigrid[n].transform.Find("" + (topIndex + 1) + "");
                cylinderItem.localPosition = new Vector3(0, (9 - i) * centerYpos, 0);
                if (topIndex == 9)
                {
                    topIndex = 0;
                }
                else
                {
                    topIndex++;
                }                
            }
            // The result is shown only when no reel is still slowing, so an all-reel spin waits
            // for the last of the three. For a single-reel spin the other flags are already false.
            if (!startSlowMove[0] && !startSlowMove[1] && !startSlowMove[2])
            {
                ResultPage();
            }
        }
        else if (Mathf.Abs(uigrid[n].transform.Find("" + (resultIndex[n] + 1) + "").localPosition.y - targetPoses[resultIndex[n]].y) < c_speed[n] * Time.deltaTime)
        {
            // Close to the target: targets are recomputed every frame from the live positions so
            // the result item aims at 105. Each item then lerps by a fraction c_speed*deltaTime of
            // its remaining gap.
            for (int i = 0; i < 10; i++)
            {
                Transform cylinderItem = uigrid[n].transform.Find("" + (i + 1) + "");
                targetPoses[i] = cylinderItem.localPosition + new Vector3(0, centerYpos - uigrid[n].transform.Find("" + (resultIndex[n] + 1) + "").localPosition.y, 0);
                cylinderItem.localPosition = Vector3.Lerp(cylinderItem.localPosition, targetPoses[i], c_speed[n] * Time.deltaTime);
            }
                  
            
        }
        else
        {
            // Far from the target: plain scrolling at the reduced c_speed, with the same wrap as
            // the fast phase, until the result item comes within one step of its target.
            for (int i = 0; i < 10; i++)
            {
                Transform tfItem = uigrid[n].transform.Find("" + (i + 1) + "");
                tfItem.localPosition = new Vector3(0, tfItem.localPosition.y - c_speed[n] * Time.deltaTime, 0);
                if (tfItem.localPosition.y <= bottomYpos)
                {
                    tfItem.localPosition = new Vector3(0, tfItem.localPosition.y - -1050, 0);
                }
            }
        }
    }

    /// <summary>
    /// Opening the page lands on the slot machine tab. Passing null works because OnAction3 never
    /// reads sender.
    /// </summary>
    public override void Initialize()
    {
        this.OnAction3(null);
    }

    /// <summary>
    /// Countdown labels are recomputed on each refresh through Updatetime, which picks the panel
    /// that is currently active.
    /// </summary>
    protected override void RefreshUI()
    {
        base.RefreshUI();
        Updatetime();
    }

    /// <summary>
    /// Auction tab. Labels and bid buttons are found on every open, and the end time shows a
    /// placeholder until HandleAuction supplies the deadline. All three bid buttons share
    /// OnAuctionAction, which tells them apart by object name.
    /// </summary>
    private void OnAction1(GameObject sender)
    {
        ShowTab(sale);
        user_name = sale.transform.Find("hero/Card/Child/0/name").gameObject.GetComponent<UILabel>();
        maxgold = sale.transform.Find("hero/Card/Child/1/numb").gameObject.GetComponent<UILabel>();
        mygold = sale.transform.Find("hero/Card/Child/2/numb").gameObject.GetComponent<UILabel>();
        endtime = sale.transform.Find("hero/Card/Child/time/time").gameObject.GetComponent<UILabel>();
		endtimetxt = sale.transform.Find("hero/Card/Child/time/account");
        portrait = sale.transform.Find("hero/Card/portrait");
        five_element_back = sale.transform.Find("hero/Card/five_element_back");
        hero_name_1 = sale.transform.Find("hero/Card/card_top/name_1").gameObject.GetComponent<UILabel>();
        hero_name = sale.transform.Find("hero/Card/card_top/name_2").gameObject.GetComponent<UILabel>();
        gold_10 = sale.transform.Find("sale/gold_10");
        gold_100 = sale.transform.Find("sale/gold_100");
        gold_500 = sale.transform.Find("sale/gold_500");
		endtime.text = "--:--:--";
		UIEventListener.Get(gold_10.gameObject).onClick = OnAuctionAction;
        UIEventListener.Get(gold_100.gameObject).onClick = OnAuctionAction;
        UIEventListener.Get(gold_500.gameObject).onClick = OnAuctionAction;
        isRefresh = true;
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getauction, true, HandleAuction);
    }

    /// <summary>
    /// Prize wheel tab. It caches the two buttons and their labels, then requests the wheel state.
    /// Click handlers are bound in HandleBirth, after the reply arrives.
    /// </summary>
    private void OnAction2(GameObject sender)
    {
        ShowTab(birthbox);
        BirthButton = birthbox.transform.Find("buttons/1/button");
        ResetBirthButton = birthbox.transform.Find("buttons/2/2");
        birthgold = birthbox.transform.Find("buttons/1/gold");
        resetbirthgold = birthbox.transform.Find("buttons/2/gold");
        birthnum = birthbox.transform.Find("buttons/1/label_2");
        birthtext = birthbox.transform.Find("buttons/1/label_1");
        resetbirthnum = birthbox.transform.Find("buttons/2/label_2");
        resetbirthtext = birthbox.transform.Find("buttons/2/label_1");
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.get_birth, true, HandleBirth);
    }

	/// <summary>
	/// Slot machine tab setup. It stops any leftover all-reel effect, hides both popups and the
	/// reward line, tags the four buttons with Data 0 to 3 and binds them. The three configs under
	/// keys 1, 2 and 3 are copied into itemList1..3 and numList1..3. Each reel's ten items then get
	/// their icons, and each button shows the key count from getcountkey.
	/// </summary>
	private void OnAction3(GameObject sender)
    {
        // Looked up here as well as in Awake; ShowTab reads the names of these panels.
        sale = transform.Find("Centre/sale");
        birthbox = transform.Find("Centre/birthbox");
        itemturntable = transform.Find("Centre/itemturntable");
		SetAniPlayState(false);
        ShowTab(itemturntable);
        Button = itemturntable.transform.Find("Button");
        Button1 = itemturntable.transform.Find("center/content_1/Button");
        Button2 = itemturntable.transform.Find("center/content_2/Button");
        Button3 = itemturntable.transform.Find("center/content_3/Button");
        InfoButton = itemturntable.transform.Find("InfoButton");
        GameInfo = itemturntable.transform.Find("GameInfo");

        showUI = itemturntable.transform.Find("Item");
        showUI1 = itemturntable.transform.Find("Item_1");
        showUI.gameObject.SetActive(false);
        showUI1.gameObject.SetActive(false);

        lab1 = itemturntable.transform.Find("information/labels/1");
        uigrid[0] = itemturntable.transform.Find("center/content_1/scrollview/uigrid");
        uigrid[1] = itemturntable.transform.Find("center/content_2/scrollview/uigrid");
        uigrid[2] = itemturntable.transform.Find("center/content_3/scrollview/uigrid");

        lab1.gameObject.SetActive(false);
        // Data 0 spins all three reels and 1..3 spin one reel each; OnslotmachineAction reads it
        // back as smid.
        Button.GetComponent<UIButton>().Data = 0;
        Button1.GetComponent<UIButton>().Data = 1;
        Button2.GetComponent<UIButton>().Data = 2;
        Button3.GetComponent<UIButton>().Data = 3;
        UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;
        UIEventListener.Get(GameInfo.gameObject).onClick = itemturntableInfo;


        // smList order matters: index 0..2 pairs with uigrid[0..2], with smid-1 and with
        // numList1..3.
        SlotMachine sm = (SlotMachine)GlobalData.slotMachineList[1.ToString()];
        SlotMachine sm1 = (SlotMachine)GlobalData.slotMachineList[2.ToString()];
        SlotMachine sm2 = (SlotMachine)GlobalData.slotMachineList[3.ToString()];
        smList.Clear();
        smList.Add(sm);
        smList.Add(sm1);
        smList.Add(sm2);

        Button1.transform.Find("gold").gameObject.SetActive(false);
        Button1.transform.Find("bronze_key").gameObject.SetActive(true);
        Button1.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);

        Button2.transform.Find("gold").gameObject.SetActive(false);
        Button2.transform.Find("bronze_key").gameObject.SetActive(true);
        Button2.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);

        Button3.transform.Find("gold").gameObject.SetActive(false);
        Button3.transform.Find("bronze_key").gameObject.SetActive(true);
        Button3.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);

        // itemListN[i] and numListN[i] describe the item at position i of reel N.
        // HandleSlotmachine uses the server's result index as i when it builds the reward text.
        itemList1 = new List<int>();
        itemList1.Add(sm.item_1);
        itemList1.Add(sm.item_2);
        itemList1.Add(sm.item_3);
        itemList1.Add(sm.item_4);
        itemList1.Add(sm.item_5);
        itemList1.Add(sm.item_6);
        itemList1.Add(sm.item_7);
        itemList1.Add(sm.item_8);
        itemList1.Add(sm.item_9);
        itemList1.Add(sm.item_10);
        itemList2 = new List<int>();
        itemList2.Add(sm1.item_1);
        itemList2.Add(sm1.item_2);
        itemList2.Add(sm1.item_3);
        itemList2.Add(sm1.item_4);
        itemList2.Add(sm1.item_5);
        itemList2.Add(sm1.item_6);
        itemList2.Add(sm1.item_7);
        itemList2.Add(sm1.item_8);
        itemList2.Add(sm1.item_9);
        itemList2.Add(sm1.item_10);
        itemList3 = new List<int>();
        itemList3.Add(sm2.item_1);
        itemList3.Add(sm2.item_2);
        itemList3.Add(sm2.item_3);
        itemList3.Add(sm2.item_4);
        itemList3.Add(sm2.item_5);
        itemList3.Add(sm2.item_6);
        itemList3.Add(sm2.item_7);
        itemList3.Add(sm2.item_8);
        itemList3.Add(sm2.item_9);
        itemList3.Add(sm2.item_10);

        numList1 = new List<int>();
        numList1.Add(sm.item_1_num);
        numList1.Add(sm.item_2_num);
        numList1.Add(sm.item_3_num);
        numList1.Add(sm.item_4_num);
        numList1.Add(sm.item_5_num);
        numList1.Add(sm.item_6_num);
        numList1.Add(sm.item_7_num);
        numList1.Add(sm.item_8_num);
        numList1.Add(sm.item_9_num);
        numList1.Add(sm.item_10_num);
        numList2 = new List<int>();
        numList2.Add(sm1.item_1_num);
        numList2.Add(sm1.item_2_num);
        numList2.Add(sm1.item_3_num);
        numList2.Add(sm1.item_4_num);
        numList2.Add(sm1.item_5_num);
        numList2.Add(sm1.item_6_num);
        numList2.Add(sm1.item_7_num);
        numList2.Add(sm1.item_8_num);
        numList2.Add(sm1.item_9_num);
        numList2.Add(sm1.item_10_num);
        numList3 = new List<int>();
        numList3.Add(sm2.item_1_num);
        numList3.Add(sm2.item_2_num);
        numList3.Add(sm2.item_3_num);
        numList3.Add(sm2.item_4_num);
        numList3.Add(sm2.item_5_num);
        numList3.Add(sm2.item_6_num);
        numList3.Add(sm2.item_7_num);
        numList3.Add(sm2.item_8_num);
        numList3.Add(sm2.item_9_num);
        numList3.Add(sm2.item_10_num);
        // Each item is renamed to its 1-based position and given its icon, so transform names
        // match the lookups in the reel code.
        for (int i = 0; i < 10; i++)
        {
            UpdateItem(uigrid[0].transform.Find("" + (i + 1) + ""), itemList1[i], i + 1);
            UpdateItem(uigrid[1].transform.Find("" + (i + 1) + ""), itemList2[i], i + 1);
            UpdateItem(uigrid[2].transform.Find("" + (i + 1) + ""), itemList3[i], i + 1);
        }
    }

    /// <summary>
    /// Worship tab. It starts on sub-panel 1, hides sub-panel 2 and rank_list, and caches the
    /// labels and row containers of all three sub-panels before asking for the round with
    /// getworship. Caching everything up front lets the reply switch straight to the ranking view
    /// when the round is over.
    /// </summary>
    private void OnAction4(GameObject sender)
    {
        ShowTab(worshipPage);
        worshipPage.Find("1").gameObject.SetActive(true);
        worshipPage.Find("2").gameObject.SetActive(false);
        worshipPage.Find("rank_list").gameObject.SetActive(false);

        Button_player = worshipPage.Find("1/worship/Button_player");
        Button_envoy = worshipPage.Find("1/worship/Button_envoy");
        Button_award = worshipPage.Find("1/rank/Button_award");
        Button_refresh = worshipPage.Find("2/rank/Button_refresh");

        Label_tittle = worshipPage.Find("1/worship/label").GetComponent<UILabel>();
        Label_silver = worshipPage.Find("1/worship/envoy/envoy_sliver1/numb").GetComponent<UILabel>();
        Label_time = worshipPage.Find("1/worship/envoy/envoy_sliver2/numb").GetComponent<UILabel>();
        Label_retime = worshipPage.Find("1/rank/your_time/time").GetComponent<UILabel>();
        Label_mysilver = worshipPage.Find("1/rank/your_sliver/numb").GetComponent<UILabel>();
        Label_end_title = worshipPage.Find("1/worship/envoy/envoy_sliver2/Child").GetComponent<UILabel>();
        Label_mytop2 = worshipPage.Find("rank_list/rank/explain/your_rank/numb").GetComponent<UILabel>();
        Label_next = worshipPage.Find("rank_list/rank/explain/your_time/time").GetComponent<UILabel>();

        playtop = worshipPage.Find("1/rank/rank/player");
        playerlist = worshipPage.Find("2/rank/players/scrollview/uigrid"); 
        playerendtop = worshipPage.Find("rank_list/rank/rank/boxs/scrollview/uigrid");

        Label_mysilver2 = worshipPage.Find("2/rank/your/sliver/numb").GetComponent<UILabel>();
        Label_mytop = worshipPage.Find("2/rank/your/rank/numb").GetComponent<UILabel>();
        Lable_hum_num = worshipPage.Find("2/rank/troops").GetComponent<UILabel>();
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getworship, true, HandleWorship);


    }
    /// <summary>
    /// Fills sub-panel 1 from a getworship reply. With sync_error 0, end 0 means the round is
    /// running and end 1 hands the reply to OnOpenPlayerTopPage. mTime and mAtkTimes are optional
    /// and keep their previous values when absent.
    /// </summary>
    private void HandleWorship(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int end = dt.GetInt("end");
            if (end == 0)
            {
                int envoy_type = dt.GetInt("envoy_type");
                int envoy_lv = dt.GetInt("envoy_lv");
                int silver_count = dt.GetInt("silver_count");
                int surSilver = dt.GetInt("surSilver");
                int mSilver = dt.GetInt("mSilver");
                last_moment = dt.GetInt("last_moment");
                ISFSArray playertop = dt.GetSFSArray("playertop");
                envoytime = dt.GetInt("envoytime");
                if (dt.ContainsKey("mTime"))
                {
                    mytime = dt.GetInt("mTime");
                 }
                if (dt.ContainsKey("mAtkTimes"))
                {
                    mAtktimes = dt.GetInt("mAtkTimes");
                }

                // Envoy configs are keyed by type and level joined by an underscore; for example,
                // type 2 at level 1 gives 2_1. OnWgPve later reads the stored envoy.
                envoy = (Envoy)GlobalData.EnvoyList[envoy_type + "_" + envoy_lv];
                Label_tittle.text = Helper.GetLocalizationValue(envoy.envoy_name) + "携" + silver_count + "银锭前来朝拜";
                Label_silver.text = surSilver.ToString();
                Label_mysilver.text = mSilver.ToString();
                string msg = string.Empty;
                // Level 0, level 1 and any higher level pick one of three fixed captions for the
                // troop label.
                if (envoy_lv == 0)
                {
                    msg = "（2—7人阵）";
                }
                else if (envoy_lv == 1)
                {
                    msg = "（8—9人阵）";
                }
                else
                {
                    msg = "（10—11人阵）";
                }
                Lable_hum_num.text = msg;
                // Every row is reset to placeholder values first, so rows beyond the reply's
                // entries don't keep old data.
                foreach (Transform child in playtop)
                {
                    child.Find("Lv").GetComponent<UILabel>().text = "Lv0";
                    child.Find("sliver").GetComponent<UILabel>().text = "0";
                    child.Find("name").GetComponent<UILabel>().text = "暂无玩家";
                    child.Find("time/time").GetComponent<UILabel>().text = "00:00:00";
                }

                if (playertop.Size() > 0)
                {

                    // Rows are named 1_player, 2_player and so on, while the array is 0-based.
                    // worshipendtime has three slots, so the reply may carry at most three
                    // entries. Each end time is begintime plus 1800; for example, 1000 gives 2800.
                    for (int i = 1; i <= playertop.Size(); i++)
                    {
                        playtop.Find(i + "_player/Lv").GetComponent<UILabel>().text = "Lv" + playertop.GetSFSObject(i - 1).GetInt("level");
                        playtop.Find(i + "_player/sliver").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetInt("silver_count") + "";
                        playtop.Find(i + "_player/name").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetUtfString("user_name");

                        worshipendtime[i-1] = playertop.GetSFSObject(i - 1).GetInt("begintime") + 1800; 
                    } 
                }

                // Writes the countdowns at once instead of waiting for the next refresh.
                Updatetime();

                UIEventListener.Get(Button_player.gameObject).onClick = OnWgPve;
                UIEventListener.Get(Button_envoy.gameObject).onClick = OnOpenPlayerPage;

            }
            else if (end == 1)
            {
                OnOpenPlayerTopPage(dt);
            } 
        }
        else if (sync_error == 2)
        {

        }
 
        // Runs on every path, error replies included, so the award button has no handler after any
        // getworship reply.
        UIEventListener.Get(Button_award.gameObject).onClick = null;
    }
     
    /// <summary>
    /// Shows the final ranking for a finished round. It is reached from getworship and
    /// getworshiptop replies and from battle results. mTop 0 shows the no-rank text. Every row is
    /// hidden and gets the gold of the first WorshipReward whose ranking_top..ranking_bottom range
    /// holds its 1-based position. Rows outside every range keep their old text. Rows are then
    /// filled and shown for each playertop entry.
    /// </summary>
    public void OnOpenPlayerTopPage( ISFSObject dt)
    {
        worshipPage.Find("1").gameObject.SetActive(false);
        worshipPage.Find("2").gameObject.SetActive(false);
        worshipPage.Find("rank_list").gameObject.SetActive(true);
        ISFSArray playertop2 = dt.GetSFSArray("playertop");
        int mTop = dt.GetInt("mTop");
        if (mTop == 0)
        {
            Label_mytop2.text = Helper.GetLocalizationValue("ycls_no_rank");
        }
        else
        {
            Label_mytop2.text = mTop + "";
        }
 
        Label_next.text = dt.GetUtfString("next");
        List<WorshipReward> list = GlobalData.WorshipRewardList;
        int j = 1;
        foreach (Transform child in playerendtop)
        {
            child.gameObject.SetActive(false);
            for (int i = 0; i < list.Count; i++)
            {
                WorshipReward wr = list[i];
                // Example: with ranges 1..1 and 2..5, the third row matches the second entry and
                // shows its gold.
                if (j >= wr.ranking_top && j <= wr.ranking_bottom)
                {
                    child.Find("RankAward/numb").GetComponent<UILabel>().text = wr.gold.ToString();
                    break;
                }
            } 
            j++;
        } 
        for (int i = 0; i < playertop2.Size(); i++)
        {
            playerendtop.Find((i + 1) + "_player/Lv").GetComponent<UILabel>().text = "Lv" + playertop2.GetSFSObject(i).GetInt("level");
            playerendtop.Find((i + 1) + "_player/name").GetComponent<UILabel>().text = playertop2.GetSFSObject(i).GetUtfString("user_name");
            playerendtop.Find((i + 1) + "_player/sliver").GetComponent<UILabel>().text = playertop2.GetSFSObject(i).GetInt("silver_count").ToString();
            playerendtop.Find((i + 1) + "_player").gameObject.SetActive(true); 
        } 
    }
    /// <summary>
    /// Requests the player list for sub-panel 2. HandleWorshipTop also binds this handler to the
    /// refresh button.
    /// </summary>
    private void OnOpenPlayerPage(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getworshiptop, true, HandleWorshipTop);

    }
    /// <summary>
    /// Fills sub-panel 2 from a getworshiptop reply: the player's own silver and rank (0 shows the
    /// no-rank text), then one row per playerList entry, up to the five slots of playerlistendtime.
    /// Each row shows up to three heroes and binds its button to OnWgPvP with the user_id in Data.
    /// end 1 switches to the ranking view instead.
    /// </summary>
    private void HandleWorshipTop(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int end = dt.GetInt("end");
            if (end == 0)
            {
                worshipPage.Find("1").gameObject.SetActive(false);
                worshipPage.Find("2").gameObject.SetActive(true);
                worshipPage.Find("rank_list").gameObject.SetActive(false);

                int mSilver = dt.GetInt("mSilver");
                int mTop = dt.GetInt("mTop");
                if (dt.ContainsKey("mTime"))
                {
                    mytime = dt.GetInt("mTime");
                }
                ISFSArray playerList = dt.GetSFSArray("playerList");


                Label_mysilver2.text = mSilver.ToString();
                if (mTop == 0)
                {
                    Label_mytop.text = Helper.GetLocalizationValue("ycls_no_rank");
                }
                else
                {
                    Label_mytop.text = "第" + mTop + "名";
                }
                // All rows are hidden first, so a shorter list than last time leaves no old rows
                // visible.
                foreach (Transform item in playerlist)
                {
                    item.gameObject.SetActive(false);
                }
                for (int i = 0; i < playerList.Size(); i++)
                {
                    playerlist.Find((i + 1) + "").gameObject.SetActive(true);
                    playerlist.Find(i + 1 + "/Lv").GetComponent<UILabel>().text = "Lv" + playerList.GetSFSObject(i).GetInt("level");
                    playerlist.Find(i + 1 + "/name/name").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetUtfString("user_name");
                    playerlist.Find(i + 1 + "/rank/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("top") + "";
                    playerlist.Find(i + 1 + "/sliver/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("silver_count") + "";
                    // Stored without the 1800 that sub-panel 1 adds; Updatetime adds it when
                    // counting down.
                    playerlistendtime[i] = playerList.GetSFSObject(i).GetInt("begintime");
                    foreach (Transform item in playerlist.Find(i + 1 + "/heros"))
                    {
                        item.gameObject.SetActive(false);
                    }
 
                    for (int j = 0; j < 3; j++)
                    {
                        // Hero slots come from the optional keys 0, 1 and 2. An absent key leaves
                        // its slot hidden, and each present value is a csvTable id.
                        if (!playerList.GetSFSObject(i).ContainsKey(j + ""))
                        {
                            continue;
                        }
                        CsvData csvData = (CsvData)GlobalData.csvTable[playerList.GetSFSObject(i).GetInt(j + "").ToString()];

                        Transform childCardTrans = playerlist.Find(i + 1 + "/heros/" + j);
                        childCardTrans.gameObject.SetActive(true);
                        UISprite card_icon = childCardTrans.Find("icon").GetComponent<UISprite>();
                        card_icon.spriteName = csvData.portrait;
                        UISprite fivenLlements = childCardTrans.Find("five_element").GetComponent<UISprite>();
                        SetHeroFiveElementIcon(csvData, fivenLlements, 1);
                        Transform starTrans = childCardTrans.Find("stars");
                        if (starTrans != null)
                        {
                            SetHeroStarLevel(csvData.grade, starTrans);
                        }
                        UISprite frameImage = childCardTrans.Find("kuang").GetComponent<UISprite>();
                        frameImage.spriteName = "card_frame_" + csvData.grade;
                        Transform starBack = childCardTrans.Find("star_back");
                        if (starBack != null)
                        {
                            starBack.GetComponent<UISprite>().spriteName = "battle_7_" + csvData.grade;
                        }
                    }
                    Transform btn = playerlist.Find(i + 1 + "/Button");
                    btn.GetComponent<UIButton>().Data = playerList.GetSFSObject(i).GetInt("user_id");
                    UIEventListener.Get(btn.gameObject).onClick = OnWgPvP;
                    // SetColor is called with true here and with false by Updatetime once the
                    // row's countdown has run out.
                    ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").gameObject, true);
                }
                Updatetime();
            }
            else if (end == 1)
            {
                OnOpenPlayerTopPage(dt);
            } 
        }
        // Rebound on every reply, error replies included.
        UIEventListener.Get(Button_refresh.gameObject).onClick = OnOpenPlayerPage;
    }

    /// <summary>
    /// itemTrans:子物体
    /// item_id:道具或英雄id
    /// index:位置
    /// </summary>
    private void UpdateItem(Transform itemTrans, int item_id, int index)
    {
        // Renames the transform to its position, which the reel code needs in order to find items
        // by name. The sprite is the icon of item_id from GlobalData.ItemList.
        itemTrans.name = index.ToString();
        itemTrans.gameObject.SetActive(true);
        itemTrans.gameObject.GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id.ToString()]).icon;
    }


    /// <summary>
    /// Shows the reward once every spinning reel has stopped. A single-reel spin fills the Item
    /// popup from showId. An all-reel spin stops the effect, fills the three slots of Item_1 and
    /// shows the x2 or x3 badge. Afterwards the buttons are bound again and the key counts are
    /// refreshed from the bag that HandleSlotmachine already updated.
    /// </summary>
    private void ResultPage()
    {
        if (!iscrazy)
        {
            Transform Texture_item = showUI.Find("card_item").GetComponent<Transform>();
            // Clicking the popup runs OnClose, which hides the clicked object itself.
            UIEventListener.Get(showUI.gameObject).onClick = OnClose;
            foreach (Transform item in Texture_item)
            {
                item.gameObject.SetActive(false);
            }
            // Turns the glow sprite by one more degree on z with each result.
            showUI.Find("Texture_guang").GetComponent<Transform>().Rotate(0, 0, -1);
            // Tween factors are reset to 0 so the popups animate in from the start.
            this.mUITweener.tweenFactor = 0f;
            VictoryNew.SetItemInfo(showUI.transform, showId, showType);
            showUI.gameObject.SetActive(true);
        }
        else
        {
            SetAniPlayState(false);
            for (int i = 0; i < 3; i++)
            {
                Transform Texture_item = showUI1.Find(((i + 1)) + "").GetComponent<Transform>();

                VictoryNew.SetItemInfo(Texture_item, obj[i].GetInt("item_id"), showType);
            }
            UIEventListener.Get(showUI1.gameObject).onClick = OnClose;
            mUITweener1.tweenFactor = 0f;
            mUITweener2.tweenFactor = 0f;
            mUITweener3.tweenFactor = 0f;
            showUI1.Find("Texture_guang").GetComponent<Transform>().Rotate(0, 0, -1);
            showUI1.gameObject.SetActive(true);

            Transform word = showUI1.Find("word").GetComponent<Transform>();
            if (isdouble)
            {
                word.gameObject.SetActive(true);
                if (isevent)
                {
                    word.Find("label").GetComponent<UILabel>().text = "x3";
                }
                else
                {
                    word.Find("label").GetComponent<UILabel>().text = "x2";
                }
            }
            else
            {
                word.gameObject.SetActive(false);
            }
        }

        UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;

        Button1.transform.Find("gold").gameObject.SetActive(false);
        Button1.transform.Find("bronze_key").gameObject.SetActive(true);
        Button1.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);

        Button2.transform.Find("gold").gameObject.SetActive(false);
        Button2.transform.Find("bronze_key").gameObject.SetActive(true);
        Button2.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);

        Button3.transform.Find("gold").gameObject.SetActive(false);
        Button3.transform.Find("bronze_key").gameObject.SetActive(true);
        Button3.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);
        lab1.gameObject.SetActive(true);
        lab1.GetComponent<UILabel>().text = labelstr;
    }

    /// <summary>
    /// Starts a spin after checking keys. All spin buttons and the info button are unbound first,
    /// so no second request can start while one is pending. They are bound again by ResultPage, by
    /// HandleSlotmachine on sync_error 2, or below when keys are missing. Data 0 needs at least one
    /// key for each of the three machines and sets iscrazy; Data 1..3 need a key for machine smid-1
    /// only.
    /// </summary>
    private void OnslotmachineAction(GameObject sender)
    {
        // This exit comes before the buttons are unbound, so they stay bound.
        if (Helper.isfull())
        {
            return;
        }
        UIEventListener.Get(Button.gameObject).onClick = null;
        UIEventListener.Get(Button1.gameObject).onClick = null;
        UIEventListener.Get(Button2.gameObject).onClick = null;
        UIEventListener.Get(Button3.gameObject).onClick = null;
        UIEventListener.Get(InfoButton.gameObject).onClick = null;
        UIButton p = sender.GetComponent<UIButton>();
        // smid is read again in HandleSlotmachine and UpdateResult, so it must stay as it is until
        // the reply arrives.
        smid = (int)p.Data;
        bool isuse = false;
        if (smid == 0)
        {
            if (getcountkey(smList[0]) > 0 && getcountkey(smList[1]) > 0 && getcountkey(smList[2]) > 0)
            {
                iscrazy = true;
                isuse = true;
            }
        }
        else if (smid == 1)
        {
            if (getcountkey(smList[smid - 1]) > 0)
            {
                iscrazy = false;
                isuse = true;
            }
        }
        else if (smid == 2)
        {
            if (getcountkey(smList[smid - 1]) > 0)
            {
                iscrazy = false;
                isuse = true;
            }
        }
        else if (smid == 3)
        {
            if (getcountkey(smList[smid - 1]) > 0)
            {
                iscrazy = false;
                isuse = true;
            }
        }
        if (isuse)
        {
            ISFSObject param = new SFSObject();
            param.PutInt("id", smid);
            param.PutBool("iscrazy", iscrazy);
            NetworkManager.Instance.SendRequest(param, Comands.slotmachine, true, HandleSlotmachine);
        }
        else
        {
            UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;

            string msg = Helper.GetLocalizationValue("need_keys");
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", msg);
        }
    }
    /// <summary>
    /// Starts the fast phase. n 0 sets all three reels moving and turns on the effect; n 1..3 start
    /// only reel n-1. Any other value starts nothing.
    /// </summary>
    void UpdateResult(int n)
    {
        if (n == 0)
        {
            startMove[0] = true;
            startMove[1] = true;
            startMove[2] = true;
            SetAniPlayState(true);
        }
        else if (n == 1)
        {
            startMove[0] = true;
        }
        else if (n == 2)
        {
            startMove[1] = true;
        }
        else if (n == 3)
        {
            startMove[2] = true;
        }
    }
    /// <summary>
    /// Applies a spin result locally, then starts the reels. The all-reel path reads three indexes
    /// and items, and the single path reads one of each under different keys. For each machine
    /// spun, the cost is paid and the won item is merged into the bag by id. The reward line is
    /// then built from numListN at the result index.
    /// </summary>
    private void HandleSlotmachine(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            if (iscrazy)
            {
                resultIndex[0] = dt.GetInt("index1");
                resultIndex[1] = dt.GetInt("index2");
                resultIndex[2] = dt.GetInt("index3");
                obj[0] = dt.GetSFSObject("item1");
                obj[1] = dt.GetSFSObject("item2");
                obj[2] = dt.GetSFSObject("item3");
                isdouble = dt.GetBool("isdouble");
                for (int j = 0; j < 3; j++)
                {
                    // buttonlabel returns 0 when the key is held, so this branch pays with a key.
                    // A bag entry holding 1 or fewer is removed; otherwise its count drops by one.
                    // In the other branch, open_gold is taken from Gold.
                    if (buttonlabel(smList[j]) == 0)
                    {
                        UserBag ub = Helper.GetUserBagByItemId(smList[j].open_key);
                        Debug.Log("ub.num=" + ub.num);
                        if (ub.num <= 1)
                        {
                            GlobalData.userBagList.Remove(ub);
                        }
                        else
                        {
                            ub.num--;
                        }
                    }
                    else
                    {
                        Helper.SetResourceCount("Gold", -smList[j].open_gold);
                    }
                    // The server's userinfo replaces the global record, but wheat and shiqi are
                    // read from the old record first and written back, so only the other fields
                    // come from the reply.
                    int wheat = GlobalData.userInfo.wheat_count;
                    int shiqi = GlobalData.userInfo.shiqi_count;
                    ISFSObject userInfoData = dt.GetSFSObject("userinfo");
                    GlobalData.userInfo = new UserInfo(userInfoData);
                    GlobalData.userInfo.wheat_count = wheat;
                    GlobalData.userInfo.shiqi_count = shiqi;
                    UserBag bag = new UserBag();
                    bag.ISFSObjectToBean(obj[j]);
                    bag.item = (Item)GlobalData.ItemList[bag.item_id.ToString()];
                    // A bag entry with the same id is updated in place, and only a new id is
                    // appended, so stacks are not duplicated.
                    UserBag existedBag = null;
                    foreach (UserBag ub in GlobalData.userBagList)
                    {
                        if (ub.id == bag.id)
                        {
                            existedBag = ub;
                            ub.CopyFrom(bag);
                            break;
                        }
                    }
                    if (existedBag == null)
                    {
                        GlobalData.userBagList.Add(bag);
                    }
                }
                // Counts are scaled for display: isdouble with the isEvent key present shows three
                // times the table amount, and isdouble alone shows two. Example: a table count of
                // 5 at the result index shows as *15 or *10.
                if (isdouble)
                {
                    if (dt.ContainsKey("isEvent"))
                    {
                        isevent = true;
                        labelstr = "恭喜!获得三倍奖励:" + "[92d8ff]" + obj[0].GetUtfString("name") + "*" + (numList1[resultIndex[0]] * 3) + "," + obj[1].GetUtfString("name") + "*" + (numList2[resultIndex[1]] * 3) + "," + obj[2].GetUtfString("name") + "*" + (numList3[resultIndex[2]] * 3);
                    }
                    else 
                    {
                        isevent = false;
                        labelstr = "恭喜!获得双倍奖励:" + "[92d8ff]" + obj[0].GetUtfString("name") + "*" + (numList1[resultIndex[0]] * 2) + "," + obj[1].GetUtfString("name") + "*" + (numList2[resultIndex[1]] * 2) + "," + obj[2].GetUtfString("name") + "*" + (numList3[resultIndex[2]] * 2);
                    }
                }
                else
                {
                    labelstr = "恭喜!获得奖励:" + "[92d8ff]" + obj[0].GetUtfString("name") + "*" + numList1[resultIndex[0]] + "," + obj[1].GetUtfString("name") + "*" + numList2[resultIndex[1]] + "," + obj[2].GetUtfString("name") + "*" + numList3[resultIndex[2]];
                }
            }
            else
            {
                resultIndex[smid - 1] = dt.GetInt("resultindex");
                obj[smid - 1] = dt.GetSFSObject("newitem");
                if (buttonlabel(smList[smid - 1]) == 0)
                {
                    UserBag bag = Helper.GetUserBagByItemId(smList[smid - 1].open_key);
                    Debug.Log("ub.num=" + bag.num);
                    if (bag.num <= 1)
                    {
                        GlobalData.userBagList.Remove(bag);
                    }
                    else
                    {
                        bag.num--;
                    }
                }
                else
                {
                    Helper.SetResourceCount("Gold", -smList[smid - 1].open_gold);
                }
                int wheat = GlobalData.userInfo.wheat_count;
                int shiqi = GlobalData.userInfo.shiqi_count;
                ISFSObject userInfoData = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(userInfoData);
                GlobalData.userInfo.wheat_count = wheat;
                GlobalData.userInfo.shiqi_count = shiqi;
                UserBag newbag = new UserBag();
                newbag.ISFSObjectToBean(obj[smid - 1]);
                newbag.item = (Item)GlobalData.ItemList[newbag.item_id.ToString()];
                UserBag existedBag = null;
                foreach (UserBag bag in GlobalData.userBagList)
                {
                    if (bag.id == newbag.id)
                    {
                        existedBag = bag;
                        bag.CopyFrom(newbag);
                        break;
                    }
                }
                if (existedBag == null)
                {
                    GlobalData.userBagList.Add(newbag);
                }
                // Picks the count list matching smid, so the text uses the same table OnAction3
                // loaded for this reel.
                List<int> numdList = new List<int>();
                if (smid == 1)
                {
                    numdList = numList1;
                }
                else if (smid == 2)
                {
                    numdList = numList2;
                }
                else if (smid == 3)
                {
                    numdList = numList3;
                }
                // showId is what the single-reel popup in ResultPage displays.
                showId = obj[smid - 1].GetInt("item_id");

                labelstr = "恭喜!获得奖励:" + "[92d8ff]" + obj[smid - 1].GetUtfString("name") + "*" + numdList[resultIndex[smid - 1]];
            }
            // The reels start only after the bag and user data are updated, so ResultPage reads
            // current key counts when it refreshes the buttons.
            UpdateResult(smid);
        }
        else if (sync_error == 2)
        {
            // The spin was refused: the buttons and key counts are restored, the reward line is
            // hidden, and no reel starts.
            UIToast.Create(Helper.GetLocalizationValue("need_keys"));
            UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;

            Button1.transform.Find("gold").gameObject.SetActive(false);
            Button1.transform.Find("bronze_key").gameObject.SetActive(true);
            Button1.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);

            Button2.transform.Find("gold").gameObject.SetActive(false);
            Button2.transform.Find("bronze_key").gameObject.SetActive(true);
            Button2.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);

            Button3.transform.Find("gold").gameObject.SetActive(false);
            Button3.transform.Find("bronze_key").gameObject.SetActive(true);
            Button3.transform.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);
            lab1.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Reply to get_birth, sent when the tab opens or after an animation ends. On success the wheel
    /// is redrawn by updateBirth; sync_error 2 clears isauction and shows a toast. Both wheel
    /// buttons are bound on every path, which also re-enables them after OnAuctionbirth cleared
    /// them.
    /// </summary>
    private void HandleBirth(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            ISFSObject birthobj = dt.GetSFSObject("birthobj");
            updateBirth(birthobj);
        }
        else if (sync_error == 2)
        {
            isauction = false;
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
        UIEventListener.Get(BirthButton.gameObject).onClick = OnAuctionbirth;
        UIEventListener.Get(ResetBirthButton.gameObject).onClick = OnAuctionresetbirth;
    }

    /// <summary>
    /// Redraws the twelve boxes from a birth state object. birth_id picks the Birth config, times
    /// is how many boxes are taken, and item_1..item_times hold their 0-based indexes. Taken boxes
    /// show only their frame; the others show their configured hero, item or equipment. When times
    /// equals birth_times_1 or birth_times_2, the first taken box becomes a slot showing item 26
    /// with the matching count.
    /// </summary>
    private void updateBirth(ISFSObject birthobj)
    {
        Birth birthData = (Birth)GlobalData.BirthList[birthobj.GetInt("birth_id").ToString()];
        itemList = new List<int>();
        birthtimes = birthobj.GetInt("times");
        freetimes = birthobj.GetInt("free_times");
        for (int i = 1; i <= birthtimes; i++)
        {
            itemList.Add(birthobj.GetInt("item_" + i));
        }
        itemidList = new List<int>();
        itemidList.Add(birthData.item_id_1);
        itemidList.Add(birthData.item_id_2);
        itemidList.Add(birthData.item_id_3);
        itemidList.Add(birthData.item_id_4);
        itemidList.Add(birthData.item_id_5);
        itemidList.Add(birthData.item_id_6);
        itemidList.Add(birthData.item_id_7);
        itemidList.Add(birthData.item_id_8);
        itemidList.Add(birthData.item_id_9);
        itemidList.Add(birthData.item_id_10);
        itemidList.Add(birthData.item_id_11);
        itemidList.Add(birthData.item_id_12);
        typeList = new List<int>();
        typeList.Add(birthData.item_type_1);
        typeList.Add(birthData.item_type_2);
        typeList.Add(birthData.item_type_3);
        typeList.Add(birthData.item_type_4);
        typeList.Add(birthData.item_type_5);
        typeList.Add(birthData.item_type_6);
        typeList.Add(birthData.item_type_7);
        typeList.Add(birthData.item_type_8);
        typeList.Add(birthData.item_type_9);
        typeList.Add(birthData.item_type_10);
        typeList.Add(birthData.item_type_11);
        typeList.Add(birthData.item_type_12);
        numList = new List<int>();
        numList.Add(birthData.item_num_1);
        numList.Add(birthData.item_num_2);
        numList.Add(birthData.item_num_3);
        numList.Add(birthData.item_num_4);
        numList.Add(birthData.item_num_5);
        numList.Add(birthData.item_num_6);
        numList.Add(birthData.item_num_7);
        numList.Add(birthData.item_num_8);
        numList.Add(birthData.item_num_9);
        numList.Add(birthData.item_num_10);
        numList.Add(birthData.item_num_11);
        numList.Add(birthData.item_num_12);
        for (int i = 0; i < 12; i++)
		{
            Transform tfbox = birthbox.transform.Find("turnplate/boxs/box_"+(i+1));

            // Example: times 2 with item_1 = 4 and item_2 = 9 marks box_5 and box_10 as taken.
            bool on = true;
            for (int j = 0; j < itemList.Count; j++)
            {
                if (i == itemList[j])
                {
                    on = false;
                }
            }
            UpdateBirthItem(tfbox, itemidList[i], typeList[i], numList[i], on);
		}
        if (birthtimes == birthData.birth_times_1)
        {
			for (int i = 0; i < 12; i++)
			{
				Transform tfbox = birthbox.transform.Find("turnplate/boxs/box_"+(i+1));
				Transform itemTrans = tfbox.transform.Find("frame");
				// After the loop above, only taken boxes have their frame active, so this finds
				// the first of them. With no taken box, nothing changes.
				if (itemTrans.gameObject.activeSelf)
				{
                    UpdateBirthgold(tfbox, 26, birthData.birth_count_1);
					break;
				}

			}
        }
        else if (birthtimes == birthData.birth_times_2)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform tfbox = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                Transform itemTrans = tfbox.transform.Find("frame");
                if (itemTrans.gameObject.activeSelf)
                {
                    UpdateBirthgold(tfbox, 26, birthData.birth_count_2);
                    break;
                }

            }
        }

        // A remaining free spin shows a price of 0; otherwise the config's gold price is shown.
        if (freetimes > 0)
        {
            birthnum.gameObject.GetComponent<UILabel>().text = "" + 0;
		}
        else 
		{
            birthnum.gameObject.GetComponent<UILabel>().text = "" + birthData.gold;

		}
        // The reset price falls by 100 per taken box: 0 taken shows 500, 3 taken shows 200, and 5
        // or more show 0. ResetBirthback charges the same amount.
        if (birthtimes < 5)
        {
            resetbirthnum.gameObject.GetComponent<UILabel>().text = "" + (500 - 100 * birthtimes);
            resetbirthnum.gameObject.SetActive(true);
            resetbirthnum.transform.parent.Find("gold").gameObject.SetActive(true);
        }
        else 
        {
            resetbirthnum.gameObject.GetComponent<UILabel>().text = "" + 0;
            resetbirthnum.gameObject.SetActive(true);
            resetbirthnum.transform.parent.Find("gold").gameObject.SetActive(true);
		}
        resetbirthtext.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns a box into the special slot: every child is hidden, then the birth child shows the
    /// icon of item_id and the count. Birthback later looks for this active birth child to resolve
    /// a result above 11.
    /// </summary>
    private void UpdateBirthgold(Transform itemTrans, int item_id, int num)
    {
        foreach (Transform child in itemTrans)
        {
            child.gameObject.SetActive(false);
        }
        Transform child1 = itemTrans.transform.Find("birth");

        child1.gameObject.SetActive(true);
        child1.transform.Find("portrait").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id.ToString()]).icon;
        child1.transform.Find("number").GetComponent<UILabel>().text = num.ToString();
    }

    /// <summary>
    /// Draws one box. All children are hidden, then one is shown: the frame for a taken box, or
    /// else a child chosen by item_type. Type 0 is a hero from csvTable, type 1 an item whose count
    /// is hidden when it is 1, and type 2 equipment from equipmentList. Any other type leaves the
    /// box empty.
    /// </summary>
    private void UpdateBirthItem(Transform itemTrans, int item_id, int item_type, int num, bool on)
    {
        foreach (Transform child in itemTrans)
        {
            child.gameObject.SetActive(false);
        }
        if (!on)
        {
            Transform child2 = itemTrans.transform.Find("frame");
            child2.gameObject.SetActive(true);
        }
        else if (item_type == 0)
        {
            Transform child = itemTrans.transform.Find("hero");
            child.gameObject.SetActive(true);
            CsvData csvData = (CsvData)GlobalData.csvTable[item_id.ToString()];
            child.transform.Find("portrait").GetComponent<UISprite>().spriteName = csvData.portrait;
            SetHeroFiveElementIcon(csvData, child.transform.Find("five_element").GetComponent<UISprite>(), 1);
            SetHeroStarLevel(csvData.grade, child.transform.Find("stars"));
            child.Find("frame").GetComponent<UISprite>().spriteName = "card_frame_" + csvData.grade;
            child.Find("star_back").GetComponent<UISprite>().spriteName = "battle_7_" + csvData.grade;
        }
        else if (item_type == 1)
        {
            Transform child = itemTrans.transform.Find("item");
            child.gameObject.SetActive(true);
			child.transform.Find("portrait").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id.ToString()]).icon;

			child.transform.Find("number").GetComponent<UILabel>().text = num + "";
            if (num == 1)
            {
                child.transform.Find("number").gameObject.SetActive(false);
                child.transform.Find("Child").gameObject.SetActive(false);
            }
            else
            {
                child.transform.Find("number").gameObject.SetActive(true);
                child.transform.Find("Child").gameObject.SetActive(true);
            }
        }
        else if (item_type == 2)
        {
            Transform child = itemTrans.transform.Find("equ");
            child.gameObject.SetActive(true);
            Equipment equ= (Equipment)GlobalData.equipmentList[item_id.ToString()];
            child.transform.Find("skill").GetComponent<UISprite>().spriteName = equ.icon;
            SetHeroStarLevel(equ.star_level, child.transform.Find("stars"));
            child.Find("skill_back").GetComponent<UISprite>().spriteName = "card_frame_" + equ.star_level;
            child.Find("star_back").GetComponent<UISprite>().spriteName = "battle_7_" + equ.star_level;
        }
    }

    /// <summary>
    /// Fills the auction card from a getauction reply: highest bid, own bid, leading bidder's name,
    /// and the hero's card, name and element backing. Setting isauction lets OnAuctionAction send
    /// bids, and end becomes the deadline that Updatetime counts down. sync_error 2 marks the
    /// auction as not running.
    /// </summary>
    private void HandleAuction(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int top10 = dt.GetInt("top10");
            int hero_id = dt.GetInt("hero_id");
            maxgold.text = dt.GetInt("maxgold") + "";
            mygold.text = dt.GetInt("mygold") + "";
            user_name.text = dt.GetUtfString("user_name") + "";
            CsvData csvData = (CsvData)GlobalData.csvTable[hero_id.ToString()];
            hero_name.text = csvData.name;
            hero_name_1.text = Helper.GetLocalizationValue(csvData.nickname_key);
            five_element_back.gameObject.GetComponent<UISprite>().spriteName = getfive_element(csvData.five_element);
            UpdateCard(csvData.card, portrait.gameObject.GetComponent<UITexture>(), new Vector3(320, 320, 1));

            isauction = true;
            end = dt.GetInt("endtime");
            Updatetime();
        }
        else if (sync_error == 2)
        {
            isauction = false;
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
    }
    /// <summary>
    /// Both wheel buttons are disabled before the request. HandleBirth re-enables them once the
    /// animation ends and the state is fetched, and Birthback re-enables them directly on
    /// sync_error 4.
    /// </summary>
    private void OnAuctionbirth(GameObject sender)
    {
        if (Helper.isfull())
        {
            return;
        }
        UIEventListener.Get(BirthButton.gameObject).onClick = null;
        UIEventListener.Get(ResetBirthButton.gameObject).onClick = null;
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.birth, true, Birthback);        
    }
    private void OnAuctionresetbirth(GameObject sender)
    {
        // Unlike OnAuctionbirth, the reset request neither checks Helper.isfull nor disables the
        // buttons.
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.reset_birth, true, ResetBirthback);        
    }
    /// <summary>
    /// 轮盘 抽奖
    /// </summary>
    public void Birthback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            // result is the 0-based box where the halo must stop; EndBirth compares it with
            // (starttime/10)%12.
            result = dt.GetInt("item");
            int itemid = dt.GetInt("itemid");
            int type = dt.GetInt("type");
            ISFSObject m = dt.GetSFSObject("itemobj");
            // Gold is taken locally only when no free spin was left, using a fixed 200.
            if (freetimes == 0)
            {
                Helper.SetResourceCount("Gold", -200);
            }
            // Same carry-over of wheat and shiqi as in HandleSlotmachine.
            int wheat = GlobalData.userInfo.wheat_count;
            int shiqi = GlobalData.userInfo.shiqi_count;
            ISFSObject userInfoData = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userInfoData);
            GlobalData.userInfo.wheat_count = wheat;
            GlobalData.userInfo.shiqi_count = shiqi;
            // The prize is added by kind: type 0 appends a hero, type 2 appends equipment, and any
            // other type is merged into the bag by id.
            if (m != null)
            {
                if (type == 0)
                {
                    UserHero hero = new UserHero(m);
                    GlobalData.UserHeroList.Add(hero);
                }
                else if (type == 2)
                {
                    UserEquipment equ = new UserEquipment(m);
                    GlobalData.userEquipmentList.Add(equ);
                }
                else
                {
                    UserBag bag = new UserBag(m);
                    UserBag existedBag = null;
                    foreach (UserBag ub in GlobalData.userBagList)
                    {
                        if (ub.id == bag.id)
                        {
                            existedBag = ub;
                            ub.CopyFrom(bag);
                            break;
                        }
                    }
                    if (existedBag == null)
                    {
                        GlobalData.userBagList.Add(bag);
                    }
                }                
            }
            // A result above 11 points at the special slot rather than a box. It is replaced by
            // the index of the box whose birth child is active, the box that updateBirth set up.
            if (result > 11)
            {
                for (int i = 0; i < 12; i++)
                {
                    Transform itemTrans = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                    Transform child = itemTrans.transform.Find("birth");
                    if (child.gameObject.activeSelf)
                    {
                        result = i;
                        break;
                    }                                 
                }
            }

            // Starts the blink-then-travel chain that Update drives. The wheel is redrawn only
            // when UpdateGetBirth fetches the state afterwards.
            starton = true;
            
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
        else if (sync_error == 4)
        {

            // This reply carries a fresh wheel state, which is drawn and the buttons re-enabled
            // without any animation.
            ISFSObject b = dt.GetSFSObject("birthobj");
            updateBirth(b);
            UIEventListener.Get(BirthButton.gameObject).onClick = OnAuctionbirth;
            UIEventListener.Get(ResetBirthButton.gameObject).onClick = OnAuctionresetbirth;  
        }
    }
    /// <summary>
    /// Applies a wheel reset. The charge is computed from birthtimes before updateBirth overwrites
    /// it. Example: 2 taken boxes give 200 - 500, a change of -300, which matches the shown price.
    /// Five or more taken boxes cost nothing.
    /// </summary>
    public void ResetBirthback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        { 
            if (birthtimes < 5)
            {
                Helper.SetResourceCount("Gold", 100 * birthtimes - 500);
            }
            ISFSObject b = dt.GetSFSObject("birthobj");
            updateBirth(b);
            int wheat = GlobalData.userInfo.wheat_count;
            int shiqi = GlobalData.userInfo.shiqi_count;
            ISFSObject userInfoData = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userInfoData);
            GlobalData.userInfo.wheat_count = wheat;
            GlobalData.userInfo.shiqi_count = shiqi;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
    }

    private void OnAuctionAction1(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(new SFSObject(), "h", true, Auctionback);
    }
    /// <summary>
    /// Bid handler shared by the three bid buttons. The step is 10, 100 or 500 by the button's
    /// object name, and 10 for any other name. Resource type 2 is checked against the step before
    /// anything is sent, and bids go out only while isauction is set.
    /// </summary>
    private void OnAuctionAction(GameObject sender)
    {        
        num = 10;
        if (sender.transform.name.Equals("gold_10"))
		{
		    num = 10;
		}
        else if (sender.transform.name.Equals("gold_100"))
		{
		    num = 100;
		}
        else if (sender.transform.name.Equals("gold_500"))
		{
		    num = 500;
		}
     
        if(!Helper.CheckResourceIsEnough(2, num))
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
            return;
        }

        if (isauction)
        {
            ISFSObject param = new SFSObject();
            param.PutInt("increment", num);
            NetworkManager.Instance.SendRequest(param, Comands.auction, true, Auctionback);
            Debug.Log("OnAuctionAction!!!!!!");
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
    }
    /// <summary>
    /// On success, updates the bid labels and charges num locally. sync_error 2 shows a toast and
    /// leaves gold unchanged.
    /// </summary>
    public void Auctionback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int top10 = dt.GetInt("top10");

            maxgold.text = dt.GetInt("maxgold") + "";
            mygold.text = dt.GetInt("mygold") + "";
            user_name.text = dt.GetUtfString("user_name") + "";
            Helper.SetResourceCount("Gold", -num);
            isauction = true;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_2"));
        }
    }

    /// <summary>
    /// Maps element values 1..5 to backing sprite names; any other value returns null.
    /// </summary>
    private string getfive_element(int five_element)
    {
        switch (five_element)
        {
            case 1:
                return "herosys_79";
            case 2:
                return "herosys_86";
            case 3:
                return "herosys_87";
            case 4:
                return "herosys_84";
            case 5:
                return "herosys_85";
        }
        return null;
    }

    /// <summary>
    /// Writes countdowns for whichever panel is open, comparing stored times with
    /// Helper.GetCurrentTime and formatting them with Helper.GetFormatTime. isRefresh is raised
    /// while a countdown is still running. The auction path lowers it after the deadline, and the
    /// worship paths only raise it.
    /// </summary>
    private void Updatetime()
    {
        int time = Helper.GetCurrentTime();
        if(sale.gameObject.activeSelf)
        {
            // Example: end 5000 at time 4700 shows 300. At 5001 the else branch shows the ended
            // text if an auction was loaded, or the placeholder if not.
            if (end - time >= 0)
            {
                endtime.text = Helper.GetFormatTime(end - time);
				endtimetxt.gameObject.SetActive(false);
                isRefresh = true;
            }
            else
            {
                if (isauction)
                {
                    endtime.text = Helper.GetLocalizationValue("EventPage_1");
                }
                else
                {
                    endtime.text = "--:--:--";
                }
				endtimetxt.gameObject.SetActive(false);
                isRefresh = false;
            }
        }
        else if (worshipPage.gameObject.activeSelf)
        {
            if (worshipPage.Find("1").gameObject.activeSelf)
            {

                // Slots never filled hold 0, which lies in the past for any positive current time,
                // so they show the return marker.
                for (int i = 0; i < worshipendtime.Length; i++)
                {
                    if (worshipendtime[i] - time >= 0)
                    {
                        playtop.Find((i + 1) + "_player/time/time").gameObject.SetActive(true);
                        playtop.Find((i + 1) + "_player/time/return").gameObject.SetActive(false);
                        playtop.Find((i + 1) + "_player/time/time").GetComponent<UILabel>().text = Helper.GetFormatTime(worshipendtime[i] - time);
                        isRefresh = true;
                    }
                    else
                    {
                        playtop.Find((i + 1) + "_player/time/time").gameObject.SetActive(false);
                        playtop.Find((i + 1) + "_player/time/return").gameObject.SetActive(true);
                    }
                }
                // envoytime comes first; once it passes, the label switches to last_moment. When
                // both have passed, the label keeps its last text.
                if (envoytime - time >= 0)
                {
                    Label_end_title.text = "使节归朝时间：";
                    Label_time.text = Helper.GetFormatTime(envoytime - time);
                    isRefresh = true;
                }
                else if (last_moment - time >= 0)
                {
                    Label_end_title.text = "活动剩余时间：";
                    Label_time.text = Helper.GetFormatTime(last_moment - time);
                    isRefresh = true;
                }
                // mytime 0 means the player has not gone out. Otherwise its countdown is shown,
                // and after it passes the label shows the returned text.
                if (mytime == 0)
                {
                    Label_retime.text = "未出战";
                }
                else if (mytime - time >= 0)
                {
                    Label_retime.text = Helper.GetFormatTime(mytime - time);
                    isRefresh = true;
                }
                else
                {
                    Label_retime.text = "已归营";
                }
            }
            else if (worshipPage.Find("2").gameObject.activeSelf)
            {
                for (int i = 0; i < playerlistendtime.Length; i++)
                {
                    // Example: begintime 1000 at time 2500 leaves 300. All five slots are walked,
                    // hidden rows included, and a row whose time has passed gets SetColor with
                    // false on its button.
                    if (playerlistendtime[i] - time + 1800 >= 0)
                    {
                        playerlist.Find(i + 1 + "/return_time/time").GetComponent<UILabel>().text = Helper.GetFormatTime(playerlistendtime[i] - time + 1800);
                        isRefresh = true;
                    }
                    else
                    {
                        playerlist.Find(i + 1 + "/return_time/time").GetComponent<UILabel>().text = "已归营"; 
                        ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").gameObject, false);
                    }
                }
            }
            else if (worshipPage.Find("rank_list").gameObject.activeSelf)
            { 
            }
        }

    }
    /// <summary>
    /// Starts the envoy battle. Once the attacks made reach the envoy's free_attack_count, a
    /// confirmation box shows count_cost_gold in place of {0}, and OnWgPve1 starts the fight on
    /// confirm. Otherwise the fight starts at once. CallBattlePve handles the outcome.
    /// </summary>
    public void OnWgPve(GameObject obj)
    {
        if (mAtktimes >= envoy.free_attack_count)
        {
            string msg = Helper.GetLocalizationValue("Worship_msg_1");
            msg = msg.Replace("{0}", envoy.count_cost_gold.ToString());
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", msg, null, OnWgPve1);
        }
        else
        {
            PveInfo pve = new PveInfo();
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPve, pve, CallBattlePve);
        }
    }
    public void OnWgPve1(ISFSObject dt)
    {
        PveInfo pve = new PveInfo();
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPve, pve, CallBattlePve);
    }
    public void OnWgPvP(GameObject obj)
    {
        // The opponent id is the user_id that HandleWorshipTop or CallBattlePvP stored in the row
        // button's Data.
        UIButton p = obj.GetComponent<UIButton>();
        int id = (int)p.Data;
        PveInfo pve = new PveInfo();
        pve.id = id;
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPvp, pve, CallBattlePvP);
    }
    /// <summary>
    /// 回调 朝拜 战斗
    /// </summary>
    public void CallBattlePve(System.Object obj)
    {
        int m = (int)obj;
        // The battle result is read from ControlFight.mControlFight.mData rather than from obj. It
        // has the same layout as a getworship reply and is applied as HandleWorship does, plus an
        // optional userinfo refresh that keeps wheat and shiqi.
        ISFSObject data = ControlFight.mControlFight.mData;
        int end = data.GetInt("end");
        int mTop = data.GetInt("mTop");

        if (end == 0)
        {
            int envoy_type = data.GetInt("envoy_type");
            int envoy_lv = data.GetInt("envoy_lv");
            int silver_count = data.GetInt("silver_count");
            int surSilver = data.GetInt("surSilver");
            int mSilver = data.GetInt("mSilver");
            last_moment = data.GetInt("last_moment");
            ISFSArray playertop = data.GetSFSArray("playertop");
            envoytime = data.GetInt("envoytime");
            if (data.ContainsKey("mTime"))
            {
                mytime = data.GetInt("mTime");
            }
            if (data.ContainsKey("mAtkTimes"))
            {
                mAtktimes = data.GetInt("mAtkTimes");
            }
            if (data.ContainsKey("userinfo"))
            {
                int wheat = GlobalData.userInfo.wheat_count;
                int shiqi = GlobalData.userInfo.shiqi_count;
                ISFSObject userInfoData = data.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(userInfoData);
                GlobalData.userInfo.wheat_count = wheat;
                GlobalData.userInfo.shiqi_count = shiqi;
            }
            
               
            envoy = (Envoy)GlobalData.EnvoyList[envoy_type + "_" + envoy_lv];
            Label_tittle.text = Helper.GetLocalizationValue(envoy.envoy_name) + "携" + silver_count + "银锭前来朝拜";
            Label_silver.text = surSilver.ToString();
            Label_mysilver.text = mSilver.ToString();

            foreach (Transform child in playtop)
            {
                child.Find("Lv").GetComponent<UILabel>().text = "Lv0";
                child.Find("sliver").GetComponent<UILabel>().text = "0";
                child.Find("name").GetComponent<UILabel>().text = "暂无玩家";
                child.Find("time/time").GetComponent<UILabel>().text = "00:00:00"; 
            }
            if (playertop.Size() > 0)
            {

                // As in HandleWorship, at most three entries fit the slots of worshipendtime.
                for (int i = 1; i <= playertop.Size(); i++)
                {
                    playtop.Find(i + "_player/Lv").GetComponent<UILabel>().text = "Lv" + playertop.GetSFSObject(i - 1).GetInt("level");
                    playtop.Find(i + "_player/sliver").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetInt("silver_count") + "";
                    playtop.Find(i + "_player/name").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetUtfString("user_name");
                    worshipendtime[i - 1] = playertop.GetSFSObject(i - 1).GetInt("begintime") + 1800;
                }
            }

            Updatetime();
        }
        else if (end == 1)
        {
            OnOpenPlayerTopPage(data);
        }
 
    }

    /// <summary>
    /// 回调 点击玩家   战斗返回
    /// </summary>
    public void CallBattlePvP(System.Object obj)
    {
        int n = (int)obj;
        // Reads the post-battle list from ControlFight.mControlFight.mData and redraws sub-panel 2
        // as HandleWorshipTop does. The difference is that the rank label shows the no-rank text
        // whatever mTop holds. Any end other than 0 switches to the final ranking.
        ISFSObject data = ControlFight.mControlFight.mData;
        int end = data.GetInt("end");
        if (end == 0)
        {
            worshipPage.Find("1").gameObject.SetActive(false);
            worshipPage.Find("2").gameObject.SetActive(true);
            worshipPage.Find("rank_list").gameObject.SetActive(false);

            int mSilver = data.GetInt("mSilver");
            int mTop = data.GetInt("mTop");
            if (data.ContainsKey("mTime"))
            {
                mytime = data.GetInt("mTime");
            }
            ISFSArray playerList = data.GetSFSArray("playerList");

            Label_mysilver2.text = mSilver.ToString();
            Label_mytop.text = Helper.GetLocalizationValue("ycls_no_rank");
            foreach (Transform item in playerlist)
            {
                item.gameObject.SetActive(false);
            }
            for (int i = 0; i < playerList.Size(); i++)
            {
                playerlist.Find((i + 1) + "").gameObject.SetActive(true);
                playerlist.Find(i + 1 + "/Lv").GetComponent<UILabel>().text = "Lv" + playerList.GetSFSObject(i).GetInt("level");
                playerlist.Find(i + 1 + "/name/name").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetUtfString("user_name");
                playerlist.Find(i + 1 + "/rank/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("top") + "";
                playerlist.Find(i + 1 + "/sliver/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("silver_count") + "";
                playerlistendtime[i] = playerList.GetSFSObject(i).GetInt("begintime");
                foreach (Transform item in playerlist.Find(i + 1 + "/heros"))
                {
                    item.gameObject.SetActive(false);
                }

                for (int j = 0; j < 3; j++)
                {
                    if (!playerList.GetSFSObject(i).ContainsKey(j + ""))
                    {
                        continue;
                    }
                    CsvData csvData = (CsvData)GlobalData.csvTable[playerList.GetSFSObject(i).GetInt(j + "").ToString()];

                    Transform childCardTrans = playerlist.Find(i + 1 + "/heros/" + j);
                    childCardTrans.gameObject.SetActive(true);
                    UISprite card_icon = childCardTrans.Find("icon").GetComponent<UISprite>();
                    card_icon.spriteName = csvData.portrait;
                    UISprite fivenLlements = childCardTrans.Find("five_element").GetComponent<UISprite>();
                    SetHeroFiveElementIcon(csvData, fivenLlements, 1);
                    Transform starTrans = childCardTrans.Find("stars");
                    if (starTrans != null)
                    {
                        SetHeroStarLevel(csvData.grade, starTrans);
                    }
                    UISprite frameImage = childCardTrans.Find("kuang").GetComponent<UISprite>();
                    frameImage.spriteName = "card_frame_" + csvData.grade;
                    Transform starBack = childCardTrans.Find("star_back");
                    if (starBack != null)
                    {
                        starBack.GetComponent<UISprite>().spriteName = "battle_7_" + csvData.grade;
                    }
                }
                Transform btn = playerlist.Find(i + 1 + "/Button");
                btn.GetComponent<UIButton>().Data = playerList.GetSFSObject(i).GetInt("user_id");
                UIEventListener.Get(btn.gameObject).onClick = OnWgPvP;
                ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").gameObject, true);
            }
            Updatetime();
        }
        else
        {
            OnOpenPlayerTopPage(data);
        }
    }
    /// <summary>
    /// Returns 0 when Helper.GetUserBagByItemId finds the machine's open_key with a non-zero num,
    /// and the machine's open_gold otherwise. HandleSlotmachine takes 0 to mean paying with a key.
    /// </summary>
    private int buttonlabel(SlotMachine sm)
    {
        int result = 0;
        UserBag ub = Helper.GetUserBagByItemId(sm.open_key);
        if (ub == null || ub.num == 0)
        {
            result = sm.open_gold;
        }
        Debug.Log("result=" + result);
        return result;
    }

    /// <summary>
    /// Sums num over every bag entry with the open_key item id and state 0; entries in another
    /// state are not counted. This total is shown on the buttons and checked before a spin.
    /// </summary>
    private int getcountkey(SlotMachine sm)
    {
        int result = 0;
        foreach (UserBag bag in GlobalData.userBagList)
        {
            if (bag.item_id == sm.open_key && bag.state == 0)
            {
                result += bag.num;
            }
        }
        Debug.Log("result=" + result);
        return result;
    }
    
    /// <summary>
    /// Closes this page and returns to the one opened before it.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
		CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
    }
    
    /// <summary>
    /// Hides the object that was clicked; the result popups use this to close themselves.
    /// </summary>
    public void OnClose(GameObject obj)
    {
        obj.gameObject.SetActive(false);
    }

    
    /// <summary>
    /// Shows the ycls panel and calls its Initialize, whether or not a sender is given.
    /// </summary>
    public void OnYclsAction(GameObject sender)
    {
        ShowTab(yclsPage.transform);
        if (sender == null)
        {
            yclsPage.GetComponent<YclsPage>().Initialize();
        }
        else
        {
            yclsPage.GetComponent<YclsPage>().Initialize();
        }
    }

    /// <summary>
    /// Shows panel t and hides the other five, comparing by object name, so the panel names must be
    /// distinct. All six panel references must be set, which Awake does.
    /// </summary>
    public void ShowTab(Transform t)
    {
        if (t.name != sale.name) { sale.gameObject.SetActive(false); }
        if (t.name != birthbox.name) { birthbox.gameObject.SetActive(false); }
        if (t.name != itemturntable.name) { itemturntable.gameObject.SetActive(false); }
        if (t.name != worshipPage.name) { worshipPage.gameObject.SetActive(false); }
        if (t.name != douJiuPage.name) { douJiuPage.gameObject.SetActive(false); }
        if (t.name != yclsPage.name) { yclsPage.gameObject.SetActive(false); }
        t.gameObject.SetActive(true);

    }
    #region 斗酒

    /// <summary>
    /// 斗酒
    /// </summary>
    private void OnDoujiuAction(GameObject sender)
    {
        // Binds the start texture's click and refreshes its state at once; Update keeps refreshing
        // it while the panel is active.
        ShowTab(douJiuPage);
        UIEventListener.Get(douJiuPage.Find("start").gameObject).onClick = OnHaveWineAction;
        UpdateDoujiuUI();
    }

    /// <summary>
    /// 点击有酒
    /// </summary>
    private void OnHaveWineAction(GameObject sender)
    {
        // The request carries no parameters; the new counts come back in the reply.
        ISFSObject param = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(param, Comands.doujiu, true, HandleDouJiu);
    }
    /// <summary>
    /// sync_error 2 and 3 each show a toast and leave the data unchanged. Otherwise wheat, shiqi
    /// and last_doujiu_time are overwritten from the reply. The new last_doujiu_time is what
    /// IsOpenDouJiuActivity uses to close the current window.
    /// </summary>
    private void HandleDouJiu(ISFSObject dt)
    {
        int synErrorCode = dt.GetInt("sync_error");
        if (synErrorCode == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("doujiu_is_not_open"));
            return;
        }
        else if (synErrorCode == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("wheat_or_shiqi_is_full"));
            return;
        }


        int wheat = dt.GetInt("wheat");
        int shiqi = dt.GetInt("shiqi");
        int time = dt.GetInt("dtime");
        GlobalData.userInfo.wheat_count = wheat;
        GlobalData.userInfo.shiqi_count = shiqi;
        GlobalData.userInfo.last_doujiu_time = time;
        UIToast.Create(Helper.GetLocalizationValue("hero_bag_9") + "" + Helper.GetLocalizationValue("hero_bag_10"));
    }

    private void UpdateDoujiuUI()
    {
        // Does nothing unless the panel is active in the hierarchy. The clickable texture is the
        // child named start, and the caption is a separate child named Start, since Transform.Find
        // is case-sensitive. Both follow IsOpenDouJiuActivity, and disabling the collider is what
        // blocks clicks while the event is closed.
        if (douJiuPage.gameObject.activeInHierarchy)
        {
            UITexture startButtonTexture = douJiuPage.Find("start").GetComponent<UITexture>();
            GameObject startText = douJiuPage.Find("Start").gameObject;
            if (IsOpenDouJiuActivity())
            {
                startText.SetActive(true);
                startButtonTexture.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                startText.SetActive(false);
                startButtonTexture.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary> 判定是否为斗酒活动开启的时间段
    /// 当前版本目前有两个时间段 12点--14点   18-20点  
    /// 当在两个时间段的任意时间点点击了任意一次斗酒活动之后该时间段将关闭
    /// </summary>
    private bool IsOpenDouJiuActivity()
    {
        bool isOpen = false;
        int nowTime = Helper.GetCurrentTime();
        // The windows are built on today's local date: 12:00 to 14:00, and six to eight hours
        // later, 18:00 to 20:00. Both bounds are inclusive.
        DateTime nowDate = DateTime.Now;
        DateTime beginTime = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day,12,0,0);
        DateTime endTime = beginTime.AddHours(2);
        DateTime beginTime2 = beginTime.AddHours(6);
        DateTime endTime2 = beginTime.AddHours(8);

        // Each bound becomes whole seconds: the constant is subtracted from the UTC ticks, the
        // result is divided by 10000 and then by 1000, and GlobalData.time_diff is added so it is
        // on the same scale as Helper.GetCurrentTime.
        int beginTimeMillisecond = (int)((beginTime.ToUniversalTime().Ticks - 621355968000000000) / 10000 / 1000)+GlobalData.time_diff;
        int endTimeMillisecond = (int)((endTime.ToUniversalTime().Ticks - 621355968000000000) / 10000 / 1000) + GlobalData.time_diff;
        int beginTimeMillisecond2 = (int)((beginTime2.ToUniversalTime().Ticks - 621355968000000000) / 10000 / 1000) + GlobalData.time_diff;
        int endTimeMillisecond2 = (int)((endTime2.ToUniversalTime().Ticks - 621355968000000000) / 10000 / 1000) + GlobalData.time_diff;

        if (nowTime >= beginTimeMillisecond &&
            nowTime <= endTimeMillisecond &&
            Helper.GetNowadayZeroDate() > GlobalData.userInfo.last_doujiu_time)
        {
            // The first window is open only when last_doujiu_time is earlier than
            // Helper.GetNowadayZeroDate, so one drink after that point closes it.
            isOpen = true;
        }
        else if (nowTime >= beginTimeMillisecond2 &&
             nowTime <= endTimeMillisecond2 &&
             (GlobalData.userInfo.last_doujiu_time < beginTimeMillisecond2 || GlobalData.userInfo.last_doujiu_time > endTimeMillisecond2))
        {
            // The second window stays open unless the last drink falls inside it. A drink at 12:30
            // still leaves 18:00 to 20:00 open, while a drink at 18:30 closes it.
            isOpen = true;
        }
        else
        {
            isOpen = false;
        }
        return isOpen;
    }
    #endregion

   public void WgLookInfo(GameObject obj)
    {
        // Toggles the given object's visibility.
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }

    public void itemturntableInfo(GameObject obj)
    {
        // Toggles the slot machine info panel. It is bound both to InfoButton and to the panel
        // itself, so clicking the open panel closes it.
        GameInfo.gameObject.SetActive(!GameInfo.gameObject.activeInHierarchy);
    }
}
