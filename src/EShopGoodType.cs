/// <summary>
/// Shop list of a store good (store.csv type).
/// </summary>
public enum EShopGoodType
{
    None = 0,
    Gift = 1,
    SecretShop = 2,
    OverflowGood = 3,
    NoviceGift = 4,
}
