/*
 * Runs one timed script on the acting actor: it plays an animation at one moment, moves and
 * rotates along authored curves during a window, and fires an emitter at another moment. Load
 * reads the millisecond timings and the curve keys from XML, and Clone copies them between
 * instances. NotifyStartAI resets the clocks, marks which events are still pending and records the
 * start pose. Each NotifyUpdateAI then advances the clock, fires each pending event once its
 * moment has passed, and returns true when the total time has run out.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// ai指令-组合型移动ai
/// </summary>
public class DataAIOrderComplexMoveAI : DataAIOrder
{
#region 基本属性
	public int time = 0;					//时间
	#region 动作属性
	public int ani_playMoment = 0;		//播放动作时机
	public string ani_name = null;		//动作名称
	#endregion end 动作属性
	
	#region 移动属性
	public int move_startMoment = 0;		//移动开始时机
	public int move_endMoment = 0;		//移动结束时机
	public int move_x_offset = 0;			//偏移x轴坐标值
	public int move_y_offset = 0;			//偏移y轴坐标值
	public AnimationCurve move_x_curve = null;	//移动曲线
	public AnimationCurve move_y_curve = null;	//移动曲线
	public int rotate_angle = 0;			//转动的角度
	public AnimationCurve rotate_curve = null;	//转动曲线
	#endregion end 移动属性
	
	#region 攻击先关属性
	public bool is_attack = false;			//是否可以攻击
	public int attack_moment = 0;			//攻击时机
	public int emitter_id = 0;			   //发射器ID
	public AITargetType target_type = AITargetType.Constant;	//目标类型
	#endregion end 攻击相关属性
	
	#region 非持久数据
	/// <summary>
	/// Seconds left and seconds elapsed. NotifyStartAI resets these together with the three is_need
	/// flags, so it must run before any update.
	/// </summary>
	private float cur_time;
	private float cur_passTime;
	private float move_totallTime;
	private Vector3 vct_startPos;
	private Vector3 vct_startRotate;
	private bool  is_need_playAni;
	private bool  is_need_move;
	private bool  is_need_attck;
	#endregion end 非持久数据
	
#endregion end 基本属性

    public DataAIOrderComplexMoveAI()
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
			time 				= int.Parse(Utility.Attribute(node, "time"));
			
			//动作属性
			ani_playMoment		= int.Parse(Utility.Attribute(node, "ani_playMoment"));
            ani_name 			= Utility.Attribute(node, "ani_name");
			
			//移动属性
			move_startMoment		= int.Parse(Utility.Attribute(node, "move_startMoment"));
			move_endMoment		= int.Parse(Utility.Attribute(node, "move_endMoment"));
			move_x_offset		= int.Parse(Utility.Attribute(node, "move_x_offset"));
			move_y_offset		= int.Parse(Utility.Attribute(node, "move_y_offset"));
			// Curve keys and rotate_angle are read only when the move window is valid; otherwise
			// the curves stay null and rotate_angle keeps its earlier value.
			if(IsCanMoveAllRight(move_startMoment, move_endMoment, time))
			{
				//读取互动曲线
				XMLNodeList keys = node.GetNodeList("move_x_curve_key");
				move_x_curve = new AnimationCurve();
				// Each key child supplies a time, a value and in/out tangents. A missing or
				// malformed attribute throws, and Load then returns false.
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
				
				rotate_angle		= int.Parse(Utility.Attribute(node, "rotate_angle"));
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
			}
			
			//攻击先关属性
			is_attack			= bool.Parse(Utility.Attribute(node, "is_attack"));
			// The attack timing, emitter and target mode are required only when is_attack is true.
			if (is_attack)
			{
				attack_moment	= int.Parse(Utility.Attribute(node, "attack_moment"));
				emitter_id		= int.Parse(Utility.Attribute(node, "emitter_id"));
				target_type		= (AITargetType)int.Parse(Utility.Attribute(node, "target_type"));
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
		time 				= ((DataAIOrderComplexMoveAI)data).time;
		//动作属性
		ani_playMoment		= ((DataAIOrderComplexMoveAI)data).ani_playMoment;
		ani_name 			= ((DataAIOrderComplexMoveAI)data).ani_name;
		//移动属性
		move_startMoment  	= ((DataAIOrderComplexMoveAI)data).move_startMoment;
		move_endMoment  	= ((DataAIOrderComplexMoveAI)data).move_endMoment;
		move_x_offset	  	= ((DataAIOrderComplexMoveAI)data).move_x_offset;
		move_y_offset	  	= ((DataAIOrderComplexMoveAI)data).move_y_offset;
		// AnimationCurve is a class, so the clone shares the same curve objects as its source.
		move_x_curve	   	= ((DataAIOrderComplexMoveAI)data).move_x_curve;
		move_y_curve	   	= ((DataAIOrderComplexMoveAI)data).move_y_curve;
		rotate_angle	   	= ((DataAIOrderComplexMoveAI)data).rotate_angle;
		rotate_curve	   	= ((DataAIOrderComplexMoveAI)data).rotate_curve;
		//攻击先关属性
		is_attack			= ((DataAIOrderComplexMoveAI)data).is_attack;
		attack_moment	  	= ((DataAIOrderComplexMoveAI)data).attack_moment;
		emitter_id		  	= ((DataAIOrderComplexMoveAI)data).emitter_id;
		target_type		 	= ((DataAIOrderComplexMoveAI)data).target_type;
	}
	
    /// <summary>
    /// xml格式文本
    /// </summary>
    public override string ToString()
    {
		StringBuilder buff = new StringBuilder();
		buff.Append("<AI");
		buff.Append(" type=" + type);
		buff.Append(" time=" + time);
        buff.AppendLine(">");
		return buff.ToString();
    }

	/// <summary>
	/// Checks the fields, not the arguments. The window is valid when 0 &lt;= move_startMoment &lt;
	/// move_endMoment &lt;= time: 200 to 800 within 1000 passes, while 800 to 1200 within 1000
	/// fails.
	/// </summary>
	protected bool IsCanMoveAllRight(float _move_start, float _move_end, float _durtion)
	{
		if(move_startMoment < 0 || move_endMoment <= move_startMoment || move_endMoment > time)
		{
			return false;
		}
		return true;
	}
#endregion end 辅助方法

    /// <summary>
    /// 开始执行
    /// </summary>
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order, BattleActor self, BattleActor target) 
    {
		if (self == null)
			return AIStartResult.Error;
		
		// Converts milliseconds to seconds: time 1500 gives a 1.5 s countdown.
		cur_time = time / 1000f;
		cur_passTime = 0;
		is_need_playAni		= true;
		is_need_move		= IsCanMoveAllRight(move_startMoment, move_endMoment, time);
		
		if(is_need_move)
		{
			// Window length in seconds, used as the divisor for curve progress: 200 to 800 ms
			// gives 0.6.
			move_totallTime 	= (move_endMoment - move_startMoment) / 1000f;
			vct_startPos   		= self.TransformAgent.position;
			vct_startRotate 	= self.TransformAgent.localRotation.eulerAngles;
		}
		
		is_need_attck		= is_attack;
        return AIStartResult.Success;
	}

    /// <summary>
    /// 循环执行
    /// </summary>
	public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime)
	{
		float deltaTime = _deltaTime / 1000f;
		cur_time -= 		deltaTime;
		cur_passTime += 	deltaTime;
		
		//动作播放时机
		if(is_need_playAni && cur_passTime >= ani_playMoment / 1000f)
		{
			_self.Controller.Play(ani_name);
			is_need_playAni = false;
		}
		
		//移动时机
		if(is_need_move)
		{
			float move_aPast = move_startMoment / 1000f;
			if(cur_passTime >= move_aPast)
			{
				// Progress through the move window, clamped to 0..1. For example, 0.5 s elapsed
				// with a 0.2 s start and a 0.6 s window gives 0.5.
				float per_lengthUnit = Mathf.Clamp01((cur_passTime - move_aPast) / move_totallTime);
				
				//旋转曲线
				if (rotate_angle != 0)
				{
					// Rotation is set absolutely from the start pose each frame, so the curve
					// value is the fraction of rotate_angle that is applied.
					float delta_angle  = rotate_angle * rotate_curve.Evaluate(per_lengthUnit);
					_self.TransformAgent.rotation = Quaternion.Euler(new Vector3(vct_startRotate.x, vct_startRotate.y, vct_startRotate.z + delta_angle));
				}
				
				Vector3 vct_newPos 	= vct_startPos;
				// Offsets are in hundredths of a unit: move_x_offset 300 with a curve value of 0.5
				// puts the actor 1.5 units right of its start position.
				vct_newPos.x 		+= move_x_offset / 100f * move_x_curve.Evaluate(per_lengthUnit);
				vct_newPos.y 		+= move_y_offset / 100f * move_y_curve.Evaluate(per_lengthUnit);
				_self.TransformAgent.position  = vct_newPos ;
				
				// Once progress reaches 1 the move stops updating, which leaves the last evaluated
				// pose in place.
				if(per_lengthUnit >= 1)
				{
					is_need_move = false;
				}
			}
		}
		
		//攻击播放时机
		if(is_need_attck && cur_passTime >= attack_moment / 1000f)
		{
			// The target is resolved at the moment of firing, not at start.
			if (target_type != AITargetType.Constant)
				_target = Global.CurBattle.GetAITarget(_self, target_type);
			
			Singleton<FlyEmitterManager>.Instance.AddEmitter(_self, _target, emitter_id);
			is_need_attck = false;
		}
		
		// Completion depends only on the total time, not on whether the animation, the move or the
		// attack has happened.
		return cur_time <= 0;
	}
}
