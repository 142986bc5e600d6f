/// <summary>
/// Whether a feature of system_unlock.csv is open.
/// </summary>
public enum ESystemUnlockStatusType
{
    Lock = 0,
    UnLock = 1,
}

/// <summary>
/// Another name of ESystemUnlockStatusType used by LevelDataManager.
/// </summary>
public static class EUnlockStatus
{
    public const ESystemUnlockStatusType UNLOCK = ESystemUnlockStatusType.UnLock;
}

/// <summary>
/// Another name of ESystemUnlockStatusType used by UIPlane: a feature not open yet.
/// </summary>
public static class SysUnlockStatus
{
    public const ESystemUnlockStatusType CAN_NOT_UNLOCK_NO_BUILDING = ESystemUnlockStatusType.Lock;
}
