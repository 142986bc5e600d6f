using LorbeVik;

/// <summary>
/// One game state, driven by StateManager and entered through StateTransform.
/// </summary>
public interface IState
{
    void DoLevelBefore(StateManager.StateDefine preType, object objParam = null);
    void DoLevelAfter();
    void DoUpdateLoad();
    bool DoStart(StateManager.StateDefine preType);
    bool DoExit(StateManager.StateDefine nextType);
    void DoFixedUpdate();
    void DoUpdate(int _delta_time);
    void DoLateUpdate();
    void DoLevelWasLoaded(int level);
    void DoGUI();
}
