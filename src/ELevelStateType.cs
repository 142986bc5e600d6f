/// <summary>
/// Progress state of a level.
/// </summary>
public enum ELevelStateType
{
    Lock = 0,
    UnLock = 1,
    Pass = 2,
}
