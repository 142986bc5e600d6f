using System.Collections.Generic;

/// <summary>
/// Runs an actor's own copy of its AI: while no state runs, the states are checked by priority
/// (highest first) and the first that triggers starts; while one runs, a higher-priority state
/// marked interrupt may replace it, unless the running one is marked force_exe.
/// </summary>
public class AgentAI
{
    private BattleActor actor;
    private List<DataAIState> state_list;
    private ExeAIState cur_exe_state;

    public AgentAI(BattleActor _actor, DataAI _data)
    {
        actor = _actor;
        state_list = _data.CloneStates();
        // A stable sort keeps the file order among equal priorities.
        for (int i = 1; i < state_list.Count; i++)
        {
            DataAIState _state = state_list[i];
            int j = i - 1;
            while (j >= 0 && state_list[j].priority < _state.priority)
            {
                state_list[j + 1] = state_list[j];
                j--;
            }
            state_list[j + 1] = _state;
        }
    }

    public void SetExeAIState(ExeAIState _state)
    {
        cur_exe_state = _state;
        _state.State.exe_last_time = actor.LiveTime;
    }

    public void Clear()
    {
        cur_exe_state = null;
    }

    public void DoUpdate(int _delta_time)
    {
        if (cur_exe_state != null && !cur_exe_state.State.IsForceExe)
        {
            int _priority = cur_exe_state.State.priority;
            for (int i = 0; i < state_list.Count && state_list[i].priority > _priority; i++)
            {
                if (state_list[i].IsInterrupt && TryStart(state_list[i]))
                {
                    break;
                }
            }
        }

        if (cur_exe_state == null)
        {
            for (int i = 0; i < state_list.Count; i++)
            {
                if (TryStart(state_list[i]))
                {
                    break;
                }
            }
        }

        if (cur_exe_state != null && cur_exe_state.DoUpdate(_delta_time))
        {
            cur_exe_state = null;
        }
    }

    private bool TryStart(DataAIState _state)
    {
        CreateAIStateData _data;
        if (!_state.CheckTrigger(actor, out _data))
        {
            return false;
        }
        return _state.CreateAIExecute(actor, _data.target) != null;
    }
}
