/// <summary>
/// A weapon's attributes, in the column order of weapon.csv and weapon_formula.csv.
/// </summary>
public enum EGunAttributeType
{
    damage = 0,
    firerate = 1,
    projectiles = 2,
    range = 3,
    special = 4,
    personal = 5,
}
