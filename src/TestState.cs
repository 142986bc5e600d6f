/*
 * A state that does nothing of its own: it reports its load as done in DoLevelAfter, passes
 * scene-load completion on to StateTransform, and always succeeds on start and exit.
 */
using LorbeVik;
using UnityEngine;

public class TestState : IState
{
    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    {
    }
    
    public void DoLevelAfter()
    {
        // 完成加载
        Singleton<StateTransform>.Instance.NotifyLoadOver();
    }
    
    public void DoUpdateLoad()
    {
    }
    
    public bool DoStart(StateManager.StateDefine preType)
    {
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
