using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the save folder ready and writes the save when the game asks.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    public void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    public void Save()
    {
        Singleton<PersistentData>.Instance.Save();
    }
}
