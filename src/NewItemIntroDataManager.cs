using System.Collections.Generic;
using LitJson;

/// <summary>
/// The items met for the first time, waiting to be introduced (UINewItemIntroduce, opened after the
/// reward window), in the order they came. The save keeps every item met, and whether it has been
/// introduced.
/// </summary>
public class NewItemIntroDataManager : Singleton<NewItemIntroDataManager>, Local.IPersistentData
{
    // item id -> introduced
    private Dictionary<int, bool> intro_dic = new Dictionary<int, bool>();
    private List<int> need_intro_list = new List<int>();

    public bool IsNeedShowNewIntroItem { get { return need_intro_list.Count > 0; } }

    /// <summary>
    /// Takes the next item to introduce off the queue; null when none waits.
    /// </summary>
    public ItemActor GetNeedIntroItem()
    {
        if (need_intro_list.Count == 0)
        {
            return null;
        }
        int _item_id = need_intro_list[0];
        need_intro_list.RemoveAt(0);
        intro_dic[_item_id] = true;
        return ItemActor.Create(_item_id);
    }

    /// <summary>
    /// Queues an item never met before.
    /// </summary>
    public void CheckIntroItem(ItemActor _item)
    {
        if (_item == null || intro_dic.ContainsKey(_item.ItemData.ItemID))
        {
            return;
        }
        AddItemIntro(_item.ItemData.ItemID, false);
    }

    /// <summary>
    /// Records an item as introduced (taken off the queue), or as waiting for its introduction.
    /// </summary>
    public void AddItemIntro(int _item_id, bool _has_intro)
    {
        intro_dic[_item_id] = _has_intro;
        if (_has_intro)
        {
            need_intro_list.Remove(_item_id);
        }
        else if (!need_intro_list.Contains(_item_id))
        {
            need_intro_list.Add(_item_id);
        }
    }

    public void Save_Data(JsonData writer)
    {
        JsonData _json = new JsonData();
        _json.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<int, bool> _pair in intro_dic)
        {
            _json["item_" + _pair.Key] = _pair.Value;
        }
        writer["NewItemIntroData"] = _json;
    }

    public void Load_Data(JsonData reader)
    {
        InitLogin_Data();
        JsonData _json = Utility.FixJsonData(reader, "NewItemIntroData");
        if (_json == null || !_json.IsObject)
        {
            return;
        }
        foreach (string _key in _json.Keys)
        {
            AddItemIntro(Utility.StrToInt(_key.Substring("item_".Length), 0), Utility.FixJsonDataToBool(_json, _key, true));
        }
    }

    public void InitLogin_Data()
    {
        intro_dic.Clear();
        need_intro_list.Clear();
    }
}
