/*
 * Runs an AI state when enemies are within a distance band around the actor. Load reads min_range
 * and max_range in hundredths of a unit, and may read a numeric targetType. CheckTrigger converts
 * the band to units, gets the enemies inside it, and picks one by the target rule before it calls
 * SuccessExe.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 敌人范围状态: triggers while an enemy is between min_range and max_range (hundredths of a unit)
/// of the actor; the target is picked among those enemies.
/// </summary>
public class DataAIStateRangeEnemy : DataAIState {
    public int min_range;
    public int max_range;
    public AITargetType targetType = AITargetType.Enemy_Nearest;

    public override bool Load(XMLNode node) {
        try {
            // Parsing stops at the first bad attribute. The error is logged, the fields not yet
            // parsed keep their defaults, and Load still returns true.
            min_range = int.Parse(Utility.Attribute(node, "min_range", "0"));
            max_range = int.Parse(Utility.Attribute(node, "max_range"));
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
        min_range = ((DataAIStateRangeEnemy)_state).min_range;
        max_range = ((DataAIStateRangeEnemy)_state).max_range;
        targetType = ((DataAIStateRangeEnemy)_state).targetType;
    }
    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" min_range=" + min_range);
        sb.Append(" max_range=" + max_range);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        data = new CreateAIStateData();
        if (!IsCanExe()) {
            return false;
        }

        // Dividing by 100f turns the stored hundredths into units. For example, min_range 50 and
        // max_range 300 query 0.5 to 3 units.
        var list = Global.CurBattle.GetTargetListByRange(actor, min_range / 100f, max_range / 100f);
        if (list == null || list.Count == 0) {
            return false;
        }
        // The pick is made only among the enemies in the band, using the converted targetType.
        data.target = Global.CurBattle.GetAITarget(actor, AITool.ConvertStateTargetType(targetType), list);
        if (data.target == null) {
            return false;
        }

        // SuccessExe is reached only when the band has at least one enemy and a target was picked.
        SuccessExe();
        return true;
    }
}
