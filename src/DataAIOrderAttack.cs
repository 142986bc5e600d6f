/*
 * Fires one emitter from the acting actor and finishes at once. Load reads the emitter id and an
 * optional target mode. NotifyStartAI picks the target and spawns the emitter, and the first
 * NotifyUpdateAI call reports completion.
 */
using UnityEngine;

/// <summary>
/// ai指令-攻击
/// </summary>
public class DataAIOrderAttack : DataAIOrder
{
#region 基本属性
    public int emitter_id = 0; //发射器ID
	public AITargetType target_type = AITargetType.Constant;	//目标类型
#endregion end 基本属性
	public DataAIOrderAttack()
	{
	}

#region 辅助方法
    /// <summary>
    /// 读取数据
    /// </summary>
    public override bool Load(XMLNode node)
    {
        try
        {
            emitter_id = int.Parse(Utility.Attribute(node, "emitter"));
			// target_type is optional; when it is absent the field keeps its current value, which
			// is Constant unless it was set earlier.
			if (Utility.HasAttribute(node, "target_type"))
				target_type = (AITargetType)int.Parse(Utility.Attribute(node, "target_type"));
			
            base.Load(node);
		    return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return false;
        }
    }
	/// <summary>
    /// 复制数据
    /// </summary>
    public override void Clone(DataAIOrder data)
	{
		base.Clone(data);
		emitter_id = ((DataAIOrderAttack)data).emitter_id;
		target_type = ((DataAIOrderAttack)data).target_type;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		System.Text.StringBuilder buff = new System.Text.StringBuilder();
		buff.Append("<AI");
		buff.Append(" type=" + type);
		buff.Append(" emitter=" + emitter_id);
		buff.Append(" target_type=" + target_type);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

	/// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder _exe_ai_order, BattleActor _self, BattleActor _target)
	{
		if (_self == null)
			return AIStartResult.Error;
		
		// Constant keeps the target the caller passed in; any other mode asks the current battle
		// to choose a target for this actor.
		if (target_type != AITargetType.Constant)
			_target = Global.CurBattle.GetAITarget(_self, target_type);
		
		Singleton<FlyEmitterManager>.Instance.AddEmitter(_self, _target, emitter_id);
		return AIStartResult.Success;
	}
	
    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		// All the work happens at start, so the order ends on its first update.
		return true;
	}
}
