/// <summary>
/// Hero species (hero.csv type); None means not equipped.
/// </summary>
public enum ESpeciesHero
{
    None = 0,
    Hero_1 = 1,
}
