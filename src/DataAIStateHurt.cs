/*
 * A hurt state that reads a percentage from XML. Its CheckTrigger returns false on every call.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 受伤状态
/// </summary>
public class DataAIStateHurt : DataAIState {
    /// <summary>
    /// 角色当前血量百分比
    /// </summary>
    public int precent;

    public override bool Load(XMLNode node) {
        try {
            // A parse failure is only logged, and the shared fields still load.
            precent = int.Parse(Utility.Attribute(node, "precent"));
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
        base.Load(node);
        return true;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<State");
        sb.Append(" type=" + type);
        sb.Append(" priority=" + priority);
        sb.Append(" precent=" + precent);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override bool CheckTrigger(BattleActor actor, out CreateAIStateData data) {
        // The out parameter must be assigned, so an empty data object is returned with false.
        data = new CreateAIStateData();

        return false;
    }
}
