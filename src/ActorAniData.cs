using System.Collections.Generic;
using LorbeVik;

/// <summary>
/// The animation data of one actor prefab: its named states (ActorAniStateData).
/// </summary>
public class ActorAniData
{
    private Dictionary<string, ActorAniStateData> state_dic = new Dictionary<string, ActorAniStateData>();

    public bool IsContainsAniState(string _name)
    {
        return _name != null && state_dic.ContainsKey(_name);
    }

    public ActorAniStateData GetAniState(string _name)
    {
        ActorAniStateData _state;
        if (_name != null && state_dic.TryGetValue(_name, out _state))
        {
            return _state;
        }
        return null;
    }

    /// <summary>
    /// The assets the states' events use (sounds, summoned monsters).
    /// </summary>
    public List<int> GetAssetsIDList()
    {
        List<int> _list = new List<int>();
        foreach (ActorAniStateData _state in state_dic.Values)
        {
            _list.ListAddList(_state.GetAssetsIDList());
        }
        return _list;
    }

    /// <summary>
    /// &lt;ani&gt;&lt;state .../&gt;...&lt;/ani&gt;
    /// </summary>
    public void Load(XMLNode _node)
    {
        foreach (XMLNode _state_node in _node.GetNodeList("state"))
        {
            ActorAniStateData _state = new ActorAniStateData();
            _state.Load(_state_node);
            state_dic[_state.name] = _state;
        }
    }
}
