/*
 * Turns the acting actor toward its target for a set number of milliseconds, keeping its z-angle
 * inside a window, and then can swing it back to where it started. Load or Clone fill the
 * configured fields. NotifyStartAI must run first, because it arms the countdown and records the
 * starting rotation that the return phase aims at. NotifyUpdateAI is then called each tick and
 * returns true once the order is finished.
 */
using UnityEngine;

/// <summary>
/// ai指令-瞄准target
/// </summary>
public class DataAIOrderAim : DataAIOrder
{
#region 基本属性
	/// <summary>
	/// Used in two ways: as the degrees-per-second rate of the return swing, and as the cutoff that
	/// folds an euler z above 180 into a negative angle.
	/// </summary>
	private const float resume_speed = 180f;
	public int millisecond = 0;        //瞄准多少毫秒
	public int min_angle = 0;			//活动的最小角度
	public int max_angle = 0;			//活动的最大角度
	public int rotate_speed = 0;		//转动速度
	public bool is_need_resume = false;	//是否需要恢复到最初角度
	#region 非持久数据
	private float cur_time = 0;
	private Quaternion start_roate;
	#endregion
#endregion end 基本属性
	public DataAIOrderAim()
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
			millisecond 	= int.Parse(Utility.Attribute(node, "millisecond"));
			min_angle	 	= int.Parse(Utility.Attribute(node, "min_angle"));
			max_angle	 	= int.Parse(Utility.Attribute(node, "max_angle"));
            rotate_speed 	= int.Parse(Utility.Attribute(node, "rotate_speed"));
			is_need_resume 	= bool.Parse(Utility.Attribute(node, "is_need_resume", "false"));
			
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
		millisecond 	= ((DataAIOrderAim)data).millisecond;
		min_angle 		= ((DataAIOrderAim)data).min_angle;
		max_angle 		= ((DataAIOrderAim)data).max_angle;
		rotate_speed 	= ((DataAIOrderAim)data).rotate_speed;
		is_need_resume 	= ((DataAIOrderAim)data).is_need_resume;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		System.Text.StringBuilder buff = new System.Text.StringBuilder();
		buff.Append("<AI");
		buff.Append(" type=" + type);
		buff.Append(" millisecond=" + millisecond);
		buff.Append(" min_angle=" + min_angle);
		buff.Append(" max_angle=" + max_angle);
		buff.Append(" rotate_speed=" + rotate_speed);
		buff.Append(" is_need_resume=" + is_need_resume);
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
		
		cur_time = millisecond;
		// Captured so the return phase can rotate back to it; only the rotation from the latest
		// start is kept.
		start_roate = _self.TransformAgent.rotation;
		return AIStartResult.Success;
    }

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
    {
		// Without a target the update returns false before touching cur_time, so the countdown
		// pauses until a target exists.
		if (_target == null || _target.TransformAgent == null)
			return false;
		
		if (cur_time > 0)
		{
			cur_time -= _deltaTime;
			
			//瞄准
			Vector3 dir = _target.TransformAgent.position - _self.TransformAgent.position;
			if (!EmitterDefine.Is3D)
				dir.z = 0;
			
			// This is the rotation that turns the actor's base facing (left when GetBornDir() is
			// 0, otherwise right) onto the target direction.
			Quaternion dv = Quaternion.FromToRotation(_self.GetBornDir()==0 ? Vector3.left : Vector3.right, dir);
			// The turn rate is in degrees per second and is scaled by Unity's frame time, not by
			// _deltaTime. For example, rotate_speed 90 on a 0.02 s frame allows at most 1.8
			// degrees.
			float mv = rotate_speed * Time.deltaTime;
			Quaternion qu = Quaternion.RotateTowards(_self.TransformAgent.rotation, dv, mv);
			float angle = qu.eulerAngles.z;
			// eulerAngles.z is in 0..360, so 350 becomes -10 and the window can span zero, e.g.
			// min -30, max 30. A step that would leave the window is dropped whole, so the actor
			// keeps its current rotation that frame.
			if (angle > resume_speed)
				angle -= 360f;
			if (angle >= min_angle && angle <= max_angle)
				_self.TransformAgent.rotation = qu;
		}
		else
		{
			//结束瞄准
			if (!is_need_resume)
				return true;
			
			//恢复角度
			float mv = resume_speed * Time.deltaTime;
			// Snaps to the start once it is within one step, so the last RotateTowards cannot
			// overshoot and the order can report done.
			if (Quaternion.Angle(_self.TransformAgent.rotation, start_roate) <= mv)
			{
				//已经与最初角度相差无几
				_self.TransformAgent.rotation = start_roate;
				return true;
			}
			_self.TransformAgent.rotation = Quaternion.RotateTowards(_self.TransformAgent.rotation, start_roate, mv);
		}
		
		return false;
    }
}
