/*
 * Lays out the battle victory panel for the current battle type. Init looks up the frames, three
 * buttons and eight reward rows by child name, once. InitUiBg picks the reward icon and text, and
 * hides rows 2 to 7. It then re-shows the rows for that battle type and writes the frame Y
 * positions, one frame's Y scale and every row's Y. It also stores the first frame's Y as the
 * target for MoveY. PlayPosition moves a transform in fixed steps.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class VictoryStyle : MonoBehaviour
{
    public static AudioSource audioClip;

    public Transform[] FrameList;
    public Transform[] ContentList;
    public Transform Content;

    public UIButton[] Btn;
    public GameObject m_Win;

    public Animator mAnimator;

    /// <summary>
    /// Set by InitUiBg from c[0] and read by MoveY as the end height.
    /// </summary>
    float v2EndPlayY;

    public void Init(Transform Main)
    {
        // Content is set by the first Init, so later calls return at once and keep the cached
        // references.
        if (Content != null)
            return ;

        FrameList = new Transform[3];
        ContentList = new Transform[8];
        Btn = new UIButton[3];

        for (int i = 0; i < FrameList.Length; i++)
        {
            FrameList[i] = Main.Find((i + 1) + string.Empty);
        }
        // These three assignments replace the loop's results. Frame "1" is taken from Main's
        // parent, while "2" and "3" are taken from Main.
        FrameList[0] = Main.parent.Find("1");
        FrameList[1] = Main.Find("2") ;
        FrameList[2] = Main.Find("3") ;

        for (int i = 0; i < 3; i++)
        {
            // The buttons are children of frame 1 named "0", "1" and "2".
            Transform mbn = FrameList[1].Find(i+string.Empty);
            Btn[i] = mbn.GetComponent<UIButton>();
        }

        Content = Main.Find("Content");

        ContentList[0] = Content.Find("huodeziyuan");
        ContentList[1] = Content.Find("huodekapai");
        ContentList[2] = Content.Find("huorank");
        ContentList[3] = Content.Find("attack_top");
        ContentList[4] = Content.Find("silver_top");
        ContentList[5] = Content.Find("rob_s");
        ContentList[6] = Content.Find("rob_f");
        ContentList[7] = Content.Find("activity_silver_top");
    }

    /// <summary>
    /// Needs Init first, because ContentList and FrameList must be filled. Isbool chooses between
    /// the layout that shows the card row (ContentList[1]) and the shorter one without it.
    /// </summary>
    public void InitUiBg( bool Isbool = true)
    {
        UISprite m_Sprite = ContentList[0].Find("1/icon").GetComponent<UISprite>();
        UILabel mLabel = ContentList[0].Find("1/Label_1").GetComponent<UILabel>();

        if (ControlFight.mControlFight.mType == ControlFight.BattleType.Ycls)
        {
            m_Sprite = ContentList[0].Find("1/icon").GetComponent<UISprite>();
            m_Sprite.spriteName = "other_12";
            m_Sprite.width = 40;
            m_Sprite.height = 38;

            mLabel = ContentList[0].Find("1/Label_1").GetComponent<UILabel>();
            mLabel.text = Helper.GetLocalizationValue("award_star");
        }
        else
        {
            m_Sprite = ContentList[0].Find("1/icon").GetComponent<UISprite>();
            m_Sprite.spriteName = "EXP";
            m_Sprite.width = 38;
            m_Sprite.height = 30;

            mLabel = ContentList[0].Find("1/Label_1").GetComponent<UILabel>();
            mLabel.text = Helper.GetLocalizationValue("award_exp");
        }

        ContentList[2].gameObject.SetActive(false);
        ContentList[3].gameObject.SetActive(false);
        ContentList[4].gameObject.SetActive(false);
        ContentList[5].gameObject.SetActive(false);
        ContentList[6].gameObject.SetActive(false);
        ContentList[7].gameObject.SetActive(false);
        
        // If the battle type matches no branch below, these stay all zero. Every row then goes to
        // Y 0 and frame 2 gets a Y scale of 0.
        float[] c = new float[FrameList.Length];
        float[] d = new float[ContentList.Length];

        Debug.Log("mType" + ControlFight.mControlFight.mType);

        if (ControlFight.mControlFight.mType == ControlFight.BattleType.Pve 
            || ControlFight.mControlFight.mType == ControlFight.BattleType.Ycls
            || ControlFight.mControlFight.mType == ControlFight.BattleType.BzPvp)
        {
            // c holds the Y of frames 0 and 1 and the Y scale of frame 2. d holds the Y of each of
            // the eight rows, in ContentList order.
            if (Isbool)
            {
                c = new float[] { 265, 0, 1 };
                d = new float[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            }
            else
            {
                c = new float[] { 190, 100, 0.63f };
                d = new float[] { -78, 0, 0, 0, 0, 0, 0, 0 };
            }
        }
        else if (ControlFight.mControlFight.mType == ControlFight.BattleType.Pvp)
        {
            if (Isbool)
            {
                c = new float[] { 332, -77, 1.3f };
                d = new float[] { -5, -76, 67, 58, 0, 0, 0, 0 };
            }
            else
            {
                c = new float[] { 245, 27, 0.9f };
                d = new float[] { -90, 00, -15, -30, 00, 0, 0, 0 };
            }
            // Pvp also shows the rank row and the attack_top row.
            ContentList[2].gameObject.SetActive(true);
            ContentList[3].gameObject.SetActive(true);
        }
            
        else if (ControlFight.mControlFight.mType == ControlFight.BattleType.JfPvp)
        {
            if (Isbool)
            {
                c = new float[] { 303, -38, 1.15f };
                d = new float[] { 39, -34, 00, 0, 99, 0, 0, 0 };
            }
            else
            {
                c = new float[] { 206, 85, 0.7f };
                d = new float[] { -47, 0, 00, 0, 16.5f, 0, 0, 0 };
            }
            ContentList[4].gameObject.SetActive(true);
        }
        else if (ControlFight.mControlFight.mType == ControlFight.BattleType.LdPvp)
        {
            ///掠夺碎片
            if (ControlFight.mControlFight.mVictoryNew.mBattleEndData.frag_id != 0)
            {
                // A nonzero frag_id shows the rob_s row with its layout; otherwise the rob_f row
                // is shown with a taller layout.
                ContentList[5].gameObject.SetActive(true);
                if (Isbool)
                {
                    c = new float[] { 315, -41, 1.15f };
                    d = new float[] { 41.2f, -45.9f, 0f, 0f, 0f, 93.4f, 0, 0 };
                }
                else
                {
                    c = new float[] { 204, 85, 0.7f };
                    d = new float[] { -47, 0, 00, 00f, 0f, 16.5f, 0, 0 };
                }
            }
            else
            {
                ContentList[6].gameObject.SetActive(true);
                if (Isbool)
                {
                    c = new float[] { 345, -86.3f, 1.35f };
                    d = new float[] { 80.8f, -83.1f, 00f, 0, 0, 0, 136.4f, 0 };
                }
                else
                {
                    c = new float[] { 250, 32, 0.9f };
                    d = new float[] { -11.8f, 0, 00f, 0f, 0f, 0f, 20, 0 };
                }
            }
        }
        else if (ControlFight.mControlFight.mType == ControlFight.BattleType.WgPve
                || ControlFight.mControlFight.mType == ControlFight.BattleType.WgPvp)
        {
            // These types always use the short layout, so the card row is hidden at the end of
            // this method.
            Isbool = false;
            c = new float[] { 204, 85, 0.7f };
            d = new float[] { -47, 0, 00, 00f, 0f, 16.5f, 0, 18 };
            ContentList[7].gameObject.SetActive(true);
        }


        for (int i = 0; i < 2; i++)
        {
            // Only frames 0 and 1 are moved; frame 2 is only scaled.
            SetlocalPosition(FrameList[i].transform, c[i]);
        }

        SetlocalScale(FrameList[2].transform, c[2]);

        for (int i = 0; i < ContentList.Length; i++)
        {
            SetlocalPosition(ContentList[i], d[i]);
        }

        // For example, Pvp with Isbool true gives 332, which MoveY later slides this panel to.
        v2EndPlayY = c[0];
        ContentList[1].gameObject.SetActive(Isbool);
    }

    void SetlocalPosition(Transform item,float y)
    {
        // Only Y changes; X and Z are kept.
        item.localPosition = new Vector3(item.localPosition.x, y, item.localPosition.z);
    }

    void SetlocalScale(Transform item, float y)
    {
        item.localScale = new Vector3(item.localScale.x, y, item.localScale.z);
    }

    public void PlaySound()
    {
        VictoryStyle.audioClip = ControlFight.PlaySound(VictoryStyle.audioClip, transform, "Sound/effect/zhandoushengli");
    }

    public void AniPlayEnd1()
    {
        mAnimator.enabled = false;
        // Stops the animator and resets its "Type" integer parameter to 0.
        mAnimator.SetInteger("Type", 0);
    }

    public IEnumerator MoveY()
    {
        // Slides this panel vertically from its current height to v2EndPlayY over 0.5 seconds,
        // keeping X.
        yield return StartCoroutine(PlayPosition(transform, new Vector2(transform.localPosition.x, transform.localPosition.y), new Vector2(transform.localPosition.x, v2EndPlayY), 0.5f));
    }

    public static IEnumerator PlayPosition(Transform obj, Vector2 Start, Vector2 End, float time)
    {
        // 使每次缓慢移动
        float _Time = 0.02f;
        // 移动速度
        Vector2 speed = (End - Start) / ((float)1 * time) * _Time;
        // 移动次数
        int index = Mathf.CeilToInt(time / (_Time * (float)1));

        Debug.Log("index" + index + "speed" + speed);
        // The step size is the distance times 0.02 divided by time. With time 0.5 each step moves
        // 4% of the distance, about 25 steps, one per fixed update, added to the current position.
        for (int i = 0; i < index; i++)
        {
            obj.localPosition = new Vector3(obj.localPosition.x + speed.x, obj.localPosition.y + speed.y, 0);
            yield return CommAnimation.WaitForFixedUpdate();
        }
        // Snaps to End and sets Z to 0, so any drift or extra step from the rounded step count is
        // removed.
        obj.localPosition = new Vector3(End.x, End.y, 0);
    }

}
