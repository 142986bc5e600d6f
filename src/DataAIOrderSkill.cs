/*
 * Holds a skill id loaded from XML. Starting checks that both actors exist and that the actor's
 * controller is a BattleActorCtrl, and the first update then finishes the order.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 释放技能
/// </summary>
public class DataAIOrderSkill : DataAIOrder {
    public int skill_id;

    public override bool Load(XMLNode node) {
        try {
            // A parse failure is only logged. Load still runs base.Load and returns true, with
            // skill_id keeping its earlier value.
            skill_id = int.Parse(Utility.Attribute(node, "skill_id"));
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
        base.Load(node);
        return true;
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderSkill order = data as DataAIOrderSkill;
        skill_id = order.skill_id;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.AppendLine(">");
        return sb.ToString();
    }

	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order ,BattleActor self, BattleActor target){
		if (self == null || target == null) {
			return AIStartResult.Error;
		}

        // Returns Error when the controller is not a BattleActorCtrl.
        BattleActorCtrl body = self.Controller as BattleActorCtrl;
        if (body == null) {
            return AIStartResult.Error;
        }

		return AIStartResult.Success;
	}

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        // The order completes on its first update.
        return true;
    }
}
