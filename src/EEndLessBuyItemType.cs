/// <summary>
/// Items bought before an endless run; each value is the type of its row in endless_buy.csv.
/// </summary>
public enum EEndLessBuyItemType
{
    HpAddition = 1,
    DamageAddition = 2,
    ScoreAddition = 3,
    Luck = 4,
}
