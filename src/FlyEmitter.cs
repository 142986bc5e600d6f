using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A running emitter: it fires its data's volleys from the launcher, one every `interval` ms, until
/// it has fired `wave` of them (or, with wave 0, until it is broken off). Unaimed volleys go the way
/// the launcher faces: right for the hero's side and the preview, else the owner's born direction,
/// turned by the launcher's rotation.
/// </summary>
public class FlyEmitter
{
    private EmitterData data;
    private BattleActor owner;
    private BattleActor target;
    private Transform launch;
    private int pass_time;
    private int next_fire_time;
    private int fire_count;
    private bool is_over;

    public FlyEmitter(EmitterData _data, BattleActor _owner, BattleActor _target, Transform _launch)
    {
        data = _data;
        owner = _owner;
        target = _target;
        launch = _launch;
    }

    public BattleActor Owner
    {
        get { return owner; }
    }

    public bool IsOver
    {
        get { return is_over; }
    }

    public void Break()
    {
        is_over = true;
    }

    /// <summary>
    /// Fires the volleys that are due; new bullets go into _bullet_list. Returns false once over.
    /// </summary>
    public bool DoUpdate(int _delta_time, List<Bullet> _bullet_list)
    {
        if (is_over)
        {
            return false;
        }
        if (launch == null || (owner != null && owner.IsDie))
        {
            is_over = true;
            return false;
        }
        pass_time += _delta_time;
        while (!is_over && pass_time >= next_fire_time)
        {
            Fire(_bullet_list);
            fire_count++;
            next_fire_time += Mathf.Max(1, data.interval);
            if (data.wave > 0 && fire_count >= data.wave)
            {
                is_over = true;
            }
        }
        return !is_over;
    }

    private void Fire(List<Bullet> _bullet_list)
    {
        Vector3 _pos = launch.position;
        Vector3 _dir;
        if (data.aim && IsLive(target))
        {
            _dir = target.TransformAgent.position - _pos;
            _dir.z = 0f;
            _dir = _dir.normalized;
        }
        else
        {
            _dir = launch.rotation * EmitterTool.DefaultEmitterRotate(GetFaceDir()) * Vector3.up;
        }
        if (_dir == Vector3.zero)
        {
            _dir = EmitterTool.DefaultEmitterRotate(GetFaceDir()) * Vector3.up;
        }

        // The owner's extra-projectile buff adds bullets to every volley.
        int _count = data.count;
        if (owner != null)
        {
            _count += owner.GetBuffValue(EBuffType.AddProjectiles);
        }
        _count = Mathf.Max(1, _count);
        int _damage = (owner == null) ? 0 : owner.GetAttackDamage(data.id) * data.damage / 100;
        for (int i = 0; i < _count; i++)
        {
            float _angle = 0f;
            if (_count > 1)
            {
                _angle = (data.spread >= 360f) ? (360f * i / _count) : (-data.spread / 2f + data.spread * i / (_count - 1));
            }
            Vector3 _bullet_dir = Quaternion.Euler(0f, 0f, _angle) * _dir;
            Bullet _bullet = Bullet.Create(data, owner, target, _damage, _pos, _bullet_dir);
            if (_bullet != null)
            {
                _bullet_list.Add(_bullet);
            }
        }
    }

    private EEmitterDir GetFaceDir()
    {
        if (owner == null || owner.ActorType == EActorType.Hero)
        {
            return EEmitterDir.Right;
        }
        return owner.GetBornDir() == 0 ? EEmitterDir.Left : EEmitterDir.Right;
    }

    public static bool IsLive(BattleActor _actor)
    {
        return _actor != null && !_actor.IsDie && _actor.TransformAgent != null;
    }
}
