/// <summary>
/// The open window of a type: Instance is set once UIHandler has created it and is null while it is
/// closed.
/// </summary>
public abstract class SingletonUI<T> : UIBase where T : SingletonUI<T>
{
    protected static T ms_instance;

    public static T Instance
    {
        get
        {
            return ms_instance;
        }
    }

    protected override void SetInstance(bool _open)
    {
        if (_open)
        {
            ms_instance = this as T;
        }
        else if (ms_instance == this)
        {
            ms_instance = null;
        }
    }
}
