/// <summary>
/// The game's current language; CSVHelper.GetLanguageValue translates table cells into it while
/// the tables load.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
    private ELanguageType language = ELanguageType.ZH_Hans;

    public ELanguageType Language
    {
        get { return language; }
        set { language = value; }
    }
}
