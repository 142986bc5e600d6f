using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation data per actor prefab, read on first use from Resources "ActorAni/&lt;prefab id&gt;"
/// (src/Resources/ActorAni/&lt;prefab id&gt;.xml); a prefab without a file has none (null).
/// </summary>
public class ActorAniManager : Singleton<ActorAniManager>
{
    private Dictionary<int, ActorAniData> data_dic = new Dictionary<int, ActorAniData>();

    public void Init()
    {
        data_dic.Clear();
    }

    public ActorAniData GetAniData(int _prefab_id)
    {
        ActorAniData _data;
        if (data_dic.TryGetValue(_prefab_id, out _data))
        {
            return _data;
        }
        TextAsset _text = Resources.Load<TextAsset>("ActorAni/" + _prefab_id);
        if (_text != null)
        {
            _data = new ActorAniData();
            _data.Load(XMLNode.Parse(_text.text));
        }
        data_dic[_prefab_id] = _data;
        return _data;
    }
}
