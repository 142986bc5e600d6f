/*
 * A trap that flies left until a player-hurt collider comes within detect_radius, then homes on
 * player_transform at a speed that starts at trace_start_speed and grows by trace_acceleration per
 * second. Init takes size, radius, speed and acceleration from table arg0 to arg3. DoStart resets
 * the state to Idle. Touching an actor destroys it, and destruction spawns an explosion effect
 * that is removed after 0.5 seconds.
 */
using UnityEngine;

// 自动跟踪子弹陷阱
public class TrapTraceBomb : BaseTrap
{
    private LayerMask layerMask;

    private TraceBombState trace_bomb_state;

    public float detect_radius = 2.0f;  // 追踪敌人半径

    public float trace_start_speed = 5;
    public float trace_acceleration = 5;

    public enum TraceBombState
    {
        Idle,
        Trace,
    }

	public override void Init(CSVLevel_trap _table)
	{
		base.Init(_table);

		// arg0 scales the damage object evenly in x and y.
		damage_go.transform.localScale = new Vector3(_table.arg0, _table.arg0, 1);

		detect_radius = _table.arg1;

		trace_start_speed = _table.arg2;
		trace_acceleration = _table.arg3;
	}

    // 开始
    public override void DoStart()
    {
        base.DoStart();

        trace_bomb_state = TraceBombState.Idle;

		// Relies on UnityDefine.Init having set Layer_Player_Hurt. Layer 9, for example, gives
		// mask 512.
		layerMask = 1 << UnityDefine.Layer_Player_Hurt;

		damage_go.transform.rotation = Quaternion.identity;
    }

	protected override void DoDestroy()
	{
		base.DoDestroy();

		GameObject _fx = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate((int)ComID.VFX_dl_05);
		
		Vector3 _hit_point = damage_go.transform.position;
		_fx.transform.position = _hit_point;
			
		Global.DelayToDo(0.5f, () =>
			{
				Singleton<ResourceManager>.Instance.DestroyObject(_fx);
			}
		);

	}

	// 死亡陷阱
	protected override void DoTriggerActor(Collider2D _collider, Vector3 _hurt_position)
	{
		base.DoTriggerActor(_collider, _hurt_position);

		DoDestroy();
	}


    // 更新
    protected override void DoUpdate_Trap(int _deltaTime)
    {
        base.DoUpdate_Trap(_deltaTime);

        switch (trace_bomb_state)
        {
            case TraceBombState.Idle:

                DoUpdate_Fly(Vector3.left, _deltaTime);

                // Checked on every idle tick. The first hit switches to Trace, and nothing
                // switches the trap back to Idle.
                Collider2D playerCollider = Physics2D.OverlapCircle(this.transform.position, detect_radius,
                    layerMask.value);
                if (playerCollider != null)
                {
                    speed = trace_start_speed;

                    trace_bomb_state = TraceBombState.Trace;
                }
                break;
            case TraceBombState.Trace:

				// With no player transform, the bomb does not move at all on this tick.
				if(player_transform == null)
				{
					return;
				}

                // _deltaTime is in milliseconds. With acceleration 5 and a 20 ms tick, speed rises
                // by 0.1 and the step toward the player is speed × 0.02.
                speed += trace_acceleration * _deltaTime / 1000.0f;

                this.transform.position = Vector2.MoveTowards(this.transform.position,
                    player_transform.position, speed * _deltaTime / 1000.0f);

                break;
        }
    }
}
