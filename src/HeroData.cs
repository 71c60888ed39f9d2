/*
 * Holds one hero in a battle lineup; the ISFSObject constructor calls InitData, which loads hero
 * from GlobalData.csvTable using hero_id.
 */
using Sfs2X.Entities.Data;
/// <summary>
/// 携带的武将信息
/// </summary>
public class HeroData : BaseEntity
{
    public int id;
    public int hero_id;
    public int level;
    public CsvData hero;
    /// <summary>
    /// 战力
    /// </summary>
    public int fc;
    public HeroData(ISFSObject dt) : base(dt) { InitData(); }
    public HeroData() { }

    public override void InitData()
    {

        hero = (CsvData)GlobalData.csvTable[hero_id.ToString()];
    }


}
