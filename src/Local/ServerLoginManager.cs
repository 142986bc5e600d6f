/*
 * Sets up login: language settings and then the player each try saved data from PersistentData
 * first, and fall back to the initial login defaults only when loading returns false. A player
 * that fails to be created is logged, and no data is loaded.
 */
using UnityEngine;
using LorbeVik;

namespace Local
{
public class ServerLoginManager : Singleton<ServerLoginManager>
{
    public ServerLoginManager()
    {
    }

    public void HandlerInitLanguage()
    {
        // 初始化游戏设定 - 多语言
        if (Singleton<PersistentData>.Instance.LoadLanguage())
        {
            return;
        }
        Singleton<PersistentData>.Instance.InitLoginLanguageData();
    }


    public void HandlerCreatePlayer()
    {
        // 玩家数据
        Player player = Global.CreateMyPlayer();
        if (player == null)
        {
            Debug.LogError(string.Empty);
            return;
        }

        // 初始化玩家数据
        if (Singleton<PersistentData>.Instance.LoadGame())
        {
            return;
        }
        Singleton<PersistentData>.Instance.InitLoginData();
    }
}
}
