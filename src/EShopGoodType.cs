/// <summary>
/// Shop list of a store good (store.csv type).
/// </summary>
public enum EShopGoodType
{
    Gift = 1,
    SecretShop = 2,
    OverflowGood = 3,
    NoviceGift = 4,
}
