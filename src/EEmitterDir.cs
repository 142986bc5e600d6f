/// <summary>
/// The direction an emitter fires in when its launcher is not rotated.
/// </summary>
public enum EEmitterDir
{
    Left,
    Right,
}
