/*
 * Holds the level select window's references, assigned in the prefab and read by the code that
 * drives that window. It declares fields and no methods, so its buttons, images, panels and texts
 * do nothing until that code registers handlers on them and fills them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scene references of the level select window, bound from the prefab.
/// </summary>
public class UILevelMono : UIMono
{
    public Button button_back;
    public Button button_normal;
    public Button button_elite;
    public Button button_purgatory;
    public Button button_endless;
    public Button button_left;
    public Button button_right;
    public Button button_test;
    public Button button_chapter_reward;
    public Button button_start_endless;
    public Button button_free_wish;
    /// <summary>
    /// A list, so the number of star reward buttons follows whatever the prefab assigns rather than
    /// a fixed count.
    /// </summary>
    public List<Button> button_star_reward_list;

    public Image image_map_bg;
    public Image image_level_bg;
    public Image image_chapter_bg;
    public Image image_endless_bg;

    public GameObject panel_normal;
    public GameObject panel_endless;
    public GameObject obj_next_chapter;

    public Transform panel_scale_bg;
    public Transform transform_level;

    public Text text_chapter_name;
    public Text text_star_count;
    public Text text_collect_star;
    public Text text_max_score;
    public Text text_endless_tips;
    public Text text_endless_high_point_text;
}
