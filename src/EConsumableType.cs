/// <summary>
/// Consumable kind (item.csv small_type of a consumable).
/// </summary>
public enum EConsumableType
{
    LuckGift = 1,
    EnergyCore = 2,
    ForeverMagnet = 3,
    SweepCard = 4,
}
