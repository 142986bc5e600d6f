using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle scene's hit effects: each effect made here is shown for its time, then given back
/// through ResourceManager. BattleScene creates it with the map, updates it every frame and closes
/// it with the scene.
/// </summary>
public class HurtEffectControl
{
    private class EffectInfo
    {
        public GameObject obj;
        public float left_time;
    }

    private List<EffectInfo> effect_list = new List<EffectInfo>();

    public void Init()
    {
        effect_list.Clear();
    }

    /// <summary>
    /// Shows the effect _asset_id at _pos for _time seconds (pooled).
    /// </summary>
    public GameObject CreateEffect(int _asset_id, Vector3 _pos, float _time)
    {
        if (_asset_id <= 0)
        {
            return null;
        }
        GameObject _obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(_asset_id, true);
        if (_obj == null)
        {
            return null;
        }
        _obj.transform.position = _pos;
        _obj.transform.rotation = Quaternion.identity;
        EffectInfo _info = new EffectInfo();
        _info.obj = _obj;
        _info.left_time = _time;
        effect_list.Add(_info);
        return _obj;
    }

    public void Update(float _delta_time)
    {
        for (int i = effect_list.Count - 1; i >= 0; i--)
        {
            EffectInfo _info = effect_list[i];
            _info.left_time -= _delta_time;
            if (_info.obj == null || _info.left_time <= 0f)
            {
                if (_info.obj != null)
                {
                    Singleton<ResourceManager>.Instance.DestroyObject(_info.obj);
                }
                effect_list.RemoveAt(i);
            }
        }
    }

    public void Close()
    {
        for (int i = 0; i < effect_list.Count; i++)
        {
            if (effect_list[i].obj != null)
            {
                Singleton<ResourceManager>.Instance.DestroyObject(effect_list[i].obj);
            }
        }
        effect_list.Clear();
    }
}
