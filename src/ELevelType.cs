/// <summary>
/// Level mode (level.csv mode); Endless has no rows.
/// </summary>
public enum ELevelType
{
    None = 0,
    Normal = 1,
    Elite = 2,
    Purgatory = 3,
    Endless = 4,
}
