/// <summary>
/// A state being run by an actor: the orders of the chosen group in turn, each started once and
/// then updated until it reports done. An order that does not apply (NoSatisfy) is skipped; an
/// order that cannot start (Error) ends the state.
/// </summary>
public class ExeAIState
{
    private DataAIState state;
    private DataAIGroup group;
    private BattleActor self;
    private BattleActor target;
    private int order_index;
    private ExeAIOrder cur_order;
    private bool is_over;

    public ExeAIState(DataAIState _state)
    {
        state = _state;
    }

    public DataAIState State
    {
        get { return state; }
    }

    public void Init(DataAIGroup _group, BattleActor _self, BattleActor _target)
    {
        group = _group;
        self = _self;
        target = _target;
        order_index = 0;
        cur_order = null;
        is_over = false;
    }

    /// <summary>
    /// True once every order has run.
    /// </summary>
    public bool DoUpdate(int _delta_time)
    {
        while (!is_over)
        {
            if (cur_order == null)
            {
                if (order_index >= group.order_list.Count)
                {
                    is_over = true;
                    break;
                }
                cur_order = new ExeAIOrder(group.order_list[order_index++]);
                AIStartResult _result = cur_order.Order.NotifyStartAI(cur_order, self, target);
                if (_result == AIStartResult.NoSatisfy)
                {
                    cur_order = null;
                    continue;
                }
                if (_result == AIStartResult.Error)
                {
                    is_over = true;
                    break;
                }
            }
            if (!cur_order.Order.NotifyUpdateAI(cur_order, self, target, _delta_time))
            {
                return false;
            }
            cur_order = null;
        }
        return true;
    }
}
