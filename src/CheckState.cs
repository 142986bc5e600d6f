/*
 * A pass-through state: it reports its load as done at once and, on every update it receives, asks
 * StateTransform to move to the login state. Starting and exiting always succeed without doing any
 * work.
 */
using UnityEngine;
using LorbeVik;

public class CheckState : IState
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
        Singleton<LorbeVik.StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_LOGIN);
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
