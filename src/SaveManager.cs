using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the save folder ready and writes the save when the game asks.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    /// <summary>
    /// Also reads the saved language: the login screen's logo, the platform and the tables that
    /// translate while they load all come after this.
    /// </summary>
    public void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        Singleton<Local.ServerLoginManager>.Instance.HandlerInitLanguage();
    }

    public void Save()
    {
        Singleton<PersistentData>.Instance.Save();
    }
}
