using UnityEngine;

/// <summary>
/// The behaviour on an actor's prefab (hero or monster): the actor it belongs to, its visual
/// config and animator, and the hero's movement area.
/// Bullets find the actor they hit with collider.GetComponentInParent&lt;BattleActorCtrl&gt;().Actor.
/// The prefabs (hero.csv / monster.csv prefab_id) hold: this (added on load) and VisualConfig
/// (body_size) on the root, a Collider2D on the Player_Hurt (hero) or Enemy_Hurt (monster) layer,
/// the Animator child "ani" playing Perform, Die, Idle; the hero also "array_slot" (5 slots),
/// "auto_gun_slot", "fist_go", "rotate_effect"; a monster part a child "part_&lt;part&gt;" with its own
/// collider (the boss 90101: part_1). Trap prefabs (level_trap.csv prefab_id): the Trap* behaviour
/// with its "damage_go" child (TrapTriggerBomb: trigger_rect x, y, width).
/// </summary>
public class BattleActorCtrl : MonoBehaviour
{
    public VisualConfig visual_config;

    private BattleActor actor;

    public BattleActor Actor
    {
        get { return actor; }
        set { actor = value; }
    }

    public Animator Ani
    {
        get { return visual_config != null && visual_config.ani != null ? visual_config.ani : GetComponentInChildren<Animator>(); }
    }

    /// <summary>
    /// Where the hero may fly: the left half of the map, full height (the map's top and bottom
    /// margins are taken off by the move state).
    /// </summary>
    public Rect RectLimitArea
    {
        get { return new Rect(0.5f, 0f, Global.Real_Map_Width / 2f - 0.5f, Global.Real_Map_High); }
    }

    public void Play(string _ani_name)
    {
        Animator _ani = Ani;
        if (_ani != null && !string.IsNullOrEmpty(_ani_name))
        {
            _ani.Play(_ani_name);
        }
    }
}
