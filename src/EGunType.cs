/// <summary>
/// Weapon kind (item.csv small_type of a weapon, weapon_formula.csv type).
/// </summary>
public enum EGunType
{
    acid_spitter = 1,
    blaster = 2,
    drone_swarmer = 3,
    energy_blades = 4,
    flak_cannon = 5,
    flamethrower = 6,
    laser = 7,
    lightning_gun = 8,
    missile_launcher = 9,
    rifle = 10,
}
