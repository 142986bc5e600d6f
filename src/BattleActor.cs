using System.Collections.Generic;
using UnityEngine;

public enum EBuffType
{
    /// <summary>Takes no damage.</summary>
    Invincible,
    /// <summary>The hero's emitters fire the buff's value more projectiles per shot.</summary>
    AddProjectiles,
}

/// <summary>
/// A unit that fights: the hero (team 1) or a monster (team 2).
/// How the other battle parts join it:
/// - Damage: a bullet of the other team that touches a collider of the actor's prefab (Enemy_Hurt
///   / Player_Hurt layer; the actor is collider.GetComponentInParent&lt;BattleActorCtrl&gt;().Actor)
///   calls `TakeDamage(int damage, BattleActor from, Transform hit)`, hit being the collider's
///   transform: a hit on a monster part ("part_&lt;id&gt;" or below) damages that part. Dead actors
///   (IsDie), an invincible one and the hero before it has entered the battle take nothing.
/// - Fire: AddEmitter(self, target, id) fires from `self.GetEmitterTransform(id)` and each bullet
///   deals `self.GetAttackDamage(id)` (times the emitter's damage percent) plus
///   `self.GetBuffValue(EBuffType.AddProjectiles)` more projectiles a volley. Monster emitters
///   (201..220, the monster's attack) come from the AI's attack orders. The hero adds its own once
///   in BattleStartInit: 100 the auto gun (turret hanger resource_id, from GoAutoGun, damage the
///   hanger value), 101..110 the weapons (WeaponData.EmitterID, from the weapon's model, damage its
///   damage attribute); they fire until ClearEmitterBreak(hero).
/// - Contact: BodyColliderArea, from the prefab's VisualConfig.body_size, is the body a monster
///   touches the plane with.
/// </summary>
public abstract class BattleActor : BaseActor
{
    protected bool is_die;
    protected bool is_enter_battle;
    protected int live_time;
    protected int prefab_id;
    protected int born_dir;
    protected int attack;
    protected AgentAI agent_ai;

    private class BuffInfo
    {
        public int remain_time;
        public int value;
    }
    private Dictionary<EBuffType, BuffInfo> buff_dic = new Dictionary<EBuffType, BuffInfo>();

    public bool IsDie
    {
        get { return is_die; }
    }

    public bool IsEnterBattle
    {
        get { return is_enter_battle; }
    }

    /// <summary>
    /// Milliseconds the actor has been updated since it was made.
    /// </summary>
    public int LiveTime
    {
        get { return live_time; }
    }

    public AgentAI AgentAI
    {
        get { return agent_ai; }
    }

    public virtual void SetEnterBattleStatus(bool _status)
    {
        is_enter_battle = _status;
    }

    /// <summary>
    /// 0 when the actor faces left when it is born, otherwise right.
    /// </summary>
    public int GetBornDir()
    {
        return born_dir;
    }

    public int GetPrefabID()
    {
        return prefab_id;
    }

    public virtual void DoUpdate(int _delta_time)
    {
        live_time += _delta_time;
        UpdateBuff(_delta_time);
        if (agent_state != null)
        {
            agent_state.DoUpdate();
        }
        if (agent_ai != null && !is_die)
        {
            agent_ai.DoUpdate(_delta_time);
        }
    }

    #region Buff
    /// <summary>
    /// Gives the buff for _time seconds; a buff already held is renewed with the new time and value.
    /// </summary>
    public void TakeBuff(EBuffType _type, float _time, int _value)
    {
        if (is_die)
        {
            return;
        }
        BuffInfo _buff;
        if (!buff_dic.TryGetValue(_type, out _buff))
        {
            _buff = new BuffInfo();
            buff_dic.Add(_type, _buff);
        }
        _buff.remain_time = Mathf.RoundToInt(_time * 1000);
        _buff.value = _value;
    }

    public bool HasBuff(EBuffType _type)
    {
        return buff_dic.ContainsKey(_type);
    }

    /// <summary>
    /// The value the buff was given with, 0 without it.
    /// </summary>
    public int GetBuffValue(EBuffType _type)
    {
        BuffInfo _buff;
        return buff_dic.TryGetValue(_type, out _buff) ? _buff.value : 0;
    }

    public void ClearBuff()
    {
        buff_dic.Clear();
    }

    private void UpdateBuff(int _delta_time)
    {
        if (buff_dic.Count == 0)
        {
            return;
        }
        List<EBuffType> _keys = new List<EBuffType>(buff_dic.Keys);
        for (int i = 0; i < _keys.Count; i++)
        {
            BuffInfo _buff = buff_dic[_keys[i]];
            _buff.remain_time -= _delta_time;
            if (_buff.remain_time <= 0)
            {
                buff_dic.Remove(_keys[i]);
            }
        }
    }
    #endregion

    #region Damage
    public void TakeDamage(int _damage)
    {
        TakeDamage(_damage, null);
    }

    /// <summary>
    /// Loses _damage HP (not while invincible) and dies at 0.
    /// </summary>
    public virtual void TakeDamage(int _damage, BattleActor _from, Transform _hit = null)
    {
        if (is_die || _damage <= 0 || HasBuff(EBuffType.Invincible))
        {
            return;
        }
        hp = Mathf.Max(0, hp - _damage);
        OnHurt(_damage, _from);
        if (hp <= 0)
        {
            Die(_from);
        }
    }

    protected virtual void OnHurt(int _damage, BattleActor _from)
    {
    }

    /// <summary>
    /// Stops the actor: buffs, emitters and AI end.
    /// </summary>
    protected virtual void Die(BattleActor _killer)
    {
        is_die = true;
        ClearBuff();
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(this);
        if (agent_ai != null)
        {
            agent_ai.Clear();
        }
        if (agent_state != null)
        {
            agent_state.ChangeStateDie();
        }
    }

    /// <summary>
    /// The damage one bullet of the emitter deals, before the emitter's damage percent.
    /// </summary>
    public abstract int GetAttackDamage(int _emitter_id);

    /// <summary>
    /// Where the emitter fires from.
    /// </summary>
    public virtual Transform GetEmitterTransform(int _emitter_id)
    {
        return TransformAgent;
    }

    /// <summary>
    /// The body's rectangle in world units, centred on the actor (VisualConfig.body_size).
    /// </summary>
    public Rect BodyColliderArea
    {
        get
        {
            Vector2 _size = controller != null && controller.visual_config != null ? controller.visual_config.body_size : Vector2.zero;
            Vector3 _pos = TransformAgent == null ? Vector3.zero : TransformAgent.position;
            return new Rect(_pos.x - _size.x / 2f, _pos.y - _size.y / 2f, _size.x, _size.y);
        }
    }
    #endregion
}
