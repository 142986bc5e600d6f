/// <summary>
/// Daily task events raised by battles and buys.
/// </summary>
public enum EDailyTaskType
{
    LEVEL_NORMAL = 1,
    LEVEL_ELITE = 2,
    LEVEL_PURGATORY = 3,
    Double = 4,
    Energy = 5,
    Gold = 6,
}
