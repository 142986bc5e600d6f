/*
 * Holds the states read from one AI file and hands out copies of them. Load fills state_list,
 * CloneStates gives each caller new state objects built by type and then copied, and
 * GetAssetsIDList walks every state, group and order to list the prefab ids the AI's emitters and
 * summons use.
 */
using System.Collections.Generic;

/// <summary>
/// One AI file (Resources "AI/&lt;id&gt;"): its "state" elements. Every monster runs its own copies.
/// </summary>
public class DataAI
{
    public List<DataAIState> state_list = new List<DataAIState>();

    public void Load(XMLNode _root)
    {
        foreach (XMLNode _node in _root.GetNodeList("state"))
        {
            DataAIState _state = DataAIState.Create(_node);
            // When DataAIState.Create cannot build a state element it returns null, and only that
            // state is skipped.
            if (_state != null)
            {
                state_list.Add(_state);
            }
        }
    }

    public List<DataAIState> CloneStates()
    {
        List<DataAIState> _list = new List<DataAIState>();
        for (int i = 0; i < state_list.Count; i++)
        {
            // Building a new state of the same type and then copying into it means the caller's
            // states are separate objects from the loaded ones.
            DataAIState _state = DataAIState.Create(state_list[i].type);
            _state.Clone(state_list[i]);
            _list.Add(_state);
        }
        return _list;
    }

    /// <summary>
    /// The assets the AI may load: its emitters' and its summoned monsters' prefabs.
    /// </summary>
    public List<int> GetAssetsIDList()
    {
        List<int> _list = new List<int>();
        foreach (DataAIState _state in state_list)
        {
            foreach (DataAIGroup _group in _state.ai_group_list)
            {
                foreach (DataAIOrder _order in _group.order_list)
                {
                    // An id of 0 means the order fires nothing. Only Attack orders, and
                    // ComplexMoveAI orders with is_attack set, carry an emitter.
                    int _emitter_id = 0;
                    if (_order is DataAIOrderAttack)
                    {
                        _emitter_id = ((DataAIOrderAttack)_order).emitter_id;
                    }
                    else if (_order is DataAIOrderComplexMoveAI && ((DataAIOrderComplexMoveAI)_order).is_attack)
                    {
                        _emitter_id = ((DataAIOrderComplexMoveAI)_order).emitter_id;
                    }
                    else if (_order is DataAIOrderSummon)
                    {
                        // The monster is looked up with 0 as the second argument. When no row is
                        // found, the summon adds no prefab.
                        CSVMonster _monster = CSVMonster.GetMonster(((DataAIOrderSummon)_order).monster_id, 0);
                        if (_monster != null)
                        {
                            GameTool.ListAddItem(_list, _monster.prefab_id);
                        }
                    }
                    if (_emitter_id > 0)
                    {
                        GameTool.ListAddList(_list, Singleton<FlyEmitterManager>.Instance.GetEmitterAssetsIDList(_emitter_id));
                    }
                }
            }
        }
        return _list;
    }
}
