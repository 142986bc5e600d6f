/*
 * Shows a popup of gained rewards. RefreshUI merges the incoming rewards into _reward_list, fills
 * the mono's fixed slots in list order with staggered open tweens, and hides confirm until those
 * tweens have had time to start. After that delay it may open the new-item introduction, shows
 * confirm, and ties the mask button to ClickConfirm. Confirming runs the collected callbacks,
 * clears the list and closes. DoStart must have run Init before RefreshUI, because Init creates
 * _reward_list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOwnItem : SingletonUI<UIOwnItem>
{
    public UIOwnItem()
    {
        assetName = "UI_OwnItem";
        type = EUIType.OwnItem;
        appear_type = EUIAppearType.Expand;
        IsMain = true;
        IsNeedMask = true;
    }

    private UIOwnItemMono mono;

    /// <summary>
    /// Multicast delegate: each RefreshUI call appends its callback, and all of them run together
    /// on confirm.
    /// </summary>
    Action _action;

    List<RewardData> _reward_list;

    public UIOwnItemMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIOwnItemMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIOwnItemMono>();
        if (mono == null)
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

    void EventRegister(bool _register)
    {
        if (_register)
        {
        }
        else
        {

        }
    }

    void Init()
    {
        _reward_list = new List<RewardData>();
        // Registered here once; the mask listener is added later, only after the slots are shown.
        Register(mono.button_confirm, ClickConfirm);
    }

    public void ClickConfirm()
    {
        _action?.Invoke();
        _reward_list.Clear();
        Close();
    }

    /// <summary>
    /// Rewards with the same ItemID and Type are merged by adding Num into the entry already in the
    /// list, so that RewardData object is changed in place. Calling this again before confirming
    /// adds to the entries already shown, and its callback runs on confirm after the earlier ones.
    /// </summary>
    public void RefreshUI(List<RewardData> _list, Action action = null)
    {
        _action += action;
        for (int i = 0; i < _list.Count; i++)
        {
            bool is_new = true;
            for (int j = 0; j < _reward_list.Count; j++)
            {
                if (_reward_list[j].ItemID == _list[i].ItemID && _reward_list[j].Type == _list[i].Type)
                {
                    _reward_list[j].AddNum(_list[i].Num);
                    is_new = false;
                    break;
                }
            }
            if (is_new)
            {
                _reward_list.Add(_list[i]);
            }
        }
        // Hidden so the popup can't be dismissed while the slots are still appearing.
        mono.button_confirm.gameObject.SetActive(false);
        // Only as many rewards as there are slots are shown; the remaining slots are reset to
        // empty with Init().
        for (int i = 0; i < mono.arr_lib_item.Length; i++)
        {

            Lib_Item _lib_item = mono.arr_lib_item[i];

            if (_reward_list.Count > i)
            {
                _lib_item.Init(_reward_list[i].Type, _reward_list[i].Num, _reward_list[i].ItemID, false);
                // The slot can't be clicked until its own open tween completes.
                _lib_item.GetComponent<Button>().enabled = false;
                // Staggered start: slot 0 waits 0.5 s, slot 1 0.7 s, slot 2 0.9 s.
                _lib_item.OpenTween(0.5f + (i) * 0.2f, null, () =>
                {
                    _lib_item.GetComponent<Button>().enabled = true;
                });
            }
            else
            {
                _lib_item.Init();
            }
        }
		
        // Matches the stagger: with 3 rewards it waits 0.5 + 3 × 0.2 = 1.1 s, 0.2 s after the last
        // slot began opening.
        Global.DelayToDo(0.5f + _reward_list.Count * 0.2f, () =>
        {
            if (Singleton<NewItemIntroDataManager>.Instance.IsNeedShowNewIntroItem)
            {
                Singleton<UIHandler>.Instance.CreateUI<UINewItemIntroduce, UINewItemIntroduceMono>(EUIDepth.MainFront);
            }
            mono.button_confirm.gameObject.SetActive(true);

            SetMaskListener();
        }); 
    }

    private void SetMaskListener()
    {
        var maskObj = GetMaskObj();
        var maskBtn = maskObj.GetComponent<UnityEngine.UI.Button>();
        if (maskBtn != null)
        {
            // Removed first, so repeated refreshes leave one listener and a tap confirms once.
            maskBtn.onClick.RemoveListener(ClickConfirm);
            maskBtn.onClick.AddListener(ClickConfirm);
        }
    }
}
