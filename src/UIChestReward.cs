/*
 * Drives a popup that lists reward items and closes on its button or the mask. DoStart fetches the
 * mono, wires the close button and sets the tip text. Callers then pass the rewards to Init(List),
 * which fills the fixed slots from the mono's reward_list. The constructor sets the asset and
 * display options used by SingletonUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIChestReward : SingletonUI<UIChestReward>
{
	public UIChestReward()
    {
        assetName = "UI_ChestReward";
        type = EUIType.ChestReward;
        IsMain = true;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
        IsNeedMaskClose = true;
    }

    private UIChestRewardMono mono;

    public UIChestRewardMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIChestRewardMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIChestRewardMono>();
        if(mono == null)
        {
            return;
        }
        Init();
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {

    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if(_register)
        {
            
        }
        else
        {
            
        }
    }


    private void Init()
    {
        Register(mono.button_close, Close);

        mono.text_tips.text = CSVHelper.GetText(ETextType.Text_Open_Box_Text);
    }

    /// <summary>
    /// Walks the slots rather than the rewards: with 5 slots and 3 rewards, slots 0 to 2 show
    /// rewards and slots 3 and 4 get the empty Init. Rewards beyond the slot count are not shown.
    /// </summary>
    public void Init(List<RewardData> _list)
    {
        for(int i= 0; i < mono.reward_list.Count; i++)
        {
            Lib_Item item = mono.reward_list[i];
            if(i < _list.Count)
            {
                item.Init(_list[i], false);
            }
            else
            {
                item.Init();
            }
        }
    }

    private void ClickClose()
    {
        Close();
    }
}
