/*
 * Runs an AI state on a timer. CheckTrigger compares how long the actor has lived with
 * exe_last_time, and once time milliseconds have passed it picks a target by the rule set in
 * targetType.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 时间状态: triggers once the actor has lived time milliseconds since it spawned, and then every
/// time milliseconds after the state last started.
/// </summary>
public class DataAIStateTime : DataAIState {
    public int time;
    public AITargetType targetType = AITargetType.Enemy_Random;

    public override bool Load(XMLNode node) {
        try {
            // A missing or non-numeric time is logged and left at 0. With time at 0, the check
            // below passes on every call that IsCanExe allows.
            time = int.Parse(Utility.Attribute(node, "time"));
            if (Utility.HasAttribute(node, "targetType")) {
                targetType = (AITargetType)int.Parse(Utility.Attribute(node, "targetType"));
            }
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
        base.Load(node);
        return true;
    }
    public override void Clone(DataAIState _state) {
        base.Clone(_state);
        time = ((DataAIStateTime)_state).time;
        targetType = ((DataAIStateTime)_state).targetType;
    }
    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" time=" + time);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        data = new CreateAIStateData();
        if (!IsCanExe()) {
            return false;
        }

        // For example, with time 5000, an actor 4000 ms past exe_last_time does not trigger, and
        // at 5000 ms it does.
        if (actor.LiveTime - exe_last_time < time) {
            return false;
        }
        // Unlike the range state, this state triggers even when no target is found, so data.target
        // can be null.
        data.target = Global.CurBattle.GetAITarget(actor, AITool.ConvertStateTargetType(targetType));

        SuccessExe();
        return true;
    }
}
