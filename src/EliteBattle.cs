/// <summary>
/// An elite level: it plays as a normal level (its waves and monster levels come from its own
/// level.csv row).
/// </summary>
public class EliteBattle : NormalBattle
{
}
