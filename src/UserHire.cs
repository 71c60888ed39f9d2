/*
 * Holds one hire record for a grade, with its luck value and flags; InitData resolves hire from
 * GlobalData.HireList with grade as a string key.
 */
using Sfs2X.Entities.Data;

public class UserHire : BaseEntity
{
    public const int dHireHeroCount = 30;

    //最大幸运值
    public const int maxLuckyValue = 100;

    public int id;
    public int user_id;
    public int grade;
    public int is_active;
    public int luck_value;// 0~100
    public int is_first;

    public Hire hire;

    public UserHire()
    {
    }

    public UserHire(ISFSObject dt)
        : base(dt)
    {
        InitData();
    }

    public override void InitData()
    {
		base.InitData();
        hire = (Hire)GlobalData.HireList[grade.ToString()];
    }
}
