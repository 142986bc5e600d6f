/*
 * Defines three one-shot orders that act on a single part of a monster actor: destroy it, set
 * whether it can be hit, or show or hide it. Each reads a part id, plus a flag for the last two,
 * from XML. Each does all its work in NotifyStartAI and reports completion on its first
 * NotifyUpdateAI. All three share the same start checks: a missing self or target, or a controller
 * that is not a BattleActorCtrl, gives Error; a non-monster actor gives Success with no change; a
 * part the monster cannot find or set gives NoSatisfy.
 */
using System.Text;
using UnityEngine;
using System;

#region part部件销毁
/// <summary>
/// ai部件销毁指令
/// </summary>
public class DataAIOrderPartDestory : DataAIOrder
{
#region 基本属性
	/// <summary>
	/// Set to -1 when the XML has no part_id attribute.
	/// </summary>
	public int part_id = -1;						//部件id
#endregion end 基本属性
	
    public DataAIOrderPartDestory()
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
			part_id = int.Parse(Utility.Attribute(node, "part_id", "-1"));
			
			base.Load(node);
		    return true;
        }
        catch (Exception ex)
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
		part_id = ((DataAIOrderPartDestory)data).part_id;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		// The text carries no type attribute, only the part settings.
		buff.Append(" part_id=" + part_id);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
	{
		// A target is required even though only a part of self is touched.
		if (self == null || target == null)
			return AIStartResult.Error;
		
		BattleActorCtrl actor_ctrl = self.Controller as BattleActorCtrl;
		if (null == actor_ctrl)
			return AIStartResult.Error;
		
		// Non-monsters succeed without any effect, so the order still counts as done for them.
		if (self.ActorType != EActorType.Monster)
			return AIStartResult.Success;
		
		BattleMonster tmp_monster = self as BattleMonster;
		// A missing part returns NoSatisfy rather than Error, and nothing is destroyed.
		BattleMonsterPart part = tmp_monster.GetPart(part_id);
		if (part == null)
			return AIStartResult.NoSatisfy;
		part.DestoryPart();
		
        return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		// Done on the first update, since the part was handled at start.
		return true;
	}
}
#endregion end
#region part部件能被打击设置
/// <summary>
/// ai部件能被打击设置指令
/// </summary>
public class DataAIOrderPartHitStateSet : DataAIOrder
{
#region 基本属性
	public int part_id = -1;						//部件id
	public bool is_hit = false;				//是否可被打击
#endregion end 基本属性
	
    public DataAIOrderPartHitStateSet()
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
			part_id 	= int.Parse(Utility.Attribute(node, "part_id", "-1"));
			// Both attributes are optional; when absent they give part -1 and not hittable.
			is_hit 	= bool.Parse(Utility.Attribute(node, "is_hit", "false"));
			
			base.Load(node);
		    return true;
        }
        catch (Exception ex)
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
		part_id = ((DataAIOrderPartHitStateSet)data).part_id;
		is_hit = ((DataAIOrderPartHitStateSet)data).is_hit;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		buff.Append(" part_id=" + part_id);
		buff.Append(" is_hit=" + is_hit);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
	{
		if (self == null || target == null)
			return AIStartResult.Error;
		
		BattleActorCtrl actor_ctrl = self.Controller as BattleActorCtrl;
		if (null == actor_ctrl)
			return AIStartResult.Error;
		
		if (self.ActorType != EActorType.Monster)
			return AIStartResult.Success;
		
		BattleMonster tmp_monster = self as BattleMonster;
		// The monster reports whether it applied the state, and false becomes NoSatisfy.
		if (!tmp_monster.SetPartHitState(part_id, is_hit))
			return AIStartResult.NoSatisfy;
		
        return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		return true;
	}
}
#endregion end
#region part部件隐藏显示
/// <summary>
/// ai部件显隐指令-与策划协商的部件id规则如下:第一段映射主状态id,第二、三段id一一对应,不可同时发起多个部件设置(1100001, 1100002, 1100003, 1200004, 1200005,1200006, 开始状态为1100001, 1200004)
/// </summary>
public class DataAIOrderPartViewSet : DataAIOrder
{
#region 基本属性
	public int part_id = -1;						//部件id
	public bool is_view = false;					//是否可被显示
#endregion end 基本属性
	
    public DataAIOrderPartViewSet()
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
			part_id 	= int.Parse(Utility.Attribute(node, "part_id", "-1"));
			// When is_view is absent, the part is hidden.
			is_view 	= bool.Parse(Utility.Attribute(node, "is_view", "false"));
			
			base.Load(node);
		    return true;
        }
        catch (Exception ex)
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
		part_id = ((DataAIOrderPartViewSet)data).part_id;
		is_view = ((DataAIOrderPartViewSet)data).is_view;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		buff.Append(" part_id=" + part_id);
		buff.Append(" is_view=" + is_view);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
	{
		if (self == null || target == null)
			return AIStartResult.Error;
		
		BattleActorCtrl actor_ctrl = self.Controller as BattleActorCtrl;
		if (null == actor_ctrl)
			return AIStartResult.Error;
		
		if (self.ActorType != EActorType.Monster)
			return AIStartResult.Success;
		
		BattleMonster tmp_monster = self as BattleMonster;
		BattleMonsterPart part = tmp_monster.GetPart(part_id);
		if (part == null)
			return AIStartResult.NoSatisfy;
		
		// Visibility is applied once here; the order has no later effect on the part.
		part.ViewPartSet(is_view);
		
        return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		return true;
	}
}
#endregion end
