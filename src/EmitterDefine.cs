/// <summary>
/// Emitter settings shared by the battle code. The battle is 2D: directions lie in the x/y plane
/// and an unrotated emitter fires along Vector3.up.
/// </summary>
public static class EmitterDefine
{
    public static bool Is3D = false;
}
