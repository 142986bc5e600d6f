/// <summary>
/// Build settings: version, distribution channel, the cheat that unlocks every level, and whether
/// this is a published build (tutorials can be skipped only in an unpublished one).
/// </summary>
public class SettingManager : Singleton<SettingManager>
{
    public static bool Publish = false;

    public string GameVersion = "1.0.0";

    public string Channel = "appstore";

    public bool UnlockAll = false;
}
