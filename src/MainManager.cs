using UnityEngine;

/// <summary>
/// Leaving the game from the exit confirm: the game is saved, then the application quits.
/// </summary>
public class MainManager
{
    public static void OnApplicationQuit()
    {
        if (Global.MyPlayer != null)
        {
            SaveManager.Instance.Save();
        }
        Application.Quit();
    }
}
