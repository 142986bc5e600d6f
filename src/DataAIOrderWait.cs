/*
 * Finishes after time milliseconds of update ticks have accumulated since the order started.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 等待完成
/// </summary>
public class DataAIOrderWait : DataAIOrder {
    public int time;

    /// <summary>
    /// Milliseconds elapsed since NotifyStartAI.
    /// </summary>
    private int start_time;
    public override bool Load(XMLNode node) {
        try {
            time = int.Parse(Utility.Attribute(node, "time"));

            base.Load(node);
            return true;
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
            return false;
        }
    }
    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderWait order = data as DataAIOrderWait;
        time = order.time;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" time=" + time);
        sb.AppendLine(">");
        return sb.ToString();
    }
    public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order ,BattleActor self, BattleActor target) {
        if (self == null) {
            return AIStartResult.Error;
        }

        // Reset on each start, so a reused order counts from zero again.
        start_time = 0;

        return AIStartResult.Success;
    }

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        this.start_time += _deltaTime;
        // For example, time 500 with 16 ms ticks reaches 512 on the 32nd update and returns true.
        // A time of 0 or below finishes on the first update.
        if (start_time < time) {
            return false;
        }
        return true;
    }
}
