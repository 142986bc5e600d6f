/*
 * Loads the level scene. After a 0.1 s wait it caches the star and reward-fly effects, opens the
 * UILevel screen, and then calls the callback handed to StartLoading, with a frame's yield between
 * steps.
 */
using UnityEngine;
using System.Collections;
using LorbeVik;
using System;

public class LevelScene : BaseScene
{
    public LevelScene()
        : base()
    { }
    
    public override void StartLoading(System.Action _action)
    {
        base.StartCoroutine(Loading(_action));
    }
    
    public override void DoStart()
    {
    }
    
    public override void DoUpdate()
    {
    }
    
    IEnumerator Loading(System.Action _action)
    {
        yield return new WaitForSeconds(0.1f);
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_uistar, 20);
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_fly_level_reward, 1);
        yield return null;

        Singleton<UIHandler>.Instance.CreateUI<UILevel, UILevelMono>(EUIDepth.MainFront);
        yield return null;
        
        _action();
    }
}
