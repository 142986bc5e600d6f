/*
 * Groups the level entries of one chapter and forwards refresh and recycle to each one in
 * insertion order. Init must run before AddLevel because it creates the list. Recycle recycles
 * every level, empties the list and then destroys the chapter's own object through
 * ResourceManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIChapter : MonoBehaviour
{
	public Image image_bg;

    private List<UILevelBase> level_list;

    public int chapter_id;

    public void Init(int _chapter_id)
    {
        level_list = new List<UILevelBase>();
        chapter_id = _chapter_id;
    }

    public void AddLevel(UILevelBase _base)
    {
        level_list.Add(_base);
    }

    /// <summary>
    /// Returns null when the index is at or past the count, e.g. index 3 with three levels.
    /// </summary>
    public UILevelBase GetLevel(int _index)
    {
        if(_index >= level_list.Count)
        {
            return null;
        }
        return level_list[_index];
    }

    public void RefreshUI()
    {
        for (int i = 0; i < level_list.Count; ++i)
        {
            level_list[i].RefreshUI();
        }
    }

    public void Recycle()
    {
        for (int i = 0; i < level_list.Count; ++i)
        {
            level_list[i].Recycle();
        }
        level_list.Clear();
        Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
    }

    /// <summary>
    /// Collects each level's button, keeping the order in which levels were added.
    /// </summary>
    public List<Button> GetAllButton()
    {
        List<Button> return_value = new List<Button>();
        for (int i = 0; i < level_list.Count; ++i)
        {
            return_value.Add(level_list[i].button_level);
        }
        return return_value;
    }
}
