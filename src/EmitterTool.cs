using UnityEngine;

/// <summary>
/// Emitter helpers.
/// </summary>
public static class EmitterTool
{
    /// <summary>
    /// The rotation that turns an unrotated emitter (firing along up) to fire along _dir.
    /// </summary>
    public static Quaternion DefaultEmitterRotate(EEmitterDir _dir)
    {
        switch (_dir)
        {
            case EEmitterDir.Left:
                return Quaternion.Euler(0f, 0f, 90f);
            case EEmitterDir.Right:
                return Quaternion.Euler(0f, 0f, -90f);
        }
        return Quaternion.identity;
    }
}
