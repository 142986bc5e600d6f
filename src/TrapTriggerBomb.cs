/*
 * A trap that flies left with its damage object held at the trap's origin until a player-hurt
 * collider enters trigger_rect. It then slides the damage object along its own up axis at
 * trigger_speed. The trap destroys itself once that object is 5 units up, or when it hits an
 * actor, and spawns an explosion effect that is removed after 0.5 seconds.
 */
using UnityEngine;

// 触发式陷阱(就诈尸VIP陷阱)
public class TrapTriggerBomb : BaseTrap
{
    public Rect trigger_rect;
    public float trigger_speed = 10.0f;

    private LayerMask layerMask;

    private TriggerState trigger_state;

    public enum TriggerState
    {
        Idle,
        Tiggered,
    }

	public override void Init(CSVLevel_trap _table)
	{
		base.Init(_table);

		// Only the height comes from the table. The rect's position and width keep their
		// serialized values.
		trigger_rect.height = _table.arg0;
	}

    // 开始
    public override void DoStart()
    {
        base.DoStart();

        trigger_state = TriggerState.Idle;

		layerMask = 1 << UnityDefine.Layer_Player_Hurt;

		// Resetting the damage object to the origin makes the 5-unit rise measured from zero.
		damage_go.transform.localPosition = Vector3.zero;
    }

    // 更新
    protected override void DoUpdate_Trap(int _deltaTime)
    {
        base.DoUpdate_Trap(_deltaTime);

        DoUpdate_Fly(Vector3.left, _deltaTime);

        switch (trigger_state)
        {
            case TriggerState.Idle:

                // The rect corners are rotated with the trap and offset by its position.
                // OverlapArea treats the two points as opposite corners of an axis-aligned box.
                Vector3 v1 = this.transform.position + this.transform.rotation * new Vector3(trigger_rect.xMin, trigger_rect.yMin);
                Vector3 v2 = this.transform.position + this.transform.rotation * new Vector3(trigger_rect.xMax, trigger_rect.yMax);

                Collider2D playerCollider = Physics2D.OverlapArea(v1, v2, layerMask.value);
                if (playerCollider != null)
                {
                    trigger_state = TriggerState.Tiggered;
                }
                break;
            case TriggerState.Tiggered:

                // At speed 10 and a 20 ms tick it moves 0.2 units, so the rise to 5 takes 25
                // ticks.
                damage_go.transform.Translate(Vector3.up * trigger_speed * _deltaTime / 1000.0f, Space.Self);
                if (damage_go.transform.localPosition.y >= 5.0f)
                {
                    DoDestroy();
                }
                break;
        }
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
}
