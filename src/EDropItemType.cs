/// <summary>
/// Pickups dropped in battle; each value is the type of its row in drop_item.csv.
/// </summary>
public enum EDropItemType
{
    gem = 1,
    itemBox = 2,
    hp = 3,
    fire = 4,
    invincible = 5,
    nuclear_warhead = 6,
}
