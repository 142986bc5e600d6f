/// <summary>
/// Item kind (item.csv big_type). Weapon is the lowest and Gift the highest of a contiguous range; the pack's tab is (int)type - 2.
/// </summary>
public enum EItemType
{
    Weapon = 1,
    Gem = 2,
    Stuff = 3,
    Consumable = 4,
    Gift = 5,
}
