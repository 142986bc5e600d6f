/*
 * Loads the world map scene. It caches the world effects, loads four assets and caches one
 * achievement item per unfinished and per finished achievement. It then opens the world main UI
 * behind the player bar and calls back after 0.1 s. DoStart plays the menu music, and DoDestroy
 * stops all audio and turns notifications off through the platform agent.
 */
using UnityEngine;
using System.Collections;
using System;
using LorbeVik;

public class WorldScene : BaseScene
{
    public WorldScene()
        : base()
    { }

    public override void StartLoading(System.Action _action)
    {
        base.StartCoroutine(Loading(_action));
    }
    
    public override void DoStart()
    {
        // 播放音乐
        SingletonMono<AudioManager>.Instance.PlayMusic(EAudioClip.Menu);
    }
    
    public override void DoUpdate()
    {
    }
    
    public override void DoDestroy()
    {
        base.DoDestroy();
        
        SingletonMono<AudioManager>.Instance.StopMusic();
        SingletonMono<AudioManager>.Instance.StopSound();
        
        //add @2015.10.12
        SingletonMono<Platform>.Instance.Agent.SetKTNotificationEnable(false);
    }
    
    IEnumerator Loading(System.Action _action)
    {
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_world_worldin, 1);
        yield return null;
        
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_uifly, 10);
        yield return null;
        
        Singleton<ResourceManager>.Instance.LoadAsset(8020016);
        yield return null;
        
        Singleton<ResourceManager>.Instance.LoadAsset(8020002);
        yield return null;
        
        Singleton<ResourceManager>.Instance.LoadAsset(8020001);
        yield return null;
        
        Singleton<ResourceManager>.Instance.LoadAsset(8020004);
        yield return null;
        
        // The counts come from TaskManager at the moment this line runs, one for unfinished and
        // one for finished achievements.
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.uiachieveunfinish, Singleton<TaskManager>.Instance.GetAchieveCount(false));
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.uiachievefinish, Singleton<TaskManager>.Instance.GetAchieveCount(true));
        yield return null;
        
        Singleton<UIHandler>.Instance.CreateUI<UIWorldMain, UIWorldMainMono>(EUIDepth.MainBack);
        Singleton<UIHandler>.Instance.CreateUI<UIPlayerBar, UIPlayerBarMono>(EUIDepth.MainFront);
        
        // _action runs only after both UIs exist and 0.1 s has passed.
        yield return new WaitForSeconds(0.1f);
        _action();
    }
}
