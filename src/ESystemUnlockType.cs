/// <summary>
/// Features that open as the game goes on; each value is the type of its row in system_unlock.csv.
/// </summary>
public enum ESystemUnlockType
{
    level_elite = 1,
    level_purgatory = 2,
    techLab = 3,
    endless = 4,
}
