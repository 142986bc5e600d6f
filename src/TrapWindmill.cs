/*
 * A trap that moves along its own up direction each tick while its damage object spins about z at
 * arg1 degrees per second, scaled by arg0.
 */
using UnityEngine;

// 风车陷阱
public class TrapWindmill : BaseTrap
{
    public Vector3 v3_rotate_speed;

	public override void Init(CSVLevel_trap _table)
	{
		base.Init(_table);

		damage_go.transform.localScale = new Vector3(_table.arg0, _table.arg0, 1);

		v3_rotate_speed = new Vector3(0, 0, _table.arg1);
	}

    // 更新
    protected override void DoUpdate_Trap(int _deltaTime)
    {
        base.DoUpdate_Trap(_deltaTime);

        DoUpdate_Fly(this.transform.up, _deltaTime);

		// 每秒旋转效果
		damage_go.transform.Rotate(v3_rotate_speed * _deltaTime / 1000.0f);
    }
}
