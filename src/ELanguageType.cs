/// <summary>
/// Languages of the texts: the tables hold ZH_Hans cells, the others come from the translation tables.
/// </summary>
public enum ELanguageType
{
    ZH_Hans = 0,
    ZH_Hant = 1,
    English = 2,
}
