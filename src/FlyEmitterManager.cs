using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's emitters and bullets. BattleScene.InitData calls Init, BattleState updates it every
/// frame (before the battle) and destroys it when the battle state ends.
/// - AddEmitter(self, target, id): the emitter id's data (EmitterData, Resources "Emitter/&lt;id&gt;")
///   fires from self.GetEmitterTransform(id); each bullet deals self.GetAttackDamage(id) times the
///   data's damage percent (the AI attack orders, and the hero's weapons and auto gun from
///   BattleHero.BattleStartInit).
/// - Emitters with wave 0 (weapons 101..110, the auto gun 100) fire until ClearEmitterBreak(actor),
///   which breaks off all of that actor's emitters; the bullets already flying go on.
/// </summary>
public class FlyEmitterManager : Singleton<FlyEmitterManager>
{
    private Dictionary<int, EmitterData> data_dic = new Dictionary<int, EmitterData>();
    private List<FlyEmitter> emitter_list = new List<FlyEmitter>();
    private List<Bullet> bullet_list = new List<Bullet>();

    public int BulletCount
    {
        get { return bullet_list.Count; }
    }

    public void Init()
    {
        DoDestroy();
    }

    public EmitterData GetEmitterData(int _id)
    {
        EmitterData _data;
        if (!data_dic.TryGetValue(_id, out _data))
        {
            _data = EmitterData.Load(_id);
            data_dic[_id] = _data;
        }
        return _data;
    }

    /// <summary>
    /// The assets an emitter shows (bullet and hit effect), for caching.
    /// </summary>
    public List<int> GetEmitterAssetsIDList(int _id)
    {
        List<int> _list = new List<int>();
        EmitterData _data = GetEmitterData(_id);
        if (_data != null)
        {
            _list.ListAddItem(_data.bullet);
            _list.ListAddItem(_data.hit_effect);
        }
        return _list;
    }

    public void AddEmitter(BattleActor _self, BattleActor _target, int _id)
    {
        if (_self == null || _self.IsDie)
        {
            return;
        }
        EmitterData _data = GetEmitterData(_id);
        Transform _launch = _self.GetEmitterTransform(_id);
        if (_data == null || _launch == null)
        {
            return;
        }
        emitter_list.Add(new FlyEmitter(_data, _self, _target, _launch));
    }

    /// <summary>
    /// Breaks off every emitter of _actor.
    /// </summary>
    public void ClearEmitterBreak(BattleActor _actor)
    {
        if (_actor == null)
        {
            return;
        }
        for (int i = emitter_list.Count - 1; i >= 0; i--)
        {
            if (emitter_list[i].Owner == _actor)
            {
                emitter_list[i].Break();
                emitter_list.RemoveAt(i);
            }
        }
    }

    public void DoUpdate(int _delta_time)
    {
        UpdateEmitters(emitter_list, bullet_list, _delta_time);
    }

    public void DoDestroy()
    {
        emitter_list.Clear();
        for (int i = 0; i < bullet_list.Count; i++)
        {
            bullet_list[i].Destroy();
        }
        bullet_list.Clear();
    }

    /// <summary>
    /// Steps the emitters (dropping the finished ones), then the bullets (giving back the spent ones).
    /// </summary>
    public static void UpdateEmitters(List<FlyEmitter> _emitter_list, List<Bullet> _bullet_list, int _delta_time)
    {
        if (_delta_time <= 0)
        {
            return;
        }
        for (int i = 0; i < _emitter_list.Count; i++)
        {
            _emitter_list[i].DoUpdate(_delta_time, _bullet_list);
        }
        _emitter_list.RemoveAll(_emitter => _emitter.IsOver);

        for (int i = _bullet_list.Count - 1; i >= 0; i--)
        {
            if (!_bullet_list[i].DoUpdate(_delta_time))
            {
                _bullet_list[i].Destroy();
                _bullet_list.RemoveAt(i);
            }
        }
    }
}
