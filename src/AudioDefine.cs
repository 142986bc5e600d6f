/// <summary>
/// Holds no data; the constructor does nothing.
/// </summary>
public class AudioDefine
{
    public AudioDefine()
    {

    }
}
