/*
 * A trigger condition that fires whenever the state has executions left. It targets the actor
 * chosen for target_type after conversion by AITool.ConvertStateTargetType.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 无条件状态
/// </summary>
public class DataAIStateNoCondition : DataAIState {
    /// <summary>
    /// Enemy_Random is kept when the target_type attribute is absent.
    /// </summary>
    public AITargetType target_type = AITargetType.Enemy_Random;

    public override bool Load(XMLNode node) {
        try {
            if (Utility.HasAttribute(node, "target_type")) {
                target_type = (AITargetType)int.Parse(Utility.Attribute(node, "target_type"));
            }
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
        base.Load(node);
        return true;
    }
    public override void Clone(DataAIState _state) {
        base.Clone(_state);
        target_type = ((DataAIStateNoCondition)_state).target_type;
    }
    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" target_type=" + target_type);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        data = new CreateAIStateData();

        if (!IsCanExe()){
            return false;
        }

        // The target is stored as GetAITarget returns it, and the execution is counted without
        // checking it for null.
        data.target = Global.CurBattle.GetAITarget(actor, AITool.ConvertStateTargetType(target_type));
        SuccessExe();
        return true;
    }
}
