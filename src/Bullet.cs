using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bullet in flight (its prefab, pooled, points along up). It flies straight or homes on its
/// target, hits the live actors of the other team that it touches and deals its damage to them,
/// showing the emitter's hit effect; it ends on a hit (unless it pierces), at the end of its range or
/// off screen. A bullet with no owner (the preview) hits nothing.
/// </summary>
public class Bullet
{
    private GameObject obj;
    private EmitterData data;
    private BattleActor owner;
    private BattleActor target;
    private int damage;
    private Vector3 dir;
    private float fly_distance;
    private List<Collider2D> hit_list = new List<Collider2D>();

    public Transform TransformAgent
    {
        get { return obj == null ? null : obj.transform; }
    }

    public static Bullet Create(EmitterData _data, BattleActor _owner, BattleActor _target, int _damage, Vector3 _pos, Vector3 _dir)
    {
        GameObject _obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(_data.bullet, true);
        if (_obj == null)
        {
            return null;
        }
        Bullet _bullet = new Bullet();
        _bullet.obj = _obj;
        _bullet.data = _data;
        _bullet.owner = _owner;
        _bullet.target = _target;
        _bullet.damage = _damage;
        _bullet.dir = _dir.normalized;
        _obj.transform.position = _pos;
        _obj.transform.rotation = Quaternion.FromToRotation(Vector3.up, _bullet.dir);
        return _bullet;
    }

    /// <summary>
    /// Moves the bullet and hits what it touches; false once it is spent.
    /// </summary>
    public bool DoUpdate(int _delta_time)
    {
        if (obj == null || !obj.activeSelf)
        {
            return false;
        }
        float _delta = _delta_time / 1000f;
        Transform _tr = obj.transform;

        if (data.trace > 0f)
        {
            if (owner != null && !FlyEmitter.IsLive(target) && Global.CurBattle != null)
            {
                target = Global.CurBattle.GetAITarget(owner, AITargetType.Enemy_Nearest);
            }
            if (FlyEmitter.IsLive(target))
            {
                Vector3 _look = target.TransformAgent.position - _tr.position;
                _look.z = 0f;
                if (_look != Vector3.zero)
                {
                    Quaternion _now = Quaternion.FromToRotation(Vector3.up, dir);
                    Quaternion _want = Quaternion.FromToRotation(Vector3.up, _look);
                    dir = Quaternion.RotateTowards(_now, _want, data.trace * _delta) * Vector3.up;
                }
            }
        }

        float _step = data.speed / 100f * _delta;
        _tr.position += dir * _step;
        _tr.rotation = Quaternion.FromToRotation(Vector3.up, dir);
        fly_distance += _step;

        if (owner != null && Global.CurBattle != null)
        {
            // The other side's hurt colliders under the bullet; each actor (or monster part) is
            // hit once.
            int _layer = (owner.ActorType == EActorType.Hero) ? UnityDefine.Layer_Enemy_Hurt : UnityDefine.Layer_Player_Hurt;
            Collider2D[] _colliders = Physics2D.OverlapCircleAll(_tr.position, data.radius / 100f, 1 << _layer);
            for (int i = 0; i < _colliders.Length; i++)
            {
                BattleActorCtrl _ctrl = _colliders[i].GetComponentInParent<BattleActorCtrl>();
                BattleActor _actor = (_ctrl == null) ? null : _ctrl.Actor;
                if (!FlyEmitter.IsLive(_actor) || _actor.TeamID == owner.TeamID || hit_list.Contains(_colliders[i]))
                {
                    continue;
                }
                hit_list.Add(_colliders[i]);
                _actor.TakeDamage(damage, owner, _colliders[i].transform);
                ShowHitEffect();
                if (!data.pierce)
                {
                    return false;
                }
            }
        }

        if (data.range > 0f && fly_distance >= data.range / 100f)
        {
            return false;
        }
        return !Shoot.ShootTool.OutOfBoundScreen(this);
    }

    private void ShowHitEffect()
    {
        if (data.hit_effect > 0 && Global.CurBattle.Scene != null && Global.CurBattle.Scene.HurtEffectController != null)
        {
            Global.CurBattle.Scene.HurtEffectController.CreateEffect(data.hit_effect, obj.transform.position, 0.5f);
        }
    }

    public void Destroy()
    {
        if (obj != null)
        {
            Singleton<ResourceManager>.Instance.DestroyObject(obj);
            obj = null;
        }
    }
}
