/*
 * Summons amount monsters of type monster_id, spread evenly over durtion seconds. The position is
 * either absolute or relative to the actor's transform. NotifyStartAI works out the spacing
 * between spawns. Each NotifyUpdateAI call adds the elapsed time and spawns at most one monster,
 * finishing once none are left to spawn.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 召唤怪物
/// </summary>
public class DataAIOrderSummon : DataAIOrder {
    /// <summary>
    /// Measured in seconds, not milliseconds, since updates divide the tick length by 1000.
    /// </summary>
    public float durtion;//持续时间
    public int amount;//召唤个数
    public int monster_id;//召唤的怪物
    /// <summary>
    /// When true, value_pos is treated as a point in the actor's local space and converted with
    /// TransformPoint.
    /// </summary>
    public bool is_local_pos;//值是否是基于自己的
    public Vector3 value_pos;//相对/绝对的坐标值

    /// <summary>
    /// Monsters still to summon. Zero or below means the order is done.
    /// </summary>
    private int wait_spawn_count = 0;
    private float spawn_space_time;
    private float cur_time;
    public override bool Load(XMLNode node)
    {
        try
        {
            durtion = float.Parse(Utility.Attribute(node, "durtion","0"));
            amount = int.Parse(Utility.Attribute(node, "amount"));
            monster_id = int.Parse(Utility.Attribute(node, "monster_id"));
            is_local_pos = bool.Parse(Utility.Attribute(node, "is_local_pos", "false"));
            value_pos = Utility.StrToVector3(Utility.Attribute(node, "value_pos", string.Empty));
            base.Load(node);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderSummon order = data as DataAIOrderSummon;
        durtion = order.durtion;
        amount = order.amount;
        monster_id = order.monster_id;
        is_local_pos = order.is_local_pos;
        value_pos = order.value_pos;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" durtion=" + durtion);
        sb.Append(" amount=" + amount);
        sb.Append(" monster_id=" + monster_id);
        sb.Append(" is_local_pos=" + is_local_pos);
        sb.Append(" value_pos=" + value_pos);
        sb.AppendLine(">");
        return sb.ToString();
    }
	
    public override AIStartResult NotifyStartAI(ExeAIOrder _exe_ai_order ,BattleActor _self, BattleActor _target){
		if (_self == null || _self.TransformAgent == null) {
			return AIStartResult.Error;
		}

        // A duration or amount of zero or below spawns nothing, and the first update finishes.
        if (durtion <= 0 || amount <= 0) {
            wait_spawn_count = 0;
        }else{
            wait_spawn_count = amount;
            // For example, durtion 3 and amount 3 give one spawn per second, at 1 s, 2 s and 3 s,
            // with nothing at time 0.
            spawn_space_time = durtion / amount;
            cur_time = 0;
        }
        
		return AIStartResult.Success;
	}

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
    {
        if (wait_spawn_count>0)
        {
            cur_time += _deltaTime / 1000.0f;
            // Only one spawn happens per tick, even when a long tick covers several intervals. The
            // leftover time carries into the next ticks.
            if (cur_time >= spawn_space_time)
            {
                //计算召唤坐标
                Vector3 vect = is_local_pos ? _self.TransformAgent.TransformPoint(value_pos) : value_pos;
                // The spawn point is shifted by -0.3 on z, for both local and absolute positions.
                vect.z -= 0.3f;
                Global.CurBattle.BattleMonsterManager.SummonMonster(monster_id, vect, Quaternion.identity, Vector3.one);

                wait_spawn_count -= 1;
                // Subtracting the interval rather than resetting to zero keeps spawn times from
                // drifting.
                cur_time -= spawn_space_time;
            }
        }

        return wait_spawn_count <= 0;
    }
}
