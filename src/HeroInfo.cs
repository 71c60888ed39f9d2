/// <summary>
/// Plain data holder of public hero fields, with no behavior.
/// </summary>
public class HeroInfo
{
    public string name;
    public int id;
    public int hero_id;//英雄的ID
    public int is_attack;
    public int level;
    public int type;
    public int hp;
}
