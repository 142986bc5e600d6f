using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// This is the result of CheckTrigger: the chosen target and an optional fixed position.
/// SetOriginatePosition sets both of these fields.
/// </summary>
public class CreateAIStateData{
    /// <summary>
    /// 最优先的目标
    /// </summary>
    public BattleActor target;

	public void SetOriginatePosition(Vector3 _vector3)
	{
		origin=true;
		originPosition = _vector3;
	}

    /// <summary>
    /// 是否指定位置
    /// </summary>
    public bool origin;
    /// <summary>
    /// 指定的位置
    /// </summary>
    public Vector3 originPosition;
}
public abstract class DataAIState {
    int id;

	// 状态类型
	public AIStateType type;
    // AI优先级
    public int priority = 1;
    /// <summary>
    /// 次数（-1表示 未限制 会一直执行）
    /// </summary>
    public int exe_count = -1;//标记执行次数

    public List<DataAIGroup> ai_group_list = new List<DataAIGroup>();
    /// <summary>
    /// 这个状态是否会打断其他的状态
    /// </summary>
    public bool interrupt;

    /// <summary>
    /// 是否强制执行这个状态
    /// </summary>
    public bool force_exe;

    /// <summary>
    /// 上次执行的时间
    /// </summary>
    public long exe_last_time;

    /// <summary>
    /// 是否会打断其他的状态
    /// </summary>
    public bool IsInterrupt { get { return interrupt; } }
    /// <summary>
    /// 强制执行
    /// </summary>
    public bool IsForceExe { get { return force_exe; } }

    protected DataAIState() {
    }
    /// <summary>
    /// The "type" attribute chooses the subclass. If parsing fails or the type is unknown, the
    /// result is null.
    /// </summary>
    public static DataAIState Create(XMLNode node) {
		try {
			AIStateType _type = (AIStateType)int.Parse(Utility.Attribute(node,"type"));

			DataAIState state = Create (_type);
			if (state == null) {
				Debug.LogError ("");
				return null;
			}

			state.Load (node);

			return state;
		}catch(System.Exception except) {
			Debug.LogError(except.Message);
		}
        return null;
    }
	public static DataAIState Create(AIStateType _type ){
		try {
			DataAIState state = null;
			switch (_type) {
			case AIStateType.NoCondition:
				state = new DataAIStateNoCondition ();
				break;
			case AIStateType.RangeEnemy:
				state = new DataAIStateRangeEnemy ();
				break;
			case AIStateType.HP:
				state = new DataAIStateHP ();
				break;
			case AIStateType.Time:
                state = new DataAIStateTime();
				break;
            case AIStateType.Part:
                state = new DataAIStatePartCondition();
                break;
			default :
				Debug.LogError("");
				return null;
			}
			state.type = _type;
			return state;
		}catch(System.Exception except) {
			Debug.LogError(except.Message);
		}
		return null;
	}

    /// <summary>
    /// priority, force_exe and interrupt are required. If any parse fails, the rest is skipped but
    /// true is still returned. Groups that fail to load are dropped.
    /// </summary>
    public virtual bool Load(XMLNode node) {
		try {
			priority =int.Parse(Utility.Attribute(node,"priority"));

            // 次数（-1表示 未限制）
            if (Utility.HasAttribute(node, "exe_count")) {
                exe_count = int.Parse(Utility.Attribute(node, "exe_count"));
            }

            force_exe = bool.Parse(Utility.Attribute(node, "force_exe"));
			interrupt = bool.Parse(Utility.Attribute(node, "interrupt"));

			XMLNodeList node_list = node.GetNodeList ("group");
			if (node_list!=null) {
				for (int i = 0; i < node_list.Count; i++) {
					XMLNode child=node_list.Item(i);
					DataAIGroup group=new DataAIGroup();
					if(!group.Load(child)){
						continue;
					}

					ai_group_list.Add(group);
				}
			}

		}catch(System.Exception except) {
			Debug.LogError(except.Message);
		}
		return true;
    }

    /// <summary>
    /// Groups are cloned one by one, so the copies are not shared. The groups are added to the
    /// existing list, so cloning into a used state appends more. exe_last_time is not copied.
    /// </summary>
    public virtual void Clone(DataAIState _state) {
		this.id = _state.id;
		this.type = _state.type;
        this.priority = _state.priority;
        this.exe_count = _state.exe_count;
        this.interrupt = _state.interrupt;
        this.force_exe = _state.force_exe;

		for (int i = 0; i < _state.ai_group_list.Count; i++) {
			this.ai_group_list.Add(_state.ai_group_list[i].Clone());
		}
	}

    /// <summary>
    /// 检查是否符合触发条件
    /// 只有符合条件 才触发状态的执行
    /// 对于特殊的触发条件 需要重载 比如属性值
    /// exe_count为 0的时候 返回false
    /// exe_count大于0才会 每次符合都 -1
    /// </summary>
    /// <returns></returns>
    public abstract bool CheckTrigger(BattleActor actor, out CreateAIStateData data);

    /// <summary>
    /// 创建执行包
    /// </summary>
    public ExeAIState CreateAIExecute(BattleActor actor, BattleActor target) {
		if (actor == null) {
			Debug.LogError ( "actor="+actor+" target="+target);
			return null;
		}
		// A state that targets the actor itself is rejected.
		if (actor == target){
			Debug.LogError ("角色相同 type="+type);
			return null;
		}
		DataAIGroup _group = SelectAIGroup();
		if (_group == null) {
			Debug.LogError ("state="+type+" ai_group_list="+ai_group_list.Count);
			return null;
		}

        ExeAIState _state = new ExeAIState(this);
        _state.Init(_group, actor, target);

        actor.AgentAI.SetExeAIState(_state);
		return _state;
	}

	DataAIGroup SelectAIGroup()
	{
		// r lies in 0..99. Each group takes its random weight as a share of the total. For
		// example, weights 30 and 70 with r=50 pick the second group. If the weights add up to
		// r or less, the first group is used.
		int r = UnityEngine.Random.Range (0, 100);
		int sum = 0;
		for (int i = 0; i < ai_group_list.Count; i++)
		{
			var group = ai_group_list [i];
			sum +=group.random;
			if (sum > r){
				return group;
			}
		}
		return ai_group_list.Count > 0 ? ai_group_list [0] : null;
	}

    /// <summary>
    /// 执行成功 -1
    /// </summary>
    protected void SuccessExe() {
        // Below 0 the count stays nonzero, so -1 keeps the state unlimited.
        exe_count--;
    }
    /// <summary>
    /// 任意调用
    /// </summary>
    protected bool IsCanExe(){
        // 0 表示该状态技能已经执行完了 直接跳过
        if (exe_count == 0){
            return false;
        }

        return true;
    }
}
