/// <summary>
/// How a store good is paid (store.csv price_type); 1 is a store (money) product, as IOSPlatform registers them.
/// </summary>
public enum EShopRechagerType
{
    Rmb = 1,
    Diamaond = 2,
}
