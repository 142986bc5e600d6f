/*
 * Opens the logo UI when the state starts. Load completion is reported as soon as DoLevelAfter
 * runs, and the other hooks do nothing beyond passing scene-load completion on to StateTransform.
 */
using UnityEngine;
using LorbeVik;

public class LogoState : IState
{
    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    {    
    }

    public void DoLevelAfter()
    {
        Singleton<StateTransform>.Instance.NotifyLoadOver();
    }

    public void DoUpdateLoad()
    {
        
    }

    public bool DoStart(StateManager.StateDefine preType)
    {
        Singleton<UIHandler>.Instance.CreateUI<UILogo, UILogoMono>(EUIDepth.MainFront);
        
        return true;
    }

    public bool DoExit(StateManager.StateDefine nextType)
    {
        return true;
    }

    public void DoFixedUpdate()
    { 
    }

    public void DoUpdate(int _delta_time)
    { 
    }

    public void DoLateUpdate()
    { 
        
    }

    public void DoLevelWasLoaded(int level)
    {
        Singleton<StateTransform>.Instance.CompleteLoadScene(level);
    }
    
    public void DoGUI()
    {
    }
}
