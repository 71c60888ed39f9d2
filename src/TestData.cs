/*
 * Runs a scripted test battle. Two lists of 19 heroes, each with fc 100 and random hero_id,
 * element and grade, are built; BattleProcess then pairs the front heroes round after round,
 * adding one BattleDps per round to mBattleData, until a side's index passes its list length. A
 * dead hero is moved to the end of its list and its side's index goes up; GetIndex returns -1 or
 * -2 once a side is exhausted. Restrain, IsRestrain, ResurgenceHero, GetHeroDataList and DebugList
 * are helpers alongside that loop.
 */
using System;
using System.Collections.Generic;
using System.Reflection  ;
using UnityEngine;

public class TestData
{

    /// <summary>
    /// Read through IsRestrain with both elements minus one, so each argument must be 1 to 5;
    /// IsRestrain(1,4) reads row 0, column 3.
    /// </summary>
    public static int[,] Restrain = new int[,]
    {
        //金木水火土
        {0, 1, 0, 2, 0 },
        {2, 0, 0, 0, 1},
        {0, 0, 0, 1, 2},
        {1, 0, 2, 0, 0},
        {0, 2, 1, 0, 0}
    };


    public List<HeroData> mAttackList;         //左边英雄
    public List<HeroData> mDefendList;         //右边方

    /// <summary>
    /// Counts the side's dead heroes; once it reaches the list count, that side is out.
    /// </summary>
    private int mAttackIndex;                  //左边看Index 索引  
    private int mDefendIndex;                  //右边看Index 索引
    public BattleData mBattleData = new BattleData();

    /// <summary>
    /// 战斗数数值
    /// </summary>
    /// <returns></returns>
    public List<BattleDps> GetListBattleDps()
    {
        return mBattleData.BattleList;
    }
    public void Init()
    {
        ControlFight.mTileAni.mSkillAni.Init();
        BattleProcess();
    }

    /// <summary>
    /// 战斗处理
    /// </summary>
    public void BattleProcess()
    {
        //获取英雄数据队列
        mAttackList = AttackList();
        mDefendList = DefendList();

        mBattleData.BattleList = new List<BattleDps>();
        mAttackIndex = 0;
        mDefendIndex = 0;
        int i = 0;
        #region test
        for (; ; )
        {
            // The attack side is checked first, so when both run out together Result is 2. With
            // every fc at 100, both front heroes die each round, and after 19 rounds Result
            // becomes 2.
            int attack = GetIndex(true);                     //Attack的 队列
            int defend = GetIndex(false);                    //Defend的 队列

            if (attack == -1)
            {
                mBattleData.Result = 2;
                break;
            }
            if (defend == -2)
            {
                mBattleData.Result = 1;
                break;
            }


            BattleDps MBP = new BattleDps();
            // Always the first entries, since dead heroes are moved to the end and the next live
            // hero moves up.
            HeroData ad = mAttackList[0];
            HeroData dd = mDefendList[0];

       
            MBP.attack_potency = ad.fc;
            MBP.defend_potency = dd.fc;
            
            MBP.type = 1;
           
            MBP.defend_reviveId = "0,3";
            MBP.attack_reviveId = "0,3";
            // Each side's new fc is the opponent's fc negated, not a subtraction: 100 against 100
            // leaves both at -100.
            MBP.attack_hit_dps = -dd.fc;
            MBP.defend_hit_dps = -ad.fc;
            ad.fc = MBP.attack_hit_dps;
            dd.fc = MBP.defend_hit_dps;

            

            if (ad.fc <= 0)
            {
                HeroDeath(true, ad);//英雄阵亡
            }
            if (dd.fc <= 0)
            {
                HeroDeath(false, dd);//英雄阵亡
            }
            MBP.item_id = 0;
            mBattleData.BattleList.Add(MBP);
            i++;
        }
        #endregion
    }

    private void ResurgenceHero(bool ISbool, List<int> ListIndex)
    {
        //0.1判断是左边还是右边角色
        List<HeroData> List;
        if (ISbool)
        {
            List = this.mAttackList;
        }
        else
        {
            List = this.mDefendList;
        }

        // last is the final live hero's position, or -1 if none. Example: [A live, B dead, C dead]
        // with C's id listed: C gets fc 100 and moves to position 1, giving [A, C, B], and the
        // dead count drops from 2 to 1.
        int last = List.FindLastIndex(p => p.fc > 0);
        for (int i = 0; i < ListIndex.Count; i++)
        {
            for (int j = last + 1; j < List.Count; j++)
            {
                if (List[j].fc <= 0)//复活
                {
                    if (List[j].id == ListIndex[i])
                    {
                        HeroData data = List[j];
                        data.fc = 100;
                        List.Remove(data);
                        List.Insert(last + 1, data);
                        if (ISbool)
                        {
                            mAttackIndex--;
                        }
                        else
                        {
                            mDefendIndex--;
                        }
                        last++;
                    }
                }
            }
        }
    }



    /// <summary>
    /// 调试List信息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dataList"></param>
    public static void DebugList<T>(List<T> dataList) where T : BaseEntity, new()
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            // Logs every public instance and static field of each element by reflection.
            FieldInfo[] fields = dataList[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
            foreach (var field in fields)
            {
                Debug.Log(field.Name + ":" + field.GetValue(dataList[i]));
            }
        }
    }

    /// <summary>
    /// 英雄阵亡
    /// </summary>
    /// <param name="ISbool">是否是攻击方</param>
    /// <param name="data">英雄数据</param>
    public void HeroDeath(bool ISbool, HeroData data)
    {
        if (ISbool)
        {
            mAttackList.Remove(data);
            mAttackList.Add(data);
            // fc is set to exactly 0 after the move, replacing the negative value;
            // ResurgenceHero's fc <= 0 test finds these heroes.
            data.fc = 0;//设置 死亡英雄状态
            mAttackIndex++;
        }
        else
        {
            mDefendList.Remove(data);
            mDefendList.Add(data);
            data.fc = 0;
            mDefendIndex++;
        }
    }


    /// <summary>
    /// 获取HeroData数据方法
    /// </summary>
    /// <param name="d"></param>
    /// <returns></returns>
    public static List<HeroData> GetHeroDataList(List<HeroData> d)
    {
        // Copies only hero_id, fc, id and level into new objects, so changing a copy's fc leaves
        // the source untouched; hero is not copied.
        List<HeroData> List = new List<HeroData>();
        for (int i = 0; i < d.Count; i++)
        {
            HeroData data = new HeroData();
            data.hero_id = d[i].hero_id;
            data.fc = d[i].fc;
            data.id = d[i].id;
            data.level = d[i].level;
            List.Add(data);
        }
        return List;
    }

    /// <summary>
    /// 克制数值
    /// </summary>
    /// <param name="attack"></param>
    /// <param name="defend"></param>
    /// <returns></returns>
    public int IsRestrain(int attack, int defend)
    {
        return Restrain[attack - 1, defend - 1];
    }

    /// <summary>
    /// 获取当前攻击方索引所在值
    /// </summary>
    /// <returns></returns>
    public int GetIndex(bool ISbool)
    {
        // Separate codes -1 and -2 let each exhaustion check in BattleProcess match only its own
        // side.
        if (ISbool)
        {
            if (mAttackIndex < mAttackList.Count)
            {
                return mAttackIndex;
            }
            else
            {
                return -1;//攻击方 返回-1
            }
        }
        else
        {
            if (mDefendIndex < mDefendList.Count)
            {
                return mDefendIndex;
            }
            else
            {
                return -2;//防守方 返回-2
            }
        }
    }
    #region 构建英雄列表伪数据
    /// <summary>
    /// 构建英雄列表伪数据
    /// </summary>
    /// <returns></returns>
    public List<HeroData> AttackList()
    {
        List<HeroData> attackList = new List<HeroData>();
        for (int i = 0; i < 19; i++)
        {
            HeroData db = new HeroData();
            db.id = i;
            // Unity's integer Random.Range excludes the upper bound, so this yields 1 to 4.
            db.hero_id = UnityEngine.Random.Range(1, 5);
            db.fc = 100;

            db.hero = new CsvData();
            db.hero.five_element = UnityEngine.Random.Range(1, 5);
            db.hero.portrait = "Head_1_72";
            db.hero.name_key = "白花蛇";
            db.hero.card = "Card_1_72";
            db.hero.grade = UnityEngine.Random.Range(1, 5);
            attackList.Add(db);
        }
        return attackList;
    }
    public List<HeroData> DefendList()
    {
        List<HeroData> defendList = new List<HeroData>();

        for (int i = 0; i < 19; i++)
        {
            HeroData db = new HeroData();
            db.id = i;
            db.hero_id = UnityEngine.Random.Range(1, 5);
            db.fc = 100;
            db.hero = new CsvData();
            db.hero.five_element = UnityEngine.Random.Range(1, 5);
            db.hero.portrait = "Head_1_73";
            db.hero.name_key = "小霸王";
            db.hero.card = "Card_1_73";
            db.hero.grade = UnityEngine.Random.Range(1, 5);
            defendList.Add(db);
        }
        return defendList;
    }
    #endregion
}
