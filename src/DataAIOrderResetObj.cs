/*
 * Snaps the actor's TransformAgent to configured values when the order starts. Position, rotation
 * and scale are each applied only if their own flag is set. All the work happens in NotifyStartAI,
 * and NotifyUpdateAI reports completion on its first call.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 重置对象
/// </summary>
public class DataAIOrderResetObj : DataAIOrder {
    /// <summary>
    /// Each flag gates the vector after it. Position is in world space, rotation is given as Euler
    /// degrees, and scale is local.
    /// </summary>
    public bool is_change_pos;
    public Vector3 value_change_pos;
    public bool is_change_rotate;
    public Vector3 value_change_rotate;
    public bool is_change_scale;
    public Vector3 value_change_scale;


    public override bool Load(XMLNode node) {
        try {
            is_change_pos = bool.Parse(Utility.Attribute(node, "is_change_pos", "false"));
            value_change_pos = Utility.StrToVector3(Utility.Attribute(node, "value_change_pos", string.Empty));
            is_change_rotate = bool.Parse(Utility.Attribute(node, "is_change_rotate", "false"));
            value_change_rotate = Utility.StrToVector3(Utility.Attribute(node, "value_change_rotate", string.Empty));
            is_change_scale = bool.Parse(Utility.Attribute(node, "is_change_scale", "false"));
            // Scale defaults to 1,1,1, so enabling scale without a value restores unit scale.
            value_change_scale = Utility.StrToVector3(Utility.Attribute(node, "value_change_scale", "1,1,1"));

            base.Load(node);
            return true;
        } catch (System.Exception e) {
			Debug.LogError(e.Message);
            return false;
        }
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderResetObj order = data as DataAIOrderResetObj;
        is_change_pos = order.is_change_pos;
        value_change_pos = order.value_change_pos;
        is_change_rotate = order.is_change_rotate;
        value_change_rotate = order.value_change_rotate;
        is_change_scale = order.is_change_scale;
        value_change_scale = order.value_change_scale;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" is_change_pos=" + is_change_pos);
        sb.Append(" value_change_pos=" + value_change_pos);
        sb.Append(" is_change_rotate=" + is_change_rotate);
        sb.Append(" value_change_rotate=" + value_change_rotate);
        sb.Append(" is_change_scale=" + is_change_scale);
        sb.Append(" value_change_scale=" + value_change_scale);
        sb.AppendLine(">");
        return sb.ToString();
    }

	public override AIStartResult NotifyStartAI(ExeAIOrder _exe_ai_order ,BattleActor _self, BattleActor _target){
		// Returns Error before changing anything if there is no actor or no transform agent.
		if (_self == null || _self.TransformAgent==null) {
			return AIStartResult.Error;
		}

		//初始化对象
		Transform tr = _self.TransformAgent;

		if (is_change_pos) {
			// This is an absolute world position, not an offset from the current one.
			tr.position =value_change_pos;
		}
		if (is_change_rotate) {
			// Replaces the whole rotation rather than adding to it.
			tr.rotation = Quaternion.Euler(value_change_rotate);
		}
		if (is_change_scale) {
			tr.localScale =value_change_scale;
		}

		return AIStartResult.Success;
	}

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        // There is nothing to wait for, so the order completes at once.
        return true;
    }
}
