/// <summary>
/// What a reward gives; the type field of typed reward entries (type:id:num) in the tables.
/// </summary>
public enum ERewardType
{
    None = 0,
    Money1 = 1,
    Money3 = 2,
    Energy = 3,
    Exp = 4,
    Item = 5,
}
