/*
 * Ties the fly-emitter preview manager's lifetime to the world state. It starts after the base
 * start, is updated before the base update each frame, and is destroyed after the base exit.
 * WorldScene is attached once its level has loaded.
 */
using LorbeVik;

public class WorldState : BaseState, IState
{
    public WorldState()
        : base()
    { }

    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    {
    }

    public void DoLevelAfter()
    {
        this.BaseLevelAfter<WorldScene>();
    }

    public void DoUpdateLoad()
    {
    }

    public bool DoStart(StateManager.StateDefine preType)
    {
        BaseStart();
        
        // 初始化预览界面
        Singleton<FlyEmitterPreviewManager>.Instance.DoStart();

        return true;
    }

    public bool DoExit(StateManager.StateDefine nextType)
    {
        BaseExit();
        Singleton<FlyEmitterPreviewManager>.Instance.DoDestroy();

        return true;
    }

    public void DoFixedUpdate()
    { 
    }

    public void DoUpdate(int _delta_time)
    {
        Singleton<FlyEmitterPreviewManager>.Instance.DoUpdate(_delta_time);
        BaseUpdate();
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
