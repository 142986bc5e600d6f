/*
 * Shows the payout of one sweep in a popup that a mask tap or its confirm button closes. DoStart
 * finds the view and binds the confirm button. Init then writes gold and experience and fills one
 * item slot per reward. Init reads mono directly, so it must run after DoStart has found the view.
 */
using System.Collections.Generic;

/// <summary>
/// What one sweep paid out: gold, experience and the dropped items (the slots beyond them are cleared).
/// </summary>
public class UISweepCardOver : SingletonUI<UISweepCardOver>
{
    private UISweepCardOverMono mono;

    public UISweepCardOver()
    {
        assetName = "UI_SweepCardOver";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
        IsNeedMaskClose = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UISweepCardOverMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_confirm, Close);
    }

    public void Init(int _gold, int _exp, List<RewardData> _reward_list)
    {
        mono.text_gold.text = _gold.ToString();
        mono.text_exp.text = _exp.ToString();
        for (int i = 0; i < mono.item_list.Count; i++)
        {
            Lib_Item _item = mono.item_list[i];
            // With 3 rewards and 5 slots, slots 0 to 2 are shown and initialised and slots 3 and 4
            // are hidden; rewards past the last slot are not shown.
            _item.gameObject.SetActive(i < _reward_list.Count);
            if (i < _reward_list.Count)
            {
                _item.Init(_reward_list[i], false);
            }
        }
    }
}
