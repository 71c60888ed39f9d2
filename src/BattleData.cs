/*
 * Holds one battle's data: the result, round list, both hero lineups, both cottage lists, and
 * silver, card and box rewards. Init must run before use, because it creates every list and zeroes
 * mSilver. GetHeroDataList copies a lineup with its power stripped.
 */
using System.Collections.Generic;
/// <summary>
/// 战斗中数据
/// </summary>
public class BattleData
{
    /// <summary>
    /// 战斗结果 1成功 2失败 3特殊失败  0是没有值 
    /// </summary>
    public int Result;
    /// <summary>
    /// 战斗流程， BattleDps为 BattleDpe 的子集
    /// </summary>
    public List<BattleDps> BattleList;
    /// <summary>
    /// 宅邸信息
    /// </summary>
    public List<UserCottage> mUserCottageList;
    /// <summary>
    /// Opponent's cottages; ArrayCompare picks which list fills each side from is_def.
    /// </summary>
    public List<UserCottage> mEnemyCottageList;
    /// <summary>
    /// 进攻方使用的卡片和卡牌等级
    /// </summary>
    public List<HeroData> IntAttackList;
    /// <summary>
    /// 防守方使用的卡片和卡牌等级
    /// </summary>
    public List<HeroData> IntDefendList;

    public int mSilver;
    public List<int> ListCard;
    public List<int> ListBox;

    public void Init()
    {
        mSilver = 0;
        ListCard = new List<int>();
        ListBox = new List<int>();
        IntAttackList = new List<HeroData>();
        IntDefendList = new List<HeroData>();
        mUserCottageList = new List<UserCottage>();
        mEnemyCottageList = new List<UserCottage>();
        BattleList = new List<BattleDps>();
    }

    /// <summary>
    /// 复制副本，入侵入侵战斗剥离战力
    /// </summary>
    public static List<HeroData> GetHeroDataList(List<HeroData> d)
    {
        // New HeroData objects leave the input untouched, though hero still points to the same
        // CsvData. Forcing fc to 1 makes a summed total equal the hero count, e.g. 4 heroes total
        // 4.
        List<HeroData> t = new List<HeroData>();
        for (int i = 0; i < d.Count; i++)
        {
            HeroData data = new HeroData();
            data.hero_id = d[i].hero_id;
            data.fc = 1;
            data.id = d[i].id;
            data.level = d[i].level;
            data.hero = d[i].hero;
            t.Add(data);
        }
        return t;
    }
}
