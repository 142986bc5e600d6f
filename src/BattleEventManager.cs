/*
 * Relays battle events to subscribers. Each Notify method invokes its matching public delegate
 * field, passing along the win or success flag where there is one, and does nothing when that
 * field has no listener. The battle classes call these notifiers from their step and update logic,
 * and listeners attach by assigning or adding to the fields.
 */
using System;
using UnityEngine;
using LorbeVik;

public class BattleEventManager : Singleton<BattleEventManager>
{
    /// <summary>
    /// 战斗结束抛回
    /// </summary>
    public Action<bool> BattleResult;

    /// <summary>
    /// 战斗某一阶段结束
    /// </summary>
    public Action<bool> BattlePhaseResult;

    public Action RefreshBattlePlayerInfo;

    /// <summary>
    /// 战斗中购买复活的结果(UIBuyLife 监听)
    /// </summary>
    public Action<bool> EndlessBuyLifeResult;

    public void Init()
    {
    }


    /// <summary>
    /// 通知游戏结束
    /// </summary>
    public void NotifyBattleResult(bool _is_win)
    {
        // The null check is needed because invoking a delegate that has no subscribers throws.
        // Every notifier below guards the same way.
        if (BattleResult != null)
        {
            BattleResult(_is_win);
        }
    }


    /// <summary>
    /// 结算表现(战斗某一阶段结束)
    /// </summary>
    /// <param name="_is_win"></param>
    public void NotifyBattlePhaseResult(bool _is_win)
    {
        if (BattlePhaseResult != null)
        {
            BattlePhaseResult(_is_win);
        }
    }


    /// <summary>
    /// 刷新战斗中角色的信息
    /// </summary>
    public void NotifyRefreshBattlePlayerInfo()
    {
        if (RefreshBattlePlayerInfo != null)
        {
            RefreshBattlePlayerInfo();
        }
    }


    /// <summary>
    /// 战斗中购买续命的结果
    /// </summary>
    public void NotifyEndlessBuyLifeResult(bool _is_success)
    {
        if (EndlessBuyLifeResult != null)
        {
            EndlessBuyLifeResult(_is_success);
        }
    }
}
