using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level cell of a chapter page (asset 8000001): its number, lock, boss mark and stars. A tap on
/// an open level raises action_click_level; a locked one only shows a tip.
/// </summary>
public class UILevelBase : MonoBehaviour
{
    public Button button_level;
    public Text text_level;
    public GameObject image_lock;
    public GameObject image_boss;
    public GameObject panel_star;
    public Image[] array_image_star;

    public Action<Level> action_click_level;

    private Level level;
    private bool is_register = false;

    public void Init(Level _level)
    {
        level = _level;
        // Each cell's button is named after its level, so that one cell can be told from another.
        button_level.name = "button_level_" + _level.LevelID;
        // The cell comes from a pool, so its click is bound once per object, not per use.
        if (!is_register)
        {
            button_level.onClick.AddListener(ClickLevel);
            is_register = true;
        }
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (level == null)
        {
            return;
        }
        text_level.text = level.LevelID.ToString();
        image_lock.SetActive(level.LevelState == ELevelStateType.Lock);
        image_boss.SetActive(level.IsBoss);
        panel_star.SetActive(level.LevelState == ELevelStateType.Pass);
        for (int i = 0; i < array_image_star.Length; i++)
        {
            array_image_star[i].gameObject.SetActive(i < level.Star);
        }
    }

    void ClickLevel()
    {
        if (level == null)
        {
            return;
        }
        if (level.LevelState == ELevelStateType.Lock)
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Need_Pass_Front_Level));
            return;
        }
        if (action_click_level != null)
        {
            action_click_level(level);
        }
    }

    /// <summary>
    /// Hands the cell back to the pool; its page owner must not use it afterwards.
    /// </summary>
    public void Recycle()
    {
        action_click_level = null;
        level = null;
        Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
    }
}
