/*
 * Holds the reward item slots, close button and tip text for UIChestReward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIChestRewardMono : UIMono
{
    public List<Lib_Item> reward_list;
    public Button button_close;

    public Text text_tips;
}
