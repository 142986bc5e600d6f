using System;
using UnityEngine;

/// <summary>
/// One order of an AI group: loaded from an "order" element of an AI file, cloned per actor
/// because orders keep their run-time state, then started and updated by ExeAIState.
/// </summary>
public abstract class DataAIOrder
{
    public AIOrderType type;

    /// <summary>
    /// Subclasses read their own attributes first and call this last.
    /// </summary>
    public virtual bool Load(XMLNode node)
    {
        return true;
    }

    public virtual void Clone(DataAIOrder data)
    {
        type = data.type;
    }

    public abstract AIStartResult NotifyStartAI(ExeAIOrder _exe_ai_order, BattleActor _self, BattleActor _target);

    /// <summary>
    /// True once the order is done.
    /// </summary>
    public abstract bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime);

    /// <summary>
    /// The order of an "order" element; null when its type is unknown or it fails to load.
    /// </summary>
    public static DataAIOrder Create(XMLNode _node)
    {
        try
        {
            DataAIOrder _order = Create((AIOrderType)Enum.Parse(typeof(AIOrderType), Utility.Attribute(_node, "type"), true));
            if (_order == null || !_order.Load(_node))
            {
                return null;
            }
            return _order;
        }
        catch (Exception _ex)
        {
            Debug.LogError(_ex.Message);
        }
        return null;
    }

    public static DataAIOrder Create(AIOrderType _type)
    {
        DataAIOrder _order = null;
        switch (_type)
        {
            case AIOrderType.Aim: _order = new DataAIOrderAim(); break;
            case AIOrderType.Attack: _order = new DataAIOrderAttack(); break;
            case AIOrderType.ComplexMoveAI: _order = new DataAIOrderComplexMoveAI(); break;
            case AIOrderType.PlayAni: _order = new DataAIOrderPlayAni(); break;
            case AIOrderType.RandomMove: _order = new DataAIOrderRandomMove(); break;
            case AIOrderType.ResetObj: _order = new DataAIOrderResetObj(); break;
            case AIOrderType.Rotate: _order = new DataAIOrderRotate(); break;
            case AIOrderType.Skill: _order = new DataAIOrderSkill(); break;
            case AIOrderType.Summon: _order = new DataAIOrderSummon(); break;
            case AIOrderType.Wait: _order = new DataAIOrderWait(); break;
            case AIOrderType.Move: _order = new DataAIOrderMove(); break;
            case AIOrderType.MoveNearTarget: _order = new DataAIOrderMoveNearTarget(); break;
            case AIOrderType.PartDestory: _order = new DataAIOrderPartDestory(); break;
            case AIOrderType.PartHitStateSet: _order = new DataAIOrderPartHitStateSet(); break;
            case AIOrderType.PartViewSet: _order = new DataAIOrderPartViewSet(); break;
            default:
                Debug.LogError("unknown ai order type " + _type);
                return null;
        }
        _order.type = _type;
        return _order;
    }
}
