/// <summary>
/// The direction an emitter fires in when its launcher is not rotated.
/// </summary>
public enum EEmitterDir
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
}
