/// <summary>
/// Plane attributes upgraded in the hangar (hero_hanger.csv type).
/// </summary>
public enum EHangerAttributeType
{
    turret = 1,
    shield = 2,
    slot = 3,
}
