using UnityEngine;

public enum EActorType
{
    Hero,
    Monster,
}

/// <summary>
/// What every unit of a battle has: its ids, its team, its HP, its state machine and the
/// controller on its game object.
/// </summary>
public abstract class BaseActor
{
    protected int unique_id;
    protected int team_id;
    protected EActorType actor_type;
    protected int hp;
    protected int hp_max;
    protected BattleActorCtrl controller;
    protected AgentState agent_state;

    public int UniqueID
    {
        get { return unique_id; }
    }

    public int TeamID
    {
        get { return team_id; }
    }

    public EActorType ActorType
    {
        get { return actor_type; }
    }

    public int HP
    {
        get { return hp; }
    }

    public int HPMax
    {
        get { return hp_max; }
    }

    public BattleActorCtrl Controller
    {
        get { return controller; }
    }

    /// <summary>
    /// The root transform of the actor's game object; null once it is destroyed.
    /// </summary>
    public Transform TransformAgent
    {
        get { return controller == null ? null : controller.transform; }
    }

    public AgentState AgentState
    {
        get { return agent_state; }
    }

    /// <summary>
    /// Heals a share of HPMax, e.g. 0.5 gives back half, never above HPMax.
    /// </summary>
    public virtual void FillHp(float _percent)
    {
        hp = Mathf.Clamp(hp + Mathf.RoundToInt(hp_max * _percent), 0, hp_max);
    }
}
