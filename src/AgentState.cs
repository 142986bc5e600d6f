using System;
using UnityEngine;

public enum EObjectState
{
    Idle,
    Move,
    Perform,
    Die,
}

/// <summary>
/// The state machine of an actor's ObjectStates: a change runs the old state's Over and Exit, then
/// the new state's Start; every frame the current state's Runing.
/// </summary>
public class AgentState
{
    private BaseActor actor;
    private ObjectState cur_state;
    private ObjectStateIdle state_idle;
    private ObjectStateMove state_move;
    private ObjectStatePerform state_perform;
    private ObjectStateDie state_die;

    public AgentState(BaseActor _actor, ObjectStateMove _state_move)
    {
        actor = _actor;
        state_idle = new ObjectStateIdle(_actor);
        state_move = _state_move;
        state_perform = new ObjectStatePerform(_actor);
        state_die = new ObjectStateDie(_actor);
    }

    public ObjectStateMove StateMove
    {
        get { return state_move; }
    }

    public bool IsState(EObjectState _type)
    {
        return cur_state != null && cur_state.Type == _type;
    }

    public void ChangeStateIdle()
    {
        ExitCurState();
        EnterState(state_idle);
    }

    public void ChangeStateDie()
    {
        ExitCurState();
        EnterState(state_die);
    }

    /// <summary>
    /// Puts the actor at the position and hands it to its move state.
    /// </summary>
    public void ChangeStateMove(Vector3 _pos)
    {
        ExitCurState();
        actor.TransformAgent.position = _pos;
        EnterState(state_move);
    }

    /// <summary>
    /// The callback runs when the perform state is left (its Exit).
    /// </summary>
    public void ChangeStatePerform(ObjectStatePerform.EPerformType _type, Action _call_back)
    {
        ExitCurState();
        state_perform.SetParam(_type, _call_back);
        EnterState(state_perform);
    }

    public void DoUpdate()
    {
        if (cur_state != null)
        {
            cur_state.Runing();
        }
    }

    private void ExitCurState()
    {
        ObjectState _old = cur_state;
        cur_state = null;
        if (_old != null)
        {
            _old.Over();
            _old.Exit();
        }
    }

    private void EnterState(ObjectState _state)
    {
        cur_state = _state;
        _state.Start();
    }
}
