/*
 * Makes the actor wander between random points around its start position for a set time,
 * optionally rocking it about the z axis between two angles. Once the time runs out, it turns back
 * to angle zero and then finishes. NotifyStartAI records the start position, picks the first
 * target and works out the rocking speed. Each NotifyUpdateAI call steps toward the current
 * target; on arrival it snaps there and picks a new target around the start, so the actor never
 * drifts away. Times are in milliseconds, while speed and offset are in hundredths of a world
 * unit.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 随机移动
/// </summary>
public class DataAIOrderRandomMove : DataAIOrder
{
    /// <summary>
    /// Wander duration in milliseconds, converted to seconds into cur_time at start.
    /// </summary>
    public int time; // 持续时间
    /// <summary>
    /// Hundredths of a unit per second. For example, 250 moves 2.5 units each second.
    /// </summary>
    public int speed; // 移动速度
    /// <summary>
    /// Radius, in hundredths of a unit, of the circle that random targets are drawn from.
    /// </summary>
    public int random_offset; // 随机偏移

    // 晃动
    public int rotate_cycleTime; // 持续时间
    /// <summary>
    /// Rocking limits in degrees. Rocking happens only when angle_max is greater than angle_min.
    /// </summary>
    public int angle_min; // 偏转最小角度
    public int angle_max; // 偏转最大角度
    #region prvite
    /// <summary>
    /// Seconds of wandering left. The resume phase begins once this reaches zero or below.
    /// </summary>
    float cur_time;
    Vector3 vct_startPos;
    Vector3 vct_curTargetPos;

    float cur_angle;
    /// <summary>
    /// Degrees per second, where the sign gives the direction. It is flipped at each limit and
    /// reused for the return to zero.
    /// </summary>
    float rotate_speed;
    bool is_need_rotate;

    /// <summary>
    /// False while wandering. True while rotating back to zero, a phase in which the actor no
    /// longer moves.
    /// </summary>
    bool is_resume;
    #endregion
    public override bool Load(XMLNode node) {
        try {
            time = int.Parse(Utility.Attribute(node, "time"));
            speed = int.Parse(Utility.Attribute(node, "speed"));
            random_offset = int.Parse(Utility.Attribute(node, "random_offset"));

            rotate_cycleTime = int.Parse(Utility.Attribute(node, "rotate_cycleTime"));
            angle_min = int.Parse(Utility.Attribute(node, "angle_min"));
            angle_max = int.Parse(Utility.Attribute(node, "angle_max"));

            base.Load(node);
            return true;
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
            return false;
        }
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderRandomMove order = data as DataAIOrderRandomMove;
        time = order.time;
        speed = order.speed;
        random_offset = order.random_offset;

        rotate_cycleTime = order.rotate_cycleTime;
        angle_min = order.angle_min;
        angle_max = order.angle_max;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" time=" + time);
        sb.Append(" speed=" + speed);
        sb.Append(" random_offset=" + random_offset);
        sb.Append(" rotate_cycleTime=" + rotate_cycleTime);
        sb.Append(" angle_min=" + angle_min);
        sb.Append(" angle_max=" + angle_max);
        sb.AppendLine(">");
        return sb.ToString();
    }

    public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order ,BattleActor self, BattleActor target) {
        if (self == null) {
            return AIStartResult.Error;
        }

        // For example, time 1500 becomes 1.5 seconds.
        cur_time = time / 1000.0f;

        vct_startPos = self.Controller.transform.position;
        // The actor is at its start here, so the first target also lies within random_offset of
        // the start.
        SetNewTargetPos(self.Controller.transform.position);

        is_resume = false;

        //需要晃动
        is_need_rotate = angle_max > angle_min;
        if (is_need_rotate) {
            cur_angle = 0;
            // One sweep from limit to limit takes rotate_cycleTime. For example, limits -10 and 20
            // with 500 ms give 30 / 0.5 = 60 degrees per second.
            rotate_speed = (angle_max - angle_min) / (rotate_cycleTime / 1000.0f);
        }

        return AIStartResult.Success;
    }

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        // Milliseconds to seconds; every rate below is per second.
        float scale = _deltaTime / 1000.0f;

        if (!is_resume) {
            cur_time -= scale;
            // Direction toward the target. Outside 3D mode z is zeroed, so movement stays in the
            // xy plane.
            Vector3 vect = (vct_curTargetPos - (_self.Controller.transform.position)).normalized;
            if (!EmitterDefine.Is3D) {
                vect.z = 0;
            }
            float length = (speed / 100.0f) * scale;
            // Distance is taken in xy only. If the target lies within this tick's step, the actor
            // lands on it exactly rather than overshooting.
            if (Vector2.Distance(_self.Controller.transform.position, vct_curTargetPos) <= length) {
                _self.Controller.transform.position = vct_curTargetPos;
                SetNewTargetPos(vct_startPos);
            } else {
                Vector3 position = _self.Controller.transform.position + vect * length;
                _self.Controller.transform.position = position;
            }

            if (is_need_rotate) {
                // Clamping keeps the angle inside the limits. This includes the first tick, where
                // a starting angle of 0 may lie outside them.
                cur_angle = Mathf.Clamp(cur_angle + scale * rotate_speed, angle_min, angle_max);
                // Vector3.back times the angle gives an Euler rotation of minus that angle about
                // z.
                _self.Controller.transform.rotation = Quaternion.Euler(Vector3.back * cur_angle);

                if (cur_angle <= angle_min || cur_angle >= angle_max) {
					// Reversing at either limit makes the angle swing back and forth between the
					// limits.
					rotate_speed = -rotate_speed;
                }
            }

            if (cur_time <= 0) {//进入恢复
                // Points the turn toward zero at the same magnitude. Mathf.Sign returns 1 for 0,
                // so an angle of exactly zero turns positive and finishes on the next tick.
                rotate_speed = Mathf.Sign(-cur_angle) * Mathf.Abs(rotate_speed);
                is_resume = true;
            }
        } else {//恢复
            if (is_need_rotate) {
                cur_angle += scale * rotate_speed;
                bool is_finish = false;
                // Finishes once the angle crosses zero from either side, snapping it to exactly 0.
                if (Mathf.Sign(rotate_speed)>0) {
                    if (cur_angle>=0) {
                        cur_angle = 0;
                        is_finish = true;
                    }
                } else {
                    if (cur_angle<=0) {
                        cur_angle = 0;
                        is_finish = true;
                    }
                }
                _self.Controller.transform.rotation = Quaternion.Euler(Vector3.back * cur_angle);
                return is_finish;
            } else {
                return true;
            }
        }

        return false;
    }

    void SetNewTargetPos(Vector3 _tr_pos) {
        // Picks a random point inside a circle of radius random_offset/100 around the given
        // position, leaving z unchanged.
        Vector2 offset = Random.insideUnitCircle * (random_offset / 100.0f);
        vct_curTargetPos = _tr_pos + new Vector3(offset.x, offset.y, 0);
    }
}
