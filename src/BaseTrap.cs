using UnityEngine;

/// <summary>
/// A trap of a level (level_trap.csv row, spawned by the level's waves): it flies at its speed,
/// hurts the plane when a collider of the Player_Hurt layer is inside its damage object's area
/// (body_area, scaled with the damage object), and goes when it leaves the screen on the left or
/// is killed.
/// </summary>
public class BaseTrap : MonoBehaviour
{
    /// <summary>
    /// Milliseconds before the trap can hurt the plane again.
    /// </summary>
    private const int Hit_Space = 1000;

    /// <summary>
    /// The hero's own traps survive KillAllTrap.
    /// </summary>
    public bool UnDestroyable = false;
    /// <summary>
    /// The part that hurts; also what the subclasses scale, turn and move.
    /// </summary>
    public GameObject damage_go;
    /// <summary>
    /// The damage area around damage_go, in world units at scale 1.
    /// </summary>
    public Rect body_area = new Rect(-0.5f, -0.5f, 1f, 1f);

    protected float speed;
    protected Transform player_transform;
    protected CSVLevel_trap table;
    private int damage;
    private int hit_time;
    private bool is_start;

    public Rect BodyArea
    {
        get { return body_area; }
    }

    public virtual void Init(CSVLevel_trap _table)
    {
        table = _table;
        speed = _table.speed;
        damage = _table.damage;
        if (damage_go == null)
        {
            damage_go = gameObject;
        }
    }

    public virtual void DoStart()
    {
        is_start = true;
        hit_time = 0;
        BattleHero _hero = Global.CurBattle.SelfActor;
        player_transform = _hero == null ? null : _hero.TransformAgent;
        Global.CurBattle.AddTrap(this);
    }

    void Update()
    {
        if (!is_start || Global.CurBattle == null || Global.CurBattle.IsPause)
        {
            return;
        }
        if (Shoot.ShootTool.OutOfBoundScreen(this))
        {
            Recycle();
            return;
        }
        int _delta_time = (int)(Time.deltaTime * 1000);
        DoUpdate_Trap(_delta_time);
        CheckHit(_delta_time);
    }

    private void CheckHit(int _delta_time)
    {
        hit_time -= _delta_time;
        if (!is_start || hit_time > 0)
        {
            return;
        }
        Vector3 _pos = damage_go.transform.position;
        Vector3 _scale = damage_go.transform.localScale;
        Vector2 _min = new Vector2(_pos.x + body_area.xMin * _scale.x, _pos.y + body_area.yMin * _scale.y);
        Vector2 _max = new Vector2(_pos.x + body_area.xMax * _scale.x, _pos.y + body_area.yMax * _scale.y);
        Collider2D _collider = Physics2D.OverlapArea(_min, _max, 1 << UnityDefine.Layer_Player_Hurt);
        if (_collider != null)
        {
            hit_time = Hit_Space;
            DoTriggerActor(_collider, _pos);
        }
    }

    /// <summary>
    /// The actor of the collider takes the trap's damage.
    /// </summary>
    protected virtual void DoTriggerActor(Collider2D _collider, Vector3 _hurt_position)
    {
        BattleActorCtrl _ctrl = _collider.GetComponentInParent<BattleActorCtrl>();
        if (_ctrl != null && _ctrl.Actor != null)
        {
            _ctrl.Actor.TakeDamage(damage, null);
        }
    }

    protected virtual void DoUpdate_Trap(int _deltaTime)
    {
    }

    /// <summary>
    /// Moves the trap along _dir at its speed.
    /// </summary>
    protected void DoUpdate_Fly(Vector3 _dir, int _deltaTime)
    {
        transform.position += _dir * speed * _deltaTime / 1000f;
    }

    /// <summary>
    /// The trap goes (the subclasses add their explosion).
    /// </summary>
    protected virtual void DoDestroy()
    {
        Recycle();
    }

    public void Kill()
    {
        DoDestroy();
    }

    private void Recycle()
    {
        if (!is_start)
        {
            return;
        }
        is_start = false;
        if (Global.CurBattle != null)
        {
            Global.CurBattle.RemoveTrap(this);
        }
        Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
    }
}
