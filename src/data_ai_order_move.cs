/*
 * Holds two timed movement orders. DataAIOrderMove drives the actor for a fixed time in one of
 * three ways: in a straight line at an accelerating speed, toward or away from the target, or
 * along authored x/y curves. It can also animate rotation and scale on curves. NotifyStartAI
 * records the start pose and arms the countdown, and each NotifyUpdateAI turns elapsed time into a
 * 0..1 progress that every curve is sampled with. DataAIOrderMoveNearTarget picks a destination
 * once at start, offset from the actor's own position with some random scatter, and then steps
 * toward it at constant speed until it arrives.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// ai指令-移动
/// </summary>
public class DataAIOrderMove : DataAIOrder
{
#region 基本属性
    /// <summary>
    /// Stored in seconds after Load, although the XML attribute is in milliseconds.
    /// </summary>
    public float time = 0.0f;					//时间(毫秒)
	public AIMoveType move_type = AIMoveType.None;	//移动类型
#region 预先设置好直线移动属性
    /// <summary>
    /// In units per second after Load; the XML value is in hundredths, so 250 means 2.5.
    /// </summary>
    public float speed = 0.0f;					//速度 初速度
    public float accelerated = 0.0f;			//加速度
    public int angle_dir = 0;					//角度方向
    public bool is_targrtSelf_dir = false;		//是否使用ai目标的搜索方向
	public bool is_front = false;				//是否向前移动
#endregion 预先设置好直线移动属性

#region 预设好曲线的属性
	public bool is_map_offset = false;			//是以坐标为原点还是子弹坐标为原点
	public int move_x_offset = 0;				//偏移x轴坐标值
	public int move_y_offset = 0;				//偏移y轴坐标值
	public AnimationCurve move_x_curve = null;	//移动曲线
	public AnimationCurve move_y_curve = null;	//移动曲线
#endregion 预设好曲线的属性

#region 共同属性
	public int rotate_angle = 0;				//转动的角度
	public AnimationCurve rotate_curve = null;	//转动曲线
	public bool is_change_scale = false;		//是否进行缩放
	public Vector3 value_scale;					//缩放度
	public AnimationCurve scale_curve = null;	//缩放曲线
#endregion 共同属性

#region 非持久数据
	private float cur_time;
	private Vector3 vct_startPos;
	private Vector3 vct_startRotate;
	private Vector3 vct_depthPos;
#endregion 非持久数据
#endregion end 基本属性
	
    public DataAIOrderMove()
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
            // Converts milliseconds to seconds: 2000 becomes 2.
            time = int.Parse(Utility.Attribute(node, "time")) / 1000f;
			move_type = (AIMoveType)int.Parse(Utility.Attribute(node, "move_type"));
			// Only the attributes of the chosen move type are read; the fields for the other types
			// keep their values.
			if (move_type == AIMoveType.Uniform)
			{
            	speed = int.Parse(Utility.Attribute(node, "speed")) / 100.0f;
            	accelerated = int.Parse(Utility.Attribute(node, "accelerated")) / 100.0f;
            	angle_dir = int.Parse(Utility.Attribute(node, "angle_dir"));
				is_targrtSelf_dir = bool.Parse(Utility.Attribute(node, "is_targrtSelf_dir", "false"));
			}
			else if (move_type == AIMoveType.LookAtTarget)
			{
				speed = int.Parse(Utility.Attribute(node, "speed")) / 100.0f;
            	accelerated = int.Parse(Utility.Attribute(node, "accelerated")) / 100.0f;
				is_front = bool.Parse(Utility.Attribute(node, "is_front"));
			}
			else if (move_type == AIMoveType.Curve)
			{
				is_map_offset = bool.Parse(Utility.Attribute(node, "is_map_offset", "false"));
				move_x_offset = int.Parse(Utility.Attribute(node, "move_x_offset"));
				move_y_offset = int.Parse(Utility.Attribute(node, "move_y_offset"));
				XMLNodeList keys = node.GetNodeList("move_x_curve_key");
				move_x_curve = new AnimationCurve();
				foreach (XMLNode tmpNode in keys)
				{
					float time = float.Parse(Utility.Attribute(tmpNode, "time"));
					float value = float.Parse(Utility.Attribute(tmpNode, "value"));
					float inTangent = float.Parse(Utility.Attribute(tmpNode, "in"));
					float outTangent = float.Parse(Utility.Attribute(tmpNode, "out"));
					move_x_curve.AddKey(new Keyframe(time, value, inTangent, outTangent));
				}
				
				XMLNodeList keys1 = node.GetNodeList("move_y_curve_key");
				move_y_curve = new AnimationCurve();
				foreach (XMLNode tmpNode in keys1)
				{
					float time = float.Parse(Utility.Attribute(tmpNode, "time"));
					float value = float.Parse(Utility.Attribute(tmpNode, "value"));
					float inTangent = float.Parse(Utility.Attribute(tmpNode, "in"));
					float outTangent = float.Parse(Utility.Attribute(tmpNode, "out"));
					move_y_curve.AddKey(new Keyframe(time, value, inTangent, outTangent));
				}
			}
			
			// Rotation and scale apply to every move type, so they are read after the
			// type-specific block.
			rotate_angle = int.Parse(Utility.Attribute(node, "rotate_angle"));
			if (rotate_angle != 0)
			{
				XMLNodeList keys2 = node.GetNodeList("rotate_curve_key");
				rotate_curve = new AnimationCurve();
				foreach (XMLNode tmpNode in keys2)
				{
					float time = float.Parse(Utility.Attribute(tmpNode, "time"));
					float value = float.Parse(Utility.Attribute(tmpNode, "value"));
					float inTangent = float.Parse(Utility.Attribute(tmpNode, "in"));
					float outTangent = float.Parse(Utility.Attribute(tmpNode, "out"));
					rotate_curve.AddKey(new Keyframe(time, value, inTangent, outTangent));
				}
			}
			
			is_change_scale = bool.Parse(Utility.Attribute(node, "is_change_scale", "false"));
			if (is_change_scale)
			{
				// Scale defaults to 1,1,1 when the attribute is absent, and each update multiplies
				// it by the curve value.
				value_scale = Utility.StrToVector3(Utility.Attribute(node, "value_scale", "1,1,1"));
				XMLNodeList keys3 = node.GetNodeList("scale_curve_key");
				scale_curve = new AnimationCurve();
				foreach (XMLNode tmpNode in keys3)
				{
					float time = float.Parse(Utility.Attribute(tmpNode, "time"));
					float value = float.Parse(Utility.Attribute(tmpNode, "value"));
					float inTangent = float.Parse(Utility.Attribute(tmpNode, "in"));
					float outTangent = float.Parse(Utility.Attribute(tmpNode, "out"));
					scale_curve.AddKey(new Keyframe(time, value, inTangent, outTangent));
				}
			}
			
            base.Load(node);
		    return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
			Debug.LogError(ex.StackTrace);
            return false;
        }
    }
	
	/// <summary>
    /// 复制数据
    /// </summary>
    public override void Clone(DataAIOrder data)
	{
		base.Clone(data);
		time 		= 	((DataAIOrderMove)data).time;
		move_type 	= 	((DataAIOrderMove)data).move_type;
		speed 		= 	((DataAIOrderMove)data).speed;
		accelerated = 	((DataAIOrderMove)data).accelerated;
		angle_dir 	= 	((DataAIOrderMove)data).angle_dir;
		is_targrtSelf_dir = 	((DataAIOrderMove)data).is_targrtSelf_dir;
		is_front = 	((DataAIOrderMove)data).is_front;
		is_map_offset = 	((DataAIOrderMove)data).is_map_offset;
		move_x_offset = 	((DataAIOrderMove)data).move_x_offset;
		move_y_offset = 	((DataAIOrderMove)data).move_y_offset;
		// The curve fields are AnimationCurve objects, so the clone shares them with its source.
		move_x_curve = 	((DataAIOrderMove)data).move_x_curve;
		move_y_curve = 	((DataAIOrderMove)data).move_y_curve;
		rotate_angle = 	((DataAIOrderMove)data).rotate_angle;
		rotate_curve = 	((DataAIOrderMove)data).rotate_curve;
		is_change_scale = 	((DataAIOrderMove)data).is_change_scale;
		value_scale = 	((DataAIOrderMove)data).value_scale;
		scale_curve = 	((DataAIOrderMove)data).scale_curve;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		// Only the type, the time and the straight-line fields are written; the curve, rotation
		// and scale settings are left out.
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		buff.Append(" type=" + type);
		buff.Append(" time=" + time);
		buff.Append(" speed=" + speed);
		buff.Append(" accelerated=" + accelerated);
		buff.Append(" angle_dir=" + angle_dir);
		buff.Append(" is_targrtSelf_dir=" + is_targrtSelf_dir);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
    {
		if (self == null)
			return AIStartResult.Error;
		
		// cur_time counts down in seconds from time. vct_startPos and vct_startRotate are the base
		// that curve moves and rotations are applied to.
		cur_time = time;
		vct_startPos = self.TransformAgent.position;
		vct_startRotate = self.TransformAgent.localRotation.eulerAngles;
        return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		// Only a LookAtTarget move needs the target; it waits, its clock frozen, while there is none.
		if (move_type == AIMoveType.LookAtTarget && (_target == null || _target.TransformAgent == null))
			return false;
		
		float deltaTime = _deltaTime / 1000.0f;
		cur_time -= deltaTime;
		
		// 改成0-1
		float spend_rate = 1f - Mathf.Clamp01(cur_time / time);
	
		if (rotate_angle != 0)
		{
			// Measured from the start z-angle, so the curve value is the share of rotate_angle
			// applied: 90 with a curve value of 0.5 gives start + 45.
			float delta_angle = rotate_angle * rotate_curve.Evaluate(spend_rate);
			_self.TransformAgent.rotation = Quaternion.Euler(new Vector3(vct_startRotate.x, vct_startRotate.y, vct_startRotate.z + delta_angle));
		}
		
		if (is_change_scale)
		{
			// The scale is set outright, not multiplied onto the current scale.
			Vector3 new_scale = value_scale * scale_curve.Evaluate(spend_rate);
			_self.TransformAgent.localScale = new_scale;
			
		}
		
		switch (move_type)
		{
		case AIMoveType.Uniform:
		case AIMoveType.LookAtTarget:
        	// Speed grows linearly with elapsed time: speed 2, accelerated 1 and 0.5 s elapsed
        	// give 2.5 units per second.
        	float v = speed + accelerated * (time - cur_time);
        	// On the last frame the step is cut to the time actually left: a 0.05 s frame with
        	// cur_time at -0.02 moves for 0.03 s.
        	if (cur_time < 0)
			{
				// 移动速度不能超过子弹剩余飞行总量
				deltaTime += cur_time;
			}
			
			Vector3 dir = Vector3.zero;
			if (move_type == AIMoveType.Uniform)
			{
				// Rotates the up vector clockwise about z by angle_dir degrees, so 90 points
				// right. With is_targrtSelf_dir it starts from the actor's own up instead of world
				// up.
				Quaternion dv = Quaternion.Euler(0, 0, -angle_dir);
				dir = is_targrtSelf_dir ? _self.TransformAgent.up : Vector3.up;
				dir = dv * dir;
			}
			else if(move_type == AIMoveType.LookAtTarget)
			{
				if (_target == null)
				{
					Debug.LogError(string.Empty);
					break;
				}
				
				// Re-aimed every frame at the target's current position. z is flattened in 2D
				// mode, and is_front false flips the direction so the actor moves away.
				dir = (_target.TransformAgent.position - _self.TransformAgent.position).normalized;
				if (!EmitterDefine.Is3D)
					dir.z = 0;
				
				dir = is_front ? dir : -dir;
			}
			
			_self.TransformAgent.position += deltaTime * v * dir;
			break;
		case AIMoveType.Curve:
			// With is_map_offset the curves give world coordinates measured from the origin;
			// otherwise they offset the recorded start position. Offsets are in hundredths: 200
			// with a curve value of 1 gives 2 units.
			Vector3 dir1 = (is_map_offset) ? Vector3.zero : vct_startPos;
			dir1.x += move_x_offset / 100f * move_x_curve.Evaluate(spend_rate);
			dir1.y += move_y_offset / 100f * move_y_curve.Evaluate(spend_rate);
			_self.TransformAgent.position = dir1;
			break;
		default:
			// Any other type, including None, ends the order on this update, after rotation and
			// scale have already been applied.
			cur_time = 0;
			break;
		}
		return cur_time <= 0;
	}
}

// AI:移动到目标附近
public class DataAIOrderMoveNearTarget : DataAIOrder
{
	public int speed = 0;				//速度
	public int move_posX = 0;			//x坐标
	public int move_posY = 0;			//y坐标
	public int offset_fromTarget = 0;	//距离生成点距离
	
	/// <summary>
	/// Fixed at NotifyStartAI and reused by every update; each new start picks a new random
	/// scatter.
	/// </summary>
	private Vector3 vct_move = Vector3.zero;
	private Vector3 vct_real_targetPos = Vector3.zero;
	
    public DataAIOrderMoveNearTarget()
    {
    }
#region 辅助方法
    /// <summary>
    /// 读取数据xml
    /// </summary>
    public override bool Load(XMLNode node)
    {
		try
        {
            speed = int.Parse(Utility.Attribute(node, "speed"));
			move_posX = int.Parse(Utility.Attribute(node, "move_pos_X"));
			move_posY = int.Parse(Utility.Attribute(node, "move_pos_Y"));
			offset_fromTarget = int.Parse(Utility.Attribute(node, "offset_fromTarget"));
			
            base.Load(node);
		    return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
			Debug.LogError(ex.StackTrace);
            return false;
        }
	}
	
	/// <summary>
    /// 复制数据
    /// </summary>
    public override void Clone(DataAIOrder data)
	{
		base.Clone(data);
		speed 				= 	((DataAIOrderMoveNearTarget)data).speed;
		move_posX 			= 	((DataAIOrderMoveNearTarget)data).move_posX;
		move_posY 			= 	((DataAIOrderMoveNearTarget)data).move_posY;
		offset_fromTarget 	= 	((DataAIOrderMoveNearTarget)data).offset_fromTarget;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		buff.Append(" type=" + type);
		buff.Append(" speed=" + speed);
		buff.Append(" move_posX=" + move_posX);
		buff.Append(" move_posY=" + move_posY);
		buff.Append(" offset_fromTarget=" + offset_fromTarget);
        buff.AppendLine(">");
		return buff.ToString();
    }
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
    {
		if (self == null)
			return AIStartResult.Error;
		
		// Position values are in hundredths of a unit. The scatter comes from
		// Random.insideUnitCircle scaled by offset_fromTarget/100, so 50 places the destination up
		// to 0.5 units from the fixed offset.
		vct_move = new Vector3(move_posX / 100f, move_posY / 100f, 0f);
		Vector2 vct = Random.insideUnitCircle * (offset_fromTarget / 100f);
		// The destination is built from this actor's own position at start; the target argument is
		// not used.
		vct_real_targetPos = self.Controller.transform.position + vct_move + new Vector3(vct.x, vct.y);
		return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		Vector3 dir     = (vct_real_targetPos - _self.Controller.transform.position).normalized;
		// Step length for this frame: speed 300 (3 units/s) over a 20 ms tick gives 0.06.
		float v		    = speed / 100f * _deltaTime / 1000.0f;
		
		// Arrival is tested in x/y only. Once within one step, the actor snaps to the destination
		// and the order ends, so the last step cannot overshoot.
		if (Vector2.Distance(_self.Controller.transform.position, vct_real_targetPos) <= v)
		{
			_self.Controller.transform.position = vct_real_targetPos;
			return true;
		}
		Vector3 vct_newPos = _self.Controller.transform.position + dir * v;
		_self.Controller.transform.position = vct_newPos;
		return false;
	}
}
