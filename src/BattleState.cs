/*
 * Binds the battle to the state machine. The loading UI opens before the level loads, BattleScene
 * is attached after it, and DoStart hands that scene to Global.CurBattle. Each update runs the
 * emitter manager, then the base state, then the battle, in that order, and leaving the state
 * clears battle data through ClearData.
 */
using UnityEngine;
using LorbeVik;

public class BattleState : BaseState, IState
{
    public BattleState()
        : base()
    { }

    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    {
        Singleton<UIHandler>.Instance.CreateUI<UIBattleLoading, UIBattleLoadingMono>(EUIDepth.MainFront);
    }

    public void DoLevelAfter()
    {
        this.BaseLevelAfter<BattleScene>();
    }

    public void DoUpdateLoad()
    {
    }

    public bool DoStart(StateManager.StateDefine preType)
    {
        BaseStart();
        
        // 初始化战斗对象
        Global.CurBattle.DoStart(this.scene as BattleScene);
        
        return true;
    }

    public bool DoExit(StateManager.StateDefine nextType)
    {
        BaseExit();
        
        // 销毁当前run
        ClearData(nextType);

        return true;
    }

    public void DoFixedUpdate()
    { 
        
    }

    public void DoUpdate(int _delta_time)
    {
        Singleton<FlyEmitterManager>.Instance.DoUpdate(_delta_time);
        
        BaseUpdate();
        Global.CurBattle.DoUpdate(_delta_time);
    }

    public void DoLateUpdate()
    {
        Global.CurBattle.DoLateUpdate();
    }

    public void DoLevelWasLoaded(int level)
    {
        Singleton<StateTransform>.Instance.CompleteLoadScene(level);
    }
    
    public static void ClearData(StateManager.StateDefine nextType)
    {
        Singleton<FlyEmitterManager>.Instance.DoDestroy();
        // The battle object survives only when the next state is the battle state again; any other
        // target destroys it, including STATE_NONE as used by Global.CreateBattle.
        if(nextType != StateManager.StateDefine.STATE_BATTLE)
        {
            Global.DestroyBattle();
        }
    }
    
    // 战斗结束，回到世界地图
    public static void Close()
    {
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
    }
    public void DoGUI()
    {
    }
}
