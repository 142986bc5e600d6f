using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each AI file once: Resources "AI/&lt;id&gt;" (src/Resources/AI/&lt;id&gt;.xml), a root element
/// holding "state" elements, each holding weighted "group" elements of "order" elements.
/// </summary>
public class AIManager : Singleton<AIManager>
{
    private Dictionary<int, DataAI> ai_dic = new Dictionary<int, DataAI>();

    /// <summary>
    /// Null when there is no file for the id.
    /// </summary>
    public DataAI GetDataAI(int _id)
    {
        DataAI _data;
        if (ai_dic.TryGetValue(_id, out _data))
        {
            return _data;
        }
        TextAsset _text = Resources.Load<TextAsset>("AI/" + _id);
        if (_text != null)
        {
            try
            {
                _data = new DataAI();
                _data.Load(XMLNode.Parse(_text.text));
            }
            catch (System.Exception _ex)
            {
                Debug.LogError("AI " + _id + ": " + _ex.Message);
                _data = null;
            }
        }
        ai_dic[_id] = _data;
        return _data;
    }
}
