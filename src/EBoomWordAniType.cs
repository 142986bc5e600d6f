/// <summary>
/// How a BoomWordControl's word appears: Pop grows in place, Rise floats up while it fades.
/// </summary>
public enum EBoomWordAniType
{
    Pop,
    Rise,
}
