/*
 * A trigger condition that fires when a monster's configured part has died. When it fires, it
 * picks a target by targetType and uses up one execution.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 部位状态
/// </summary>
public class DataAIStatePartCondition : DataAIState {
    /// <summary>
    /// 目标类型
    /// </summary>
    public AITargetType targetType;
    /// <summary>
    /// Defaults to 0 when absent, and a part id of 0 never passes the check.
    /// </summary>
    public int part_id;
    
    public override bool Load(XMLNode node) {
        try {
            part_id = int.Parse(Utility.Attribute(node, "part_id", "0"));
            targetType = (AITargetType)int.Parse(Utility.Attribute(node, "targetType"));
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }

        base.Load(node);
        return true;
    }
    public override void Clone(DataAIState _state) {
        base.Clone(_state);
        targetType = ((DataAIStatePartCondition)_state).targetType;
        part_id = ((DataAIStatePartCondition)_state).part_id;
    }
    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" targetType=" + targetType);
        sb.Append(" part_id=" + part_id);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        data = new CreateAIStateData();
        // An execution is counted only after the count check, the part check and the target lookup
        // have all passed.
        if (!IsCanExe()) {
            return false;
        }

        if (!IsPartOK(actor, part_id)) {
            return false;
        }

        var target = Global.CurBattle.GetAITarget(actor, targetType);
        if (target == null) {
            Debug.LogError("");
            return false;
        }
        data.target = target;

        SuccessExe();
        return true;
    }

    /// <summary>
    /// Returns false for part 0. A monster that has the part returns whether that part is dead. A
    /// monster without the part, or any non-monster actor, returns true.
    /// </summary>
    private bool IsPartOK(BaseActor _actor , int _part_id) {
        if (_part_id == 0) {
            return false;
        }

        if (_actor.ActorType==EActorType.Monster) {
            var bm = _actor as BattleMonster;
            var bmpart = bm.GetPart(_part_id);
            if (bmpart != null) {
                return bmpart.IsDie;
            }
        }

        return true;
    }
}
