/// <summary>
/// Gem kind (item.csv small_type of a gem); each raises the weapon attribute of the same name.
/// </summary>
public enum EGemType
{
    firerate = 1,
    projectiles = 2,
    range = 3,
    special = 4,
    personal = 5,
}
