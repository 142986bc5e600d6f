/*
 * A plain state wrapper for LevelScene. BaseLevelAfter attaches the scene once loading is done,
 * and start, exit and update only forward to the base state's helpers; start and exit always
 * report success.
 */
using LorbeVik;

public class LevelState : BaseState, IState
{
    public LevelState()
        : base()
    { }

    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    { }

    public void DoLevelAfter()
    {
        this.BaseLevelAfter<LevelScene>();
    }

    public void DoUpdateLoad()
    {
    }

    public bool DoStart(StateManager.StateDefine preType)
    {
        BaseStart();
        
        return true;
    }

    public bool DoExit(StateManager.StateDefine nextType)
    {
        BaseExit();

        return true;
    }

    public void DoFixedUpdate()
    {
    }

    public void DoUpdate(int _delta_time)
    {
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
