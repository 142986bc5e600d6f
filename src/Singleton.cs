/// <summary>
/// Lazily created single instance of a plain class; derived classes are also reached as X.Instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T ms_instance;

    public static T Instance
    {
        get
        {
            if (ms_instance == null)
            {
                ms_instance = new T();
            }
            return ms_instance;
        }
    }
}
