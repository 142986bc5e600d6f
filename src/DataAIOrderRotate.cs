/*
 * Turns the actor's TransformAgent about its z axis through a total of angle degrees at speed
 * degrees per second, counterclockwise unless clockwise is set. NotifyStartAI stores the full
 * angle as the amount remaining. Each NotifyUpdateAI call applies that tick's share and finishes
 * when nothing is left.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 旋转
/// </summary>
public class DataAIOrderRotate : DataAIOrder {
    public int angle;
    public int speed;
    public bool clockwise;


    public override bool Load(XMLNode node) {
        try {
            angle = int.Parse(Utility.Attribute(node, "angle"));
            speed = int.Parse(Utility.Attribute(node, "speed"));
            clockwise = bool.Parse(Utility.Attribute(node, "clockwise"));

            base.Load(node);
            return true;
        } catch (System.Exception e) {
			Debug.LogError(e.Message);
            return false;
        }
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderRotate order = data as DataAIOrderRotate;
        angle = order.angle;
        speed = order.speed;
        clockwise = order.clockwise;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" angle=" + angle);
        sb.Append(" speed=" + speed);
        sb.Append(" clockwise=" + clockwise);
        sb.AppendLine(">");
        return sb.ToString();
    }
    /// <summary>
    /// Degrees still to turn. It is set from angle at start and counted down each update.
    /// </summary>
    float all_angle;
	public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order ,BattleActor self, BattleActor target){
		if (self == null) {
			return AIStartResult.Error;
		}

        all_angle = angle;

		return AIStartResult.Success;
    }

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        // For example, speed 90 with a 100 ms tick gives a 9-degree step.
        float cur_angle = ((float)(_deltaTime) / 1000.0f) * speed;
        // The last step is cut to what remains. With 5 degrees left and a 9-degree step, the actor
        // turns 5 and 0 are left.
        if (all_angle < cur_angle) {
            cur_angle = all_angle;
            all_angle = 0;
        } else {
            all_angle -= cur_angle;
        }

        if (clockwise) {
            cur_angle *= -1;
        }
        // Multiplying on the right rotates about the agent's own z axis, adding to its current
        // rotation.
        _self.TransformAgent.rotation *= Quaternion.Euler(0, 0, cur_angle);

        // An angle of 0 or below finishes on the first update.
        return all_angle <= 0;
    }
}
