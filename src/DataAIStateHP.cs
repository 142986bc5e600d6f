/*
 * A trigger condition that fires when the actor's HP percentage lies above min_precent and up to
 * max_precent. When it fires, it picks a target by targetType and uses up one of the state's
 * remaining executions.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 血量状态
/// </summary>
public class DataAIStateHP : DataAIState {
    /// <summary>
    /// The lower bound is exclusive and the upper bound is inclusive, both as whole percentages.
    /// </summary>
    public int min_precent;
    public int max_precent;
    /// <summary>
    /// 目标类型
    /// </summary>
    public AITargetType targetType;
    public override bool Load(XMLNode node) {
        try {
            // A parse failure is only logged. base.Load still reads the shared state fields.
            min_precent = int.Parse(Utility.Attribute(node, "min_precent"));
            max_precent = int.Parse(Utility.Attribute(node, "max_precent"));
            targetType = (AITargetType)int.Parse(Utility.Attribute(node, "targetType"));
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
        base.Load(node);
        return true;
    }
    public override void Clone(DataAIState _state) {
        base.Clone(_state);
        min_precent = ((DataAIStateHP)_state).min_precent;
        max_precent = ((DataAIStateHP)_state).max_precent;
        targetType = ((DataAIStateHP)_state).targetType;
    }
    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" min_precent=" + min_precent);
        sb.Append(" max_precent=" + max_precent);
        sb.Append(" targetType=" + targetType);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        data = new CreateAIStateData();
        // The checks run in order: remaining count, HP, then target. The count is reduced only
        // when all of them pass.
        if (!IsCanExe()){
            return false;
        }

        if (!IsHPOK(actor,min_precent,max_precent)) {
            return false;
        }

		// With no target found, the trigger fails without using up an execution.
		var target= Global.CurBattle.GetAITarget(actor,targetType);
		if(target==null){
			Debug.LogError("");
			return false;
		}
		data.target = target;

        SuccessExe();
        return true;
    }
    /// <summary>
    /// 判断血量
    /// </summary>
    private bool IsHPOK(BaseActor actor, int min, int max) {
        int _hp = actor.HP;
        int _hp_max = actor.HPMax;

        // The percentage is rounded up. For example, 33 HP of 200 gives 3300 / 200 = 16.5, which
        // becomes 17. With min 0 and max 100, full HP passes but 0 HP fails.
        int _per = Mathf.CeilToInt(((_hp * 100) / (float)_hp_max));

        if (_per > min && _per <= max) {
            return true;
        }
        return false;
    }
}
