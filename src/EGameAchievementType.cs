/// <summary>
/// Platform achievements; each value is the id of its row in achieve_google_play.csv.
/// </summary>
public enum EGameAchievementType
{
    WeaponMaster = 1,
    ManOfWealth = 2,
    Activist = 3,
    IncredibleFirepower = 4,
    Spendthrift = 5,
}
